/*
 * Connects the rapid-trigger distance sliders and the per-key check boxes of the device panel to
 * the device SDK. When ckSetting is unchecked, releasing a slider sends one record with cbIndex
 * 0xff through SetTRIGGER_TRANSLATE_Glo and copies the values into every row of mPROFILE_TYPE's
 * table. When ckSetting is checked and the slider has focus, one record per ticked box in
 * AdvancedKeyList goes through SetTRIGGER_TRANSLATE_Single_79, indexed by the box's list position.
 * Distances travel as bytes equal to the slider value times MakeRtPs and are divided by MakeRtPs
 * on the way back, while cbFlag packs the on/off and mode check boxes into bits through
 * SetBitInByte. The MouseEnter and MouseLeave handlers preview stored values on the boxes, and
 * ReView_Distance and Review_SocdKey redraw the panel from the device and the profile state.
 */
namespace DeviceUI
{
    using DeviceUI.SDK;
    using DeviceUILibrary;
    using MacroUI;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using UNI.AppCommon5;

    public partial class Device : UserControl, IDeviceAction, IComponentConnector, IStyleConnector
    {
        // Read and used here, declared by 003's twin of this file (Device.RapidTrigger.cs), which 002 doesn't link.
        private Device_SDK.PROFILE_TYPE mPROFILE_TYPE;
        /// <summary>
        /// Source of DEVICE_ID, the first argument of every SDK read and write in this part of the
        /// class.
        /// </summary>
        public DeviceCLS mDeviceCLS;
        /// <summary>
        /// Key button whose function lists Review_SocdKey adjusts. Null means no key is selected,
        /// and then all eight function lists are shown.
        /// </summary>
        private RadioButton Applybtn;

        /// <summary>
        /// All four distance sliders share this handler, and the slider's Name picks which stored
        /// field is previewed. It acts only when ckSetting is unchecked and only for layer 0 or 1;
        /// any other layer value leaves the boxes untouched.
        /// </summary>
        private void cbMakeDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.ckSetting.IsChecked == false)
            {
                Slider slider = (System.Windows.Controls.Slider)sender;
                // Layer 0 uses KeySettingList and layer 1 uses KeySettingList_Fn. The list
                // position is passed as the key index, so list order has to match the device's key
                // numbering.
                switch (Device_SDK.KEYBOARD_ADVANCED_LAYER)
                {
                    case 0:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO info = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)i, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            // This value is kept only when the slider's Name matches none of the
                            // four cases.
                            double value = 10.0;
                            switch (slider.Name)
                            {
                                case "cbMakeDistance":
                                    value = info.Data.cbMakePos;
                                    break;

                                case "sld_Trd":
                                    value = info.Data.cbTriggerDistance;
                                    break;

                                case "sld_Mkd":
                                    value = info.Data.cbMakeDistance;
                                    break;

                                case "sld_Bkd":
                                    value = info.Data.cbBreakDistance;
                                    break;
                            }
                            // Converts the stored byte back to slider units. For example, a stored
                            // 30 with MakeRtPs of 20 shows as 1.5. The box stays disabled until a
                            // MouseLeave handler re-enables it.
                            this.KeySettingList[i].Tag = Math.Round(value / this.MakeRtPs, 2).ToString();
                            this.KeySettingList[i].IsEnabled = false;
                        }
                        break;

