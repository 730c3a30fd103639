/*
 * Lets the user build a number from four toggle buttons, x, x1, x2 and x3, that can be stretched
 * sideways, and converts between that layout and a number. A left press on a button toggles it
 * selected (Tag "1") and makes it the button being resized. Dragging with the mouse held sets its
 * width from the cursor, capped by the next selected button to its right, and releasing snaps the
 * width to 20, 80, 160 or 240. calcValue turns each selected button's tag and width into a sum in
 * value, while Setting works the other way, setting tags, widths and z-order from a stored number.
 * defaultDKS returns all four buttons to unselected and narrow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeviceUI.Control
{
    /// <summary>
    /// DKS.xaml 的互動邏輯
    /// </summary>
    public partial class DKS : UserControl
    {
        /// <summary>
        /// Holds the four buttons in the order x, x1, x2, x3. calcValue and defaultDKS walk this
        /// list, and getLen takes the first match in this order, so the order of the constructor's
        /// Add calls matters.
        /// </summary>
        private List<ButtonEx> checkBoxes = new List<ButtonEx>();
        public int Value;
        /// <summary>
        /// The button being resized. A press that selects a button sets it, and a press that
        /// deselects any button clears it. The move and release handlers and getLen read it, and
        /// getLen needs it to be non-null.
        /// </summary>
        private ButtonEx temp;
        /// <summary>
        /// Filled by calcValue, or copied straight from status by most Setting branches; because it
        /// is a ushort, every sum is cut to 16 bits by the casts.
        /// </summary>
        public ushort value = 0;

        public DKS()
        {
            InitializeComponent();
            // InitializeComponent has to run before these calls, because it creates the named XAML
            // elements x to x3 that are added here.
            checkBoxes.Add(x);
            checkBoxes.Add(x1);
            checkBoxes.Add(x2);
            checkBoxes.Add(x3);
        }

        /// <summary>
        /// Resizes only while the left mouse button is held. The new width is the cursor's X
        /// measured from temp's own left edge, so the button stretches out to the pointer.
        /// Positions at or left of X = 20 are ignored, so a drag never sets a width of 20 or less.
        /// </summary>
        private void G_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // temp is null until a press selects a button. The Tag test also stops resizing
                // after defaultDKS has reset the tags, since defaultDKS leaves temp as it was.
                if (temp != null && temp.Tag.ToString() == "1")
                {
                    Point p = e.GetPosition(temp);
                    if (p.X > 20)
                    {
                        if (temp.Name == "x")
                        {
                            // x may grow to just under getLen(), and each following button gets 80
                            // less room. With nothing selected to the right, getLen() is 260, so
                            // the caps for x, x1, x2 and x3 are 260, 180, 100 and 20.
                            if (p.X > 0 && (p.X + 0) < getLen())
                            {
                                temp.Width = p.X + 0;
                            }
                        }
                        if (temp.Name == "x1")
                        {
                            if (p.X > 0 && (p.X + 0) < (getLen() - 80))
                            {
                                temp.Width = p.X + 0;
                            }
                        }
                        if (temp.Name == "x2")
                        {
                            if (p.X > 0 && (p.X + 0) < (getLen() - 80 - 80))
                            {
                                temp.Width = p.X + 0;
                            }
                        }
                        if (temp.Name == "x3")
                        {
                            if (p.X > 0 && (p.X + 0) < (getLen() - 80 - 80 - 80))
                            {
                                temp.Width = p.X + 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the right-hand limit for temp's width. The loop skips temp by name and returns the
        /// Canvas.Left of the first button, in list order, that sits in a higher Grid column and is
        /// selected; it returns 260 when no button qualifies.
        /// </summary>
        private double getLen()
        {
            double reVal = 260;
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                if (temp.Name != checkBoxes[i].Name)
                {
                    // Here a higher Grid column counts as "to the right", and among those buttons
                    // only a selected one limits the width.
                    if (Grid.GetColumn(checkBoxes[i]) > Grid.GetColumn(temp))
                    {
                        if (checkBoxes[i].Tag.ToString() == "1")
                        {
                            // That neighbour's left position becomes the limit; for example, if it
                            // is 160, x can be dragged to just under 160.
                            reVal = Canvas.GetLeft(checkBoxes[i]);
                            break;
                        }
                    }
                }
            }
            return reVal;
        }

        /// <summary>
        /// On release, snaps the width of a selected x, x1 or x2 to one of the sizes calcValue
        /// recognises; x3 keeps whatever width the drag gave it. The blocks for x1 and x2 below use
        /// the same thresholds as the one for x.
        /// </summary>
        private void G_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (temp != null && temp.Tag.ToString() == "1")
            {
                if (temp.Name == "x")
                {
                    #region 最後一顆

                    Point x0 = e.GetPosition(x1);
                    if (x0.X < (x0.X + 20))
                    {
                        // A width up to 50 falls back to the narrow 20. Widths in 50–100 and in
                        // 100–140 both snap to 80, and 140–200 snaps to 160, so 120 becomes 80 and
                        // 170 becomes 160.
                        if (temp.Width <= 50)
                        {
                            temp.Width = 20;
                        }
                        else
                        {
                            if (temp.Width > 50 && temp.Width < 100)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 100 && temp.Width < 140)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 140 && temp.Width <= 200)
                            {
                                temp.Width = 160;
                            }
                            // This if sits after the chain, so it sees the width already snapped.
                            // Results of 20, 80 and 160 never pass it, and only a width that
                            // started above 200 becomes 240; for example, 230 becomes 240.
                            if (temp.Width > 200)
                            {
                                temp.Width = 240;
                            }
                        }
                    }

                    #endregion
                }
                if (temp.Name == "x1")
                {
                    #region x1

                    Point x0 = e.GetPosition(x2);
                    if (x0.X < (x0.X + 20))
                    {
                        if (temp.Width <= 50)
                        {
                            temp.Width = 20;
                        }
                        else
                        {
                            if (temp.Width > 50 && temp.Width < 100)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 100 && temp.Width < 140)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 140 && temp.Width <= 200)
                            {
                                temp.Width = 160;
                            }
                            if (temp.Width > 200)
                            {
                                temp.Width = 240;
                            }
                        }
                    }

                    #endregion
                }
                if (temp.Name == "x2")
                {
                    #region x2

                    Point x0 = e.GetPosition(x3);
                    if (x0.X < (x0.X + 20))
                    {
                        if (temp.Width <= 50)
                        {
                            temp.Width = 20;
                        }
                        else
                        {
                            if (temp.Width > 50 && temp.Width < 100)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 100 && temp.Width < 140)
                            {
                                temp.Width = 80;
                            }
                            else if (temp.Width >= 140 && temp.Width <= 200)
                            {
                                temp.Width = 160;
                            }
                            if (temp.Width > 200)
                            {
                                temp.Width = 240;
                            }
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// 計算值
        /// </summary>
        public void calcValue()
        {
            // Rebuilds value from zero by walking the list in the order x, x1, x2, x3. Only
            // selected buttons count, and a width other than the handled sizes adds nothing. The x
            // branches assign rather than add, which works only because x comes first and value
            // was just reset. For example, x at 80 and x1 at 160 give 3 + 504 = 507, and Setting's
            // 507 branch turns that number back into the same layout.
            value = 0;
            foreach (ButtonEx bx in checkBoxes)
            {
                if (bx.Name == "x")
                {
                    if (bx.Tag.ToString() == "1" && bx.Width == 20)
                    {
                        // A selected button at the narrow width adds its own Value, read as
                        // hexadecimal text; Convert throws if that text is not valid hex or does
                        // not fit in 16 bits.
                        value = (ushort)(value + Convert.ToUInt16(bx.Value, 16));
                    }
                    if (bx.Tag.ToString() == "1" && bx.Width == 80)
                    {
                        // A widened x replaces the total with a fixed code: 80 gives 3, 160 gives
                        // 31 and 240 gives 255. Setting's 3, 31 and 255 branches rebuild those
                        // layouts.
                        value = 3;
                    }
                    if (bx.Tag.ToString() == "1" && bx.Width == 160)
                    {
                        value = 31;
                    }
                    if (bx.Tag.ToString() == "1" && bx.Width == 240)
                    {
                        value = 255;
                    }
                }
                if (bx.Name == "x1")
                {
                    if (bx.Tag.ToString() == "1" && bx.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(bx.Value, 16));
                    }
                    // A widened x1 adds 24 at width 80 or 504 at width 160; x1 alone at 80
                    // therefore gives 24, which matches Setting's 24 branch.
                    if (bx.Tag.ToString() == "1" && bx.Width == 80)
                    {
                        value = (ushort)(value + 24);
                    }
                    if (bx.Tag.ToString() == "1" && bx.Width == 160)
                    {
                        value = (ushort)(value + 504);
                    }
                }
                if (bx.Name == "x2")
                {
                    if (bx.Tag.ToString() == "1" && bx.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(bx.Value, 16));
                    }
                    // x2 widened to 80 adds 192; x2 alone at that width gives 192, which Setting's
                    // 192 branch restores.
                    if (bx.Tag.ToString() == "1" && bx.Width == 80)
                    {
                        value = (ushort)(value + 192);
                    }
                }
                // x3 counts only at the narrow width, where it adds its Value.
                if (bx.Name == "x3")
                {
                    if (bx.Tag.ToString() == "1" && bx.Width == 20)
                    {
                        value = (ushort)(value + Convert.ToUInt16(bx.Value, 16));
                    }
                }
            }
        }

        /// <summary>
        /// 預設DKS
        /// </summary>
        public void defaultDKS()
        {
            // Every button returns to narrow and unselected. Z-order and temp are left as they
            // are, and value keeps its last number until calcValue runs again.
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Width = 20;
                checkBoxes[i].Tag = "0";
            }
        }

        /// <summary>
        /// 載入載來設定資料
        /// </summary>
        /// <param name="status"></param>
        public void Setting(int status)
        {
            #region two key

            // Compares status with a fixed set of numbers and applies the matching layout. It sets
            // Tag to "1", widens some buttons, and in some branches raises a button's z-order so
            // it draws over its neighbours. It only selects and widens and never deselects, so
            // earlier button state remains unless defaultDKS ran first. A status that matches no
            // branch changes nothing.
            if (status == 576)
            {
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 65)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 72)
            {
                value = (ushort)status;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 584)
            {
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 520)
            {
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 543)
            {
                x.Width = 160d;
                x.Tag = "1";
                x3.Tag = "1";
                // The widened x is raised so its extra width draws over x1 and the buttons after
                // it instead of behind them.
                Panel.SetZIndex(x, 1);
            }
            else if (status == 515)
            {
                x.Width = 80d;
                x.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 536)
            {
                x1.Width = 80d;
                x1.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 728)
            {
                x1.Width = 80d;
                x2.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 600)
            {
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 88)
            {
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 1016)
            {
                x1.Width = 160d;
                x1.Tag = "1";
                x3.Tag = "1";
                Panel.SetZIndex(x1, 1);
            }
            else if (status == 513)
            {
                value = (ushort)status;
                x.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 705)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
                x3.Tag = "1";
            }
            else if (status == 193)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
            }

            #endregion two key

            #region three key

            // A new if chain starts here and runs through the remaining regions, so it is tested
            // even when a branch above already matched. Because no status value appears in both
            // chains, at most one branch runs for any status.
            if (status == 195)
            {
                value = (ushort)status;
                x.Tag = "1";
                x.Width = 80d;
                x2.Tag = "1";
                x2.Width = 80d;
            }
            else if (status == 601)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 89)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 217)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
            }
            else if (status == 729)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
                x3.Tag = "1";
            }
            else if (status == 715)
            {
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
                x3.Tag = "1";
            }
            else if (status == 713)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
                x3.Tag = "1";
            }
            else if (status == 201)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x2.Width = 80d;
            }
            else if (status == 25)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
            }
            else if (status == 707)
            {
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
                x2.Width = 80d;
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 704)
            {
                value = (ushort)status;
                x2.Width = 80d;
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 192)
            {
                value = (ushort)status;
                x2.Width = 80d;
                x2.Tag = "1";
            }
            else if (status == 521)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 577)
            {
                value = (ushort)status;
                x.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 1017)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1";
                x1.Width = 160d;
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 1019)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80d;
                x.Tag = "1";
                x1.Width = 160d;
                x1.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 505)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Tag = "1";
                x1.Width = 160d;
                x1.Tag = "1";
            }
            else if (status == 507)
            {
                value = (ushort)status;
                Panel.SetZIndex(x1, 1);
                x.Width = 80d;
                x.Tag = "1";
                x1.Width = 160d;
                x1.Tag = "1";
            }
            else if (status == 539)
            {
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
                x1.Width = 80d;
                x1.Tag = "1";
                x3.Tag = "1";
            }

            #endregion three key

            #region four

            else if (status == 767)
            {
                // x at 240 is the width calcValue maps to 255; this branch also selects x3, and x
                // is raised so it covers the buttons it overlaps.
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 240d;
                x.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 95)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160d;
                x.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 255)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 240d;
                x.Tag = "1";
                // Besides raising x, this branch lowers the other three buttons to the base
                // z-order, so the full-width x stays on top even if an earlier call raised one of
                // them.
                Panel.SetZIndex(x1, 0);
                Panel.SetZIndex(x2, 0);
                Panel.SetZIndex(x3, 0);
            }
            else if (status == 31)
            {
                value = (ushort)status;
                Panel.SetZIndex(x, 1);
                x.Width = 160d;
                x.Tag = "1";
            }
            else if (status == 11)
            {
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
                x1.Tag = "1";
            }
            else if (status == 24)
            {
                x1.Width = 80d;
                x1.Tag = "1";
            }

            #endregion four

            #region single key

            else if (status == 3)
            {
                // Single-button layouts are rebuilt here from the same numbers calcValue produces;
                // for example, x at width 80 gives back 3.
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
            }
            else if (status == 1)
            {
                value = (ushort)status;
                x.Tag = "1";
            }
            else if (status == 8)
            {
                value = (ushort)status;
                x1.Tag = "1";
            }
            else if (status == 64)
            {
                value = (ushort)status;
                x2.Tag = "1";
            }
            else if (status == 512)
            {
                value = (ushort)status;
                x3.Tag = "1";
            }
            else if (status == 9)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
            }
            else if (status == 75)
            {
                value = (ushort)status;
                x.Tag = "1";
                x.Width = 80d;
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 73)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
            }
            else if (status == 585)
            {
                value = (ushort)status;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 587)
            {
                value = (ushort)status;
                x.Width = 80d;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 603)
            {
                value = (ushort)status;
                x.Width = 80d;
                x1.Width = 80d;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 731)
            {
                value = (ushort)status;
                x.Width = 80d;
                x1.Width = 80d;
                x2.Width = 80d;
                x.Tag = "1";
                x1.Tag = "1";
                x2.Tag = "1";
                x3.Tag = "1";
            }
            else if (status == 27)
            {
                value = (ushort)status;
                x.Tag = "1";
                x.Width = 80d;
                x1.Tag = "1";
                x1.Width = 80d;
            }

            #endregion single key
        }

        /// <summary>
        /// Each press toggles the pressed button and assumes it is a ButtonEx with a non-null Tag.
        /// An unselected button becomes selected, is raised and becomes temp, so the drag that
        /// follows resizes it. A selected button is set back to unselected and width 20.
        /// </summary>
        private void X_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            #region 更改大小

            if ((sender as ButtonEx).Tag.ToString() == "0")
            {
                Panel.SetZIndex(sender as ButtonEx, 1);
                temp = (sender as ButtonEx);
                temp.Tag = "1";
            }
            else
            {
                (sender as ButtonEx).Tag = "0";
                (sender as ButtonEx).Width = 20;
                // The deselected button goes back to the base z-order, and temp is cleared even if
                // it pointed at a different button.
                Panel.SetZIndex(sender as ButtonEx, 0);
                temp = null;
            }

            #endregion 更改大小
        }
    }
}
