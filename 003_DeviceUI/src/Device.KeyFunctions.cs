/*
 * Shows and stores the function assigned to each key of the device for the layer selected in
 * list_KeyModel. Reviewfunction writes a new function index into mPROFILE_TYPE. When that key is
 * the one held in Applybtn, it also moves list_Functon to the matching page and fills that page:
 * macro, DKS/MT/Toggle, media/mouse/light or keyboard. The Clear helpers reset the MT, Toggle and
 * DKS panels before another key's values are loaded, and EnableDKS checks the DKS key limit before
 * calling ControlDKS. ShowMacroList keeps the macro in MACRO_DATA, which btnStartMacro_Click later
 * updates with the loop mode and sends to the device. Loading initialises the panels and macro
 * list and copies the map image, and the profile handlers keep comPofile's list in step with the
 * device.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    /// <summary>
    /// Device.xaml 的互動邏輯
    /// </summary>
    public partial class Device : UserControl, IDeviceAction
    {
        /// <summary>
        /// 重新設置按鍵設定
        /// </summary>
        /// <param name="keyIndex_Re"></param>
        /// <param name="cbFunctionIndex_Re"></param>
        /// <param name="FUNCTION_PARAM_INDEXe_Re"></param>
        private void Reviewfunction(byte keyIndex_Re, byte cbFunctionIndex_Re, byte FUNCTION_PARAM_INDEXe_Re)
        {
            //修改表格
            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex_Re].cbFunctionIndex = cbFunctionIndex_Re;
            // With no key button selected, only the key table entry changes and no panel is
            // refreshed.
            if (Applybtn != null)
            {
                // The key index is Applybtn's position in KeyFunctionList. Convert.ToByte throws
                // for any value outside 0–255.
                byte keyIndex = Convert.ToByte((KeyFunctionList.ToList().FindIndex(v => v == Applybtn)));
                // The panels are refreshed only when the changed key is the one on screen; any
                // other key just gets its new table entry.
                if (keyIndex_Re == keyIndex)//執行前端UI div
                {
                    // Macro branch: it stores the parameter, shows page 5 and reads the macro back
                    // from the device to display it.
                    if (cbFunctionIndex_Re == 0x98)//MACRO
                    {
                        try
                        {
                            // cbFunctionParam is written only on this branch; for the other
                            // functions it keeps its earlier value.
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex_Re].cbFunctionParam = FUNCTION_PARAM_INDEXe_Re;
                            list_Functon.SelectedIndex = 5;
                            // The function index passed here is the one just written, so the
                            // device is queried for the 0x98 entry of this key.
                            ShowMacroList(DeviceUI.SDK.Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, keyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xda)//dks mt tgl
                    {
                        // A failed read or lookup is shown in a message box; the panels may be
                        // only partly filled in.
                        try
                        {
                            // Reads the advanced settings of the key in the current layer.
                            // cbDKSMode then picks which of the three panels is filled.
                            var keyInfo = DeviceUI.SDK.Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex);
                            // Only modes 0, 2 and 3 are handled; any other mode leaves the page
                            // and all panels unchanged.
                            switch (keyInfo.cbDKSMode)
                            {
                                // All three panels are cleared before one is filled, so no values
                                // from the previously shown key remain.
                                case 0://MT
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    //UI元件帶入值
                                    list_Functon.SelectedIndex = 7;
                                    // The function indexes are used directly as keys into
                                    // FunctionClass.BtnShow. An index that is not present throws
                                    // and is shown by the catch below.
                                    btn_Mt1.Tag = keyInfo.MT.MTKey.cbClickFunData.cbFunctionIndex;
                                    btn_Mt1.Content = FunctionClass.BtnShow[keyInfo.MT.MTKey.cbClickFunData.cbFunctionIndex];
                                    btn_Mt2.Tag = keyInfo.MT.MTKey.cbPressFunData.cbFunctionIndex;
                                    btn_Mt2.Content = FunctionClass.BtnShow[keyInfo.MT.MTKey.cbPressFunData.cbFunctionIndex];
                                    // The stored press time replaces the 200 that ClearMT put in
                                    // the slider.
                                    sl_SpanTime.Value = keyInfo.MT.MTKey.wPressTime;



                                    break;
                                // Toggle has a single function and a press time and is shown on
                                // page 8.
                                case 2://Toggle
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    //UI元件帶入值
                                    list_Functon.SelectedIndex = 8;
                                    btn_TGL.Tag = keyInfo.TGL.TGLKey.FunData.cbFunctionIndex;
                                    btn_TGL.Content = FunctionClass.BtnShow[keyInfo.TGL.TGLKey.FunData.cbFunctionIndex];
                                    sl_SpanTime_TGL.Value = keyInfo.TGL.TGLKey.wPressTime;


                                    break;
                                case 3://DKS
                                    // EnableDKS runs before the Clear calls and only acts while
                                    // list_Functon is still on page 5. The page switch to 6 comes
                                    // after it.
                                    EnableDKS();
                                    ClearTGL();
                                    ClearDKS();
                                    ClearMT();
                                    //UI元件帶入值
                                    list_Functon.SelectedIndex = 6;
                                    // rbDKS is checked here, and the four DKS slots are reset
                                    // again just before their stored values are applied.
                                    rbDKS.IsChecked = true;
                                    dks1.defaultDKS();
                                    dks2.defaultDKS();
                                    dks3.defaultDKS();
                                    dks4.defaultDKS();
                                    //按下次數
                                    dks1.Setting(keyInfo.DKS.key1.wStatus);
                                    // Each slot gets its own wStatus, in the same key1–key4 order
                                    // as the buttons below.
                                    dks2.Setting(keyInfo.DKS.key2.wStatus);
                                    dks3.Setting(keyInfo.DKS.key3.wStatus);
                                    dks4.Setting(keyInfo.DKS.key4.wStatus);
                                    // The Tags keep the raw function index for later saving, while
                                    // Content shows its label from FunctionClass.BtnShow.
                                    btnDKS1.Tag = keyInfo.DKS.key1.cbFunData.cbFunctionIndex;
                                    btnDKS2.Tag = keyInfo.DKS.key2.cbFunData.cbFunctionIndex;
                                    btnDKS3.Tag = keyInfo.DKS.key3.cbFunData.cbFunctionIndex;
                                    btnDKS4.Tag = keyInfo.DKS.key4.cbFunData.cbFunctionIndex;
                                    btnDKS1.Content = FunctionClass.BtnShow[keyInfo.DKS.key1.cbFunData.cbFunctionIndex];
                                    btnDKS2.Content = FunctionClass.BtnShow[keyInfo.DKS.key2.cbFunData.cbFunctionIndex];
                                    btnDKS3.Content = FunctionClass.BtnShow[keyInfo.DKS.key3.cbFunData.cbFunctionIndex];
                                    btnDKS4.Content = FunctionClass.BtnShow[keyInfo.DKS.key4.cbFunData.cbFunctionIndex];
                                    //按鍵不打勾
                                    unCheck(rbDKS);
                                    break;
                                default:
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
                        // MediaList maps a function index to a page of list_Functon. Found indexes
                        // belong to the media, mouse or light group; any other index falls through
                        // to the keyboard radios.
                        if (FunctionClass.MediaList.TryGetValue(
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex,
                            out int ListIndex))
                        {
                            list_Functon.SelectedIndex = ListIndex;

                            // Media, mouse and light radio Tags are hexadecimal strings and are
                            // compared with Convert.ToByte(…, 16).
                            if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                // For example, a Tag of "A0" parses as 0xA0. The matching radio is
                                // passed to unCheck and then checked.
                                unCheck(RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabMediaList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                            // Each of the three lists is searched on its own, so an index that
                            // matches in more than one list checks a radio in each.
                            if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                unCheck(RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabMouseList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                            // Light settings use the same hexadecimal Tag match as media and
                            // mouse.
                            if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                            {
                                unCheck(RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                                RabLightSetting.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                            }
                        }
                        else if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()))
                        {
                            // Keyboard radio Tags are compared as decimal text, e.g. index 4
                            // matches Tag "4". If no radio matches, the page is left as it was.
                            list_Functon.SelectedIndex = 2;
                            unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                        }
                    }
                    // When the selected key's Tag is 0x41 or 0x44 and cbSocdstate is above zero,
                    // every function category is hidden so the key cannot be given another
                    // function.
                    if ((Convert.ToByte(KeyFunctionList[keyIndex].Tag) == 0x41 || Convert.ToByte(KeyFunctionList[keyIndex].Tag) == 0x44) && mPROFILE_TYPE.cbSocdstate > 0) //說明
                    {
                        //禁止常用按鍵設定
                        lbi_Media.Visibility = Visibility.Hidden;
                        // Hidden keeps the space of each item in the layout, whereas InitControl
                        // collapses MacroItem.
                        lb_Light.Visibility = Visibility.Hidden;
                        lbi_KeyBoard.Visibility = Visibility.Hidden;
                        lbi_Mouse.Visibility = Visibility.Hidden;
                        MacroItem.Visibility = Visibility.Hidden;
                        lb_DKS.Visibility = Visibility.Hidden;
                        lb_MT.Visibility = Visibility.Hidden;
                        lb_TGL.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Every other key, or any key while cbSocdstate is zero, gets all
                        // categories back, including MacroItem even if InitControl collapsed it.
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
                // This check uses the selected key rather than keyIndex_Re. When the key's
                // function equals its own Tag, e.g. Tag "20" and index 20, page 4 replaces any
                // page chosen above.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == Convert.ToByte(KeyFunctionList[keyIndex].Tag))
                {
                    list_Functon.SelectedIndex = 4;
                }
            }
        }
        /// <summary>
        /// 初始化DKS
        /// </summary>
        private void ClearDKS()
        {
            // Tags and labels are cleared so no function from the previous key stays on the DKS
            // buttons.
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

            // The four distance labels go back to their default texts together with the four DKS
            // slots.
            tbl_D1.Text = "1.0";
            tbl_D2.Text = "3.6";
            tbl_D3.Text = "3.6";
            tbl_D4.Text = "1.0";
        }
        /// <summary>
        /// 初始化MT
        /// </summary>
        private void ClearMT()
        {
            btn_Mt1.Tag = null;
            btn_Mt2.Tag = null;
            btn_Mt1.Content = null;
            btn_Mt2.Content = null;
            // The label and the slider are both reset to 200 so that they agree until new values
            // are loaded.
            tbl_SpanTime.Text = "200 ms";
            sl_SpanTime.Value = 200;
        }
        /// <summary>
        /// 初始化TGL
        /// </summary>
        private void ClearTGL()
        {
            // Same reset as ClearMT for the single Toggle button and its press time.
            btn_TGL.Tag = null;
            btn_TGL.Content = null;
            sl_SpanTime_TGL.Value = 200;
            tbl_SpanTime_TGL.Text = "200 ms";
        }
        /// <summary>
        /// 啟動DKS 設定
        /// </summary>
        private void EnableDKS()
        {
            // Acts only while a key is selected and page 5 is showing; in any other state the call
            // does nothing.
            if (Applybtn != null && list_Functon.SelectedIndex == 5)
            {
                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                // A key that already has the 0xda function goes straight to ControlDKS and is not
                // counted against the limit.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xda)
                {
                    ControlDKS(keyIndex);
                }
                else
                {
                    // Keys with any ToolTip are collected, and those whose ToolTip text is exactly
                    // "DKS" are counted against DKSCount. For example, with DKSCount at 4, four
                    // such keys show dksEnabled and skip ControlDKS, while three let ControlDKS
                    // run.
                    var dksList = KeyFunctionList.ToList().FindAll(v => v.ToolTip != null);
                    // The notice is hidden first, so it stays visible only when this call finds
                    // the limit reached.
                    dksEnabled.Visibility = Visibility.Collapsed;
                    if (dksList.Count > 0)
                    {
                        if (dksList.ToList().FindAll(v => v.ToolTip.ToString() == "DKS").Count >= DKSCount)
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
                        // With no tooltipped keys the limit cannot be reached, so DKS is set up at
                        // once.
                        ControlDKS(keyIndex);
                    }

                }
            }
        }
        /// <summary>
        /// MACRO 3 START
        /// </summary>
        /// <param name="MACRO_DATA"></param>
        public void ShowMacroList(MacroUI.MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            // An empty KeyTable leaves the whole macro panel, including the repeat controls, as it
            // was.
            // The macro shown is the one btnStartMacro_Click writes back with the loop mode.
            this.MACRO_DATA = MACRO_DATA;
            // A macro with no key entries leaves the name, the loop controls and the action list
            // as they were.
            if (MACRO_DATA.MacroData.Data.KeyTable.Length != 0)
            {
                // labRunCount is reset to "1" before the loop mode is read, so only a repeat count
                // replaces it.
                unCheck(rbMacro);
                rbMacro.IsChecked = true;
                labRunCount.Text = "1";
                Macro macro = new Macro();
                // The name is shown as text and the macro ID is kept in the Tag. Both are decoded
                // with BitCalc.GetStrID.
                lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                macro.MacroID = lbMacroName.Tag.ToString();
                macro.Name = lbMacroName.Text;



                // cbFlag holds the loop mode: 0xfe checks ck1, 0xff checks ck2, and any other
                // value is a repeat count. For example, 3 checks ckRunCoun and shows "3".
                if (MACRO_DATA.MacroData.Data.cbFlag == 0xfe)
                {
                    ck1.IsChecked = true;
                }
                else if (MACRO_DATA.MacroData.Data.cbFlag == 0xff)
                {
                    ck2.IsChecked = true;
                }
                else
                {
                    ckRunCoun.IsChecked = true;
                    labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();
                }
                //初始化Macro 按鈕動作列表
                macro.MacroItemList = new ObservableCollection<Macro.MacroUIItem>();
                // The list is bound while still empty; as an ObservableCollection it shows the
                // items added below.
                lb_Macro.ItemsSource = macro.MacroItemList;

                // Selects the first saved macro whose Name equals the shown name. With no match,
                // the earlier selection stays, which is why InitMacro needs unique names.
                for (int i = 0; i < lb_ApplyMacro.Items.Count; i++)
                {
                    if ((lb_ApplyMacro.Items[i] as MacroData).Name == lbMacroName.Text)
                    {
                        lb_ApplyMacro.SelectedIndex = i;
                        break;
                    }

                }

                // Entries with a zero cbVkCode are skipped, so they add no row.
                for (int j = 0; j < MACRO_DATA.MacroData.Data.KeyTable.Length; j++)
                {
                    if (MACRO_DATA.MacroData.Data.KeyTable[j].cbVkCode > 0)
                    {
                        Macro.MacroUIItem item = new Macro.MacroUIItem();
                        byte kcode = MACRO_DATA.MacroData.Data.KeyTable[j].cbVkCode;
                        // The key name comes from the column "CODE_" plus the code as two
                        // hexadecimal digits, e.g. 0x2A reads column "CODE_2A".
                        string kname = kcode == 0x00 ? "" : WinSDK.DataTable.Rows[0]["CODE_" + kcode.ToString("X2")].ToString();
                        // The low 15 bits count steps of 5 ms and bit 15 is the key state. For
                        // example, 0x8014 gives state 1 and a delay of 20 × 5 = 100.
                        ushort delay = (ushort)((MACRO_DATA.MacroData.Data.KeyTable[j].wHeigSpanTime_LowKeyState & 0x7fff) * 5);
                        byte status = (byte)(MACRO_DATA.MacroData.Data.KeyTable[j].wHeigSpanTime_LowKeyState >> 0xf & 0x01);
                        // State 1 adds a KeyDown row and state 0 a KeyUp row. Each row's ID is the
                        // count before it is added, so IDs run 0, 1, 2 and so on.
                        if (status == 1)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "KeyDown", ItemType = Internationalization.FindString("Utility.Macro.Pressed"), KeyCode = kcode, ItemTxt = kname });
                            // A delay row is added only above 5 ms, so raw spans of 0 or 1 add
                            // none.
                            if (delay > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "Delay", ItemType = Internationalization.FindString("Utility.Macro.ms"), ItemTxt = delay.ToString(), Delay = delay });
                            }
                        }
                        if (status == 0)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "KeyUp", ItemType = Internationalization.FindString("Utility.Macro.Released"), KeyCode = kcode, ItemTxt = kname });
                            if (delay > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "Delay", ItemType = Internationalization.FindString("Utility.Macro.ms"), ItemTxt = delay.ToString(), Delay = delay });
                            }
                        }
                    }
                }
            }
        }

            /// <summary>
            /// Each check box is tested in turn, so if several are checked the last one wins, and
            /// ckRunCoun overrides the other two. With none checked, cbFlag keeps the value
            /// ShowMacroList loaded.
            /// </summary>
            private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            //設定次數
            if (ck1.IsChecked.GetValueOrDefault())
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xfe;//一般執行
            }
            if (ck2.IsChecked.GetValueOrDefault())
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xff;//持續執行
            }
            if (ckRunCoun.IsChecked.GetValueOrDefault())
            {
                // Convert.ToByte throws FormatException or OverflowException for text that is not
                // a whole number from 0 to 255.
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);//執行次數
            }
            // The key comes from Applybtn, not from ShowMacroList, so the macro is written to
            // whichever key is selected now.
            byte kIndex = Convert.ToByte((KeyFunctionList.ToList().FindIndex(v => v == Applybtn)));
            // The key table and the button colour change only when the device accepts the macro;
            // on failure both stay as they were.
            if (DeviceUI.SDK.Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, kIndex, 0x98, MACRO_DATA))
            {
                //設置按下按鈕顏色
                Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[kIndex].cbFunctionIndex = 0x98;
                MessageBox.Show("修改成功");

            }
            else
            {
                MessageBox.Show("修改失败");
            }
        }

        private void InitMacro()
        {
            // A new MacroSDK is made each time, and its full list replaces the items of
            // lb_ApplyMacro.
            macroSDK = new MacroSDK();
            //MACRO下拉清單名稱不能重複
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }
        /// <summary>
        /// 初始化頁面
        /// </summary>
        public void InitControl()
        {
            //媒體初始化 START
            foreach (object v in tabFunction_Icon.Items)
            {

                // Every TabItem in both tab controls starts collapsed; other kinds of item are
                // left as they are.
                if (v is TabItem tab)
                {
                    tab.Visibility = Visibility.Collapsed;
                }
            }
            //下拉式選單
            foreach (object v in tab_Switch_Mode.Items)
            {
                if (v is TabItem tab)
                {
                    tab.Visibility = Visibility.Collapsed;
                }
            }
            // The setting must be exactly "True". A missing key or any other text collapses the
            // element, and the same rule applies to Macro_Flag.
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
            //媒體初始化 END

            //RT 初始化 START
            List<CheckBox> keyList = AdvancedKeyList;
            // One checkbox per key index: the index is both the key number sent to the device and
            // the slot in RapidTriggerTable.
            for (int i = 0; i < keyList.Count; i++)//更新畫面 高度
            {
                // Reads from the layer in KEYBOARD_ADVANCED_LAYER, and the result is stored in
                // mPROFILE_TYPE before it is shown.
                var model = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = model.Data;
                // The mode is the key's flag byte, as ShowDistance reads it.
                byte cbFlag = mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag;
                // Raw values are divided by MakeRtPs and rounded to two decimals for display.
                // result0 also goes into the checkbox Tag as text.
                double result0 = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs, 2);
                double result1 = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs, 2);
                double result2 = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs, 2);
                double result3 = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs, 2);
                keyList[i].Tag = result0.ToString();
                // ApplyTemplate builds the template first, so FindName can return its text blocks
                // before the control has been drawn.
                keyList[i].ApplyTemplate();
                TextBlock vTxt = keyList[i].Template.FindName("v1", keyList[i]) as TextBlock;
                TextBlock v2Txt = keyList[i].Template.FindName("v2", keyList[i]) as TextBlock;
                TextBlock v2_2Txt = keyList[i].Template.FindName("v2_2", keyList[i]) as TextBlock;
                // Only v1 is null-checked; v2 and v2_2 are assumed present whenever v1 is.
                if (vTxt != null)
                {
                    vTxt.Text = result0.ToString();
                    // Flag 0x05 shows the trigger distance alone, flag 0x07 shows the make and
                    // break distances, and any other flag leaves both texts unchanged.
                    if (cbFlag == 0x05)
                    {
                        v2Txt.Text = result1.ToString();
                        v2_2Txt.Text = "";
                    }
                    if (cbFlag == 0x07)
                    {
                        v2Txt.Text = result2.ToString();
                        v2_2Txt.Text = result3.ToString();
                    }

                }
            }




        }
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Panels and macro list are set up before the image copy, so a failure in the
                // image step still leaves them initialised.
                InitControl();
                InitMacro();

                // The DPI handler is detached first, so loading again keeps one subscription.
                Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
                // The image source must be a BitmapSource; any other type throws, which the catch
                // reports.
                BitmapSource image = (BitmapSource)ii.Source;
                //復制MAP圖片
                System.Drawing.Bitmap outputImage = new System.Drawing.Bitmap(image.PixelWidth, image.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                BitmapData output_data = outputImage.LockBits(new Rectangle(System.Drawing.Point.Empty, outputImage.Size),
                                   System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                   System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // Int32Rect.Empty copies the whole image. The buffer size is Stride times Height,
                // taken from the locked System.Drawing bitmap.
                image.CopyPixels(Int32Rect.Empty, output_data.Scan0, output_data.Height * output_data.Stride, output_data.Stride);
                outputImage.UnlockBits(output_data);
                // Map keeps the copy in premultiplied 32-bit ARGB; exceptions from the copy are
                // shown with the "LoadMap:" prefix.
                Map = outputImage;


            }
            catch (Exception exc)
            {
                MessageBox.Show("LoadMap:" + exc.ToString());
            }
        }

        /// <summary>
        /// 編輯TAB名稱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edit_Click(object sender, RoutedEventArgs e)
        {

            Button btn = sender as Button;
            // One handler serves both the edit and the delete buttons: Name tells them apart, and
            // Tag carries the profile name.
            if (btn.Name == "edit")
            {
                EditProfileName cl = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, btn.Tag.ToString(), (ObservableCollection< ProfileName >) comPofile.ItemsSource)
                {
                    Owner = Application.Current.MainWindow
                };
                cl.ShowDialog();
            }
            else
            {
                // The selected profile cannot be deleted. Any other profile is removed from the
                // list only when the device deletes it.
                if ((comPofile.SelectedItem as ProfileName).Name != btn.Tag.ToString())
                {
                    // The list entry is found by Name and removed only if the device reports the
                    // delete as done.
                    ObservableCollection<ProfileName> list = (ObservableCollection<ProfileName >) comPofile.ItemsSource;
                    var editTag = list.ToList().Find(v => v.Name == btn.Tag.ToString());
                    if (DeviceUI.SDK.Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, btn.Tag.ToString())) list.Remove(editTag);
                }
                else
                {
                    MsgBox msgBox = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    msgBox.ShowDialog();
                }
            }

        }
        /// <summary>
        /// ADD NEW TAB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProfileName> list = (ObservableCollection<ProfileName>) comPofile.ItemsSource;

            // Tries the numbered profile names 1 to 100 and uses the first whose ConventName is
            // free; if all 100 exist, nothing is added.
            for (int i = 1; i <= 100; i++)
            {
                string ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (list.ToList().Exists(v => v.ConventName == ProfileNameNew)== false)
                {
                    // The lowest unused Index from 0 to 99 is taken, e.g. indexes 0, 1 and 3 give
                    // 2. If all are used, it stays 0.
                    int add_index = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        if (list.ToList().Exists(v => v.Index == j) == false)
                        {
                            add_index = j;
                            break;
                        }
                    }
                    ProfileName profileName = new ProfileName() { Index = add_index, Name = ProfileNameNew, ConventName = ProfileNameNew, Add = Visibility.Collapsed, ShowTxt = Visibility.Visible, Edit = Visibility.Visible, Delete = Visibility.Visible };
                    bool result = DeviceUI.SDK.Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, profileName.Name);
                    if (result == false) {
                        break;
                    }
                    // Inserting before the last entry keeps the current last item at the end. A
                    // failed AddProfile stops here without changing the list.
                    list.Insert(list.Count - 1, profileName);
                    comPofile.ItemsSource = list;
                    break;
                }
            }
        }

        private void cbMakeDistance_MouseEnter_Old(object sender, MouseEventArgs e)
        {
            // IsChecked == false skips the null state, so only an explicit unchecked box reloads
            // the values.
            if (ckSetting.IsChecked == false)
            {
                // Layer 0 fills KeySettingList and layer 1 fills KeySettingList_Fn; any other
                // layer does nothing.
                switch (DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER)
                {
                    case 0:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            var model = DeviceUI.SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            // Each control gets the key's make distance in its Tag and is
                            // disabled.
                            KeySettingList[i].Tag = model.Data.cbMakeDistance;
                            KeySettingList[i].IsEnabled = false;
                        }
                        break;
                    case 1:
                        for (int i = 0; i < KeySettingList_Fn.Count; i++)
                        {
                            var model = DeviceUI.SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList_Fn[i].Tag = model.Data.cbMakeDistance;
                            KeySettingList_Fn[i].IsEnabled = false;
                        }
                        break;
                }
            }

        }
    }

}