                    case 1:
                        // Same preview as above, applied to the Fn-layer list.
                        for (int j = 0; j < KeySettingList_Fn.Count; j++)
                        {
                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO info = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)j, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            double value = 10.0;
                            switch (slider.Name)
                            {
                                case "cbMakeDistance":
                                    value = info.Data.cbMakePos;
                                    break;

                                case "sld_Trd":
                                    value = info.Data.cbTriggerDistance;
                                    break;

                                case "sld_Mkd":
                                    value = info.Data.cbMakeDistance;
                                    break;

                                case "sld_Bkd":
                                    value = info.Data.cbBreakDistance;
                                    break;
                            }
                            this.KeySettingList_Fn[j].Tag = Math.Round(value / this.MakeRtPs, 2).ToString();
                            this.KeySettingList_Fn[j].IsEnabled = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows each key's stored break distance divided by MakeRtPs, as the make slider's preview does.
        /// </summary>
        private void cbBreakDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.ckSetting.IsChecked == false)
            {
                switch (Device_SDK.KEYBOARD_ADVANCED_LAYER)
                {
                    case 0:
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO info = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)i, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            this.KeySettingList[i].Tag = Math.Round(info.Data.cbBreakDistance / MakeRtPs, 2).ToString();
                            this.KeySettingList[i].IsEnabled = false;
                        }
                        break;

                    case 1:
                        for (int j = 0; j < KeySettingList_Fn.Count; j++)
                        {
                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO info = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)j, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            this.KeySettingList_Fn[j].Tag = Math.Round(info.Data.cbBreakDistance / MakeRtPs, 2).ToString();
                            this.KeySettingList_Fn[j].IsEnabled = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Re-enables both key lists whatever the current layer, which undoes the disabling done by
        /// either MouseEnter preview. In per-key mode it does nothing, and the boxes keep their
        /// state.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.ckSetting.IsChecked == false)
            {
                foreach (CheckBox box in KeySettingList)
                {
                    box.IsEnabled = true;
                }
                foreach (CheckBox box in KeySettingList_Fn)
                {
                    box.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Same behaviour as the make slider's leave handler.
        /// </summary>
        private void cbBreakDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.ckSetting.IsChecked == false)
            {
                foreach (CheckBox box in KeySettingList)
                {
                    box.IsEnabled = true;
                }
                foreach (CheckBox box in KeySettingList_Fn)
                {
                    box.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Marking the event handled stops the mouse-down from bubbling up to the grid's ancestors.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Leaving per-key mode clears the ticks in the key list of the advanced layer on show.
        /// </summary>
        private void ckSetting_Click(object sender, RoutedEventArgs e)
        {
            if (this.ckSetting.IsChecked == false)
            {
                foreach (CheckBox box in AdvancedKeyList)
                {
                    box.IsChecked = false;
                }
            }
        }

        private void btnallnocheck_Click(object sender, RoutedEventArgs e)
        {
            // Resets the device with argument 3. If the reset fails, nothing on screen changes. If
            // it succeeds, the UI thread sleeps for half a second, so the window does not respond,
            // and then SwitchProfile and InitcbMakeDistance reload the panel.
            if (Device_SDK.All_RestoreFactory(this.mDeviceCLS.DEVICE_ID, (byte)3))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitcbMakeDistance();
            }
        }

        /// <summary>
        /// Release handler for the make slider that sends only the make position, with both the
        /// make and break positions set to it.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // cbFlag 4 sets only bit 2 (SetBitInByte's mask for bit 2 is 4), so the on/off and
            // mode bits are sent cleared.
            if (ckSetting != null)
            {
                byte cbFlag = 4;
                List<CheckBox> KeySettingList2 = new List<CheckBox>();
                // KeySettingList2 now refers to AdvancedKeyList itself and the new list above is
                // discarded. Positions in AdvancedKeyList serve as key indexes.
                KeySettingList2 = AdvancedKeyList;
                if (ckSetting.IsChecked.GetValueOrDefault())
                {
                    // In per-key mode the write happens only while the slider holds focus;
                    // otherwise the release is ignored.
                    if (cbMakeDistance.IsFocused)
                    {
                        List<CheckBox> tempList = KeySettingList2.FindAll(v => v.IsChecked.GetValueOrDefault());
                        // The array has a fixed 79 slots. Only the first tempList.Count slots are
                        // filled and only that many are declared to the SDK, so at most 79 ticked
                        // keys fit.
                        Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mRapidTriggerAllinfo = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[79];
                        int num4 = 0;
                        while (num4 < tempList.Count)
                        {
                            // The cast truncates. For example, slider 1.27 times a MakeRtPs of 10
                            // gives 12.7, which is sent as 12.
                            byte cbMakePos = (byte)(cbMakeDistance.Value * MakeRtPs);
                            mRapidTriggerAllinfo[num4].Data.cbMakePos = cbMakePos;
                            mRapidTriggerAllinfo[num4].Data.cbBreakPos = cbMakePos;
                            mRapidTriggerAllinfo[num4].Data.cbFlag = cbFlag;
                            // cbIndex is the box's position in AdvancedKeyList, found by reference
                            // comparison.
                            mRapidTriggerAllinfo[num4].cbIndex = (byte)KeySettingList2.FindIndex(v => v == tempList[num4]);
                            num4 += 1;
                        }
                        // The last argument is 0xff, whereas RtDistance_PreviewMouseUp passes the
                        // slider's SetIndex in the same position.
                        if (Device_SDK.SetTRIGGER_TRANSLATE_Single_79(this.mDeviceCLS.DEVICE_ID, mRapidTriggerAllinfo, (byte)(tempList.Count), Device_SDK.KEYBOARD_ADVANCED_LAYER, 0xff))
                        {
                            // Tags and the profile table change only after the SDK reports
                            // success, so a failed write leaves both as they were.
                            foreach (CheckBox box3 in tempList)
                            {
                                box3.Tag = cbMakeDistance.Value.ToString();
                                byte jjj = (byte)KeySettingList2.FindIndex(v => v == box3);

                                // The profile table is indexed by the same list position that was
                                // sent as cbIndex.
                                this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbMakePos = (byte)(cbMakeDistance.Value * MakeRtPs);
                                this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbBreakPos = (byte)(cbMakeDistance.Value * MakeRtPs);
                            }
                        }
                    }
                }
                else
                {
                    // Global write: a single record with cbIndex 0xff is sent for the whole layer.
                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mRapidTriggerAllinfo = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[1];
                    byte num2 = (byte)(cbMakeDistance.Value * MakeRtPs);
                    mRapidTriggerAllinfo[0].Data.cbMakePos = num2;
                    mRapidTriggerAllinfo[0].Data.cbBreakPos = num2;
                    mRapidTriggerAllinfo[0].Data.cbFlag = cbFlag;
                    mRapidTriggerAllinfo[0].cbIndex = 0xff;
                    if (Device_SDK.SetTRIGGER_TRANSLATE_Glo(this.mDeviceCLS.DEVICE_ID, mRapidTriggerAllinfo, (byte)(mRapidTriggerAllinfo.Length), Device_SDK.KEYBOARD_ADVANCED_LAYER, 0xff))
                    {
                        int num3 = 0;
                        // Mirrors the write into every row of the profile table. The table
                        // therefore needs at least as many rows as AdvancedKeyList has boxes.
                        while (num3 < KeySettingList2.Count)
                        {
                            this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num3].cbMakePos = num2;
                            this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num3].cbBreakPos = num2;
                            // Tag receives the raw double here, whereas the per-key branch stores
                            // a string.
                            KeySettingList2[num3].Tag = this.cbMakeDistance.Value;
                            num3++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles release on any of the four sliders. Every record it sends carries the make
        /// position, the trigger distance, the make distance and the break distance together, all
        /// taken from the current slider values.
        /// </summary>
        private void RtDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // SetIndex names, for the SDK call, which slider moved: make position 1, trigger
                // 2, break 3 and make distance 4. It stays 0xff when the Name matches none of
                // them.
                byte SetIndex = 0xff;
                Slider slider = sender as Slider;
                switch (slider.Name)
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
                List<CheckBox> KeySettingList2 = new List<CheckBox>();
                KeySettingList2 = AdvancedKeyList;
                byte cbFlag = 0;
                // Each distance byte is its slider value times MakeRtPs, truncated by the cast.
                byte makeDistance = (byte)((this.sld_Mkd.Value) * this.MakeRtPs);
                byte cbBreakDistance = (byte)((this.sld_Bkd.Value) * this.MakeRtPs);
                byte cbTriggerDistance = (byte)((this.sld_Trd.Value) * this.MakeRtPs);
                // Bit 0 comes from chk_OnOffRt, bit 1 from chk_SwitchRtMode, and bit 2 is always
                // set. So cbFlag is 4 with both unchecked, 5 with only on/off, 6 with only mode
                // and 7 with both. The display code below tests for 5 and 7.
                if (this.chk_OnOffRt.IsChecked.GetValueOrDefault())
                {
                    cbFlag = SetBitInByte(cbFlag, 0, true);
                }
                if (this.chk_SwitchRtMode.IsChecked.GetValueOrDefault())
                {
                    cbFlag = SetBitInByte(cbFlag, 1, true);
                }
                cbFlag = SetBitInByte(cbFlag, 2, true);
                if (ckSetting.IsChecked.GetValueOrDefault())
                {
                    if (slider.IsFocused)
                    {
                        List<CheckBox> tempList = KeySettingList2.FindAll(v => v.IsChecked.GetValueOrDefault());
                        Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mRapidTriggerAllinfo = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[79];
                        int num6 = 0;
                        while (num6 < tempList.Count)
                        {
                            // Convert.ToInt16 rounds to the nearest value (halves to even) before
                            // the byte cast. So 12.7 becomes 13 here, while the plain casts above
                            // give 12.
                            byte cbMakePos = (byte)Convert.ToInt16((double)(cbMakeDistance.Value * this.MakeRtPs));
                            mRapidTriggerAllinfo[num6].Data.cbMakePos = cbMakePos;
                            mRapidTriggerAllinfo[num6].Data.cbBreakPos = cbMakePos;
                            mRapidTriggerAllinfo[num6].Data.cbFlag = cbFlag;
                            mRapidTriggerAllinfo[num6].Data.cbTriggerDistance = cbTriggerDistance;
                            mRapidTriggerAllinfo[num6].Data.cbMakeDistance = makeDistance;
                            mRapidTriggerAllinfo[num6].Data.cbBreakDistance = cbBreakDistance;
                            mRapidTriggerAllinfo[num6].cbIndex = (byte)KeySettingList2.FindIndex(v => v == tempList[num6]);
                            num6 += 1;
                        }
                        // Declares tempList.Count records; with no ticked boxes the count sent is
                        // zero.
                        if (Device_SDK.SetTRIGGER_TRANSLATE_Single_79(mDeviceCLS.DEVICE_ID, mRapidTriggerAllinfo, (byte)(tempList.Count), Device_SDK.KEYBOARD_ADVANCED_LAYER, SetIndex))
                        {
                            foreach (CheckBox box3 in tempList)
                            {
                                box3.Tag = slider.Value.ToString();
                                byte jjj = (byte)KeySettingList2.FindIndex(v => v == box3);
                                // Only the field of the slider that moved is copied into the
                                // profile table, although the record sent carried all of them.
                                switch (slider.Name)
                                {
                                    case "cbMakeDistance":
                                        this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbMakePos = (byte)(slider.Value * this.MakeRtPs);
                                        this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbBreakPos = (byte)(slider.Value * this.MakeRtPs);
                                        break;

                                    case "sld_Trd":
                                        this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbTriggerDistance = (byte)(slider.Value * this.MakeRtPs);
                                        break;

                                    case "sld_Mkd":
                                        this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbMakeDistance = (byte)(slider.Value * this.MakeRtPs);
                                        break;

                                    case "sld_Bkd":
                                        this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jjj].cbBreakDistance = (byte)(slider.Value * this.MakeRtPs);
                                        break;
                                }
                                // This replaces the Tag set above. Each ticked box therefore ends
                                // up tagged with the make slider's value rounded to two places,
                                // whichever slider moved.
                                KeySettingList2[jjj].Tag = Math.Round(this.cbMakeDistance.Value, 2);
                                // The template parts v1, v2 and v2_2 must exist in each box's
                                // applied template. Otherwise FindName returns null and setting
                                // Text throws.
                                TextBlock templateRoot4 = KeySettingList2[jjj].Template.FindName("v1", KeySettingList2[jjj]) as TextBlock;
                                TextBlock templateRoot3 = KeySettingList2[jjj].Template.FindName("v2", KeySettingList2[jjj]) as TextBlock;
                                TextBlock textBlock = KeySettingList2[jjj].Template.FindName("v2_2", KeySettingList2[jjj]) as TextBlock;
                                // v1 shows the make position. When cbFlag is 5, v2 shows the
                                // trigger distance and v2_2 is emptied; when it is 7, v2 and v2_2
                                // show the make and break distances. With flag 4 or 6, or a flag
                                // that doesn't match the moved slider, these texts keep their old
                                // values.
                                switch (slider.Name)
                                {
                                    case "cbMakeDistance":
                                        templateRoot4.Text = this.cbMakeDistance.Value.ToString();
                                        break;

                                    case "sld_Trd":
                                        if (cbFlag == 5)
                                        {
                                            templateRoot3.Text = this.sld_Trd.Value.ToString();
                                            textBlock.Text = "";
                                        }
                                        break;

                                    case "sld_Mkd":
                                        if (cbFlag == 7)
                                        {
                                            templateRoot3.Text = this.sld_Mkd.Value.ToString();
                                        }
                                        break;

                                    case "sld_Bkd":
                                        if (cbFlag == 7)
                                        {
                                            textBlock.Text = this.sld_Bkd.Value.ToString();
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] mRapidTriggerAllinfo = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[1];
                    // The assignments below overwrite whatever this switch wrote. The record
                    // therefore carries every slider's current value, and SetIndex alone marks
                    // which slider moved.
                    switch (slider.Name)
                    {
                        case "cbMakeDistance":
                            mRapidTriggerAllinfo[0].Data.cbMakeDistance = (byte)(slider.Value * this.MakeRtPs);
                            break;

                        case "sld_Trd":
                            mRapidTriggerAllinfo[0].Data.cbTriggerDistance = (byte)(slider.Value * this.MakeRtPs);
                            break;

                        case "sld_Mkd":
                            mRapidTriggerAllinfo[0].Data.cbMakeDistance = (byte)(slider.Value * this.MakeRtPs);
                            break;

                        case "sld_Bkd":
                            mRapidTriggerAllinfo[0].Data.cbBreakDistance = (byte)(slider.Value * this.MakeRtPs);
                            break;
                    }
                    // The make position uses the rounding conversion, while the three distances
                    // use truncating casts.
                    byte cbMakePos = (byte)(Convert.ToInt16((double)(cbMakeDistance.Value * this.MakeRtPs)));
                    mRapidTriggerAllinfo[0].Data.cbMakePos = cbMakePos;
                    mRapidTriggerAllinfo[0].Data.cbBreakPos = cbMakePos;
                    mRapidTriggerAllinfo[0].Data.cbFlag = cbFlag;
                    mRapidTriggerAllinfo[0].Data.cbTriggerDistance = cbTriggerDistance;
                    mRapidTriggerAllinfo[0].Data.cbMakeDistance = makeDistance;
                    mRapidTriggerAllinfo[0].Data.cbBreakDistance = cbBreakDistance;
                    // cbIndex 0xff addresses the whole layer, as in the make slider's global
                    // write.
                    mRapidTriggerAllinfo[0].cbIndex = 0xff;
                    // Count<T>() here is the array length, 1.
                    if (Device_SDK.SetTRIGGER_TRANSLATE_Glo(this.mDeviceCLS.DEVICE_ID, mRapidTriggerAllinfo, (byte)(mRapidTriggerAllinfo.Count<Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO>()), Device_SDK.KEYBOARD_ADVANCED_LAYER, SetIndex))
                    {
                        // On success every box and every profile row is updated, not only the
                        // ticked ones.
                        for (int num6 = 0; num6 < KeySettingList2.Count; num6++)
                        {
                            switch (slider.Name)
                            {
                                case "cbMakeDistance":
                                    this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbMakePos = (byte)(slider.Value * this.MakeRtPs);
                                    this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbBreakPos = (byte)(slider.Value * this.MakeRtPs);
                                    break;

                                case "sld_Trd":
                                    this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbTriggerDistance = (byte)(slider.Value * this.MakeRtPs);
                                    break;

                                case "sld_Mkd":
                                    this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbMakeDistance = (byte)(slider.Value * this.MakeRtPs);
                                    break;

                                case "sld_Bkd":
                                    this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbBreakDistance = (byte)(slider.Value * this.MakeRtPs);
                                    break;
                            }
                            KeySettingList2[num6].Tag = Math.Round(this.cbMakeDistance.Value, 2);
                            TextBlock templateRoot4 = KeySettingList2[num6].Template.FindName("v1", KeySettingList2[num6]) as TextBlock;
                            TextBlock templateRoot3 = KeySettingList2[num6].Template.FindName("v2", KeySettingList2[num6]) as TextBlock;
                            TextBlock textBlock = KeySettingList2[num6].Template.FindName("v2_2", KeySettingList2[num6]) as TextBlock;
                            // v1 first shows the row's make position converted back to slider
                            // units. The make-slider case below then replaces it with the slider
                            // value directly.
                            double num12 = Math.Round((double)(this.mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[num6].cbMakePos / this.MakeRtPs), 2);
                            templateRoot4.Text = num12.ToString();
                            switch (slider.Name)
                            {
                                case "cbMakeDistance":
                                    templateRoot4.Text = this.cbMakeDistance.Value.ToString();
                                    break;

                                case "sld_Trd":
                                    if (cbFlag == 5)
                                    {
                                        templateRoot3.Text = this.sld_Trd.Value.ToString();
                                        textBlock.Text = "";
                                    }
                                    break;

                                case "sld_Mkd":
                                    if (cbFlag == 7)
                                    {
                                        templateRoot3.Text = this.sld_Mkd.Value.ToString();
                                    }
                                    break;

                                case "sld_Bkd":
                                    if (cbFlag == 7)
                                    {
                                        textBlock.Text = this.sld_Bkd.Value.ToString();
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears one bit, index 0 to 7, and returns the new byte. After the increment the
        /// index is 1 to 8, and the mask is 1 for bit 0 and 2 &lt;&lt; (index - 2) otherwise, which
        /// equals 1 &lt;&lt; bit. For example, bit 2 gives index 3 and mask 2 &lt;&lt; 1 = 4.
        /// Indexes outside 0 to 7 throw ArgumentOutOfRangeException.
        /// </summary>
        public static byte SetBitInByte(byte data, int index, bool value)
        {
            index++;
            if ((index > 8) || (index < 1))
            {
                throw new ArgumentOutOfRangeException();
            }
            int num = (index < 2) ? index : ((int)((byte)2 << (index - 2)));
            if (!value)
            {
                return (byte)(data & ~num);
            }
            return (byte)(data | num);
        }

        /// <summary>
        /// Builds the mask as 2 to the power of index, cast to byte; for example, index 7 gives
        /// 128. Returns true when that bit is set in data.
        /// </summary>
        public static bool GetBitInByte(byte data, int index)
        {
            return ((data & (byte)Math.Pow(2.0, (double)index)) > 0);
        }

        /// <summary>
        /// Applies only to key codes 0x41 and 0x44, read from the selected key's Tag, and only
        /// while that key is checked. With cbSocdstate above zero the eight function lists are
        /// hidden; with it at zero they are shown again. Any other key code leaves their visibility
        /// as it was.
        /// </summary>
        public void Review_SocdKey()
        {
            if (Applybtn != null)
            {
                // Applybtn must be in KeyFunctionList. Otherwise FindIndex returns -1 and
                // Convert.ToByte throws OverflowException.
                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                // The key's Tag must convert to a value from 0 to 255, or Convert.ToByte throws.
                byte keyCode = Convert.ToByte(KeyFunctionList[keyIndex].Tag);
                if (((keyCode == 0x41) || (keyCode == 0x44)) && (mPROFILE_TYPE.cbSocdstate > 0))
                {
                    if (Applybtn.IsChecked.GetValueOrDefault())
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
                else if (((keyCode == 0x41) || (keyCode == 0x44)) && (mPROFILE_TYPE.cbSocdstate == 0))
                {
                    if (Applybtn.IsChecked.GetValueOrDefault())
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
                // With no selected key, all eight lists are shown unconditionally.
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
        /// Redraws the distance controls. In per-key mode it re-reads each enabled, ticked key in
        /// KeySettingList from the device into its Tag and profile row. In global mode
        /// InitDistance(false) does the refresh instead. ReCheckRt runs in both modes, and
        /// ShowDistance always runs last.
        /// </summary>
        public void ReView_Distance()
        {
            if (ckSetting.IsChecked.GetValueOrDefault())
            {
                // Counts the ticked boxes in KeySettingList, disabled ones included, to decide
                // whether exactly one key is selected.
                List<CheckBox> mCheckBoxlist = KeySettingList.FindAll(v => v.IsChecked.GetValueOrDefault());
                for (int jkl = 0; jkl < KeySettingList.Count; jkl++)
                {
                    if (KeySettingList[jkl].IsEnabled == true)
                    {
                        if (KeySettingList[jkl].IsChecked.GetValueOrDefault())
                        {
                            // The device's values replace every rapid-trigger field of the row, so
                            // the table follows the device, not the sliders.
                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO info = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(this.mDeviceCLS.DEVICE_ID, (byte)jkl, Device_SDK.KEYBOARD_ADVANCED_LAYER);
                            KeySettingList[jkl].Tag = Math.Round(info.Data.cbMakePos / MakeRtPs, 2).ToString();
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbFlag = info.Data.cbFlag;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbMakePos = info.Data.cbMakePos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbBreakPos = info.Data.cbBreakPos;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbTriggerDistance = info.Data.cbTriggerDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbMakeDistance = info.Data.cbMakeDistance;
                            mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[jkl].cbBreakDistance = info.Data.cbBreakDistance;

                            // With exactly one ticked key, the sliders and check boxes load that
                            // key's values; with several, they keep their current values.
                            if (mCheckBoxlist.Count == 1)
                            {
                                // When bit 7 of the key's flag is set, the slider values are left
                                // unchanged; the check boxes are still updated from bits 0 and 1.
                                if (GetBitInByte(info.Data.cbFlag, 7) == false)
                                {
                                    cbMakeDistance.Value = info.Data.cbMakePos / MakeRtPs;
                                    sld_Trd.Value = info.Data.cbTriggerDistance / MakeRtPs;
                                    sld_Mkd.Value = info.Data.cbMakeDistance / MakeRtPs;
                                    sld_Bkd.Value = info.Data.cbBreakDistance / MakeRtPs;
                                }

                                bool isEnabled = GetBitInByte(info.Data.cbFlag, 0);
                                bool method = GetBitInByte(info.Data.cbFlag, 1);
                                chk_OnOffRt.IsChecked = isEnabled;
                                chk_SwitchRtMode.IsChecked = method;
                                // spl_Rt is hidden while rapid trigger is off for the key, and
                                // tab_Switch_Mode's page follows bit 1.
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
                ReCheckRt();
            }
            else
            {
                InitDistance(false);
                ReCheckRt();
            }
            ShowDistance();
        }
    }
}
