/*
 * Keeps the device's active profile in step with the WPF editor: it reads per-key rapid-trigger
 * distances from the device, switches the loaded profile, marks remapped key buttons, loads and
 * saves lighting, and opens the editor page that matches a clicked key's current function. The
 * methods share the profile object mPROFILE_TYPE, the clicked key button Applybtn, and the layer
 * index in list_KeyModel.SelectedIndex, which picks the KeyTableFN entry that every key lookup
 * reads. SwitchProfile must replace mPROFILE_TYPE before any redraw, because the painting and
 * click handlers read only that cached copy. LightSetting reads the controls back into the same
 * object and then sends it to the device.
 */
using DeviceUILibrary;
using MacroUI;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DeviceUI.SDK;
using DeviceUI.Function;

using static DeviceUI.SDK.Device_SDK;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using DeviceUI.Control;
using Brushes = System.Windows.Media.Brushes;

namespace DeviceUI
{
    /// <summary>
    /// Interaction logic for Device.xaml
    /// </summary>
    public partial class Device : UserControl, IDeviceAction
    {
        #region update&init
        /// <summary>
        /// Reads each key's rapid-trigger data from the device into the profile, and moves a slider
        /// only when more than ten keys share one rounded value for that field; otherwise the
        /// slider keeps its current value.
        /// </summary>
        public void InitDistance_New()
        {
            // A profile with no rapid-trigger table leaves every slider unchanged.
            if (mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable == null)
            {
                return;
            }

            // Each field has a reference value and a running count of keys that match it after
            // rounding to two decimals.
            double valueM = 0d; int sameMake = 0;
            double valueTrigger = 0d; int sameTrigger = 0;
            double valueB = 0d; int sameB = 0;
            double valueR = 0d; int sameR = 0;

            for (int i = 0; i < KeySettingList.Count; i++) //讀取所有按鍵距離值
            {
                // Overwrites the cached table entry for key i with a fresh device read on the
                // advanced layer; the table must hold at least KeySettingList.Count entries, and
                // the key index is narrowed to a byte.
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = DeviceUI.SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER).Data;
                // The reference value is only taken while it is still zero, so it locks onto the
                // first key whose rounded value is non-zero; the count then starts again from that key.
                if (valueM == 0d)
                {
                    // Example: if keys 0 to 2 round to 0 and keys 3 to 20 round to 1.5, the count
                    // reaches 3, is reset to 0 at key 3, and ends at 18. If every key rounds to 0,
                    // the reference stays 0 and every key counts.
                    valueM = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs, 2);
                    if (valueM != 0d) sameMake = 0;
                }
                if (sameMake >= 0 && Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs, 2) == valueM)
                    sameMake++;

