/*
 * Lets the user assign a function to each keyboard key and shows what a key is currently set to.
 * For the selected key, it opens the matching picker tab and fills the macro, MT, TGL or DKS panel
 * from device data. It also sends a macro's loop mode, loads rapid-trigger distances into the
 * advanced key checkboxes, and adds or deletes profiles. Every step works on one shared pair:
 * mPROFILE_TYPE.KeyTableFN, indexed by list_KeyModel.SelectedIndex, and the key index, which is
 * Applybtn's position in KeyFunctionList. On load, InitControl runs before InitMacro, and
 * ShowMacroList must store MACRO_DATA before btnStartMacro_Click can send it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using Newtonsoft.Json.Linq;
using DeviceUILibrary;
using MacroUI;
using System.Windows.Shapes;
using System.Windows.Threading;
using DeviceUI.SDK;
using DeviceUI.Function;
using DeviceUI.Control;



namespace DeviceUI
{
    public partial class Device : UserControl,IDeviceAction
    {
        #region 自定義函數

        /// <summary>
        /// Stores a new function code for a key in the active layer's KeyTable. If that key is the
        /// one Applybtn shows, it moves the picker to the matching tab: 5 for a macro, 7 for MT, 8
        /// for TGL, 6 for DKS, 2 for keyboard, or the MediaList index for media, mouse and light
        /// codes. Tab 4 is chosen when the code equals the key's default tag, and because that test
        /// comes last it wins over the others.
        /// </summary>
        void Reviewfunction(byte keyIndex_Re, byte cbFunctionIndex_Re, byte FUNCTION_PARAM_INDEXe_Re)
        {
            // The code is stored before any check, so the profile changes even when no key is
            // selected or another key is on screen. The parameter byte is stored only in the macro
            // branch.
            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex_Re].cbFunctionIndex = cbFunctionIndex_Re;
            if (Applybtn != null)
            {
                // FindIndex returns -1 when Applybtn is not in KeyFunctionList, and
                // Convert.ToByte(-1) throws OverflowException, which nothing in this method
                // catches.
                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                if (keyIndex_Re == keyIndex)
                {
                    // 0x98 is the code btnStartMacro_Click stores after sending a macro, so this
                    // branch reads that macro back from the device and shows it.
                    if (cbFunctionIndex_Re == 0x98)
                    {
                        try
                        {
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex_Re].cbFunctionParam = FUNCTION_PARAM_INDEXe_Re;
                            list_Functon.SelectedIndex = 5;
                            // The stored code written at the top goes to
                            // Device_SDK.GetKeyFunction, and the macro it returns fills the macro
                            // panel through ShowMacroList.
                            ShowMacroList(Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, keyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xDA)
                    {
                        // A failure while reading the DKS data is shown in a message box; the panel
                        // may be left partly filled.
                        try
                        {
                            // The DKS record is read for the active layer and this key, and its
                            // cbDKSMode decides which panel is filled.
                            Device_SDK.KEY_MAGNETISM_INFO KeyDks = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex);
                            // Mode 0 fills the MT panel, mode 2 the TGL panel and mode 3 the DKS
                            // panel. Any other value, such as 1, matches no case and leaves both
                            // the tab and the panels as they were.
                            switch (KeyDks.cbDKSMode)
                            {
                                // All three panels are cleared first, so no value from a key shown
                                // earlier stays on screen.
                                case 0:                                  
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    list_Functon.SelectedIndex = 7;
                                    btn_Mt1.Tag = KeyDks.MT.MTKey.cbClickFunData.cbFunctionIndex;
                                    // Tag keeps the raw function code for a later save, and
                                    // Content shows the caption FunctionClass.BtnShow holds for
                                    // that code.
                                    btn_Mt1.Content = FunctionClass.BtnShow[KeyDks.MT.MTKey.cbClickFunData.cbFunctionIndex];
                                    btn_Mt2.Tag = KeyDks.MT.MTKey.cbPressFunData.cbFunctionIndex;
                                    btn_Mt2.Content = FunctionClass.BtnShow[KeyDks.MT.MTKey.cbPressFunData.cbFunctionIndex];
                                    // The device's press time replaces the 200 that ClearMT just
                                    // set.
                                    sl_SpanTime.Value = KeyDks.MT.MTKey.wPressTime;
                                    break;
                                case 2:
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    list_Functon.SelectedIndex = 8;
                                    btn_TGL.Tag = KeyDks.TGL.TGLKey.FunData.cbFunctionIndex;
                                    btn_TGL.Content = FunctionClass.BtnShow[KeyDks.TGL.TGLKey.FunData.cbFunctionIndex];
                                    sl_SpanTime_TGL.Value = KeyDks.TGL.TGLKey.wPressTime;
                                    break;
                                case 3:
                                    // This runs before the tab switch to 6 below, so EnableDKS
                                    // sees the previously selected tab and only acts if that was
                                    // 5.
                                    EnableDKS();
                                    ClearDKS();
                                    ClearTGL();
                                    ClearMT();
                                    list_Functon.SelectedIndex = 6;
                                    rbDKS.IsChecked = true;
                                    // Each dks control is reset after ClearDKS and then given its
                                    // own wStatus from the device record through Setting.
                                    dks1.defaultDKS();
                                    dks2.defaultDKS();
                                    dks3.defaultDKS();
                                    dks4.defaultDKS();
                                    dks1.Setting(KeyDks.DKS.key1.wStatus);
                                    dks2.Setting(KeyDks.DKS.key2.wStatus);
                                    dks3.Setting(KeyDks.DKS.key3.wStatus);
                                    dks4.Setting(KeyDks.DKS.key4.wStatus);
                                    btnDKS1.Tag = KeyDks.DKS.key1.cbFunData.cbFunctionIndex;
                                    btnDKS2.Tag = KeyDks.DKS.key2.cbFunData.cbFunctionIndex;
                                    btnDKS3.Tag = KeyDks.DKS.key3.cbFunData.cbFunctionIndex;
                                    btnDKS4.Tag = KeyDks.DKS.key4.cbFunData.cbFunctionIndex;
                                    btnDKS1.Content = FunctionClass.BtnShow[KeyDks.DKS.key1.cbFunData.cbFunctionIndex];
                                    btnDKS2.Content = FunctionClass.BtnShow[KeyDks.DKS.key2.cbFunData.cbFunctionIndex];
                                    btnDKS3.Content = FunctionClass.BtnShow[KeyDks.DKS.key3.cbFunData.cbFunctionIndex];
                                    btnDKS4.Content = FunctionClass.BtnShow[KeyDks.DKS.key4.cbFunData.cbFunctionIndex];
                                    unCheck(rbDKS);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    else
                    {
                        // Receives the tab position that MediaList maps the stored code to.
                        int index = 0;
                        if (FunctionClass.MediaList.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex, out index))
                        {
                            list_Functon.SelectedIndex = index;
                            // Media, mouse and light tags are hexadecimal strings, so a tag "1A"
                            // parses to 26 and matches a stored code of 26. All three lists are
                            // searched, so a code present in more than one list gets each of its
                            // matches checked.
                            if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                unCheck(RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                            if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                unCheck(RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                            if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                unCheck(RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabLightSetting.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                        }
                        else if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()))
                        {
                            list_Functon.SelectedIndex = 2;
                            unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                        }
                    }
                    // The key button's Tag is its default function code. For the two keys whose
                    // default is 0x41 or 0x44, a cbSocdstate above zero hides every function
                    // category. For every other key, all categories are shown.
                    if (Convert.ToByte(KeyFunctionList[keyIndex].Tag) == 0x41 || Convert.ToByte(KeyFunctionList[keyIndex].Tag) == 0x44)
                    {
                        if (mPROFILE_TYPE.cbSocdstate > 0)
                        {
                            lbi_Media.Visibility = Visibility.Collapsed;
                            lb_Light.Visibility = Visibility.Collapsed;
                            lbi_KeyBoard.Visibility = Visibility.Collapsed;
                            lbi_Mouse.Visibility = Visibility.Collapsed;
                            MacroItem.Visibility = Visibility.Collapsed;
                            lb_DKS.Visibility = Visibility.Collapsed;
                            lb_MT.Visibility = Visibility.Collapsed;
                            lb_TGL.Visibility = Visibility.Collapsed;

                        }
                        else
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
                    else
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
                // Runs whenever Applybtn is set, even when keyIndex_Re names a different key. It
                // compares the shown key's stored code with its default tag, and a match selects
                // tab 4 over any tab chosen above.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == Convert.ToByte(KeyFunctionList[keyIndex].Tag))
                {
                    list_Functon.SelectedIndex = 4;
                }


            }
        }

        /// <summary>
        /// Resets the four DKS slots: it clears their tags and captions, returns each dks control
        /// to its default and gives the four distance labels their fixed starting texts.
        /// Reviewfunction calls it before filling the MT, TGL or DKS panel.
        /// </summary>
        private void ClearDKS()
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
            tbl_D1.Text = "1.0";
            tbl_D2.Text = "3.6";
            tbl_D3.Text = "3.6";
            tbl_D4.Text = "1.0";
        }
        /// <summary>
        /// Returns the MT panel to no assigned functions and a 200 ms hold, and sets the slider and
        /// its label together so they agree.
        /// </summary>
        private void ClearMT()
        {
            btn_Mt1.Tag = null;
            btn_Mt2.Tag = null;
            btn_Mt1.Content = null;
            btn_Mt2.Content = null;
            tbl_SpanTime.Text = "200 ms";
            sl_SpanTime.Value = 200;
        }
        /// <summary>
        /// Applies the same reset to the TGL panel: no function and a 200 ms hold, with slider and
        /// label kept in step.
        /// </summary>
        private void ClearTGL()
        {
            btn_TGL.Tag = null;
            btn_TGL.Content = null;
            sl_SpanTime_TGL.Value = 200;
            tbl_SpanTime_TGL.Text = "200 ms";
        }
        /// <summary>
        /// Decides whether the shown key may get DKS, and acts only when a key is selected and tab
        /// 5 is current. A key already coded 0xDA goes straight to ControlDKS. Otherwise it counts
        /// the keys whose tooltip text is "DKS". At DKSCount or more, dksEnabled is shown and
        /// ControlDKS is not called. Example: with DKSCount 20, twenty such keys show dksEnabled,
        /// while nineteen call ControlDKS.
        /// </summary>
        private void EnableDKS()
        {
            if (Applybtn != null)
            {
                if (list_Functon.SelectedIndex == 5)
                {
                    byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xDA)
                    {
                        ControlDKS(keyIndex);
                    }
                    else
                    {
                        // Only keys that have a tooltip are counted. The reset handler sets the
                        // tooltip to null, so a reset key no longer counts.
                        List<RadioButton> list = KeyFunctionList.ToList().FindAll(v => v.ToolTip != null);
                        // Collapsed first, so it becomes visible only when this call reaches the
                        // limit.
                        dksEnabled.Visibility = Visibility.Collapsed;
                        if (list.Count > 0)
                        {
                            if (list.ToList().FindAll(v => v.ToolTip.ToString() == "DKS").Count >= DKSCount)
                            {
                                dksEnabled.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                ControlDKS(keyIndex);
                            }
                        }
                        else
                        {
                            ControlDKS(keyIndex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shows a macro read from the device in the macro panel: its name and ID, its loop mode,
        /// the matching entry in lb_ApplyMacro, and a decoded list of key steps.
        /// </summary>
        public void ShowMacroList(MacroUI.MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            // An empty KeyTable leaves the macro panel untouched, including the loop options and
            // the selected macro.
            // The macro shown is the one btnStartMacro_Click writes back with the loop mode.
            this.MACRO_DATA = MACRO_DATA;
            if (MACRO_DATA.MacroData.Data.KeyTable.Length != 0)
            {
                unCheck(rbMacro);
                rbMacro.IsChecked = true;
                labRunCount.Text = "1";
                // Only MacroItemList of this local Macro is bound to lb_Macro. Binding it before
                // the loop lets each later Add appear through the ObservableCollection.
                Macro macro = new Macro();
                lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                macro.MacroID = lbMacroName.Tag.ToString();
                macro.Name = lbMacroName.Text;
                // The loop mode comes from cbFlag. 0xFE checks ck1, 0xFF checks ck2, and any other
                // value is a run count, so 3 shows "3". For 0xFE and 0xFF the count label keeps
                // the "1" set above.
                if (MACRO_DATA.MacroData.Data.cbFlag == 0xFE)
                {
                    ck1.IsChecked = true;//厂商循环
                }
                else if (MACRO_DATA.MacroData.Data.cbFlag == 0xFF)
                {
                    ck2.IsChecked = true;////无限循环
                }
                else
                {
                    ckRunCoun.IsChecked = true;
                    labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();
                }
                macro.MacroItemList = new ObservableCollection<Macro.MacroUIItem>();
                lb_Macro.ItemsSource = macro.MacroItemList;
                // Selects the first applied-macro entry whose Name equals the shown name. With no
                // match, the earlier selection stays.
                for (int i = 0; i < lb_ApplyMacro.Items.Count; i++)
                {
                    if ((lb_ApplyMacro.Items[i] as MacroUI.MacroData).Name == lbMacroName.Text)
                    {
                        lb_ApplyMacro.SelectedIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < MACRO_DATA.MacroData.Data.KeyTable.Length; i++)
                {
                    // Entries with a zero key code are skipped and add no step.
                    if (MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode > 0)
                    {
                        byte cbCode = MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode;
                        // The key text comes from the first row of WinSDK.DataTable, in the column
                        // "CODE_" plus the code as two hex digits. For example, code 27 reads
                        // column "CODE_1B".
                        string sCode = cbCode != 0 ? WinSDK.DataTable.Rows[0]["CODE_" + cbCode.ToString("X2")].ToString() : "";
                        // One 16-bit word holds the key state in bit 15 and a delay in bits 0–14,
                        // counted in 5 ms steps. Example: 0x8014 gives state 1 and 20 × 5 = 100
                        // ms, which becomes a KeyDown followed by a 100 ms Delay. Raw delays above
                        // 13107 pass 65535 after the multiply and wrap in the UInt16 cast when
                        // arithmetic is unchecked.
                        UInt16 HeigSpanTime = (UInt16)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState & 0x7FFF) * 5);
                        byte cbLowKeyState = (byte)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState >> 15) & 0x01);
                        if (cbLowKeyState == 1)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemAction = "KeyDown",
                                ItemType = Internationalization.FindString("Utility.Macro.Pressed"),
                                KeyCode = cbCode,
                                ItemTxt = sCode,
                            });
                            // A delay of 5 ms or less (raw 0 or 1) adds no Delay step. For
                            // example, 0x0001 yields only a KeyUp.
                            if (HeigSpanTime > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                    ItemTxt = HeigSpanTime.ToString(),
                                    Delay = HeigSpanTime,
                                });
                            }
                        }
                        if (cbLowKeyState == 0)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemAction = "KeyUp",
                                ItemType = Internationalization.FindString("Utility.Macro.Released"),
                                KeyCode = cbCode,
                                ItemTxt = sCode,
                            });
                            if (HeigSpanTime > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                    ItemTxt = HeigSpanTime.ToString(),
                                    Delay = HeigSpanTime,
                                });
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Writes the loop mode from the panel into the MACRO_DATA kept by the last ShowMacroList
        /// call, then sends it for the selected key with code 0x98. The checks run in order, so if
        /// several boxes are checked the run count wins. Convert.ToByte on the count text throws
        /// FormatException for non-numbers and OverflowException above 255, and nothing here
        /// catches either.
        /// </summary>
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            if (ck1.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xFE;
            }
            if (ck2.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xFF;
            }
            if (ckRunCoun.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);
            }
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            // Only when the device accepts does the key turn to the changed color and get 0x98 in
            // the active layer's table. Reviewfunction later reads that code to open the macro
            // tab.
            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, keyIndex, 0x98, MACRO_DATA))
            {
                Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 0x98;
                MessageBox.Show("修改成功");
            }
            else
            {
                MessageBox.Show("修改失败");
            }
        }
        /// <summary>
        /// Creates the MacroSDK and lists every stored macro. ShowMacroList matches names against
        /// these entries, so this must run before a macro is shown.
        /// </summary>
        private void InitMacro()
        {
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }
        #endregion
        /// <summary>
        /// Prepares the panels when the control loads. It hides every tab header, shows the
        /// firmware and macro entries according to config, and reads each advanced key's
        /// rapid-trigger data from the device into mPROFILE_TYPE and the key's checkbox texts.
        /// </summary>
        public void InitControl()
        {
            // Every tab header is collapsed. These tabs are then switched only from code through
            // SelectedIndex, as Reviewfunction and the advanced-key handlers do.
            foreach (object tabObject in tabFunction_Icon.Items)
            {
                TabItem item = tabObject as TabItem;
                if (item != null)
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
            foreach (object tabObject in tab_Switch_Mode.Items)
            {
                TabItem item = tabObject as TabItem;
                if (item != null)
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
            // Each config value must equal "True" exactly. "true", or a missing key, hides the
            // element.
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                lbShow.Visibility = Visibility.Visible;
            }
            else
            {
                lbShow.Visibility = Visibility.Collapsed;
            }
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                MacroItem.Visibility = Visibility.Visible;
            }
            else
            {
                MacroItem.Visibility = Visibility.Collapsed;
            }

            List<CheckBox> keyList = AdvancedKeyList;
            for (int i = 0; i < keyList.Count; i++)
            {
                // Makes one device read per checkbox, on the current advanced layer, using the
                // list position as the key index. The record is also stored in RapidTriggerTable
                // at that same position.
                Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidShow = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = RapidShow.Data;

                // The mode is the key's flag byte (bit 0 on, bit 1 mode, bit 2 always set).
                byte cbMode = mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag;
                // Raw distances are divided by MakeRtPs and rounded to two places. With MakeRtPs
                // at 20, raw 30 shows 1.5 and raw 7 shows 0.35.
                double s1 = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos) / MakeRtPs, 2);
                double s2 = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance) / MakeRtPs, 2);
                double s3 = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance) / MakeRtPs, 2);
                double s4 = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance) / MakeRtPs, 2);
                keyList[i].Tag = s1.ToString();

                // ApplyTemplate builds the checkbox's template now, so FindName can return its v1,
                // v2 and v2_2 text blocks.
                keyList[i].ApplyTemplate();
                var txtBox = keyList[i].Template.FindName("v1", keyList[i]) as TextBlock;
                var txt_V2 = keyList[i].Template.FindName("v2", keyList[i]) as TextBlock;
                var txt_V2_one = keyList[i].Template.FindName("v2_2", keyList[i]) as TextBlock;

                if (txtBox != null)
                {

                    txtBox.Text = s1.ToString();
                    // Flag 0x05 (on, first mode) shows the trigger distance and empties the second
                    // line. Flag 0x07 (on, second mode) shows the make and break distances. Any
                    // other flag, such as one with bit 0 clear, leaves v2 and v2_2 unchanged.
                    if (cbMode == 0x05)
                    {
                        txt_V2.Text = s2.ToString();
                        txt_V2_one.Text = "";
                    }
                    if (cbMode == 0x07)
                    {
                        txt_V2.Text = s3.ToString();

                        txt_V2_one.Text = s4.ToString();
                    }
                }
            }

        }
        /// <summary>
        /// Runs InitControl and then InitMacro, hooks DPI changes, and copies the pixels of
        /// ii.Source into the System.Drawing bitmap stored in Map.
        /// </summary>
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitControl();
                InitMacro();
                // Removing the handler before adding it keeps a single subscription when Loaded
                // fires again after the control is reloaded.
                Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
                // The cast throws if ii.Source is not a BitmapSource. The target is 32-bit
                // premultiplied ARGB, and CopyPixels with Int32Rect.Empty copies the whole source
                // into the locked buffer of Height × Stride bytes. The source is therefore
                // expected to hold 32 bits per pixel.
                System.Windows.Media.Imaging.BitmapSource ser = (System.Windows.Media.Imaging.BitmapSource)ii.Source;
                System.Drawing.Bitmap a = new System.Drawing.Bitmap(ser.PixelWidth, ser.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                System.Drawing.Imaging.BitmapData bitmapData = a.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, a.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, a.PixelFormat);
                ser.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
                a.UnlockBits(bitmapData);
                Map = a;
                
            }
            catch (Exception ex)
            {
                // An exception from any earlier step, including InitControl or InitMacro, ends the
                // handler here, so later steps are skipped and Map is left unset.
                System.Windows.MessageBox.Show("LoadMap:" + ex.ToString());
            }
        }






        /// <summary>
        /// Handles both buttons on a profile row, with button.Tag holding the profile name. The
        /// button named "edit" opens the rename dialog modally over the main window. Any other
        /// button deletes the profile.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button.Name == "edit")
            {
                EditProfileName editProfileName = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, button.Tag.ToString(), (ObservableCollection<ProfileName>)comPofile.ItemsSource)
                {
                    Owner = System.Windows.Application.Current.MainWindow
                };
                editProfileName.ShowDialog();
            }
            else
            {
                // The selected profile can never be deleted. Choosing it shows a message instead.
                if ((comPofile.SelectedItem as ProfileName).Name != button.Tag.ToString())
                {
                    ObservableCollection<ProfileName> profileNames = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
                    var cur = profileNames.ToList().Find(v => v.Name == button.Tag.ToString());
                    // The entry is removed from the list only when the device deletes it.
                    if (Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, button.Tag.ToString())) profileNames.Remove(cur);
                }
                else
                {
                    var box = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    box.ShowDialog();
                }

            }

        }


        /// <summary>
        /// Adds a profile using the first generated name not yet in use and the lowest free Index.
        /// Names for 1 to 100 are tested against ConventName. Index is the smallest value from 0 to
        /// 99 that no profile uses, or 0 if all are taken. Example: names 1 and 2 exist with
        /// indexes 0 and 1, so name 3 is created with Index 2. If all 100 names exist, nothing is
        /// added.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProfileName> profileNames = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
            for (int i = 1; i <= 100; i++)
            {
                string ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);

                if (profileNames.ToList().Exists(v => v.ConventName == ProfileNameNew) == false)
                {
                    int index = 0;
                    for (int k = 0; k < 100; k++)
                    {
                        if (profileNames.ToList().Exists(v => v.Index == k) == false)
                        {
                            index = k;
                            break;
                        }
                    }
                    ProfileName profileName = new ProfileName()
                    {
                        Index = index,
                        Name = ProfileNameNew,
                        ConventName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible,
                    };
                    // If the device refuses the new profile, the loop stops and the list stays
                    // unchanged.
                    if (Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, profileName.Name) == false)
                    {
                        break;
                    }
                    // Inserting before the last entry keeps the list's final item at the end.
                    profileNames.Insert(profileNames.Count - 1, profileName);
                    comPofile.ItemsSource = profileNames;
                    break;
                }
            }
        }





        /// <summary>
        /// With setting mode off, reads each key's make distance on the current advanced layer into
        /// its checkbox Tag and disables the box. It uses KeySettingList for the Normal layer and
        /// KeySettingList_Fn for the Function layer. Any other layer value does nothing.
        /// </summary>
        private void cbMakeDistance_MouseEnter_Old(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                switch (DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER)
                {
                    case (byte)Device_SDK.KeyBoardAdvanced.Normal:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            DeviceUI.SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidShow = DeviceUI.SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList[i].Tag = RapidShow.Data.cbMakeDistance;
                            KeySettingList[i].IsEnabled = false;
                        }
                        break;
                    case (byte)Device_SDK.KeyBoardAdvanced.Function:
                        for (int i = 0; i < KeySettingList_Fn.Count; i++)
                        {
                            DeviceUI.SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidShow = DeviceUI.SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList_Fn[i].Tag = RapidShow.Data.cbMakeDistance;
                            KeySettingList_Fn[i].IsEnabled = false;
                        }
                        break;
                }
            }
        }


    }



}
