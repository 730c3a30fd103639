/*
 * Handles the rapid-trigger part of the Device control: it reads per-key trigger settings from the
 * keyboard through SDK.Device_SDK, writes slider values back to the device, and mirrors each
 * successful write into mPROFILE_TYPE.RapidTriggerTable and into the key checkboxes' Tag and
 * template labels. The ckSetting checkbox picks the write path: when checked, only the checked
 * keys of AdvancedKeyList are sent as one record each through SetTRIGGER_TRANSLATE_Single_79; when
 * unchecked, one record with cbIndex 255 goes through SetTRIGGER_TRANSLATE_Glo and every key's
 * local copy is updated. Hovering a slider while ckSetting is unchecked copies device values into
 * the key Tags and disables the keys until the mouse leaves. Values move between slider units and
 * device bytes by multiplying or dividing by MakeRtPs. ReView_Distance reloads the device state
 * into the table and sliders, and SetBitInByte/GetBitInByte pack and unpack the cbFlag byte.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI {
    
    
    /// <summary>
    /// Device
    /// </summary>
    public partial class Device : System.Windows.Controls.UserControl, DeviceUILibrary.IDeviceAction, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        /// <summary>
        /// Local profile state; RapidTriggerTable is indexed by a key's position in AdvancedKeyList
        /// or KeySettingList, and cbSocdstate drives Review_SocdKey. Here the table is written
        /// after a successful device write, or from device reads in ReView_Distance.
        /// </summary>
        private DeviceUI.SDK.Device_SDK.PROFILE_TYPE mPROFILE_TYPE;

        /// <summary>
        /// Its DEVICE_ID is passed to every SDK call in this file, so it must be assigned before
        /// any of these handlers or public methods run, or they throw NullReferenceException.
        /// </summary>
        public DeviceUILibrary.DeviceCLS mDeviceCLS;

        /// <summary>
        /// Key-function radio button read by Review_SocdKey; when it is null, Review_SocdKey makes
        /// every menu item visible.
        /// </summary>
        private System.Windows.Controls.RadioButton Applybtn;

        /// <summary>
        /// Hover preview for the sliders: when per-key setting is off, each key's current device
        /// value for the hovered slider is written into its Tag and the key is disabled; the
        /// MouseLeave handlers re-enable them.
        /// </summary>
        private void cbMakeDistance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                Slider mSlider = (Slider)sender;
                // The layer picks which key list is previewed: 0 uses KeySettingList, 1 uses
                // KeySettingList_Fn; any other value leaves both lists unchanged.
                byte layer = SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER;
                switch (layer)
                {
                    case 0:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            // The loop index doubles as the device key index, so list order must
                            // match the device's key numbering.
                            var result = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i,
                                SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            // Stays 10 when the sender's name matches none of the four slider
                            // cases, so an unknown slider shows 10 divided by MakeRtPs.
                            double v = 10;
                            switch (mSlider.Name)
                            {
                                case "cbMakeDistance":
                                    v = result.Data.cbMakePos;
                                    break;
                                case "sld_Trd":
                                    v = result.Data.cbTriggerDistance;
                                    break;
                                case "sld_Mkd":
                                    v = result.Data.cbMakeDistance;
                                    break;
                                case "sld_Bkd":
                                    v = result.Data.cbBreakDistance;
                                    break;
                            }
                            // Device bytes are turned back into slider units by dividing by
                            // MakeRtPs and rounding to two decimals, then stored as a string.
                            KeySettingList[i].Tag = Math.Round((v / MakeRtPs), 2).ToString();
                            KeySettingList[i].IsEnabled = false;

                        }
                        return;
                    case 1:
                        for (int i = 0; i < KeySettingList_Fn.Count; i++)
                        {
                            var result = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i,
                                SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            double v = 10;
                            switch (mSlider.Name)
                            {
                                case "cbMakeDistance":
                                    v = result.Data.cbMakePos;
                                    break;
                                case "sld_Trd":
                                    v = result.Data.cbTriggerDistance;
                                    break;
                                case "sld_Mkd":
                                    v = result.Data.cbMakeDistance;
                                    break;
                                case "sld_Bkd":
                                    v = result.Data.cbBreakDistance;
                                    break;
                            }
                            KeySettingList_Fn[i].Tag = Math.Round((v / MakeRtPs), 2).ToString();
                            KeySettingList_Fn[i].IsEnabled = false;

                        }
                        return;
                }

            }

        }

        /// <summary>
        /// Same preview as cbMakeDistance_MouseEnter, but always shows the break distance
        /// regardless of which control raised the event.
        /// </summary>
        private void cbBreakDistance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (ckSetting.IsChecked == false)
            {
                byte layer = DeviceUI.SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER;
                switch (layer)
                {
                    case 0:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            var result = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i,
                                SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList[i].Tag = Math.Round((result.Data.cbBreakDistance / MakeRtPs), 2).ToString();
                            KeySettingList[i].IsEnabled = false;
                        }
                        return;
                    case 1:
                        for (int i = 0; i < KeySettingList_Fn.Count; i++)
                        {
                            var result = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i,
                                SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList_Fn[i].Tag = Math.Round((result.Data.cbBreakDistance / MakeRtPs), 2).ToString();
                            KeySettingList_Fn[i].IsEnabled = false;
                        }
                        return;
                }
            }


        }

        /// <summary>
        /// Undoes the disabling done by the MouseEnter handlers; both key lists are re-enabled
        /// whatever layer was previewed.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox cb in KeySettingList)
                {
                    cb.IsEnabled = true;
                }
                foreach (CheckBox cb in KeySettingList_Fn)
                {
                    cb.IsEnabled = true;
                }
            }
        }

        private void cbBreakDistance_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox cb in KeySettingList)
                {
                    cb.IsEnabled = true;
                }
                foreach (CheckBox cb in KeySettingList_Fn)
                {
                    cb.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Marks the click handled so it does not bubble further up the visual tree.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void ckSetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing per-key mode unchecks the keys of the advanced layer on show.
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox cb in AdvancedKeyList)
                {
                    cb.IsChecked = false;
                }
            }
        }

        private void btnallnocheck_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only on a successful restore is the profile reloaded; on failure the UI keeps its
            // current values.
            if (SDK.Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, 3))
            {
                // Blocks the UI thread for 500 ms before SwitchProfile re-reads the profile, then
                // InitcbMakeDistance refreshes the actuation slider.
                System.Threading.Thread.Sleep(500);
                SwitchProfile();

                InitcbMakeDistance();
            }
        }

        /// <summary>
        /// Hides or shows the function menu items for the selected key-function button depending on
        /// its Tag value and whether cbSocdstate is set; for any other Tag value, or an unchecked
        /// button, visibility is left as it was.
        /// </summary>
        public void Review_SocdKey()
        {
            if (Applybtn != null)
            {
                // If Applybtn is not in KeyFunctionList, FindIndex returns -1 and Convert.ToByte
                // throws OverflowException; the Tag must likewise convert to a byte.
                Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                var vv = System.Convert.ToByte(KeyFunctionList[index].Tag);

                // With cbSocdstate above 0 the menu items are hidden, and the next block shows
                // them again when cbSocdstate is 0; IsChecked.Value throws if the button's state
                // is null.
                if ((vv == 0x41 || vv == 0x44) && mPROFILE_TYPE.cbSocdstate > 0)
                {
                    if (Applybtn.IsChecked.Value)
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
                if ((vv == 0x41 || vv == 0x44) && mPROFILE_TYPE.cbSocdstate == 0)
                {
                    if (Applybtn.IsChecked.Value)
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
            else if (Applybtn == null)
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

        /// <summary>
        /// APPLY KEY RAPID_TRIGGER INFO
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Writes the actuation point from cbMakeDistance, either to the checked keys or to all
            // keys; nothing happens while ckSetting is still null.
            if (ckSetting!=null)
            {
                // Value 4 sets only bit 2 of cbFlag; bits 0 and 1, which RtDistance_PreviewMouseUp
                // takes from the rapid-trigger checkboxes, stay clear here.
                byte cbFlag = 4;
                List<CheckBox> checkedList = new List<CheckBox>();
                // checkedList refers to AdvancedKeyList itself, so positions in it are the device
                // key indexes written into cbIndex.
                checkedList = AdvancedKeyList;
                if (ckSetting.IsChecked.Value)
                {
                    // The per-key write only runs while the slider has focus; without focus the
                    // mouse-up sends nothing.
                    if (cbMakeDistance.IsFocused)
                    {
                        var tempList = checkedList.FindAll(v => v.IsChecked.Value == true);
                        // Room for 0x4F (79) records; the device gets only the first
                        // tempList.Count, and checking more than 79 keys throws
                        // IndexOutOfRangeException in the loop.
                        SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mKeyStickField = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[0x4F];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            // The cast truncates toward zero, so a slider value whose product with
                            // MakeRtPs is 12.9 is sent as 12.
                            byte value = (byte)(cbMakeDistance.Value * MakeRtPs);
                            mKeyStickField[i].Data.cbMakePos = value;
                            mKeyStickField[i].Data.cbBreakPos = value;
                            mKeyStickField[i].Data.cbFlag = cbFlag;
                            // cbIndex is the key's position in AdvancedKeyList, not its position
                            // among the checked keys.
                            mKeyStickField[i].cbIndex = (byte)checkedList.FindIndex(v => v == tempList[i]);
                        }

                        var result = SDK.Device_SDK.SetTRIGGER_TRANSLATE_Single_79(mDeviceCLS.DEVICE_ID, mKeyStickField, (byte)tempList.Count,
                            SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER, 255);
                        if (result)
                        {
                            foreach (CheckBox item in tempList)
                            {
                                item.Tag = cbMakeDistance.Value.ToString();
                                byte v = (byte)checkedList.FindIndex(vx => vx == item);
                                // Local table and Tag change only after the device accepted the
                                // write, so a failed write leaves the UI showing the old value.
                                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[v].cbMakePos = (byte)(cbMakeDistance.Value * MakeRtPs);
                                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[v].cbBreakPos = (byte)(cbMakeDistance.Value * MakeRtPs);
                            }
                        }
                    }
                }

                else
                {
                    // With per-key setting off, one record with cbIndex 255 applies the actuation
                    // point to every key.
                    SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mKeyStickField = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[1];
                    byte value = (byte)(cbMakeDistance.Value * MakeRtPs);
                    mKeyStickField[0].Data.cbMakePos = value;
                    mKeyStickField[0].Data.cbBreakPos = value;
                    mKeyStickField[0].Data.cbFlag = cbFlag;
                    mKeyStickField[0].cbIndex = 255;

                    var result = SDK.Device_SDK.SetTRIGGER_TRANSLATE_Glo(mDeviceCLS.DEVICE_ID, mKeyStickField,
                      1, SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER, 255);
                    if (result)
                    {
                        // Mirrors the global write into the table for every key position in
                        // AdvancedKeyList, which must not be longer than RapidTriggerTable.
                        for (int i = 0; i < checkedList.Count; i++)
                        {
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos = value;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakPos = value;
                            checkedList[i].Tag = cbMakeDistance.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value of whichever of the four sliders was released, per key or globally,
        /// then updates the local table and the key labels; SetIndex, chosen from the slider name,
        /// goes with the records to the SDK call.
        /// </summary>
        private void RtDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // Stays 255 when the slider name matches none of the four cases.
                byte SetIndex = 255;

                Slider _Slider = sender as Slider;
                switch (_Slider.Name)
                {
                    case "cbMakeDistance":
                        SetIndex = 1;
                        break;
                    case "sld_Trd":
                        SetIndex = 2;
                        break;
                    case "sld_Mkd":
                        SetIndex = 4;
                        break;
                    case "sld_Bkd":
                        SetIndex = 3;
                        break;
                }




                List<CheckBox> checkedList = new List<CheckBox>();
                checkedList = AdvancedKeyList;
                // cbFlag always has bit 2 set, plus bit 0 from chk_OnOffRt and bit 1 from
                // chk_SwitchRtMode, so it is 4, 5, 6 or 7; for example rapid trigger on with
                // switch mode off gives 4 | 1 = 0x05, and both on give 0x07.
                byte cbFlag = 0;
                byte mkd = (byte)(sld_Mkd.Value * MakeRtPs);
                byte bkd = (byte)(sld_Bkd.Value * MakeRtPs);
                byte trd = (byte)(sld_Trd.Value * MakeRtPs);
                if (chk_OnOffRt.IsChecked.Value)
                {
                    cbFlag = SetBitInByte(cbFlag, 0, true);
                }
                if (chk_SwitchRtMode.IsChecked.Value)
                {
                    cbFlag = SetBitInByte(cbFlag, 1, true);
                }
                cbFlag = SetBitInByte(cbFlag, 2, true);

                if (ckSetting.IsChecked.Value)
                {
                    // As in cbMakeDistance_PreviewMouseUp, the per-key write needs the released
                    // slider to have focus and is limited to 0x4F checked keys.
                    if (_Slider.IsFocused)
                    {
                        var tempList = checkedList.FindAll(v => v.IsChecked.Value == true);
                        SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mKeyStickField = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[0x4F];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            byte v;
                            // Convert.ToInt16 rounds to the nearest integer instead of truncating,
                            // so a product of 12.6 becomes 13 here while the plain byte casts
                            // elsewhere give 12.
                            v = (byte)Convert.ToInt16(cbMakeDistance.Value * MakeRtPs);
                         
                            mKeyStickField[i].Data.cbMakePos = v;
                            mKeyStickField[i].Data.cbBreakPos = v;
                            mKeyStickField[i].Data.cbFlag = cbFlag;
                            // Every record carries the current values of all three distance
                            // sliders and the flag, not only the slider that moved.
                            mKeyStickField[i].Data.cbTriggerDistance = trd;
                            mKeyStickField[i].Data.cbMakeDistance = mkd;
                            mKeyStickField[i].Data.cbBreakDistance = bkd;

                            mKeyStickField[i].cbIndex = (byte)checkedList.FindIndex(vx => vx == tempList[i]);
                        }

                        // Nothing is written to the local table or labels unless this call returns
                        // true.
                        var result = SDK.Device_SDK.SetTRIGGER_TRANSLATE_Single_79(mDeviceCLS.DEVICE_ID, mKeyStickField, (byte)tempList.Count,
                            SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER, SetIndex);
                        if (result)
                        {
                            foreach (CheckBox item in tempList)
                            {
                                item.Tag = _Slider.Value.ToString();
                                byte index = (byte)checkedList.FindIndex(vx => vx == item);

                                // Only the table field matching the released slider is updated;
                                // the actuation slider updates both make and break positions.
                                switch (_Slider.Name)
                                {
                                    case "cbMakeDistance":
                                        mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbMakePos =  (byte)(_Slider.Value * MakeRtPs);
                                        mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbBreakPos =  (byte)(_Slider.Value * MakeRtPs);
                                        break;
                                    case "sld_Trd":
                                        mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbTriggerDistance = (byte)(_Slider.Value * MakeRtPs);
                                        break;
                                    case "sld_Mkd":
                                        mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbMakeDistance = (byte)(_Slider.Value * MakeRtPs);
                                        break;
                                    case "sld_Bkd":
                                        mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbBreakDistance = (byte)(_Slider.Value * MakeRtPs);
                                        break;
                                }

                                double dArow = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbMakePos / MakeRtPs, 2);
                                double dArow_Trd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbTriggerDistance / MakeRtPs, 2);
                                double dArow_Mkd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbMakeDistance / MakeRtPs, 2);
                                double dArow_Bkd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[index].cbBreakDistance / MakeRtPs, 2);

                                // Replaces the Tag set a few lines above, so each updated key ends
                                // up tagged with the rounded actuation slider value whichever
                                // slider moved.
                                item.Tag = Math.Round(cbMakeDistance.Value, 2);

                                // The as-cast returns null when the template lacks a part, and
                                // then the Text assignment throws.
                                TextBlock v1Txt = item.Template.FindName("v1", item) as TextBlock;
                                TextBlock v2Txt = item.Template.FindName("v2", item) as TextBlock;
                                TextBlock v2_2Txt = item.Template.FindName("v2_2", item) as TextBlock;

                                // The trigger-distance label is written only when cbFlag is 0x05,
                                // and the make and break labels only when it is 0x07; with other
                                // flags the labels keep their text.
                                switch (_Slider.Name)
                                {
                                    case "cbMakeDistance":
                                        v1Txt.Text = cbMakeDistance.Value.ToString();
                                        break;
                                    case "sld_Trd":
                                        if (cbFlag == (0x05))
                                        {
                                            v2Txt.Text = sld_Trd.Value.ToString();
                                            v2_2Txt.Text = "";
                                        }
                                        break;
                                    case "sld_Mkd":
                                        if (cbFlag == (0x07))
                                        {
                                            v2Txt.Text = sld_Mkd.Value.ToString();
                                        }
                                        break;
                                    case "sld_Bkd":
                                        if (cbFlag == (0x07))
                                        {
                                            v2_2Txt.Text = sld_Bkd.Value.ToString();
                                        }
                                        break;
                                   
                                }
                            }
                        }
                    }
                }
                else
                {
                    SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mKeyStickField = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[1];


                    switch (_Slider.Name)
                    {
                        case "cbMakeDistance":
                            mKeyStickField[0].Data.cbMakeDistance = (byte)(_Slider.Value * MakeRtPs);
                            break;
                        case "sld_Trd":
                            mKeyStickField[0].Data.cbTriggerDistance = (byte)(_Slider.Value * MakeRtPs);
                            break;
                        case "sld_Mkd":
                            mKeyStickField[0].Data.cbMakeDistance = (byte)(_Slider.Value * MakeRtPs);
                            break;
                        case "sld_Bkd":
                            mKeyStickField[0].Data.cbBreakDistance = (byte)(_Slider.Value * MakeRtPs);
                            break;
                    }

                    // The record below sends the actuation point from cbMakeDistance and all three
                    // distance sliders, with cbIndex 255 for every key, as in
                    // cbMakeDistance_PreviewMouseUp.
                    byte v;
                    v = (byte)Convert.ToInt16(cbMakeDistance.Value * MakeRtPs);

                    mKeyStickField[0].Data.cbMakePos = v;
                    mKeyStickField[0].Data.cbBreakPos = v;
                    mKeyStickField[0].Data.cbFlag = cbFlag;
                    mKeyStickField[0].Data.cbTriggerDistance = trd;
                    mKeyStickField[0].Data.cbMakeDistance = mkd;
                    mKeyStickField[0].Data.cbBreakDistance = bkd;
                    mKeyStickField[0].cbIndex = 255;

                    // mKeyStickField.Count() is 1, the single global record.
                    var result = SDK.Device_SDK.SetTRIGGER_TRANSLATE_Glo(mDeviceCLS.DEVICE_ID, mKeyStickField, (byte)mKeyStickField.Count(),
                      SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER, SetIndex);
                    if (result)
                    {
                        // After a successful global write, every key in AdvancedKeyList gets the
                        // same table update, Tag and label refresh as a checked key in the per-key
                        // branch.
                        for (int i = 0; i < checkedList.Count; i++)
                        {
                            switch (_Slider.Name)
                            {
                                case "cbMakeDistance":
                                    mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos = (byte)(_Slider.Value * MakeRtPs);
                                    mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakPos = (byte)(_Slider.Value * MakeRtPs);
                                    break;
                                case "sld_Trd":
                                    mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance = (byte)(_Slider.Value * MakeRtPs);
                                    break;
                                case "sld_Mkd":
                                    mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance = (byte)(_Slider.Value * MakeRtPs);
                                    break;
                                case "sld_Bkd":
                                    mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance = (byte)(_Slider.Value * MakeRtPs);
                                    break;
                            }

                            double dArow = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs, 2);
                            double dArow_Trd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs, 2);
                            double dArow_Mkd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs, 2);
                            double dArow_Bkd = Math.Round(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs, 2);


                            checkedList[i].Tag = Math.Round(cbMakeDistance.Value, 2);

                            TextBlock v1Txt = checkedList[i].Template.FindName("v1", checkedList[i]) as TextBlock;
                            TextBlock v2Txt = checkedList[i].Template.FindName("v2", checkedList[i]) as TextBlock;
                            TextBlock v2_2Txt = checkedList[i].Template.FindName("v2_2", checkedList[i]) as TextBlock;

                            // v1 first shows the stored make position converted back to slider
                            // units; the switch below replaces it with the slider value only when
                            // cbMakeDistance was released.
                            v1Txt.Text = dArow.ToString();

                            switch (_Slider.Name)
                            {
                                case "cbMakeDistance":
                                    v1Txt.Text = cbMakeDistance.Value.ToString();
                                    break;
                                case "sld_Trd":
                                    if (cbFlag == (0x05))
                                    {
                                        v2Txt.Text = sld_Trd.Value.ToString();
                                        v2_2Txt.Text = "";
                                    }
                                    break;
                                case "sld_Mkd":
                                    if (cbFlag == (0x07))
                                    {
                                        v2Txt.Text = sld_Mkd.Value.ToString();
                                    }
                                    break;
                                case "sld_Bkd":
                                    if (cbFlag == (0x07))
                                    {
                                        v2_2Txt.Text = sld_Bkd.Value.ToString();
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears one bit of data; index must be 0 to 7, otherwise
        /// ArgumentOutOfRangeException is thrown. For example SetBitInByte(0, 2, true) returns 4
        /// and SetBitInByte(0x07, 1, false) returns 0x05.
        /// </summary>
        public static byte SetBitInByte(byte data, int index, bool value)
        {
            index++;
            if (index > 8 || index < 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            // After the increment, index 1 gives mask 1 and index n from 2 on gives 2 shifted left
            // by n-2, so the mask is always 1 shifted left by the original index: original 7 gives
            // 2 << 6 = 128.
            var temp = index < 2 ? index : (2 << (index - 2));

            if (!value)
            {

                // Clearing ANDs with the inverted mask, so only that one bit changes.
                return (byte)(data & ~temp);
            }
            else
            {
                return (byte)(data | temp);
            }
        }

        /// <summary>
        /// 0000_0000 在第index個位置 獲取0或1
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index">0-7</param>
        /// <returns></returns>
        public static bool GetBitInByte(byte data, int index)
        {
            // The mask is 2 to the power index; with data 0x05, index 2 uses mask 4 and returns
            // true, while index 1 uses mask 2 and returns false.
            return (data & ((byte)Math.Pow(2, index))) > 0;
        }

        /// <summary>
        /// Reloads rapid-trigger state: with per-key setting on, checked keys are read back from
        /// the device into their Tag and the local table, and a single checked key also drives the
        /// sliders and checkboxes; otherwise InitDistance(false) resets the view; ShowDistance runs
        /// in both cases.
        /// </summary>
        public void ReView_Distance()
        {
            if (ckSetting.IsChecked.Value)
            {
                // cv counts all checked keys, including disabled ones, so it decides whether
                // exactly one key drives the sliders.
                var cv = KeySettingList.FindAll(v => v.IsChecked == true);
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    // Keys disabled by the MouseEnter handlers are skipped until MouseLeave
                    // re-enables them.
                    if (KeySettingList[i].IsEnabled == true)
                    {
                        if (KeySettingList[i].IsChecked.Value)
                        {
                            var result = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i,
                                SDK.Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            // All six rapid-trigger fields are copied from the device so the local
                            // table matches the hardware for this key.
                            KeySettingList[i].Tag = Math.Round(result.Data.cbMakePos / MakeRtPs, 2).ToString();
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag = result.Data.cbFlag;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos = result.Data.cbMakePos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakPos = result.Data.cbBreakPos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance = result.Data.cbTriggerDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance = result.Data.cbMakeDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance = result.Data.cbBreakDistance;
                            // Sliders and checkboxes are loaded only when exactly one key is
                            // checked; with several checked keys they keep their current values.
                            if (cv.Count == 1)
                            {
                                // When bit 7 of the key's cbFlag is set, the four sliders are left
                                // unchanged but the checkboxes below are still updated.
                                if (!GetBitInByte(result.Data.cbFlag, 7))
                                {
                                    cbMakeDistance.Value = result.Data.cbMakePos / MakeRtPs;
                                    sld_Trd.Value = result.Data.cbTriggerDistance / MakeRtPs;
                                    sld_Mkd.Value = result.Data.cbMakeDistance / MakeRtPs;
                                    sld_Bkd.Value = result.Data.cbBreakDistance / MakeRtPs;
                                }
                                // Bits 0 and 1 are the same flag bits that
                                // RtDistance_PreviewMouseUp sets from these two checkboxes.
                                chk_OnOffRt.IsChecked = GetBitInByte(result.Data.cbFlag, 0);
                                chk_SwitchRtMode.IsChecked = GetBitInByte(result.Data.cbFlag, 1);
                                // The rapid-trigger panel is hidden when rapid trigger is off for
                                // the loaded key, and the switch-mode bit picks tab page 1,
                                // otherwise page 0.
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
                // ReCheckRt runs after the loop, so it sees the table and checkbox values just
                // loaded.
                ReCheckRt();
            }
            else
            {
                InitDistance(false);
                ReCheckRt();
            }
            // Runs after both branches, once the table and sliders hold their reloaded values.
            ShowDistance();
        }
    }
}
