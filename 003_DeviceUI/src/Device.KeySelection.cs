/*
 * Loads a keyboard profile from the device SDK into the key-settings page and writes lighting
 * changes back to the device. SwitchProfile fetches the profile chosen in comPofile into the
 * shared mPROFILE_TYPE and resets the page, and the other methods read from or write to that same
 * object. InitKeyFunction and ReviewKeyFunction_BackColor compare each key button's Tag with the
 * function index stored for the selected layer and highlight the keys that differ. InitLight and
 * InitDistance_New fill the lighting and travel-distance controls from the profile, and
 * LightSetting copies the lighting controls back before sending it. RadioButton_Click records the
 * pressed key in Applybtn and opens the function tab that matches the key's stored function, using
 * list_KeyModel.SelectedIndex as the layer.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    public partial class Device : UserControl, DeviceUILibrary.IDeviceAction
    {
        #region 頁面切換 MainMenu

        /// <summary>
        /// Reads the rapid-trigger entry of every key from the device into the profile table. It
        /// sets each of the four distance controls only when more than 10 keys (11 or more) share
        /// one value, so a mostly uniform layout shows its common distance and a mixed one leaves
        /// the controls as they were.
        /// </summary>
        public void InitDistance_New()
        {
            // Without a table there is nowhere to store the per-key entries, so nothing is read
            // and no control changes.
            if (mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable == null) return;

            // Each pair holds a reference distance and the number of keys matching it: make
            // position, trigger distance, make distance and break distance.
            double MakeDis1 = 0;
            int MKDis1 = 0;
            double TriggerDis1 = 0;
            int TriggerDis2 = 0;
            double MKDis2 = 0;
            int MKDis3 = 0;
            double BKDis1 = 0;
            int BKDis2 = 0;

            // KeySettingList.Count sets how many key indices are queried, so the rapid-trigger
            // table must have at least that many entries.
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                var TempReTable = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = TempReTable.Data;
                // The reference stays open while it is zero, so the first key with a nonzero
                // rounded distance fixes it. Raw values are divided by MakeRtPs and rounded to two
                // places; with a MakeRtPs of 100, say, a raw 153 becomes 1.53.
                if (MakeDis1 == 0) MakeDis1 = Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2);
                // Keys are counted against the reference as it stands at that moment, so
                // zero-valued keys read before it was fixed also count as matches. For instance,
                // values 0, 0, 1.5 give a count of 3 and a reference of 1.5.
                if (MKDis1 >= 0 && (Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2) == MakeDis1)) MKDis1++;

                // Trigger, make and break distances follow the same reference-and-count scheme as
                // the make position above.
                if (TriggerDis1 == 0) TriggerDis1 = Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2);
                if (TriggerDis2 >= 0 && (Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2) == TriggerDis1)) TriggerDis2++;

                if (MKDis2 == 0) MKDis2 = Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2);
                if (MKDis3 >= 0 && (Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2) == MKDis2)) MKDis3++;

                if (BKDis1 == 0) BKDis1 = Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2);
                if (BKDis2 >= 0 && (Math.Round(((double)mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2) == BKDis1)) BKDis2++;
            }

            // The make-position reference goes to cbMakeDistance and the make-distance reference
            // goes to sld_Mkd; a count of 10 or fewer leaves that control unchanged.
            if (MKDis1 > 10) cbMakeDistance.Value = MakeDis1;
            if (TriggerDis2 > 10) sld_Trd.Value = TriggerDis1;
            if (MKDis3 > 10) sld_Mkd.Value = MKDis2;
            if (BKDis2 > 10) sld_Bkd.Value = BKDis1;
        }

        /// <summary>
        /// Loads the profile chosen in comPofile from the device and returns the page to a neutral
        /// state: no key selected, the DKS, TGL and MT editors cleared, tab 4 shown, and the SOCD
        /// box matching the new profile.
        /// </summary>
        void SwitchProfile()
        {
            // If the selected item is not a ProfileName, Names is null and reading Name below
            // throws.
            var Names = comPofile.SelectedItem as ProfileName;

            // mPROFILE_TYPE is replaced here, and the methods below read from and write to this
            // new object from now on.
            mPROFILE_TYPE = Device_SDK.GetProfile(mDeviceCLS.DEVICE_ID, Names.Name);
            kmp_SDK.getSizeof(mPROFILE_TYPE);
            ReCheckRt();
            ClearDKS();
            ClearTGL();
            ClearMT();
            unCheck(rbKeyReset);
            // Index 4 is the same tab that RadioButton_Click opens for a key with no remapping.
            list_Functon.SelectedIndex = 4;
            CancelSelect();
            // Only the value 1 checks the box; any other value clears it.
            chk_SocdOnOff.IsChecked = mPROFILE_TYPE.cbSocdSwith == 1 ? true : false;
        }

        /// <summary>
        /// Releases the key picked for editing and unchecks every entry in KeySettingList. Applybtn
        /// is set to null, so the repaint methods afterwards uncheck every key button.
        /// </summary>
        void CancelSelect()
        {
            if (Applybtn != null)
            {
                Applybtn.IsChecked = false;
                Applybtn = null;
            }
            for (int i = 0; i < KeySettingList.Count;i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// 編輯後刷新
        /// </summary>
        private void ReviewKeyFunction_BackColor()
        {
            // Repaints every key button. All buttons except the one in Applybtn are unchecked and
            // reset to the base colour, and any key whose stored function index for the selected
            // layer differs from its Tag gets the highlight colour. Unlike InitKeyFunction, it
            // leaves tooltips and the category list alone.
            try
            {
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    // With a key selected, that key keeps its checked state; with none selected,
                    // every button is unchecked.
                    if (Applybtn != null) { if (Applybtn != KeyFunctionList[i]) KeyFunctionList[i].IsChecked = false; }
                    else KeyFunctionList[i].IsChecked = false;
                    KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#404040");
                    // A stored index equal to the button's Tag counts as unchanged; Convert.ToByte
                    // turns a null Tag into 0.
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        // Buttons with no Tag are never highlighted, since their Tag converts to 0
                        // and would otherwise mark any nonzero entry.
                        if (KeyFunctionList[i].Tag != null)
                        {
                            KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#f25750");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, so the caller sees the original error and
                // stack.
                throw;
            }
        }

        /// <summary>
        /// 初始設定
        /// </summary>
        void InitKeyFunction()
        {
            // Performs the same repaint as ReviewKeyFunction_BackColor and adds a tooltip naming
            // each remapped key's function. For a checked key with Tag 0x41 or 0x44, it also shows
            // or hides the function categories according to the profile's SOCD state.
            try
            {
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    if (Applybtn != null) { if (Applybtn != KeyFunctionList[i]) KeyFunctionList[i].IsChecked = false; }
                    else KeyFunctionList[i].IsChecked = false;
                    // Tooltips of three characters or fewer are removed before new ones are set. A
                    // remapped key gets a fresh tooltip below, while other keys keep any longer
                    // tooltip they had.
                    if (KeyFunctionList[i].ToolTip != null && KeyFunctionList[i].ToolTip.ToString().Length <= 3) KeyFunctionList[i].ToolTip = null;
                    KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#404040");
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        // For index 0x98, the key's macro is read from the device and its decoded
                        // name becomes the tooltip. MACRO_DATA is overwritten each time, so after
                        // the loop it holds the macro of the last such key.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)i, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#f25750");
                            KeyFunctionList[i].ToolTip = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        // For index 0xda, the key's DKS setting for the selected layer is read and
                        // labelled by mode: 0 is Hold Tap, 2 is Toggle, 3 is DKS, 1 gives an empty
                        // tooltip, and any other mode keeps the default DKS.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0xda)
                        {
                            KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#f25750");
                            var TempDKS = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, (byte)i);
                            String Content = "DKS";
                            switch (TempDKS.cbDKSMode)
                            {
                                case 0:
                                    Content = "Hold Tap";
                                    break;
                                case 1:
                                    Content = "";
                                    break;
                                case 2:
                                    Content = "Toggle";
                                    break;
                                case 3:
                                    Content = "DKS";
                                    break;

                            }
                            KeyFunctionList[i].ToolTip = Content;
                        }
                        String tem = string.Empty;
                        // This lookup runs for every remapped key, so if GetFunctionName also
                        // holds 0x98 or 0xda, its name replaces the tooltip set above.
                        if (FunctionClass.GetFunctionName.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out tem))
                        {
                            KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#f25750");
                            KeyFunctionList[i].ToolTip = FunctionClass.GetFunctionName[mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            // RabKeySetting tags are compared as decimal strings here, so a button
                            // tagged 65 matches index 0x41. With no match, the button keeps
                            // whatever the branches above set, which may be the base colour with
                            // no tooltip.
                            var obj = RabKeySetting.Where(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString()).ToList().Find(x => true);
                            if (obj != null)
                            {
                                KeyFunctionList[i].Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#f25750");
                                KeyFunctionList[i].ToolTip = obj.Content.ToString();
                            }
                        }
                    }
                    // Only the checked key drives the category list, and only when its Tag is 0x41
                    // or 0x44; for any other checked key the list is left as it was.
                    if (KeyFunctionList[i].IsChecked == true)
                    {
                        if (Convert.ToByte(KeyFunctionList[i].Tag) == 0x41 || Convert.ToByte(KeyFunctionList[i].Tag) == 0x44)
                        {
                            // A positive cbSocdstate hides every function category for these keys,
                            // and a zero shows them all again.
                            if (mPROFILE_TYPE.cbSocdstate > 0)
                            {
                                lbi_Media.Visibility = Visibility.Hidden;
                                lb_Light.Visibility = Visibility.Hidden;
                                lbi_KeyBoard.Visibility = Visibility.Hidden;
                                lbi_Mouse.Visibility = Visibility.Hidden;
                                MacroItem.Visibility = Visibility.Hidden;
                                lb_DKS.Visibility = Visibility.Hidden;
                                lb_MT.Visibility = Visibility.Hidden;
                                lb_TGL.Visibility = Visibility.Hidden;
                            }
                        }
                        if (Convert.ToByte(KeyFunctionList[i].Tag) == 0x41 || Convert.ToByte(KeyFunctionList[i].Tag) == 0x44)
                        {
                            if (mPROFILE_TYPE.cbSocdstate == 0)
                            {
                                lbi_Media.Visibility = Visibility.Visible;
                                lb_Light.Visibility = Visibility.Visible;
                                lbi_KeyBoard.Visibility = Visibility.Visible;
                                lbi_Mouse.Visibility = Visibility.Visible;
                                MacroItem.Visibility = Visibility.Visible;
                                lb_DKS.Visibility = Visibility.Visible;
                                lb_MT.Visibility = Visibility.Visible;
                                lb_TGL.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 燈效讀取設定
        /// </summary>
        private void InitLight()
        {
            // Only the value 0x01 counts as on.
            ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 0x01 ? true : false;
            // LabelsList[i] shows LedColor[i], so the colour array must have at least as many
            // entries as there are labels; alpha is always 0xff.
            for (int i = 0; i < LabelsList.Count; i++)
            {
                LabelsList[i].Background = new SolidColorBrush(
                    Color.FromArgb(0xff,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbRed,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));
            }
            // The label whose Tag equals the stored colour index is checked; if no label matches,
            // temp is null and the next line throws.
            var temp = LabelsList.Where(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString()).ToList().Find(v => true);
            temp.IsChecked = true;

            // The effect value is used directly as the combo box position, so effect numbering
            // must follow the order of comLightEff's items.
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);//setting Brin
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);//setting Speed
        }

        /// <summary>
        /// 燈效寫入設定
        /// </summary>
        private void LightSetting()
        {
            #region
            // Builds the lighting part of mPROFILE_TYPE from the controls, the reverse of
            // InitLight, then sends the whole profile to the device in one call.
            mPROFILE_TYPE.LightInfo.cbLightOn = Convert.ToBoolean(ckSwitchLight.IsChecked) == true ? (byte)0x01 : (byte)0x00;
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            // Speed and brightness are read from the buttons' Tags, not from a slider value.
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(btnBrightness.Tag);

            // The checked colour label gives the colour index. If none is checked, the stored
            // index is kept.
            string TempColorIndex = LabelsList.Find(v => v.IsChecked == true)?.Tag.ToString();
            if (TempColorIndex != null) { mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(TempColorIndex); }

            for (int i = 0; i < LabelsList.Count; i++)
            {
                // Each label background must be a SolidColorBrush or this cast throws; its RGB is
                // stored and its alpha is dropped.
                SolidColorBrush TempBrush = (SolidColorBrush)LabelsList[i].Background;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = TempBrush.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = TempBrush.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = TempBrush.Color.B;
            }

            // The profile is sent only after every field above is set, so the device receives a
            // complete lighting block.
            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
            #endregion
        }

        #endregion 執行動作

        #region 按鍵功能宏定義

        public void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Handles a click on a key button. It remembers the button as the key being edited,
            // then opens the function tab that matches the key's stored function for the selected
            // layer and checks or fills the controls there.
            Applybtn = sender as RadioButton;
            MacroList_Enable = true;

            // The key's index is its position in KeyFunctionList, which is also its index into
            // KeyTable. A sender missing from the list gives -1, and Convert.ToByte then throws an
            // OverflowException.
            var KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex != Convert.ToByte(KeyFunctionList[KeyIndex].Tag))
            {
                // Macro keys open tab 5 and list the key's macro; any exception from reading or
                // showing it is ignored, and the tab stays selected.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex == 0x98)
                {
                    try
                    {
                        list_Functon.SelectedIndex = 5;
                        ShowMacroList(Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, KeyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex));
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex == 0xda)
                {
                    // DKS keys are read again from the device and dispatched by mode: 0 opens tab
                    // 7 (MT), 2 opens tab 8 (TGL), and 3 opens tab 6 (DKS); mode 1 or any other
                    // value changes nothing. Each case clears all three editors first, so no
                    // values from another key remain.
                    try
                    {
                        var tempDKS = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex);

                        switch (tempDKS.cbDKSMode)
                        {
                            case 0://MT
                                ClearTGL();
                                ClearMT();
                                ClearDKS();
                                list_Functon.SelectedIndex = 7;
                                // A function index of 0 shows as an empty button. Any other index
                                // must be a key of BtnShow, or the lookup throws and the catch
                                // below shows the error.
                                btn_Mt1.Tag = tempDKS.MT.MTKey.cbClickFunData.cbFunctionIndex;
                                btn_Mt1.Content = (tempDKS.MT.MTKey.cbClickFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.MT.MTKey.cbClickFunData.cbFunctionIndex];
                                btn_Mt2.Tag = tempDKS.MT.MTKey.cbPressFunData.cbFunctionIndex;
                                btn_Mt2.Content = (tempDKS.MT.MTKey.cbPressFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.MT.MTKey.cbPressFunData.cbFunctionIndex];
                                sl_SpanTime.Value = tempDKS.MT.MTKey.wPressTime;
                                break;
                            case 2://TGL
                                ClearTGL();
                                ClearMT();
                                ClearDKS();
                                list_Functon.SelectedIndex = 8;
                                // Unlike the MT buttons, a TGL function index of 0 is looked up in
                                // BtnShow as well, so it throws unless BtnShow holds 0.
                                btn_TGL.Tag = tempDKS.TGL.TGLKey.FunData.cbFunctionIndex;
                                btn_TGL.Content = FunctionClass.BtnShow[tempDKS.TGL.TGLKey.FunData.cbFunctionIndex];
                                sl_SpanTime_TGL.Value = tempDKS.TGL.TGLKey.wPressTime;
                                break;
                            case 3://DKS
                                {
                                    // EnableDKS runs before the clears, so the clears act on the
                                    // enabled DKS controls.
                                    EnableDKS();
                                    ClearDKS();
                                    ClearTGL();
                                    ClearMT();
                                    list_Functon.SelectedIndex = 6;
                                    rbDKS.IsChecked = true;
                                    dks1.defaultDKS();
                                    dks2.defaultDKS();
                                    dks3.defaultDKS();
                                    dks4.defaultDKS();
                                    // Each trigger position is divided by MakeRtPs and rounded to
                                    // two places for display, the same scale InitDistance_New uses
                                    // for the distance controls.
                                    tbl_D1.Text = Math.Round((Convert.ToDouble(tempDKS.DKS.cbTriggerPos0 / MakeRtPs)), 2).ToString();
                                    tbl_D2.Text = Math.Round((Convert.ToDouble(tempDKS.DKS.cbTriggerPos1 / MakeRtPs)), 2).ToString();
                                    tbl_D3.Text = Math.Round((Convert.ToDouble(tempDKS.DKS.cbTriggerPos2 / MakeRtPs)), 2).ToString();
                                    tbl_D4.Text = Math.Round((Convert.ToDouble(tempDKS.DKS.cbTriggerPos3 / MakeRtPs)), 2).ToString();
                                    dks1.Setting(tempDKS.DKS.key1.wStatus);
                                    dks2.Setting(tempDKS.DKS.key2.wStatus);
                                    dks3.Setting(tempDKS.DKS.key3.wStatus);
                                    dks4.Setting(tempDKS.DKS.key4.wStatus);
                                    // Each of the four DKS buttons keeps the raw function index in
                                    // its Tag and shows its BtnShow name as Content, which is
                                    // empty for 0.
                                    btnDKS1.Tag = tempDKS.DKS.key1.cbFunData.cbFunctionIndex;
                                    btnDKS2.Tag = tempDKS.DKS.key2.cbFunData.cbFunctionIndex;
                                    btnDKS3.Tag = tempDKS.DKS.key3.cbFunData.cbFunctionIndex;
                                    btnDKS4.Tag = tempDKS.DKS.key4.cbFunData.cbFunctionIndex;
                                    btnDKS1.Content = (tempDKS.DKS.key1.cbFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.DKS.key1.cbFunData.cbFunctionIndex];
                                    btnDKS2.Content = (tempDKS.DKS.key2.cbFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.DKS.key2.cbFunData.cbFunctionIndex];
                                    btnDKS3.Content = (tempDKS.DKS.key3.cbFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.DKS.key3.cbFunData.cbFunctionIndex];
                                    btnDKS4.Content = (tempDKS.DKS.key4.cbFunData.cbFunctionIndex == 0) ? "" : FunctionClass.BtnShow[tempDKS.DKS.key4.cbFunData.cbFunctionIndex];
                                    unCheck(rbDKS);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the DKS read or from a missing BtnShow key appear in a
                        // message box instead of being thrown.
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // For other keys, MediaList maps a function index to the tab that holds it,
                    // and the media, mouse and light radio buttons are searched with their Tags
                    // parsed as hexadecimal. If MediaList has no entry, RabKeySetting is searched
                    // with decimal tags and tab 2 opens.
                    var Value = 0;
                    if (FunctionClass.MediaList.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex, out Value))
                    {
                        list_Functon.SelectedIndex = Value;
                        // Each list is checked with Exists first, because Find would return null
                        // and setting IsChecked on null would throw.
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMediaList.Where(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).ToList().Find(v => true));
                            RabMediaList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.Where(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).ToList().Find(v => true));
                            RabMouseList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.Where(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).ToList().Find(v => true));
                            RabLightSetting.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex).IsChecked = true;
                        }
                    }
                    else if (RabKeySetting.Where(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex.ToString()).ToList().Exists(v => true))
                    {
                        list_Functon.SelectedIndex = 2;
                        unCheck(RabKeySetting.Where(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex.ToString()).ToList().Find(v => true));
                        // The matching button is found a second time here so it can be checked
                        // after unCheck has run on it.
                        RabKeySetting.Where(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex.ToString()).ToList().Find(v => true).IsChecked = true;
                    }
                }
            }
            else
            {
                // A key whose stored index equals its Tag is unchanged: the reset option on tab 4
                // is checked and the DKS, MT and TGL editors are cleared.
                list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                ClearDKS();
                ClearMT();
                ClearTGL();
            }

            // This runs after every branch above, including those whose errors were caught. For
            // tags 0x41 and 0x44 with a positive SOCD state, the categories are hidden and the
            // method returns; every other case falls through and shows them all.
            if (Convert.ToByte(KeyFunctionList[KeyIndex].Tag) == 0x41 || Convert.ToByte(KeyFunctionList[KeyIndex].Tag) == 0x44)
            {
                if (mPROFILE_TYPE.cbSocdstate > 0)
                {
                    lbi_Media.Visibility = Visibility.Hidden;
                    lb_Light.Visibility = Visibility.Hidden;
                    lbi_KeyBoard.Visibility = Visibility.Hidden;
                    lbi_Mouse.Visibility = Visibility.Hidden;
                    MacroItem.Visibility = Visibility.Hidden;
                    lb_DKS.Visibility = Visibility.Hidden;
                    lb_MT.Visibility = Visibility.Hidden;
                    lb_TGL.Visibility = Visibility.Hidden;
                    return;
                }
            }

            // Unlike InitKeyFunction, which only touches the list for the two SOCD tags, this path
            // makes every category visible for any other key.
            lbi_Media.Visibility = Visibility.Visible;
            lb_Light.Visibility = Visibility.Visible;
            lbi_KeyBoard.Visibility = Visibility.Visible;
            lbi_Mouse.Visibility = Visibility.Visible;
            MacroItem.Visibility = Visibility.Visible;
            lb_DKS.Visibility = Visibility.Visible;
            lb_MT.Visibility = Visibility.Visible;
            lb_TGL.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
