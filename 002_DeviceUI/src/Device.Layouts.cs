/*
 * Builds the key grids for the normal and Fn keyboard layers and for the advanced key-selection
 * panels, wires each generated button to its handlers, and keeps the settings controls around
 * those grids in step. Normal_Layout and FN_Layout rebuild gd_function and refill KeyFunctionList.
 * Advance_Layout and Advance_Fn_Layout rebuild gd_Advanced and refill KeySettingList or
 * KeySettingList_Fn. In all three lists a control's position is the key index that is later sent
 * to the device, so the list order must follow the grid's child order. The two save handlers build
 * a KEY_MAGNETISM_INFO and send it with SetDKS for the key held in Applybtn, then mark that button
 * and update the in-memory profile. The remaining handlers show or hide panels, set slider ranges
 * and copy slider values into labels.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using UNI.AppCommon5;

namespace DeviceUI
{
    public partial class Device : System.Windows.Controls.UserControl, IDeviceAction, IComponentConnector, IStyleConnector
    {
        
        #region 按键动态背景色
        /// <summary>
        /// Selects key i again on the new layer; -1 (no key was checked) selects none. The click
        /// handler runs with null event args, so it must not read them.
        /// </summary>
        public void SwitchBtn(int i)
        {
            // Only a non-negative index selects a key, and it must also be below
            // KeyFunctionList.Count for the layer that was just built.
            if (i >= 0)
            {
                KeyFunctionList[i].IsChecked = true;
                RadioButton_Click(KeyFunctionList[i], null);
            }
        }

        #endregion

        #region 动态格式按键布局
        public void Normal_Layout()//键盘布局
        {
            // Clearing gd_function drops the old buttons together with their Click subscriptions,
            // so each new button below is subscribed once.
            gd_function.Children.Clear();
            // The same helper is called with 1 and a checkbox style for the advanced panels, and
            // the loops there then look for CheckBoxes instead of RadioButtons.
            gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, FindResource("KeyFuntonStyle") as Style, 0));
            // The list is refilled in the order the grid's children are enumerated, and that
            // position is the key index used later, for example by the save handlers' FindIndex
            // calls.
            KeyFunctionList.Clear();
            // Only RadioButtons that are direct children of a Grid directly under gd_function are
            // found; anything nested deeper gets no handler and no list slot.
            foreach (var item in gd_function.Children)
            {
                if (item is Grid)
                {
                    Grid grd = (Grid)item;
                    foreach (var item_2 in grd.Children)
                    {
                        if (item_2 is RadioButton)
                        {
                            RadioButton rd = item_2 as RadioButton;
                            rd.Click += RadioButton_Click;

                            // The lookup key is the button text with surrounding spaces trimmed,
                            // so a label must match the table's key exactly apart from that
                            // whitespace.
                            rd.Tag = Relation_Table.Normal_KeyBox[rd.Content.ToString().Trim()];
                            try
                            {
                                if (rd.Tag != null)
                                {
                                    // A key whose mapped value has the text "245" is disabled so
                                    // it can't be chosen; any exception raised by this check is
                                    // swallowed and the button stays enabled.
                                    if (rd.Tag.ToString() == "245")
                                    {
                                        rd.IsEnabled = false;
                                    }
                                }
                            }
                            catch (Exception)
                            {


                            }
                            // The Contains check keeps each button in the list once, so positions
                            // do not shift because of a repeated child.
                            if (KeyFunctionList.Contains(rd) == false)
                            {
                                this.KeyFunctionList.Add(rd);
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Works like Normal_Layout but uses the Fn layout string and the Fn table, and also shows
        /// each key's label as its tooltip.
        /// </summary>
        public void FN_Layout()//字母模式下FN布局
        {
            gd_function.Children.Clear();
            gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Fn_LayoutStr, FindResource("KeyFuntonStyle") as Style, 0));
            KeyFunctionList.Clear();

            foreach (var item in gd_function.Children)
            {
                if (item is Grid)
                {
                    Grid grd = (Grid)item;
                    foreach (var item_2 in grd.Children)
                    {
                        if (item_2 is RadioButton)
                        {
                            RadioButton rd = item_2 as RadioButton;
                            rd.Click += RadioButton_Click;

                            // Unlike Normal_Layout, the untrimmed Content object itself is the
                            // lookup key, so the Fn table must be keyed by exactly that content.
                            rd.Tag = Relation_Table.Fn_KeyBox[rd.Content];
                            rd.ToolTip = rd.Content;
                            try
                            {
                                if (rd.Tag != null)
                                {
                                    if (rd.Tag.ToString() == "245")
                                    {
                                        rd.IsEnabled = false;
                                    }
                                }
                            }
                            catch (Exception)
                            {


                            }

                            if (KeyFunctionList.Contains(rd) == false)
                            {
                                this.KeyFunctionList.Add(rd);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while gd_Advanced is null; otherwise it rebuilds the advanced panel and
        /// gives every CheckBox the selection handlers below.
        /// </summary>
        public void Advance_Layout()
        {
            if (gd_Advanced == null)
            {
                return;
            }
            gd_Advanced.Children.Clear();
            gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Cus_LayoutStr, FindResource("CheckBoxStyle2") as Style, 1));
            // A CheckBox's position in KeySettingList is the key index passed to
            // GetKEY_RAPID_TRIGGER_INFO on KEYBOARD_ADVANCED_LAYER.
            KeySettingList.Clear();

            foreach (var item in gd_Advanced.Children)
            {
                if (item is Grid)
                {
                    Grid grd = (Grid)item;
                    foreach (var item_2 in grd.Children)
                    {
                        if (item_2 is CheckBox)
                        {
                            CheckBox rd = (CheckBox)item_2;

                            // Any check, whether made by the user or in code, is undone while
                            // ckSetting is unchecked, so keys can only be selected in setting
                            // mode.
                            rd.Checked += (s, e) =>
                            {
                                if (ckSetting.IsChecked == false)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                            };
                            // This handler supports drag selection: entering a key with the left
                            // button held checks it and loads its values, so after a drag across
                            // several keys the panel shows the last key entered.
                            rd.MouseEnter += (s, e) =>
                            {
                                if (e.LeftButton == MouseButtonState.Pressed)
                                {
                                    if (ckSetting.IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        // FindIndex gives the key's list position, which the next
                                        // call narrows to a byte and uses as the key index.
                                        int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                        // Every raw distance from the device is divided by
                                        // MakeRtPs before it is put into a control.
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        // Bit 0 of cbFlag feeds the rapid-trigger on/off box and
                                        // bit 1 feeds the mode switch.
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        // The key's Tag keeps the make distance as shown, in text
                                        // form.
                                        KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                }
                            };
                            // This handler replaces the CheckBox's own toggling. In setting mode a
                            // click flips the box by hand and loads the key's data only when the
                            // box turns on. A click outside setting mode first switches setting
                            // mode on.
                            rd.PreviewMouseLeftButtonDown += (s, e) =>
                            {
                                if (ckSetting.IsChecked == true)
                                {
                                    if ((s as CheckBox).IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = false;
                                    }
                                    else
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                    // Marking the event handled stops the CheckBox's default
                                    // toggle, which would otherwise flip the state that was just
                                    // set back again.
                                    e.Handled = true;
                                }
                                else
                                {
                                    if (ckSetting.IsChecked == false)
                                    {
                                        // ckSetting is turned on before the box is checked,
                                        // because the Checked handler would otherwise undo the
                                        // check at once.
                                        ckSetting.IsChecked = true;
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                        e.Handled = true;
                                    }
                                }
                            };

                            // The box is added after its handlers are attached, at the position
                            // that matches its place in the grid.
                            KeySettingList.Add(rd);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same as Advance_Layout but with the Fn custom layout and KeySettingList_Fn, and its
        /// device reads pass layer 1 instead of KEYBOARD_ADVANCED_LAYER.
        /// </summary>
        public void Advance_Fn_Layout()
        {
            if (gd_Advanced == null)
            {
                return;
            }
            gd_Advanced.Children.Clear();
            gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_CusFn_LayoutStr, FindResource("CheckBoxStyle2") as Style, 1));
            KeySettingList_Fn.Clear();

            foreach (var item in gd_Advanced.Children)
            {
                if (item is Grid)
                {
                    Grid grd = (Grid)item;
                    foreach (var item_2 in grd.Children)
                    {
                        if (item_2 is CheckBox)
                        {
                            CheckBox rd = (CheckBox)item_2;

                            rd.Checked += (s, e) =>
                            {
                                if (ckSetting.IsChecked == false)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                            };
                            rd.MouseEnter += (s, e) =>
                            {
                                if (e.LeftButton == MouseButtonState.Pressed)
                                {
                                    if (ckSetting.IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList_Fn.FindIndex(v => v == (s as CheckBox));
                                        // The Fn panel reads from layer 1, while Advance_Layout's
                                        // handlers use KEYBOARD_ADVANCED_LAYER.
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 1);
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                }
                            };
                            rd.PreviewMouseLeftButtonDown += (s, e) =>
                            {
                                if (ckSetting.IsChecked == true)
                                {
                                    if ((s as CheckBox).IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = false;
                                    }
                                    else
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList_Fn.FindIndex(v => v == (s as CheckBox));
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 1);
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                    e.Handled = true;
                                }
                                else
                                {
                                    if (ckSetting.IsChecked == false)
                                    {
                                        ckSetting.IsChecked = true;
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList_Fn.FindIndex(v => v == (s as CheckBox));
                                        var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 1);
                                        cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                        KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                        e.Handled = true;
                                    }
                                }
                            };

                            KeySettingList_Fn.Add(rd);
                        }
                    }
                }
            }

        }



        #endregion
        /// <summary>
        /// This returns the low byteLength bytes of number, low byte first, whatever the machine
        /// byte order. For example, with byteLength 2, 300 (0x012C) gives {0x2C, 0x01}.
        /// </summary>
        public byte[] ConvertNumberToByteArray(int number, int byteLength)
        {
            if (byteLength < 1 || byteLength > 2)
            {
                throw new ArgumentOutOfRangeException("byteLength", "The byte length must be between 1 and 2.");
            }
            // After the reversal on little-endian machines the four int bytes are ordered most
            // significant first on any machine, so bytes[3] is the lowest byte. Higher bytes are
            // dropped: 70000 (0x11170) with length 2 gives {0x70, 0x11}.
            byte[] bytes = BitConverter.GetBytes(number);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            byte[] result = new byte[byteLength];
            if (bytes.Length == 4)
            {
                result[0] = bytes[3];
                if (byteLength > 1)
                {
                    result[1] = bytes[2];
                }
            }
            return result;
        }

        /// <summary>
        /// Saves a hold-tap setting for the selected key: DKS mode 0, make and break positions of
        /// 10, the press time from sl_SpanTime, and the click and press functions taken from the
        /// Tags of btn_Mt1 and btn_Mt2.
        /// </summary>
        private void btnMT_Save_Click(object sender, RoutedEventArgs e)
        {
            ConvertNumberToByteArray(Convert.ToUInt16(sl_SpanTime.Value), 2);
            Device_SDK.KEY_MAGNETISM_INFO magnet = new Device_SDK.KEY_MAGNETISM_INFO();
            magnet.cbDKSMode = 0;
            magnet.MT.MTKey.cbMakePos = 10;
            magnet.MT.MTKey.cbBreakPos = 10;
            magnet.MT.MTKey.wPressTime = Convert.ToUInt16(sl_SpanTime.Value);
            // Convert.ToByte turns a null Tag into 0 and throws for a value outside 0 to 255 or a
            // non-numeric string, which aborts the save.
            magnet.MT.MTKey.cbClickFunData.cbFunctionIndex = Convert.ToByte(btn_Mt1.Tag);
            magnet.MT.MTKey.cbPressFunData.cbFunctionIndex = Convert.ToByte(btn_Mt2.Tag);
            // The null check on Applybtn short-circuits, so nothing is sent when no key is chosen.
            // The key index is Applybtn's position in KeyFunctionList, and the profile is
            // list_KeyModel.SelectedIndex.
            if (Applybtn != null && Device_SDK.SetDKS(magnet, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 218))
            {
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "Hold Tap";
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                // The in-memory FN key table is updated only after the device call succeeds, so it
                // matches what was written.
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 218;
                MsgBox msg = new MsgBox(Internationalization.FindString("Utility.CV.SaveSuss"));
                msg.ShowDialog();
            }
            // InitDistance(false) runs whether or not the save succeeded; the toggle save runs it
            // only on success.
            InitDistance(false);
        }

        /// <summary>
        /// The null checks skip the update while the label does not exist yet; the text shows the
        /// raw slider value followed by " ms".
        /// </summary>
        private void sl_SpanTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender == null)
            {
                return;
            }
            if (tbl_SpanTime != null)
            {
                tbl_SpanTime.Text = sl_SpanTime.Value.ToString() + " ms";
            }

        }

        /// <summary>
        /// Saves a toggle setting for the selected key: DKS mode 2, make and break positions of 10,
        /// the press time from sl_SpanTime_TGL and the function from btn_TGL's Tag. The success
        /// path marks the button and the profile in the same way as the hold-tap save.
        /// </summary>
        private void btnTGL_Save_Click(object sender, RoutedEventArgs e)
        {

            ConvertNumberToByteArray(200, 2);
            Device_SDK.KEY_MAGNETISM_INFO magnet = new Device_SDK.KEY_MAGNETISM_INFO();
            magnet.cbDKSMode = 2;
            magnet.TGL.TGLKey.cbMakePos = 10;
            magnet.TGL.TGLKey.cbBreakPos = 10;
            magnet.TGL.TGLKey.wPressTime = Convert.ToUInt16(sl_SpanTime_TGL.Value);
            magnet.TGL.TGLKey.FunData.cbFunctionIndex = Convert.ToByte(btn_TGL.Tag);
            if (Applybtn != null && Device_SDK.SetDKS(magnet, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 218))
            {
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "TGL";
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 218;
                MsgBox msg = new MsgBox(Internationalization.FindString("Utility.CV.SaveSuss"));
                msg.ShowDialog();
                InitDistance(false);
            }
        }

        /// <summary>
        /// Mirrors sl_SpanTime_ValueChanged for the toggle slider and its label.
        /// </summary>
        private void sl_SpanTime_TGL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender == null)
            {
                return;
            }
            if (tbl_SpanTime_TGL != null)
            {
                tbl_SpanTime_TGL.Text = sl_SpanTime_TGL.Value.ToString() + " ms";
            }
        }
        private void chk_OpenLightMode_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// The Tag is parsed as an int and kept in rdFocusMode. It is then narrowed to a byte for
        /// custom-data slot 1, and since the cast is unchecked a Tag of 256 would be sent as 0.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdSender = sender as RadioButton;
            rdFocusMode = Convert.ToInt32(rdSender.Tag);
            Device_SDK.DeviceApi_SetCustomData(new StringBuilder(mDeviceCLS.DEVICE_ID), 1, (byte)rdFocusMode);

        }
        /// <summary>
        /// A null sender means the call came from code: then only the tab follows the box. A real
        /// click also sends the rapid-trigger settings with AdRt_Send(0). Tab 0 is shown when
        /// unchecked, and tab 1 when checked or indeterminate.
        /// </summary>
        private void chk_SwitchRtMode_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Byte TYPE = 0;
                AdRt_Send(TYPE);
            }

            if (chk_SwitchRtMode.IsChecked == false)
            {
                tab_Switch_Mode.SelectedIndex = 0;
            }
            else
            {
                tab_Switch_Mode.SelectedIndex = 1;
            }
        }
        /// <summary>
        /// Called from code with a null sender, this does nothing; a real click sends the settings,
        /// and visibility is handled by the Checked and Unchecked handlers.
        /// </summary>
        private void chk_OnOffRt_Click(object sender, RoutedEventArgs e)
        {

            if (sender != null)
            {
                Byte TYPE = 0;
                AdRt_Send(TYPE);
            }
        }
        /// <summary>
        /// Shows the macro panel only when macros are enabled and the panel is Hidden; a Collapsed
        /// panel stays collapsed.
        /// </summary>
        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MacroList_Enable == true && gd_Marco.Visibility == System.Windows.Visibility.Hidden)
            {
                gd_Marco.Visibility = System.Windows.Visibility.Visible;
            }

        }
        /// <summary>
        /// Checked and Unchecked share this logic. Hidden keeps the panel's layout space, so the
        /// surrounding controls don't move.
        /// </summary>
        private void chk_OnOffRt_Checked(object sender, RoutedEventArgs e)
        {
            if (chk_OnOffRt.IsChecked == true)
            {
                spl_Rt.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                spl_Rt.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private void chk_OnOffRt_Unchecked(object sender, RoutedEventArgs e)
        {
            if (chk_OnOffRt.IsChecked == true)
            {
                spl_Rt.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                spl_Rt.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Loads key 0 of the advanced layer into the distance controls and flag boxes and selects
        /// the matching mode tab. It does nothing while the profile has no rapid-trigger table.
        /// </summary>
        private void ReCheckRt()
        {
            if (mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable == null)
            {
                return;
            }
            var result = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, 0, Device_SDK.KEYBOARD_ADVANCED_LAYER).Data;
            cbMakeDistance.Value = result.cbMakePos / MakeRtPs;
            sld_Trd.Value = result.cbTriggerDistance / MakeRtPs;
            sld_Mkd.Value = result.cbMakeDistance / MakeRtPs;
            sld_Bkd.Value = result.cbBreakDistance / MakeRtPs;
            chk_OnOffRt.IsChecked = GetBitInByte(result.cbFlag, 0);
            chk_SwitchRtMode.IsChecked = GetBitInByte(result.cbFlag, 1);
            if ((bool)chk_SwitchRtMode.IsChecked == true)
            {
                tab_Switch_Mode.SelectedIndex = 1;
            }
            else
            {
                tab_Switch_Mode.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// This copies a profile on the device. The source comes from the clicked button's Tag, and
        /// the target is the name built from the dialog's Profile_Index.
        /// </summary>
        private void tbl_ReCover(object sender, RoutedEventArgs e)
        {
            Button btn_Sender = sender as Button;
            var wd_CV = new CoverProfile();
            if (wd_CV.ShowDialog() == true)
            {
                // Only a positive Profile_Index from the dialog leads to the copy.
                if (wd_CV.Profile_Index > 0)
                {
                    // The button's Tag is the shown name; the onboard profile goes under the daemon's name.
                    string source = btn_Sender.Tag.ToString() == Internationalization.FindString("Utility.Profile.Onboard") ? "板载配置" : btn_Sender.Tag.ToString();
                    // The target name is "Profile " followed by the one-based index, so index 3
                    // writes "Profile 3".
                    if (Device_SDK.CoverProfile(mDeviceCLS.DEVICE_ID, "Profile " + wd_CV.Profile_Index.ToString(), source))
                    {
                        var Profile_index = comPofile.SelectedIndex;
                        // If the overwritten profile is the one shown, meaning the zero-based
                        // SelectedIndex 2 for Profile_Index 3, the selection is set to -1 and back
                        // so the change handler runs again and reloads it.
                        if ((comPofile.SelectedIndex + 1) == wd_CV.Profile_Index)
                        {
                            comPofile.SelectedIndex = -1;
                            comPofile.SelectedIndex = Profile_index;
                        }
                    }
                }
            }
        }
        private void Item_Click(object sender, RoutedEventArgs e)
        {

        }
        private void tbl_ReComd_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void comPofile_DropDownClosed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// On each left press this builds a new two-item menu anchored to comPofile. Marking the
        /// event handled keeps the combo box's own drop-down from opening.
        /// </summary>
        private void ComboBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ContextMenu contextMenu = new ContextMenu();
                contextMenu.Items.Add(new MenuItem() { Header = "Option 1" });
                contextMenu.Items.Add(new MenuItem() { Header = "Option 2" });
                contextMenu.PlacementTarget = comPofile;
                contextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        #region 磁轴专用
        /// <summary>
        /// Marking every key handled keeps the control from being changed from the keyboard.
        /// </summary>
        private void cbMakeDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Opens the shared slider for one of four distance labels. D1 and D4 range from 0.7 to D2
        /// − 0.05, and D2 and D3 from D1 + 0.05 to 3.6. With D1 at 1.2 and D2 at 2.0, the D1 slider
        /// spans 0.7 to 1.95. SldType records which pair the mouse-up handler updates.
        /// </summary>
        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            if (sender != null)
            {
                switch ((sender as StackPanel).Name)
                {
                    case "spl_D1":
                        // The labels are parsed with the current culture. The value is set before
                        // the range, and WPF coerces it into the range once Maximum and Minimum
                        // change.
                        mySlider.Value = Convert.ToDouble(tbl_D1.Text);
                        mySlider.Maximum = Convert.ToDouble(tbl_D2.Text) - 0.05;
                        mySlider.Minimum = 0.7;
                        SldType = 1;
                        break;
                    case "spl_D2":
                        mySlider.Value = Convert.ToDouble(tbl_D2.Text);
                        mySlider.Maximum = 3.6;
                        mySlider.Minimum = Convert.ToDouble(tbl_D1.Text) + 0.05;
                        SldType = 2;
                        break;
                    case "spl_D3":
                        mySlider.Value = Convert.ToDouble(tbl_D3.Text);
                        mySlider.Maximum = 3.6;
                        mySlider.Minimum = Convert.ToDouble(tbl_D1.Text) + 0.05;
                        SldType = 3;
                        break;
                    case "spl_D4":
                        mySlider.Value = Convert.ToDouble(tbl_D4.Text);
                        mySlider.Maximum = Convert.ToDouble(tbl_D2.Text) - 0.05;
                        mySlider.Minimum = 0.7;
                        SldType = 4;
                        break;
                }
                mySlider.Visibility = System.Windows.Visibility.Visible;
                valueTextBlock.Visibility = System.Windows.Visibility.Visible;
                // Focusing the slider is what lets sld_LostFocus hide it again later.
                mySlider.Focus();
            }

        }
        /// <summary>
        /// The slider is hidden only when the mouse is not over it or any of its parts, so clicking
        /// its own thumb does not close it.
        /// </summary>
        private void sld_LostFocus(object sender, RoutedEventArgs e)
        {
            var hit = (DependencyObject)Mouse.DirectlyOver;
            if (hit == null || IsMouseOverSlider(hit) == false)
            {
                mySlider.Visibility = System.Windows.Visibility.Hidden;
                valueTextBlock.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private void sld_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Walks up the visual tree from the hit element and returns true if any ancestor, or the
        /// element itself, is mySlider.
        /// </summary>
        private bool IsMouseOverSlider(DependencyObject element)
        {
            while (element != null)
            {
                if (element == mySlider)
                {
                    return true;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            return false;
        }
        /// <summary>
        /// Copies the value to both labels of the active pair: D1 and D4 always end up equal, as do
        /// D2 and D3.
        /// </summary>
        private void mySlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (SldType == 1 || SldType == 4)
            {
                Slider _sender = sender as Slider;
                tbl_D1.Text = _sender.Value.ToString();
                tbl_D4.Text = _sender.Value.ToString();
            }
            if (SldType == 2 || SldType == 3)
            {
                Slider _sender = sender as Slider;
                tbl_D2.Text = _sender.Value.ToString();
                tbl_D3.Text = _sender.Value.ToString();
            }


        }
        /// <summary>
        /// The null check skips updates while valueTextBlock does not exist yet; otherwise the
        /// tooltip and the label both show the new value.
        /// </summary>
        private void mySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (valueTextBlock != null)
            {
                mySlider.ToolTip = String.Format("{0}", e.NewValue);
                valueTextBlock.Text = e.NewValue.ToString();
            }
        }
        #endregion
    }
}
