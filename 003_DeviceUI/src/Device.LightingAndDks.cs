/*
 * Handles the key-panel features of the Device control: the rapid-trigger distance panel, the
 * lighting controls, macro assignment to a key, factory resets and the four-stage DKS editor.
 * Input from sliders, check boxes and pickers is packed into SDK structures and written to the
 * device identified by mDeviceCLS.DEVICE_ID. After a successful write, the matching entry in the
 * cached mPROFILE_TYPE is updated so the UI and the cache stay in step without a read-back.
 * Applybtn, the key currently being edited, and the selected layer (list_KeyModel,
 * KEYBOARD_ADVANCED_LAYER) choose which table entry a write targets. Most lighting handlers end by
 * calling LightSetting, which sends the whole lighting state at once.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    /// <summary>
    /// Interaction logic for Device.xaml
    /// </summary>
    public partial class Device : UserControl, IDeviceAction
    {
        /// <summary>
        /// Shows one key's rapid-trigger record in the panel. When ckSetting is checked (per-key
        /// mode), it also stores the record in the cached profile table. In global mode it only
        /// refreshes the panel controls. With the default KeyIndex of -1, no list index matches, so
        /// nothing happens in per-key mode.
        /// </summary>
        public void ReView_Distance_Old(KEY_RAPID_TRIGGER_INFO tempINFO, int KeyIndex = -1)
        {
            if (ckSetting.IsChecked == true)
            {
                // Counts the checked keys. The panel controls are refreshed only when exactly one
                // key is checked, because with several keys checked no single record can stand for
                // all of them.
                var setCount = KeySettingList.FindAll(v => v.IsChecked == true);
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    if (KeySettingList[i].IsEnabled == true)
                    {
                        // The loop walks the whole list but acts only at i == KeyIndex, and only
                        // when that entry is enabled; a disabled key is neither cached nor shown.
                        if (KeyIndex == i)
                        {
                            KeySettingList[i].Tag = tempINFO.cbMakePos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag = tempINFO.cbFlag;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos = tempINFO.cbMakePos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakPos = tempINFO.cbBreakPos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance = tempINFO.cbTriggerDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance = tempINFO.cbMakeDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance = tempINFO.cbBreakDistance;
                            // The count covers every checked key, not just KeyIndex. The panel can
                            // therefore show KeyIndex's values even when KeyIndex itself is
                            // unchecked but some other single key is checked.
                            if (setCount.Count == 1)
                            {
                                // The distance sliders are loaded only when GetBitInByte reports
                                // bit 7 of cbFlag clear. When it is set, the sliders keep their
                                // previous values, while the on/off and mode boxes below are still
                                // updated.
                                if (!GetBitInByte(tempINFO.cbFlag, 7))
                                {
                                    cbMakeDistance.Value = tempINFO.cbMakePos;
                                    sld_Trd.Value = tempINFO.cbTriggerDistance;
                                    sld_Mkd.Value = tempINFO.cbMakeDistance;
                                    sld_Bkd.Value = tempINFO.cbBreakDistance;
                                }

                                // Bit 0 drives the rapid-trigger switch and bit 1 the mode switch,
                                // the same bit positions AdRt_Send uses when it builds cbFlag.
                                chk_OnOffRt.IsChecked = GetBitInByte(tempINFO.cbFlag, 0);

                                chk_SwitchRtMode.IsChecked = GetBitInByte(tempINFO.cbFlag, 1);

                                if (chk_OnOffRt.IsChecked == false)
                                {
                                    spl_Rt.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    spl_Rt.Visibility = Visibility.Visible;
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
                        }
                    }
                }
            }
            else
            {
                // Global mode: the record updates the panel only and is not copied into
                // mPROFILE_TYPE.
                if (!GetBitInByte(tempINFO.cbFlag, 7))
                {
                    cbMakeDistance.Value = tempINFO.cbMakePos;
                    sld_Trd.Value = tempINFO.cbTriggerDistance;
                    sld_Mkd.Value = tempINFO.cbMakeDistance;
                    sld_Bkd.Value = tempINFO.cbBreakDistance;
                }

                chk_OnOffRt.IsChecked = GetBitInByte(tempINFO.cbFlag, 0);

                chk_SwitchRtMode.IsChecked = GetBitInByte(tempINFO.cbFlag, 1);

                if (chk_OnOffRt.IsChecked == false)
                {
                    spl_Rt.Visibility = Visibility.Hidden;
                }
                else
                {
                    spl_Rt.Visibility = Visibility.Visible;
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
        }

        /// <summary>
        /// Builds rapid-trigger records from the panel and sends them on the current
        /// KEYBOARD_ADVANCED_LAYER. In per-key mode, one record goes per checked key in
        /// AdvancedKeyList; otherwise, one global record is sent. flagType is passed through to the
        /// SDK call unchanged. ShowDistance runs afterwards in both branches.
        /// </summary>
        private void AdRt_Send(byte flagType)
        {
            List<CheckBox> KeyList = new List<CheckBox>();
            KeyList = AdvancedKeyList;
            byte flag = 0;
            // Convert.ToInt16 rounds to the nearest integer, with halves going to the even one: a
            // product of 30.6 becomes 31 and 2.5 becomes 2. The cast to byte then keeps the low 8
            // bits, so 300 becomes 44.
            byte makeDistance = (byte)Convert.ToInt16(sld_Mkd.Value * MakeRtPs);
            byte cbBreakDistance = (byte)Convert.ToInt16(sld_Bkd.Value * MakeRtPs);
            byte cbTriggerDistance = (byte)Convert.ToInt16(sld_Trd.Value * MakeRtPs);
            if (chk_OnOffRt.IsChecked == true)
            {
                flag = SetBitInByte(flag, 0, true);
            }
            if (chk_SwitchRtMode.IsChecked == true)
            {
                flag = SetBitInByte(flag, 1, true);
            }
            // Bit 2 is always set on send; bits 0 and 1 mirror the two check boxes.
            flag = SetBitInByte(flag, 2, true);
            if (ckSetting.IsChecked == true)
            {
                var tempList = KeyList.FindAll(v => v.IsChecked == true);
                // The array always has 79 entries, but only the first tempList.Count are filled.
                // The count byte passed to the SDK tells it how many to read, and the remaining
                // entries stay zeroed.
                RAPID_TRIGGER_TRANSLATE_INFO[] arr = new RAPID_TRIGGER_TRANSLATE_INFO[79];
                for (int i = 0; i < tempList.Count; i++)
                {
                    byte currValue = (byte)Convert.ToInt16(cbMakeDistance.Value * MakeRtPs);
                    arr[i].Data.cbMakePos = currValue;
                    arr[i].Data.cbBreakPos = currValue;
                    arr[i].Data.cbFlag = flag;
                    arr[i].Data.cbTriggerDistance = cbTriggerDistance;
                    arr[i].Data.cbMakeDistance = makeDistance;
                    arr[i].Data.cbBreakDistance = cbBreakDistance;
                    // cbIndex is the key's position in AdvancedKeyList. For example, if the 1st
                    // and 6th boxes are checked, the entries get indexes 0 and 5.
                    arr[i].cbIndex = Convert.ToByte(KeyList.FindIndex(v => v == tempList[i]));
                }
                SetTRIGGER_TRANSLATE_Single_79(mDeviceCLS.DEVICE_ID, arr, Convert.ToByte(tempList.Count), KEYBOARD_ADVANCED_LAYER, flagType);
            }
            else
            {
                RAPID_TRIGGER_TRANSLATE_INFO[] arr = new RAPID_TRIGGER_TRANSLATE_INFO[1];
                byte currValue = (byte)Convert.ToInt16(cbMakeDistance.Value * MakeRtPs);
                arr[0].Data.cbMakePos = currValue;
                arr[0].Data.cbBreakPos = currValue;
                arr[0].Data.cbFlag = flag;
                arr[0].Data.cbTriggerDistance = cbTriggerDistance;
                arr[0].Data.cbMakeDistance = makeDistance;
                arr[0].Data.cbBreakDistance = cbBreakDistance;
                // Index 0xff marks the single record as global rather than tied to one key.
                arr[0].cbIndex = 0xff;
                SetTRIGGER_TRANSLATE_Glo(mDeviceCLS.DEVICE_ID, arr, Convert.ToByte(arr.Count()), KEYBOARD_ADVANCED_LAYER, flagType);
            }
            ShowDistance();
        }

        private void ckSwitchLight_Click(object sender, RoutedEventArgs e)
        {
            LightSetting();
        }

        /// <summary>
        /// The speed slider, brightness slider and colour thumb send on mouse-up. A drag therefore
        /// causes one LightSetting call when the button is released, rather than one call per value
        /// change.
        /// </summary>
        private void sldLightSpeed_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void sldLightBrighines_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void thumb1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        /// <summary>
        /// Moves the colour thumb to the click point, takes the colour from the Map image at that
        /// spot, shows it in BorColor and the three RGB text boxes, and may send it to the device.
        /// </summary>
        private void ii_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(ii);
            double X = p.X;
            double Y = p.Y;
            // The point is clamped so the thumb stays inside SpRGB. A click at X = -3 becomes 0,
            // and a click where X plus the thumb width reaches SpRGB.Width is moved back to
            // SpRGB.Width minus the thumb width.
            if (X <= 0)
            {
                X = 0;
            }
            if (Y <= 0)
            {
                Y = 0;
            }
            if (X + thumb1.Width >= SpRGB.Width)
            {
                X = SpRGB.Width - thumb1.Width;
            }
            if (Y + thumb1.Height >= SpRGB.Height)
            {
                Y = SpRGB.Height - thumb1.Height;
            }
            // The pixel is read 5 units right of and below the clamped top-left corner of the
            // thumb, not at the raw click point.
            System.Drawing.Color b = Map.GetPixel((int)X + 5, (int)Y + 5);
            BorColor.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(b.A, b.R, b.G, b.B));
            txt1.Text = b.R.ToString();
            txt2.Text = b.G.ToString();
            txt3.Text = b.B.ToString();
            Canvas.SetLeft(thumb1, X);
            Canvas.SetTop(thumb1, Y);
            // With no effect selected, or an effect with no Tag, only the preview and thumb move;
            // nothing is sent.
            var temp = comLightEff.SelectedItem as ListBoxItem;
            if (temp != null)
            {
                if (temp.Tag != null)
                {
                    // Only effects tagged "1" or "2" take a user colour, so only they paint the
                    // checked label, if any, and send the lighting.
                    if (temp.Tag.ToString() == "1" || temp.Tag.ToString() == "2")
                    {
                        var swatch = LabelsList.ToList().Find(v => v.IsChecked == true);
                        if (swatch != null) { swatch.Background = BorColor.Background; }
                        LightSetting();
                    }
                }
            }
        }

        /// <summary>
        /// A double-click on a colour slot opens the colour picker; the picked colour fills the
        /// slot, which is checked, and the lighting is sent.
        /// </summary>
        private void Swatch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SettingColor picker = new SettingColor() { Owner = Application.Current.MainWindow };
            // Nothing changes if the dialog is cancelled or if its preview background is not a
            // solid colour brush.
            if (picker.ShowDialog() == true && picker.lbRGB.Background is SolidColorBrush brush)
            {
                (sender as RadioButton).Background = brush;
                (sender as RadioButton).IsChecked = true;
                LightSetting();
            }
        }

        /// <summary>
        /// Stores the brightness level in the cached profile and in btnBrightness.Tag, then checks
        /// every level box whose Tag is at or below the level. For example, level 3 with boxes
        /// tagged 1 to 5 checks 1, 2 and 3, which shows as a filled bar. A null Tag converts to 0,
        /// so that box always counts as checked.
        /// </summary>
        public void settingLightBrightness(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
            btnBrightness.Tag = lv;
            if (radiosBrightness.Count > 0)
            {
                foreach (var item in radiosBrightness)
                {
                    if (Convert.ToInt16(item.Tag) <= lv)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same bar logic as settingLightBrightness, applied to the speed boxes and the speed field
        /// of the cached profile.
        /// </summary>
        public void settingLightSpeed(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
            btnSpeed.Tag = lv;
            if (radiosSpeed.Count > 0)
            {
                foreach (var item in radiosSpeed)
                {
                    if (Convert.ToInt16(item.Tag) <= lv)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the level check boxes of a grid when it loads. The grid named "g" supplies the
        /// speed boxes, and any other grid supplies the brightness boxes. The list is cleared
        /// first, and each handler is detached before it is attached, so a repeated Loaded event
        /// leaves one handler per box and no duplicate list entries.
        /// </summary>
        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as Grid).Name == "g")
            {
                radiosSpeed.Clear();
                foreach (var item in (sender as Grid).Children)
                {
                    if (item is CheckBox)
                    {
                        var temp = item as CheckBox;
                        temp.Click -= RadioButton_Click2;
                        temp.Click += RadioButton_Click2;
                        radiosSpeed.Add(temp);
                    }
                }
            }
            else
            {
                radiosBrightness.Clear();
                foreach (var item in (sender as Grid).Children)
                {
                    if (item is CheckBox)
                    {
                        var temp = item as CheckBox;
                        temp.Click -= RadioButton_Click3;
                        temp.Click += RadioButton_Click3;
                        radiosBrightness.Add(temp);
                    }
                }
            }
            // Each grid load redraws both bars from the cached profile. If the other grid has not
            // loaded yet, its list is empty and its loops simply do nothing.
            InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
        }

        /// <summary>
        /// Sets the speed level from the clicked box's Tag and redraws the bar. All boxes are
        /// cleared first, so the clicked box ends up checked even though the click itself toggled
        /// it. The new level is then sent through LightSetting.
        /// </summary>
        private void RadioButton_Click2(object sender, RoutedEventArgs e)
        {
            int val = Convert.ToInt16((sender as CheckBox).Tag);
            btnSpeed.Tag = val;
            // Clearing first matters when the level drops. For example, going from 4 to 2 must
            // uncheck boxes 3 and 4, which the re-check loop alone would leave on.
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                var item = radiosSpeed[i];
                int tag = Convert.ToInt16(item.Tag);
                if (val >= tag)
                {
                    item.IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Brightness counterpart of RadioButton_Click2, with the same clear-then-fill steps before
        /// LightSetting.
        /// </summary>
        private void RadioButton_Click3(object sender, RoutedEventArgs e)
        {
            int val = Convert.ToInt16((sender as CheckBox).Tag);
            btnBrightness.Tag = val;
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                var item = radiosBrightness[i];
                int tag = Convert.ToInt16(item.Tag);
                if (val >= tag)
                {
                    item.IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Redraws both level bars from the given speed and brightness without sending anything.
        /// Both button Tags are also set so later reads see the same levels.
        /// </summary>
        public void InitLightSpeedBright(byte speed, byte bright)
        {
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                var item = radiosSpeed[i];
                // Here the Tags are converted with Convert.ToByte, so a Tag that is not a number
                // from 0 to 255 throws.
                int tag = Convert.ToByte(item.Tag);
                if (tag <= speed)
                {
                    item.IsChecked = true;
                }
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                var item = radiosBrightness[i];
                int tag = Convert.ToByte(item.Tag);
                if (tag <= bright)
                {
                    item.IsChecked = true;
                }
            }
            // The button Tags hold a short here, a byte in settingLightSpeed and
            // settingLightBrightness, and an int in the click handlers. Any code that reads them
            // must convert the value rather than cast it to one fixed type.
            btnSpeed.Tag = Convert.ToInt16(speed);
            btnBrightness.Tag = Convert.ToInt16(bright);
        }

        /// <summary>
        /// Adapts the layout to the chosen effect's Tag. "0" shows the speed control at full width
        /// without the colour area, "1" shows both at narrow width, and "2" hides speed and shows
        /// the colour area. The label lb_Speed follows the speed control's visibility.
        /// </summary>
        private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                // Each item is expected to be a ListBoxItem with a Tag; a missing Tag makes
                // ToString throw here.
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    SpRGB.Visibility = Visibility.Collapsed;
                    btnSpeed.Width = 400;
                    btnBrightness.Width = 400;
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                {
                    btnSpeed.Visibility = Visibility.Collapsed;
                    SpRGB.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                }
                lb_Speed.Visibility = btnSpeed.Visibility;
            }

            // The effect is sent only while the pointer is over the combo box. A selection set
            // from code, for example while a profile loads, updates the layout but writes nothing
            // to the device.
            if (comLightEff.IsMouseOver)
            {
                LightSetting();
            }
        }

        /// <summary>
        /// Assigns the macro picked in lb_ApplyMacro to the key in Applybtn on the current key
        /// layer. It does nothing when no key is chosen, when the key is not in KeyFunctionList, or
        /// when the selection is cleared.
        /// </summary>
        private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Applybtn != null)
            {
                int tempIndex = KeyFunctionList.ToList().FindIndex(v => v == Applybtn);
                if (tempIndex < 0)
                {
                    return;
                }
                byte index = Convert.ToByte(tempIndex);
                if (lb_ApplyMacro.SelectedIndex >= 0)
                {
                    var temp = lb_ApplyMacro.SelectedItem as MacroData;
                    string id = temp.ID.ToString();
                    var tempMacroData = macroSDK.Get_MACRO_DATA_EX(id);
                    // Reads what the device currently holds for this key, so an unchanged macro is
                    // not written again.
                    var DeviceMacroData = GetKeyFunction(mDeviceCLS.DEVICE_ID, index, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex);
                    // CheckMacro returns true when the two macros differ. If they are the same,
                    // the handler ends without writing and without changing the key's look.
                    if (CheckMacro(DeviceMacroData, tempMacroData))
                    {
                        if (SetMacro(mDeviceCLS.DEVICE_ID, index, 0x98, tempMacroData))
                        {
                            rbMacro.IsChecked = true;
                            unCheck(rbMacro);
                            Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                            Applybtn.ToolTip = temp.Name;
                            // Once SetMacro has succeeded, function 0x98 is recorded in the cached
                            // key table, matching the value just written.
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = 0x98;
                            ShowMacroList(tempMacroData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the size, name, macro ID, flag and key table all match, and true
        /// on any difference. Each test is symmetric, so the order of the two arguments does not
        /// change the result. SequenceEqual throws if any of the compared arrays is null.
        /// </summary>
        public bool CheckMacro(MacroUI.MacroAPI.MACRO_DATA_EX localMacro, MacroUI.MacroAPI.MACRO_DATA_EX DeviceMacro)
        {
            bool flag = true;
            if (localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize &&
                localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName) && localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID) &&
                localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag &&
                localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable))
            {
                flag = false;
            }
            return flag;
        }

        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            if (All_RestoreFactory(mDeviceCLS.DEVICE_ID, 2))//光效
            {
                // The UI thread waits 500 ms after the restore before SwitchProfile and InitLight
                // read the profile back.
                System.Threading.Thread.Sleep(500);
                SwitchProfile();
                InitLight();
            }
        }

        /// <summary>
        /// Restores type 1 factory settings and rebuilds the key page. The body is marshalled to
        /// the UI thread with Dispatcher.Invoke, so the new thread only waits for it. The handler
        /// returns before the reset runs, and the work, including the 150 ms sleep, blocks the UI
        /// while it runs.
        /// </summary>
        private async void btnDIYReset_Click(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    if (All_RestoreFactory(mDeviceCLS.DEVICE_ID, 1))
                    {
                        MacroList_Enable = false;
                        gd_Marco.Visibility = Visibility.Hidden;
                        // The pause comes after the restore call and before the profile is read
                        // back by SwitchProfile.
                        System.Threading.Thread.Sleep(150);
                        SwitchProfile();
                        if (list_KeyModel.SelectedIndex == 0)
                        {
                            Normal_Layout();
                        }
                        else
                        {
                            FN_Layout();
                        }
                        InitKeyFunction();
                        ResetBtnControl();
                        ShowDistance();
                        Applybtn = null;
                        // Every function tab is made visible again, since a reset leaves no key
                        // with an assigned function that would limit the choices.
                        lbi_Media.Visibility = Visibility.Visible;
                        lb_Light.Visibility = Visibility.Visible;
                        lbi_KeyBoard.Visibility = Visibility.Visible;
                        lbi_Mouse.Visibility = Visibility.Visible;
                        MacroItem.Visibility = Visibility.Visible;
                        lb_DKS.Visibility = Visibility.Visible;
                        lb_MT.Visibility = Visibility.Visible;
                        lb_TGL.Visibility = Visibility.Visible;
                    }
                });
            });
            thread.Start();
        }

        /// <summary>
        /// Runs the same type 1 restore synchronously, without a pause. Unlike the DIY reset
        /// button, it reinitialises the make distance and lighting and leaves the macro grid and
        /// tab visibility untouched.
        /// </summary>
        public void ReViewInit_All()
        {
            if (All_RestoreFactory(mDeviceCLS.DEVICE_ID, 1))
            {
                SwitchProfile();
                if (list_KeyModel.SelectedIndex == 0)
                {
                    Normal_Layout();
                }
                else
                {
                    FN_Layout();
                }
                InitKeyFunction();
                ResetBtnControl();
                InitcbMakeDistance();
                InitLight();
                Applybtn = null;
            }
        }

        /// <summary>
        /// Returns the function panel to key reset. Clearing the macro list selection fires
        /// lb_ApplyMacro_SelectionChanged, which writes nothing because SelectedIndex is then
        /// negative.
        /// </summary>
        public void ResetBtnControl()
        {
            lb_ApplyMacro.SelectedIndex = -1;
            rbMacro.IsChecked = false;
            rbKeyReset.IsChecked = true;
            unCheck(rbKeyReset);
            list_Functon.SelectedIndex = 4;
        }

        /// <summary>
        /// Every key press on the profile combo is swallowed, so only the mouse can change the
        /// profile.
        /// </summary>
        private void comPofile_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Builds a DKS record from the four stage editors and writes it as function 0xda to the
        /// key in Applybtn on the current layer. On success, the key is marked and the cached key
        /// table is updated. If Applybtn is not in KeyFunctionList, FindIndex returns -1 and
        /// Convert.ToByte throws.
        /// </summary>
        private void btnDKS_Save_Click(object sender, RoutedEventArgs e)
        {
            if (Applybtn != null)
            {
                // calcValue runs first on each editor so that its value field is current before it
                // is copied into wStatus.
                dks1.calcValue();
                dks2.calcValue();
                dks3.calcValue();
                dks4.calcValue();
                // Stage text is multiplied by MakeRtPs (20) and cut to a byte. For example, "1.5" becomes 30,
                // and values above 12.75 wrap around. Text that is not numeric throws.
                byte tri1 = (byte)(Convert.ToDouble(tbl_D1.Text) * MakeRtPs);
                byte tri2 = (byte)(Convert.ToDouble(tbl_D2.Text) * MakeRtPs);
                byte tri3 = (byte)(Convert.ToDouble(tbl_D3.Text) * MakeRtPs);
                byte tri4 = (byte)(Convert.ToDouble(tbl_D4.Text) * MakeRtPs);
                KEY_MAGNETISM_INFO magnet = new KEY_MAGNETISM_INFO();
                magnet.cbDKSMode = 3;
                magnet.DKS.cbTriggerPos0 = tri1;
                magnet.DKS.cbTriggerPos1 = tri2;
                magnet.DKS.cbTriggerPos2 = tri3;
                magnet.DKS.cbTriggerPos3 = tri4;
                // A key slot is filled only if its button holds a picked key code. Unpicked slots
                // keep the zero defaults of the new struct.
                if (btnDKS1.Tag != null)
                {
                    magnet.DKS.key1.wStatus = dks1.value;
                    // The Tag holds the KeyCode from SelectKeyBoard, and a code above 255 makes
                    // Convert.ToByte throw.
                    magnet.DKS.key1.cbFunData.cbFunctionIndex = Convert.ToByte(btnDKS1.Tag.ToString());
                    magnet.DKS.key1.cbFunData.cbFunctionParam = 0;
                }
                if (btnDKS2.Tag != null)
                {
                    magnet.DKS.key2.wStatus = dks2.value;
                    magnet.DKS.key2.cbFunData.cbFunctionIndex = Convert.ToByte(btnDKS2.Tag.ToString());
                    magnet.DKS.key2.cbFunData.cbFunctionParam = 0;
                }

                if (btnDKS3.Tag != null)
                {
                    magnet.DKS.key3.wStatus = dks3.value;
                    magnet.DKS.key3.cbFunData.cbFunctionIndex = Convert.ToByte(btnDKS3.Tag.ToString());
                    magnet.DKS.key3.cbFunData.cbFunctionParam = 0;
                }

                if (btnDKS4.Tag != null)
                {
                    magnet.DKS.key4.wStatus = dks4.value;
                    magnet.DKS.key4.cbFunData.cbFunctionIndex = Convert.ToByte(btnDKS4.Tag.ToString());
                    magnet.DKS.key4.cbFunData.cbFunctionParam = 0;
                }
                bool isSet = SetDKS(magnet, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID,
                   Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 0xda);
                rbDKS.IsChecked = isSet;
                if (rbDKS.IsChecked == true)
                {
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "DKS";
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                    // The cached key table gets 0xda only when SetDKS succeeded, since it sits
                    // inside the check on rbDKS, which holds the result.
                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xda;
                    unCheck(rbDKS);
                }
                if (isSet)
                {
                    MsgBox msgBox = new MsgBox(Internationalization.FindString("Utility.CV.SaveSuss"));
                    msgBox.ShowDialog();
                }
                // The distance panel is refreshed whether or not the write succeeded.
                InitDistance(false);
            }
        }

        /// <summary>
        /// Shared by the four DKS key buttons. The key picked in SelectKeyBoard is stored in the
        /// button's Tag, and its name is shown as the content.
        /// </summary>
        private void btnDKS1_Click(object sender, RoutedEventArgs e)
        {
            SelectKeyBoard dialog = new SelectKeyBoard();
            if (dialog.ShowDialog() == true)
            {
                (sender as Button).Tag = dialog.KeyCode;
                // A key code of 0 still sets the Tag, so btnDKS_Save_Click sends that slot with
                // function index 0 even though the button shows no text.
                if (dialog.KeyCode != 0)
                {
                    (sender as Button).Content = dialog.KeyStr;
                }
                else
                {
                    (sender as Button).Content = string.Empty;
                }
            }
        }

        /// <summary>
        /// The button's Tag "0" to "3" selects which DKS slot to reset; any other Tag does nothing.
        /// Setting the slot's Tag to null leaves that slot out of the next save.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            string content = (sender as Button).Tag.ToString();
            switch (content)
            {
                case "0":
                    dks1.defaultDKS();
                    btnDKS1.Tag = null;
                    btnDKS1.Content = null;
                    break;
                case "1":
                    dks2.defaultDKS();
                    btnDKS2.Tag = null;
                    btnDKS2.Content = null;
                    break;
                case "2":
                    dks3.defaultDKS();
                    btnDKS3.Tag = null;
                    btnDKS3.Content = null;
                    break;
                case "3":
                    dks4.defaultDKS();
                    btnDKS4.Tag = null;
                    btnDKS4.Content = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switches between the normal key layer (0) and the FN layer (1). It then clears Applybtn
        /// and the DKS editor, reloads the profile and key functions, and reselects the key that
        /// was checked before.
        /// </summary>
        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (gd_function != null && comPofile.Items.Count > 0)
            {
                // The checked key's position is read before the layout is rebuilt, which is what
                // lets SwitchBtn restore the same position on the new layer.
                var index = KeyFunctionList.ToList().FindIndex(v => v.IsChecked == true);
                switch (list_KeyModel.SelectedIndex)
                {
                    case 0:
                        FnType = 0;
                        KEYBOARD_LAYER_LEVEL_NORMAL = 0;
                        Applybtn = null;
                        Normal_Layout();
                        break;
                    case 1:
                        FnType = 1;
                        KEYBOARD_LAYER_LEVEL_NORMAL = 1;
                        Applybtn = null;
                        FN_Layout();
                        break;
                    default:
                        break;
                }
                DefaultDKS();
                SwitchProfile();
                InitKeyFunction();
                SwitchBtn(index);
                if (Applybtn != null)
                {
                    var tempindex = KeyFunctionList.ToList().FindIndex(v => v == Applybtn);
                    if (tempindex < 0)
                    {
                        return;
                    }
                    ControlDKS(Convert.ToByte(tempindex));
                }
            }
        }

        /// <summary>
        /// Switches the advanced layer used by the rapid-trigger panel and reloads its distances.
        /// Later AdRt_Send calls target the layer set here.
        /// </summary>
        private void list_CusModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (gd_function != null)
            {
                switch (list_CusModel.SelectedIndex)
                {
                    case 0:
                        KEYBOARD_ADVANCED_LAYER = 0;
                        Advance_Layout();
                        break;
                    case 1:
                        KEYBOARD_ADVANCED_LAYER = 1;
                        Advance_Fn_Layout();
                        break;
                    default:
                        break;
                }
                InitDistance_New();
            }
        }

        /// <summary>
        /// Clears all four DKS key buttons and resets their stage editors. After this, a save sends
        /// no key slots until keys are picked again.
        /// </summary>
        public void DefaultDKS()
        {
            btnDKS1.Tag = null;
            btnDKS2.Tag = null;
            btnDKS3.Tag = null;
            btnDKS4.Tag = null;
            btnDKS1.Content = null;
            btnDKS2.Content = null;
            btnDKS3.Content = null;
            btnDKS4.Content = null;
            dks1.defaultDKS();
            dks2.defaultDKS();
            dks3.defaultDKS();
            dks4.defaultDKS();
        }

        private void ControlDKS(byte keyIndex)
        {
        }
    }
}