                if (valueTrigger == 0d)
                {
                    valueTrigger = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs, 2);
                    if (valueTrigger != 0d) sameTrigger = 0;
                }
                if (sameTrigger >= 0 && Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs, 2) == valueTrigger)
                    sameTrigger++;

                if (valueB == 0d)
                {
                    valueB = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs, 2);
                    if (valueB != 0d) sameB = 0;
                }
                if (sameB >= 0 && Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs, 2) == valueB)
                    sameB++;

                if (valueR == 0d)
                {
                    valueR = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs, 2);
                    if (valueR != 0d) sameR = 0;
                }
                if (sameR >= 0 && Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs, 2) == valueR)
                    sameR++;
            }

            // More than ten means at least eleven matching keys; the make position goes to the
            // cbMakeDistance control.
            if (sameMake > 10) //判斷是否超過數值
            {
                cbMakeDistance.Value = (double)valueM;
            }

            if (sameTrigger > 10)
            {
                // Trigger distance drives sld_Trd, the profile's cbMakeDistance field drives
                // sld_Mkd, and break distance drives sld_Bkd.
                sld_Trd.Value = (double)valueTrigger;
            }

            if (sameB > 10)
            {
                sld_Mkd.Value = (double)valueB;
            }

            if (sameR > 10)
            {
                sld_Bkd.Value = (double)valueR;
            }
        }

        /// <summary>
        /// Loads the profile named by the selected combo item from the device and resets the
        /// key-editing UI to match it.
        /// </summary>
        private void SwitchProfile()
        {
            // The selected item must be a ProfileName; any other item, or no selection, makes win
            // null and the next line throws.
            var win = comPofile.SelectedItem as ProfileName;
            mPROFILE_TYPE = Device_SDK.GetProfile(mDeviceCLS.DEVICE_ID, win.Name);
            kmp_SDK.getSizeof(mPROFILE_TYPE);
            // Invoke runs the block on the control's UI thread and waits for it, so the controls
            // are redrawn from the newly loaded profile before this method returns.
            this.Dispatcher.Invoke(() =>
            {
                ReCheckRt();
                ClearDKS();
                ClearTGL();
                ClearMT();
                unCheck(rbKeyReset);
                // Page 4 is the same page that RadioButton_Click shows, with rbKeyReset, for a key
                // that still has its default function.
                list_Functon.SelectedIndex = 4;
                CancelSelect();

                // Only a value of exactly 1 checks the SOCD box; any other value leaves it
                // unchecked.
                chk_SocdOnOff.IsChecked = mPROFILE_TYPE.cbSocdSwith==1 ? true : false;
                
            });
        }
        #endregion

        #region click cancel
        /// <summary>
        /// 點選外側區塊，清空RadioButton
        /// </summary>
        private void CancelSelect()
        {
            // Drops the remembered key button so that later redraws treat no key as selected.
            if (Applybtn != null)
            {
                Applybtn.IsChecked = false;
                Applybtn = null;
            }
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// 更新RadioButton背景
        /// </summary>
        private void ReviewKeyFunction_BackColor()
        {
            try
            {
                // For every key button: it is unchecked unless it is the remembered Applybtn,
                // painted grey, then painted red when the active layer maps it to a function other
                // than its own Tag.
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    if (Applybtn != null)
                    {
                        if (Applybtn != KeyFunctionList[i])
                        {
                            KeyFunctionList[i].IsChecked = false;
                        }
                    }
                    else
                    {
                        KeyFunctionList[i].IsChecked = false;
                    }

                    KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#404040"));
                    // The Tag null check sits on the right of the AND, so a button with no Tag is
                    // never painted red.
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag) && KeyFunctionList[i].Tag != null)
                    {
                        KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, so failures reach the caller.
                throw;
            }
        }

        /// <summary>
        /// 初始化RadioButton 顯示按鍵工能
        /// </summary>
        private void InitKeyFunction()
        {
            try
            {
                // Does the same redraw as ReviewKeyFunction_BackColor, and also sets a tooltip
                // naming the assigned function and shows or hides the function categories for the
                // checked key.
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    if (Applybtn != null)
                    {
                        if (Applybtn != KeyFunctionList[i])
                        {
                            KeyFunctionList[i].IsChecked = false;
                        }
                    }
                    else
                    {
                        KeyFunctionList[i].IsChecked = false;

                    }
                    // Removes any tooltip of three characters or fewer, such as the "MT" or "DKS"
                    // labels set below; longer tooltips stay until the key is labelled again.
                    if ((KeyFunctionList[i].ToolTip != null) && (KeyFunctionList[i].ToolTip.ToString().Length <= 3))
                    {
                        KeyFunctionList[i].ToolTip = null;
                    }



                    KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#404040"));
                    // Unlike ReviewKeyFunction_BackColor, there is no null check on Tag here; the
                    // block runs whenever the layer's function index differs from the button's
                    // Tag.
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        // Function index 0x98 marks a macro key; the macro is fetched from the
                        // device and its stored name becomes the tooltip.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)i, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                            KeyFunctionList[i].ToolTip = SDK.BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        // Function index 0xda marks a DKS key; the DKS mode chosen on the device
                        // picks the tooltip text.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0xda)
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                            var keyInfo = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, (byte)i);
                            var dks = "DKS";
                            // Modes 0 to 3 map to "Hold Tap", "MT", "Toggle" and "DKS"; any other
                            // mode keeps the default "DKS".
                            switch (keyInfo.cbDKSMode)
                            {
                                case 0:
                                    dks = "Hold Tap";
                                    break;
                                case 1:
                                    dks = "MT";
                                    break;
                                case 2:
                                    dks = "Toggle";
                                    break;
                                case 3:
                                    dks = "DKS";
                                    break;

                            }           
                            KeyFunctionList[i].ToolTip = dks;
                        }
                        string value = string.Empty;
                        // A name found in GetFunctionName replaces any tooltip set above,
                        // including a macro or DKS label.
                        if (FunctionClass.GetFunctionName.TryGetValue((int)mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out value))
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                            KeyFunctionList[i].ToolTip = FunctionClass.GetFunctionName[mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            // RabKeySetting tags are compared as decimal strings of the function
                            // index; for example, index 0x41 is matched against "65".
                            RadioButton rabMapping = RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString());
                            if (rabMapping != null)
                            {
                                KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#f25750"));
                                KeyFunctionList[i].ToolTip = rabMapping.Content.ToString();
                            }
                        }

                    }
                    // For the checked key, tags 0x41 and 0x44 hide every function category while
                    // cbSocdstate is above zero and show them again when it is zero; other keys
                    // leave the categories as they are.
                    if (KeyFunctionList[i].IsChecked == true)
                    {
                        if ((Convert.ToByte(KeyFunctionList[i].Tag) == 0x41) || (Convert.ToByte(KeyFunctionList[i].Tag) == 0x44))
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
                            }
                        }
                        if ((Convert.ToByte(KeyFunctionList[i].Tag) == 0x41) || (Convert.ToByte(KeyFunctionList[i].Tag) == 0x44))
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
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 讀取光效設定值
        /// </summary>
        private void InitLight()
        {
            // Only cbLightOn equal to 1 checks the light switch.
            ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 1 ? true : false;
            for (int i = 0; i < LabelsList.Count; i++)
            {
                // Each colour label is painted fully opaque from the matching LedColor entry, so
                // LedColor must hold at least LabelsList.Count entries.
                LabelsList[i].Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, mPROFILE_TYPE.LightInfo.LedColor[i].cbRed, mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen, mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));
            }
            // A label whose Tag equals the stored colour index must exist; Find returns null
            // otherwise and the next line throws.
            var lbl = LabelsList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString());
            lbl.IsChecked = true;

            #region 初始化輕按滑桿
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);
            #endregion 初始化輕按滑桿
        }
        #endregion

        #region save Device_SDK
        /// <summary>
        /// 儲存輕按設定
        /// </summary>
        private void LightSetting()
        {
            // Copies the lighting controls back into the profile and sends the whole profile to
            // the device.
            mPROFILE_TYPE.LightInfo.cbLightOn = Convert.ToBoolean(ckSwitchLight.IsChecked) == true ? (byte)1 : (byte)0; ;
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            // Speed and brightness are read from the buttons' Tag values, which must convert to a
            // byte.
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(btnBrightness.Tag);
            var strColor = "";
            // Exactly one colour label should be checked; with none, Find returns null and reading
            // Tag throws.
            strColor = LabelsList.ToList().Find(v => v.IsChecked == true).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(strColor);

            for (int i = 0; i < LabelsList.Count; i++)
            {
                // Each label background must be a SolidColorBrush, which InitLight sets; any other
                // brush type makes the cast throw.
                var bit = (SolidColorBrush)LabelsList[i].Background;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = bit.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = bit.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = bit.Color.B;
            }
            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
         
        }
        #endregion

        #region 處理 RadioButton 後台功能

        /// <summary>
        /// 開始配置功能
        /// </summary>
        public void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Remembers the clicked key button so that the redraw methods keep it checked.
            Applybtn = sender as RadioButton;
            MacroList_Enable = true;

            // The key index is the sender's position in KeyFunctionList; a sender not in that list
            // gives -1, which Convert.ToByte rejects with an OverflowException.
            byte Tag = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

           
            // A layer function that differs from the button's own Tag means the key is remapped,
            // so the editor page for that function is opened and filled; otherwise the reset page
            // is shown.
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex != Convert.ToByte(KeyFunctionList[Tag].Tag))
            {
                //判斷該按鍵是否為巨集
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex == 0x98)
                {
                    try
                    {
                        // Page 5 lists macros; the macro is read from the device, and any failure
                        // is swallowed, so the page can stay empty.
                        list_Functon.SelectedIndex = 5;
                        ShowMacroList((Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, Tag, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex)));
                    }
                    catch (Exception) { }
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex == 0xda)
                {
                    try
                    {
                        //判斷DKS模式
                        var keyInfo = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, Tag);

                        // Mode 0, labelled "Hold Tap" in tooltips, opens the MT editor on page 7;
                        // mode 2 opens the toggle editor on page 8; mode 3 opens the DKS editor on
                        // page 6. Mode 1 matches no case, so no page changes.
                        switch (keyInfo.cbDKSMode)
                        {
                            case 0:
                                try
                                {
                                    //DKS-MT
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    list_Functon.SelectedIndex = 7;
                                    
                                    // The first MT button holds the click function and the second
                                    // holds the press function; the slider takes the press time.
                                    // Any exception from these lookups is swallowed and can leave
                                    // the page partly filled.
                                    btn_Mt1.Tag = keyInfo.MT.MTKey.cbClickFunData.cbFunctionIndex;
                                    btn_Mt1.Content = FunctionClass.BtnShow[keyInfo.MT.MTKey.cbClickFunData.cbFunctionIndex];
                                    btn_Mt2.Tag = keyInfo.MT.MTKey.cbPressFunData.cbFunctionIndex;
                                    btn_Mt2.Content = FunctionClass.BtnShow[keyInfo.MT.MTKey.cbPressFunData.cbFunctionIndex];
                                    sl_SpanTime.Value = keyInfo.MT.MTKey.wPressTime;
                                }
                                catch (Exception) { }
                                break;
                            case 2:
                                try
                                {
                                    //DKS-TGL
                                    ClearTGL();
                                    ClearMT();
                                    ClearDKS();
                                    list_Functon.SelectedIndex = 8;

                                    // The toggle editor shows one function and its press time.
                                    btn_TGL.Tag = keyInfo.TGL.TGLKey.FunData.cbFunctionIndex;
                                    btn_TGL.Content = FunctionClass.BtnShow[keyInfo.TGL.TGLKey.FunData.cbFunctionIndex];
                                    sl_SpanTime_TGL.Value = keyInfo.TGL.TGLKey.wPressTime;
                                }
                                catch (Exception) { }
                                break;
                            case 3:
                                try
                                {
                                    //DKS
                                    EnableDKS();
                                    ClearDKS();
                                    ClearTGL();
                                    ClearMT();
                                    list_Functon.SelectedIndex = 6;
                                    rbDKS.IsChecked = true;

                                    // The four DKS rows are reset to their defaults before the
                                    // device values are applied, so a row is never left with data
                                    // from a key shown earlier.
                                    dks1.defaultDKS();
                                    dks2.defaultDKS();
                                    dks3.defaultDKS();
                                    dks4.defaultDKS();

                                    // Each trigger position is divided by MakeRtPs and rounded to
                                    // two decimals, the same scaling used for the rapid-trigger
                                    // sliders.
                                    tbl_D1.Text = Math.Round(Convert.ToDouble(keyInfo.DKS.cbTriggerPos0 / MakeRtPs), 2).ToString();
                                    tbl_D2.Text = Math.Round(Convert.ToDouble(keyInfo.DKS.cbTriggerPos1 / MakeRtPs), 2).ToString();
                                    tbl_D3.Text = Math.Round(Convert.ToDouble(keyInfo.DKS.cbTriggerPos2 / MakeRtPs), 2).ToString();
                                    tbl_D4.Text = Math.Round(Convert.ToDouble(keyInfo.DKS.cbTriggerPos3 / MakeRtPs), 2).ToString();

                                    //板機狀態
                                    dks1.Setting(keyInfo.DKS.key1.wStatus);
                                    dks2.Setting(keyInfo.DKS.key2.wStatus);
                                    dks3.Setting(keyInfo.DKS.key3.wStatus);
                                    dks4.Setting(keyInfo.DKS.key4.wStatus);


                                    // The Tag keeps each row's raw function index and the Content
                                    // shows its display name from BtnShow.
                                    btnDKS1.Tag = keyInfo.DKS.key1.cbFunData.cbFunctionIndex;
                                    btnDKS2.Tag = keyInfo.DKS.key2.cbFunData.cbFunctionIndex;
                                    btnDKS3.Tag = keyInfo.DKS.key3.cbFunData.cbFunctionIndex;
                                    btnDKS4.Tag = keyInfo.DKS.key4.cbFunData.cbFunctionIndex;

                                    btnDKS1.Content = FunctionClass.BtnShow[keyInfo.DKS.key1.cbFunData.cbFunctionIndex];
                                    btnDKS2.Content = FunctionClass.BtnShow[keyInfo.DKS.key2.cbFunData.cbFunctionIndex];
                                    btnDKS3.Content = FunctionClass.BtnShow[keyInfo.DKS.key3.cbFunData.cbFunctionIndex];
                                    btnDKS4.Content = FunctionClass.BtnShow[keyInfo.DKS.key4.cbFunData.cbFunctionIndex];

                                    unCheck(rbDKS);
                                }
                                catch (Exception) { }
                                break;
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    int i = 0;
                    // MediaList maps a function index to the page that holds it; the media, mouse
                    // and light lists are then searched for the radio button whose Tag, read as
                    // hexadecimal, equals that index.
                    if (FunctionClass.MediaList.TryGetValue((int)mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex, out i))
                    {
                        list_Functon.SelectedIndex = i;
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex))
                        {
                            unCheck(RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex));
                            RabMediaList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex));
                            RabMouseList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex));
                            RabLightSetting.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex).IsChecked = true;
                        }
                    }
                    else if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex.ToString()))
                    {
                        list_Functon.SelectedIndex = 2;
                        unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex.ToString()));
                        RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Tag].cbFunctionIndex.ToString()).IsChecked = true;
                    }
                }
            }
            else
            {
                #region 清除驗證
                // A key at its default function shows the reset page with rbKeyReset selected, and
                // the DKS, MT and toggle editors are cleared.
                list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                ClearDKS();
                ClearMT();
                ClearTGL();
                #endregion
            }

            // Unlike InitKeyFunction, this check uses the clicked key itself: for tags 0x41 and
            // 0x44 with cbSocdstate above zero, every function category is hidden and the method
            // returns early.
            if ((Convert.ToByte(KeyFunctionList[Tag].Tag) == 0x41) || (Convert.ToByte(KeyFunctionList[Tag].Tag) == 0x44))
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
            // Any other key, or SOCD state zero, shows all function categories again.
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
