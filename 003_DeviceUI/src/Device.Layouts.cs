/*
 * Builds the key grids of the Device control for the normal, Fn and advanced layers, wires each
 * key to its handlers, and moves per-key settings between those controls and the device through
 * Device_SDK. Normal_Layout and FN_Layout turn a layout string into RadioButtons, tag each with a
 * key value from Relation_Table, and collect them in KeyFunctionList, whose order is the key index
 * used by SwitchBtn and the save handlers. Advance_Layout and Advance_Fn_Layout do the same with
 * CheckBoxes in gd_Advanced, filling KeySettingList or KeySettingList_Fn; selecting a checkbox
 * reads that key's rapid-trigger data into the shared sliders. The MT and TGL save handlers send a
 * KEY_MAGNETISM_INFO for the key held in Applybtn and, on success, mark it in the UI and in
 * mPROFILE_TYPE. The other handlers show or hide panels and drive one popup slider whose range
 * depends on which distance label was clicked.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    /// <summary>
    /// Device.xaml 的互動邏輯

    /// </summary>

    public partial class Device : UserControl, IDeviceAction
    {
        /// <summary>
        /// Selects key i again on the new layer; -1 (no key was checked) selects none. Any other
        /// value must be a valid KeyFunctionList index.
        /// </summary>
        public void SwitchBtn(int i)
        {
            // The index counts positions in the KeyFunctionList built by the most recent layout
            // call, so it has to be taken from the current list rather than from an earlier
            // layout.
            if (i >= 0)
            {
                // Setting IsChecked from code does not raise the Click event, so RadioButton_Click
                // is called directly, with null event args, to run the same selection logic a user
                // click would.
                this.KeyFunctionList[i].IsChecked = true;
                this.RadioButton_Click(this.KeyFunctionList[i], null);
            }
        }
        public void Normal_Layout()
        {
            // Clearing first leaves the new grid as the only child, so the loop below sees only
            // the buttons of this layout.
            gd_function.Children.Clear();
            // GetLayoutGrid builds the grid from the layout string with the KeyFuntonStyle
            // resource; the as-cast passes null if that resource is not a Style.
            gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, this.FindResource("KeyFuntonStyle") as Style));
            // Emptying the list makes each button's position equal its order in the new grid, and
            // that position is the key number sent to the device and used as the index into
            // mPROFILE_TYPE key tables.
            this.KeyFunctionList.Clear();
            foreach (object obj in gd_function.Children)
            {
                if (obj is Grid)
                {
                    foreach (object child in ((Grid)obj).Children)
                    {
                        if (child is RadioButton)
                        {
                            RadioButton btnElement = child as RadioButton;
                            btnElement.Click += RadioButton_Click;
                            // The key value is looked up by the button's displayed Content; the
                            // null check below handles labels that have no entry of their own.
                            btnElement.Tag = Relation_Table.Normal_KeyBox[btnElement.Content];
                            // Any exception in this block, such as a null Content in ToString, is
                            // ignored; the button then keeps the Tag set above and stays enabled.
                            try
                            {
                                // A label that contains the characters |\ but has no entry of its
                                // own, for example one with more text around them, falls back to
                                // the entry keyed exactly "|\\".
                                if (btnElement.Tag == null && btnElement.Content.ToString().Contains("|\\"))
                                {
                                    btnElement.Tag = Relation_Table.Normal_KeyBox["|\\"];
                                }
                                // A key value of "245" leaves the button disabled, so it cannot be
                                // picked on this layer.
                                if (btnElement.Tag != null && btnElement.Tag.ToString() == "245")
                                {
                                    btnElement.IsEnabled = false;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // The Contains check keeps each button in the list once, so indexes
                            // are not shifted by a repeated child.
                            if (!KeyFunctionList.Contains(btnElement))
                            {
                                KeyFunctionList.Add(btnElement);
                            }
                        }
                    }
                }
            }
        }
        public void FN_Layout()
        {
            gd_function.Children.Clear();
            // Same steps as Normal_Layout, but from the Fn layout string, with values looked up in
            // Fn_KeyBox.
            gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Fn_LayoutStr, this.FindResource("KeyFuntonStyle") as Style));
            this.KeyFunctionList.Clear();
            foreach (object obj in gd_function.Children)
            {
                if (obj is Grid)
                {
                    foreach (object child in ((Grid)obj).Children)
                    {
                        if (child is RadioButton)
                        {
                            RadioButton btnElement = child as RadioButton;
                            btnElement.Click += RadioButton_Click;
                            btnElement.Tag = Relation_Table.Fn_KeyBox[btnElement.Content];
                            // Unlike the normal layer, each Fn key shows its label as a tooltip.
                            btnElement.ToolTip = btnElement.Content;
                            try
                            {
                                if (btnElement.Tag == null && btnElement.Content.ToString().Contains("|\\"))
                                {
                                    // The |\ fallback reads Normal_KeyBox, not Fn_KeyBox, so this
                                    // key gets its normal-layer value on the Fn layer too.
                                    btnElement.Tag = Relation_Table.Normal_KeyBox["|\\"];
                                }
                                if (btnElement.Tag != null && btnElement.Tag.ToString() == "245")
                                {
                                    btnElement.IsEnabled = false;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            if (!KeyFunctionList.Contains(btnElement))
                            {
                                KeyFunctionList.Add(btnElement);
                            }
                        }
                    }
                }
            }
        }
        public void Advance_Layout()
        {
            // 2024/10/19：功能組fn layout與 進階設定layout不能重複 例如+和｜列表都有 導致兩個按鍵value重複 進階設定怪怪的 如果為空就不執行
            if (gd_Advanced == null)
            {
                return;
            }
            // 2024/10/19：advanced layout 是根據button layout 去定位 需要Clear掉上個layout的子物件
            gd_Advanced.Children.Clear();
            // The advanced grid comes from its own layout string with CheckBoxStyle2 and an extra
            // argument of 1, so its children are CheckBoxes rather than RadioButtons.
            gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Cus_LayoutStr, this.FindResource("CheckBoxStyle2") as Style, 1));
            // After clearing, a checkbox's position in KeySettingList is the key index passed as a
            // byte to GetKEY_RAPID_TRIGGER_INFO.
            this.KeySettingList.Clear();
            foreach (object obj in gd_Advanced.Children)
            {
                if (obj is Grid)
                {
                    foreach (object child in ((Grid)obj).Children)
                    {
                        if (child is CheckBox)
                        {

                            CheckBox btnM = (CheckBox)child;
                            // Undoes any check made while ckSetting is off, so keys stay selected
                            // only in setting mode.
                            btnM.Checked += delegate (object s, RoutedEventArgs e)
                            {
                                if (this.ckSetting.IsChecked == false)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                            };
                            // With the left button held down and setting mode on, entering a key
                            // checks it, so dragging across the grid selects several keys; each
                            // key entered loads its own data, leaving the panel showing the last
                            // one.
                            btnM.MouseEnter += delegate (object s, MouseEventArgs e)
                            {
                                if (e.LeftButton == MouseButtonState.Pressed && this.ckSetting.IsChecked.GetValueOrDefault())
                                {
                                    (s as CheckBox).IsChecked = true;
                                    // The checkbox is found by reference; its position in the list
                                    // is the device key index.
                                    int index = KeySettingList.FindIndex((CheckBox v) => v == (s as CheckBox));
                                    // Reads this key's rapid-trigger data on
                                    // KEYBOARD_ADVANCED_LAYER from the device.
                                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, (Byte)Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                    // Raw device values are divided by MakeRtPs to get slider
                                    // units; note that cbMakePos feeds cbMakeDistance, while
                                    // cbMakeDistance feeds sld_Mkd.
                                    cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                    sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                    sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                    sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                    // Bit 0 of cbFlag sets the rapid-trigger on/off box and bit 1
                                    // the mode box; assigning them raises their Checked or
                                    // Unchecked handlers, which update the panel.
                                    chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                    chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                    // The checkbox's Tag keeps the make position as text, taken
                                    // from the control after it was set.
                                    this.KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                }
                            };
                            // The click is handled here instead of by the CheckBox itself: in
                            // setting mode the box is toggled in code and the event is marked
                            // handled, so the default toggle does not flip it back.
                            btnM.PreviewMouseLeftButtonDown += delegate (object s, MouseButtonEventArgs e)
                            {
                                if (this.ckSetting.IsChecked == true)
                                {
                                    // Unchecking a key loads nothing; only a key being newly
                                    // checked refreshes the sliders.
                                    if ((s as CheckBox).IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = false;
                                    }
                                    else
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList.FindIndex((CheckBox v) => v == (s as CheckBox));
                                        Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, (Byte)Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                        cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                        this.KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                    e.Handled = true;
                                }
                                else if (this.ckSetting.IsChecked == false)
                                {
                                    // When setting mode is off, the first click turns ckSetting on
                                    // before checking the box, so the Checked handler sees setting
                                    // mode and keeps the check.
                                    this.ckSetting.IsChecked = true;
                                    (s as CheckBox).IsChecked = true;
                                    int index = KeySettingList.FindIndex((CheckBox v) => v == (s as CheckBox));
                                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, (Byte)Device_SDK.KEYBOARD_ADVANCED_LAYER);
                                    cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                    sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                    sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                    sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                    chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                    chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                    this.KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                    e.Handled = true;
                                }
                            };
                            // The checkbox is added after its handlers are attached and before any
                            // event can fire, so the FindIndex calls inside them find it.
                            KeySettingList.Add(btnM);
                        }
                    }
                }
            }
        }
        public void Advance_Fn_Layout()
        {
            // 2024/10/19：功能組fn layout與 進階設定layout不能重複 例如+和｜列表都有 導致兩個按鍵value重複 進階設定怪怪的 如果為空就不執行
            if (gd_Advanced == null)
            {
                return;
            }
            // 2024/10/19：advanced layout 是根據button layout 去定位 需要Clear掉上個layout的子物件
            gd_Advanced.Children.Clear();
            // Same steps as Advance_Layout, from the Fn custom layout string, filling
            // KeySettingList_Fn instead.
            gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_CusFn_LayoutStr, this.FindResource("CheckBoxStyle2") as Style, 1));
            this.KeySettingList_Fn.Clear();
            foreach (object obj in gd_Advanced.Children)
            {
                if (obj is Grid)
                {
                    foreach (object child in ((Grid)obj).Children)
                    {
                        if (child is CheckBox)
                        {

                            CheckBox btnM = (CheckBox)child;
                            btnM.Checked += delegate (object s, RoutedEventArgs e)
                            {
                                if (this.ckSetting.IsChecked == false)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                            };
                            btnM.MouseEnter += delegate (object s, MouseEventArgs e)
                            {
                                if (e.LeftButton == MouseButtonState.Pressed && this.ckSetting.IsChecked.GetValueOrDefault())
                                {
                                    (s as CheckBox).IsChecked = true;
                                    int index = KeySettingList_Fn.FindIndex((CheckBox v) => v == (s as CheckBox));
                                    // The Fn grid reads with the layer argument 0x01, not
                                    // KEYBOARD_ADVANCED_LAYER as the advanced grid does; the index
                                    // is the checkbox's position in KeySettingList_Fn.
                                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, 0x01);
                                    cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                    sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                    sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                    sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                    chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                    chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                    this.KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                }
                            };
                            btnM.PreviewMouseLeftButtonDown += delegate (object s, MouseButtonEventArgs e)
                            {
                                if (this.ckSetting.IsChecked == true)
                                {
                                    if ((s as CheckBox).IsChecked == true)
                                    {
                                        (s as CheckBox).IsChecked = false;
                                    }
                                    else
                                    {
                                        (s as CheckBox).IsChecked = true;
                                        int index = KeySettingList_Fn.FindIndex((CheckBox v) => v == (s as CheckBox));
                                        Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, 0x01);
                                        cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                        sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                        sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                        sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                        chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                        chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                        this.KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                    }
                                    e.Handled = true;
                                }
                                else if (this.ckSetting.IsChecked == false)
                                {
                                    // Turning ckSetting on first keeps the Checked handler from
                                    // clearing this box, as on the advanced grid.
                                    this.ckSetting.IsChecked = true;
                                    (s as CheckBox).IsChecked = true;
                                    int index = KeySettingList_Fn.FindIndex((CheckBox v) => v == (s as CheckBox));
                                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO var = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)index, 0x01);
                                    cbMakeDistance.Value = var.Data.cbMakePos / MakeRtPs;
                                    sld_Bkd.Value = var.Data.cbBreakDistance / MakeRtPs;
                                    sld_Mkd.Value = var.Data.cbMakeDistance / MakeRtPs;
                                    sld_Trd.Value = var.Data.cbTriggerDistance / MakeRtPs;
                                    chk_OnOffRt.IsChecked = GetBitInByte(var.Data.cbFlag, 0);
                                    chk_SwitchRtMode.IsChecked = GetBitInByte(var.Data.cbFlag, 1);
                                    this.KeySettingList_Fn[index].Tag = cbMakeDistance.Value.ToString();
                                    e.Handled = true;
                                }
                            };
                            KeySettingList_Fn.Add(btnM);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the lowest one or two bytes of number, low byte first, whatever the machine's
        /// byte order.
        /// </summary>
        public byte[] ConvertNumberToByteArray(int number, int byteLength)
        {
            if (byteLength < 1 || byteLength > 2)
            {
                // Any length other than 1 or 2 throws before any conversion.
                throw new ArgumentOutOfRangeException(nameof(byteLength), "The byte length must be between 1 and 2.");
            }

            // For 300 (0x0000012C), a little-endian machine gives [2C,01,00,00], reversed to
            // [00,00,01,2C]; a big-endian machine gives [00,00,01,2C] with no reversal, so both
            // reach the same order.
            byte[] numberBytes = BitConverter.GetBytes(number);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(numberBytes);
            }
            byte[] rbuffer = new byte[byteLength];


            // GetBytes on an int always yields 4 bytes, so this branch always runs; index 3 is the
            // low byte and index 2 the next.
            if (numberBytes.Length == 4)
            {
                // Tracing 300 gives [0x2C,0x01] for length 2 and [0x2C] for length 1; higher bytes
                // are dropped, so 70000 (0x11170) gives [0x70,0x11].
                rbuffer[0] = numberBytes[3];
                if (byteLength > 1)
                {
                    rbuffer[1] = numberBytes[2];
                }
            }
            return rbuffer;
        }

        #region Normal Setting 按鍵設定






        /// <summary>
        /// 改變點動值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMT_Save_Click(object sender, RoutedEventArgs e)
        {
            var KeyTime = ConvertNumberToByteArray(Convert.ToUInt16(sl_SpanTime.Value), 2);
            // Mode 0 fills the MT branch: make and break positions fixed at 10, press time from
            // the slider (Convert.ToUInt16 rounds it and throws outside 0 to 65535), and click and
            // press functions from the Tags of btn_Mt1 and btn_Mt2.
            KEY_MAGNETISM_INFO var = new KEY_MAGNETISM_INFO()
            {
                cbDKSMode = 0,
                MT = new KEY_MAGNETISM_INFO_MT()
                {
                    MTKey = new KEY_DKS_MT_KEY_INFO_MT()
                    {
                        cbMakePos = 10,
                        cbBreakPos = 10,
                        wPressTime = Convert.ToUInt16(sl_SpanTime.Value),
                        cbClickFunData = new BUTTON_FUNCTION_DATA()
                        {
                            cbFunctionIndex = Convert.ToByte(btn_Mt1.Tag)
                        },
                        cbPressFunData = new BUTTON_FUNCTION_DATA()
                        {
                            cbFunctionIndex = Convert.ToByte(btn_Mt2.Tag)
                        },
                    }
                },
            };
            // The null check on Applybtn comes first, so SetDKS is never reached without a
            // selected key; the key index is Applybtn's position in KeyFunctionList, and
            // Convert.ToByte throws if FindIndex returns -1.
            if (Applybtn != null && SetDKS(var, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 0xDA))
            {
                // On success the key is marked with a tooltip and a red background, and the
                // in-memory profile entry at the same model and key index gets 0xDA, matching the
                // value sent.
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "Hold Tap";
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xDA;
                MsgBox msg = new MsgBox(Internationalization.FindString("Utility.CV.SaveSuss"));
                msg.ShowDialog();
            }
            // InitDistance runs whether or not the save succeeded, unlike the TGL handler, which
            // calls it only on success.
            InitDistance();
        }
        /// <summary>
        /// MT SPAN TIME 能設定幾毫秒後的按鍵才會動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sl_SpanTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender != null)
            {
                // ValueChanged can fire while the XAML is still loading, before tbl_SpanTime
                // exists, so the label is written only once it is there.
                if (tbl_SpanTime != null)
                {
                    tbl_SpanTime.Text = sl_SpanTime.Value.ToString() + " ms";
                }
            }
        }
        /// <summary>
        /// 改變MACRO延時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTGL_Save_Click(object sender, RoutedEventArgs e)
        {
            var KeyTime = ConvertNumberToByteArray(200, 2);
            // Mode 2 fills the TGL branch with fixed make and break positions of 10, the press
            // time from sl_SpanTime_TGL and the function from btn_TGL's Tag; KeyTime above is not
            // used in the payload.
            KEY_MAGNETISM_INFO var = new KEY_MAGNETISM_INFO()
            {
                cbDKSMode = 2,
                TGL = new KEY_MAGNETISM_INFO_TGL()
                {
                    TGLKey = new KEY_DKS_MT_KEY_INFO_TGL()
                    {
                        cbMakePos = 10,
                        cbBreakPos = 10,
                        wPressTime = Convert.ToUInt16(sl_SpanTime_TGL.Value),
                        FunData = new BUTTON_FUNCTION_DATA()
                        {
                            cbFunctionIndex = Convert.ToByte(btn_TGL.Tag)
                        },
                    }
                },
            };
            // Same key lookup and guards as the MT save, with the same 0xDA value passed to
            // SetDKS.
            if (Applybtn != null && SetDKS(var, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 0xDA))
            {
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "TGL";
                KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xDA;
                MsgBox msg = new MsgBox(Internationalization.FindString("Utility.CV.SaveSuss"));
                msg.ShowDialog();
                // InitDistance is called only after a successful save here.
                InitDistance();
            }
        }
        /// <summary>
        /// TGL SPAN TIME 能設定幾毫秒後的按鍵才會動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sl_SpanTime_TGL_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender != null)
            {
                // Guards against the early ValueChanged during loading, as in the MT handler.
                if (tbl_SpanTime_TGL != null)
                {
                    tbl_SpanTime_TGL.Text = sl_SpanTime_TGL.Value.ToString() + " ms";
                }
            }
        }

        private void chk_OpenLightMode_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var curRadio = sender as RadioButton;
            // The radio button's Tag is parsed as an int (a null Tag gives 0), kept in
            // rdFocusMode, then sent as a byte under custom-data index 1.
            rdFocusMode = Convert.ToInt32(curRadio.Tag);
            DeviceApi_SetCustomData(new StringBuilder(mDeviceCLS.DEVICE_ID), 1, (byte)rdFocusMode);
        }
        private void chk_SwitchRtMode_Click(object sender, RoutedEventArgs e)
        {
            // A non-null sender marks a real click; AdRt_Send is then called with 0x00.
            if (sender != null)
            {
                byte btnSta = 0x00;
                AdRt_Send(btnSta);
            }
            // The tab follows the box: unchecked shows tab 0, and both checked and an undetermined
            // state show tab 1.
            if (chk_SwitchRtMode.IsChecked == false)
            {
                tab_Switch_Mode.SelectedIndex = 0;
            }
            else
            {
                tab_Switch_Mode.SelectedIndex = 1;
            }
        }

        private void chk_OnOffRt_Click(object sender, RoutedEventArgs e)
        {
            // Same send as the mode box, so either rapid-trigger box pushes the current state to
            // the device.
            if (sender != null)
            {
                byte btnSta = 0x00;
                AdRt_Send(btnSta);
            }
        }

        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The macro grid is shown only when macros are enabled and it is Hidden; a Collapsed
            // grid is left as it is.
            if (this.MacroList_Enable && this.gd_Marco.Visibility == System.Windows.Visibility.Hidden)
            {
                this.gd_Marco.Visibility = System.Windows.Visibility.Visible;
            }
        }
        private void chk_OnOffRt_Checked(object sender, RoutedEventArgs e)
        {
            // The Checked and Unchecked handlers share this logic and read the current state, so
            // spl_Rt follows the box whichever event fires, including changes made from code by
            // ReCheckRt.
            if (chk_OnOffRt.IsChecked == true)
            {
                spl_Rt.Visibility = Visibility.Visible;
            }
            else
            {
                spl_Rt.Visibility = Visibility.Collapsed;
            }
        }

        private void chk_OnOffRt_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same logic as the Checked handler; a null state collapses the panel.
            if (chk_OnOffRt.IsChecked == true)
            {
                spl_Rt.Visibility = Visibility.Visible;
            }
            else
            {
                spl_Rt.Visibility = Visibility.Collapsed;
            }
        }
        #endregion



        private void ReCheckRt()
        {
            // Runs only when the profile has a rapid-trigger table; the panel is then filled from
            // key 0 of KEYBOARD_ADVANCED_LAYER.
            if (mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable != null)
            {
                var data = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, 0, Device_SDK.KEYBOARD_ADVANCED_LAYER).Data;
                cbMakeDistance.Value = data.cbMakePos / MakeRtPs;
                sld_Trd.Value = data.cbTriggerDistance / MakeRtPs;
                sld_Mkd.Value = data.cbMakeDistance / MakeRtPs;
                sld_Bkd.Value = data.cbBreakDistance / MakeRtPs;
                chk_OnOffRt.IsChecked = GetBitInByte(data.cbFlag, 0);
                chk_SwitchRtMode.IsChecked = GetBitInByte(data.cbFlag, 1);

                // The tab is chosen from the mode box just set from bit 1 of cbFlag.
                if (chk_SwitchRtMode.IsChecked == true)
                {
                    tab_Switch_Mode.SelectedIndex = 1;
                }
                else
                {
                    tab_Switch_Mode.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// 重置鍵的error按鈕負責重置鍵盤的DB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbl_ReCover(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose Tag names the source profile; the dialog supplies
            // the target profile number.
            System.Windows.Controls.Button tbl = sender as System.Windows.Controls.Button;
            CoverProfile dialog = new CoverProfile();
            if (dialog.ShowDialog() == true)
            {
                // A Profile_Index of 0 or less means nothing was picked, and no device call is
                // made. The button's Tag supplies the source profile, the onboard one under the
                // daemon's name.
                string source = tbl.Tag.ToString() == Internationalization.FindString("Utility.Profile.Onboard") ? "板载配置" : tbl.Tag.ToString();
                // The target is named from the dialog's number, so Profile_Index 2 targets
                // "Profile 2".
                if (dialog.Profile_Index > 0 && Device_SDK.CoverProfile(mDeviceCLS.DEVICE_ID, "Profile " + dialog.Profile_Index.ToString(), source))
                {
                    // check if exporting the selected profile
                    int tmpIdx = this.comPofile.SelectedIndex;
                    // Profile_Index counts from 1 and the combo box from 0, so index 2 matches
                    // SelectedIndex 1, the profile on screen.
                    if (dialog.Profile_Index == this.comPofile.SelectedIndex + 1)
                    {
                        // Setting the same index again raises no SelectionChanged, so passing
                        // through -1 forces the overwritten profile to load again.
                        this.comPofile.SelectedIndex = -1;
                        this.comPofile.SelectedIndex = tmpIdx;
                    }
                }
            }
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tbl_ReComd_MouseEnter(Object sender, MouseEventArgs e)
        {
        }

        private void comPofile_DropDownClosed(object sender, EventArgs e)
        {
        }

        private void ComboBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Each click builds a new two-item menu anchored to comPofile instead of opening
                // the combo box's own list.
                ContextMenu contextMenu = new ContextMenu();
                MenuItem menuItem1 = new MenuItem { Header = "Option 1" };
                MenuItem menuItem2 = new MenuItem { Header = "Option 2" };

                contextMenu.Items.Add(menuItem1);
                contextMenu.Items.Add(menuItem2);

                contextMenu.PlacementTarget = comPofile;
                contextMenu.IsOpen = true;

                e.Handled = true; // Prevent the ComboBox from opening
            }
        }

        private void cbMakeDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallows every key so the make-distance value cannot be changed from the keyboard.
            e.Handled = true;
        }
        /// <summary>
        /// 0 means no distance label has been clicked yet, and mySlider_PreviewMouseUp then writes
        /// nothing.
        /// </summary>
        int SldType = 0;//1:mkd bkd,2:mkd trd,3:trd mkd,4:bkd mkd
        /// <summary>
        /// 更改滑軌數值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // The sender must be a StackPanel; its name picks which distance the shared slider
                // edits and what range it gets.
                switch ((sender as StackPanel).Name)
                {
                    // D1 runs from 0.7 to 0.05 below D2, so with D2 at 3.0 the slider spans 0.7 to
                    // 2.95 and D1 stays below D2.
                    case "spl_D1"://MKD BKD
                        mySlider.Value = Convert.ToDouble(tbl_D1.Text);
                        mySlider.Maximum = Convert.ToDouble(tbl_D2.Text) - 0.05;
                        mySlider.Minimum = 0.7;
                        SldType = 1;
                        break;
                    case "spl_D2"://MKD TRD
                        mySlider.Value = Convert.ToDouble(tbl_D2.Text);
                        mySlider.Maximum = 3.6;
                        // D2 runs from 0.05 above D1 up to 3.6, so with D1 at 1.0 the slider spans
                        // 1.05 to 3.6.
                        mySlider.Minimum = Convert.ToDouble(tbl_D1.Text) + 0.05;
                        SldType = 2;
                        break;
                    case "spl_D3"://TRD MKD
                        // D3 shares D2's range, since both labels show the same value after a
                        // mouse-up.
                        mySlider.Value = Convert.ToDouble(tbl_D3.Text);
                        mySlider.Maximum = 3.6;
                        mySlider.Minimum = Convert.ToDouble(tbl_D1.Text) + 0.05;
                        SldType = 3;
                        break;
                    case "spl_D4"://BKD MKD
                        mySlider.Value = Convert.ToDouble(tbl_D4.Text);
                        // D4 shares D1's range, since both labels show the same value after a
                        // mouse-up.
                        mySlider.Maximum = Convert.ToDouble(tbl_D2.Text) - 0.05;
                        mySlider.Minimum = 0.7;
                        SldType = 4;
                        break;
                }
                // The slider is shown and focused so sld_LostFocus can hide it once the user moves
                // on.
                mySlider.Visibility = Visibility.Visible;
                valueTextBlock.Visibility = Visibility.Visible;
                mySlider.Focus();
            }
        }

        private void sld_LostFocus(object sender, RoutedEventArgs e)
        {
            // The element under the mouse decides whether the slider stays; focus can leave it
            // while the pointer is still on one of its parts.
            DependencyObject currentElement = (DependencyObject)Mouse.DirectlyOver;
            // The slider and its text are hidden when nothing is under the mouse or the element
            // under it is not inside mySlider.
            if (!(currentElement != null && IsMouseOverSlider(currentElement)))
            {
                mySlider.Visibility = Visibility.Collapsed;
                valueTextBlock.Visibility = Visibility.Collapsed;
            }
        }
        private void sld_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private bool IsMouseOverSlider(DependencyObject element)
        {
            // Walks up the visual tree from the element until it reaches mySlider or runs out of
            // parents.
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
        private void mySlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Types 1 and 4 edit one value shown in both D1 and D4, so both labels are updated;
            // text is written only on mouse-up, so dragging does not change the labels.
            if (SldType == 1 || SldType == 4)
            {
                var slider = sender as Slider;
                tbl_D1.Text = slider.Value.ToString();
                tbl_D4.Text = slider.Value.ToString();
            }
            // Types 2 and 3 likewise write the same value to D2 and D3, for example 1.25 becomes
            // "1.25" in both.
            if (SldType == 2 || SldType == 3)
            {
                var slider = sender as Slider;
                tbl_D2.Text = slider.Value.ToString();
                tbl_D3.Text = slider.Value.ToString();


            }
        }
    }
}
