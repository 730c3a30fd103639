/*
 * Builds the Device control. After loading the language strings, it captions the controls, sets
 * label widths for the culture, creates the key grids from layout strings, and wires the handlers
 * that assign functions to keys and show rapid-trigger data. Each assignment handler finds the
 * selected key as Applybtn's position in KeyFunctionList and calls Device_SDK.SetKeyFunction for
 * the active layer. Only on success does it store the code in mPROFILE_TYPE and recolor the key.
 * Reviewfunction, EnableDKS and InitControl later search the lists filled here. Profile import and
 * export and the light label radios are wired last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using DeviceUI;
using DeviceUI.Control;
using System.Windows.Markup;
using System.Security.Cryptography;
using System.Collections.ObjectModel;
using DeviceUI.SDK;
using DeviceUILibrary;

namespace DeviceUI
{
    /// <summary>
    /// Interaction logic for Device.xaml
    /// </summary>
    /// 
    public partial class Device : UserControl, IDeviceAction
    {
        /// <summary>
        /// Divides a raw rapid-trigger byte into the distance shown, rounded to two places. With
        /// this value, raw 30 shows 1.5.
        /// </summary>
        public double MakeRtPs = 20;
        /// <summary>
        /// The limit of keys tooltipped "DKS" checked by EnableDKS. At 20 or more, dksEnabled is
        /// shown instead of calling ControlDKS.
        /// </summary>
        public int DKSCount = 20;
        /// <summary>
        /// Advanced-grid checkboxes in grid order. A box's position is the key index used in its
        /// rapid-trigger read.
        /// </summary>
        List<System.Windows.Controls.CheckBox> KeySettingList = new List<System.Windows.Controls.CheckBox>();
        /// <summary>
        /// Function-layer list that cbMakeDistance_MouseEnter_Old reads when the advanced layer is
        /// Function.
        /// </summary>
        List<System.Windows.Controls.CheckBox> KeySettingList_Fn = new List<System.Windows.Controls.CheckBox>();
        /// <summary>
        /// Media category radios. Their tags are hexadecimal code strings, which Reviewfunction
        /// parses with base 16.
        /// </summary>
        List<System.Windows.Controls.RadioButton> RabMediaList = new List<System.Windows.Controls.RadioButton>();
        /// <summary>
        /// Mouse category radios, also with hexadecimal tags.
        /// </summary>
        List<System.Windows.Controls.RadioButton> RabMouseList = new List<System.Windows.Controls.RadioButton>();
        /// <summary>
        /// Keyboard category radios. Their tags are decimal code strings, compared as decimal text
        /// by Reviewfunction.
        /// </summary>
        List<System.Windows.Controls.RadioButton> RabKeySetting = new List<System.Windows.Controls.RadioButton>();
        /// <summary>
        /// Light category radios, with hexadecimal tags like media and mouse.
        /// </summary>
        List<System.Windows.Controls.RadioButton> RabLightSetting = new List<System.Windows.Controls.RadioButton>();
        private int m_iAbbr_DeviceName = 30;
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVersion = string.Empty;
        /// <summary>
        /// Filled in the constructor. A click on any entry calls LightSetting only when the click
        /// leaves it checked.
        /// </summary>
        public List<System.Windows.Controls.RadioButton> LabelsList = new List<System.Windows.Controls.RadioButton>();
        /// <summary>
        /// Key buttons of the function grid. A button's position here is the key index sent to the
        /// device, and its Tag is the key's default function code.
        /// </summary>
        public List<System.Windows.Controls.RadioButton> KeyFunctionList = new List<System.Windows.Controls.RadioButton>();
        /// <summary>
        /// Collects the reset radio, the macro radio and every keyboard, light, mouse and media
        /// radio.
        /// </summary>
        public List<System.Windows.Controls.RadioButton> radiosAll = new List<System.Windows.Controls.RadioButton>();
        ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();
        private string LastType = "";
        List<System.Windows.Controls.CheckBox> radiosSpeed = new List<System.Windows.Controls.CheckBox>();
        List<System.Windows.Controls.CheckBox> radiosBrightness = new List<System.Windows.Controls.CheckBox>();
        private int rdFocusMode = -1;
        private int SldType = 1;
        /// <summary>
        /// Loads the language strings first, then the component, then the captions. Everything
        /// after the culture widths runs inside one try, so an exception shows its text and stops
        /// the remaining wiring.
        /// </summary>
        public Device()
        {
            // The lookups below, and any handler the XAML raises, need the strings loaded first.
            Internationalization.Initialize("DeviceUI", "Multilanguage");
            // The named elements used below exist only after this call.
            InitializeComponent();

            // Tab headers and category captions are looked up one key at a time from the strings
            // loaded above.
            tbi_Keyset.Header = Internationalization.FindString("Utility.KB.Settings");
            tbi_Light.Header = Internationalization.FindString("Utility.KB.LightEffect");
            tbi_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");
            lb_Category.Text = Internationalization.FindString("Utility.Main.Category");
            lbi_Media.Content = Internationalization.FindString("Utility.Main.Multimedia");
            MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
            lbi_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
            lbi_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
            lbi_default.Content = Internationalization.FindString("Utility.Main.Default");
            // Each of these radios gets the same string as both caption and tooltip.
            rb_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer"); rb_MediaPlayer.ToolTip = Internationalization.FindString("Utility.Main.MediaPlayer");
            rb_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause"); rb_PlayPause.ToolTip = Internationalization.FindString("Utility.Main.PlayPause");
            rb_Shang.Content = Internationalization.FindString("Utility.Main.Previous"); rb_Shang.ToolTip = Internationalization.FindString("Utility.Main.Previous");
            rb_Xia.Content = Internationalization.FindString("Utility.Main.Next"); rb_Xia.ToolTip = Internationalization.FindString("Utility.Main.Next");
            rb_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp"); rb_VolUp.ToolTip = Internationalization.FindString("Utility.Main.VolUp");
            rb_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown"); rb_VolDown.ToolTip = Internationalization.FindString("Utility.Main.VolDown");
            rb_VolMute.Content = Internationalization.FindString("Utility.Main.Mute"); rb_VolMute.ToolTip = Internationalization.FindString("Utility.Main.Mute");
            rb_Left.Content = Internationalization.FindString("Utility.Main.LeftButton"); rb_Left.ToolTip = Internationalization.FindString("Utility.Main.LeftButton");
            rb_Right.Content = Internationalization.FindString("Utility.Main.RightButton"); rb_Right.ToolTip = Internationalization.FindString("Utility.Main.RightButton");
            rb_Mid.Content = Internationalization.FindString("Utility.Main.MidButton"); rb_Mid.ToolTip = Internationalization.FindString("Utility.Main.MidButton");
            rb_Forward.Content = Internationalization.FindString("Utility.Main.Forward"); rb_Forward.ToolTip = Internationalization.FindString("Utility.Main.Forward");
            rb_Backward.Content = Internationalization.FindString("Utility.Main.Backward"); rb_Backward.ToolTip = Internationalization.FindString("Utility.Main.Backward");
            // The reset radio's handler, wired below, writes the key's default code back to the
            // device.
            rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting"); rbKeyReset.ToolTip = Internationalization.FindString("Utility.Main.DefaultSetting");
            

            // Captions of the light-effect section and the names of the ten effects.
            tb_LightType.Text = Internationalization.FindString("Utility.Light.Effect"); tb_LightType.ToolTip = Internationalization.FindString("Utility.Light.Effect");
            ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn"); ckSwitchLight.ToolTip = Internationalization.FindString("Utility.Light.EffectOn");
            lb_LightSetting.Text = Internationalization.FindString("Utility.Light.LightSettings");
            lb_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
            lb_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");
            lbi_1.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
            lbi_2.Content = Internationalization.FindString("Utility.Light.AlwaysOn");
            lbi_3.Content = Internationalization.FindString("Utility.Light.SurfLeft");
            lbi_4.Content = Internationalization.FindString("Utility.Light.Breathing");
            lbi_5.Content = Internationalization.FindString("Utility.Light.Snake");
            lbi_6.Content = Internationalization.FindString("Utility.Light.Magnetic");
            lbi_7.Content = Internationalization.FindString("Utility.Light.Rotating");
            lbi_8.Content = Internationalization.FindString("Utility.Light.SurfMid");
            lbi_9.Content = Internationalization.FindString("Utility.Light.Colorful");
            lbi_10.Content = Internationalization.FindString("Utility.Light.Laser");

            // Captions for the key-setting panel and its restore buttons.
            lb_SetDownKeyValue.Text = Internationalization.FindString("Utility.Main.Pressed");
            lb_Tips.Text = Internationalization.FindString("Utility.Main.PleaseMove"); lb_Tips.ToolTip = Internationalization.FindString("Utility.Main.PleaseMove");
            ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey"); ckSetting.ToolTip = Internationalization.FindString("Utility.Main.SetRelaxKey");
            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
            lb_Select.Text = Internationalization.FindString("Utility.Main.Select");


            // The three save buttons share a single string.
            btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            btnMt_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            btnTGL_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            tbl_ShortClick.Text = Internationalization.FindString("Utility.MT.Tap");
            tbl_LongClick.Text = Internationalization.FindString("Utility.MT.Hold");
            tbl_HoldTime.Text = Internationalization.FindString("Utility.MT.Duration");
            tbl_TGL.Text = Internationalization.FindString("Utility.TGL.Key");
            tbl_TimeTile_TGL.Text = Internationalization.FindString("Utility.MT.Duration");

            // Captions for the brightness and speed step radios.
            rdo_LightInc.Content = Internationalization.FindString("Utility.Main.BrigInc");
            rdo_LightDec.Content = Internationalization.FindString("Utility.Main.BrigDec");
            rdo_SpeedInc.Content = Internationalization.FindString("Utility.Main.SpeedInc");
            rdo_SpeedDec.Content = Internationalization.FindString("Utility.Main.SpeedDec");

            // Light-mode and light-color captions, followed by labels that reuse the Normal, High
            // and Low strings.
            rdo_LightMode.Content = Internationalization.FindString("Utility.Main.Lampeffect");
            rdo_LightColor.Content = Internationalization.FindString("Utility.Main.LightColor");
            lb_Light.Content = Internationalization.FindString("Utility.Main.Lightsetting");
            lb_1.Content = Internationalization.FindString("Utility.Main.Normal");
            lb_12.Content = Internationalization.FindString("Utility.Main.Normal");
            lb_Heightdown.Text = Internationalization.FindString("Utility.Main.High");
            lb_Lowdown.Text = Internationalization.FindString("Utility.Main.Low");
            lb_RgihtLow2.Text = Internationalization.FindString("Utility.Main.Low");
            lb_RgihtLow3.Text = Internationalization.FindString("Utility.Main.Low");
            lb_RgihtLow23.Text = Internationalization.FindString("Utility.Main.Low");
            lb_RightHei2.Text = Internationalization.FindString("Utility.Main.High");
            lb_RightHei3.Text = Internationalization.FindString("Utility.Main.High");
            lb_RightHei23.Text = Internationalization.FindString("Utility.Main.High");

            // Captions of the rapid-trigger panel, some also set as tooltips.
            lb_RtTips.Text = Internationalization.FindString("Utility.RT.RtTips");
            chk_OnOffRt.Content = Internationalization.FindString("Utility.RT.OnOff"); chk_OnOffRt.ToolTip = Internationalization.FindString("Utility.RT.OnOff");
            chk_SwitchRtMode.Content = Internationalization.FindString("Utility.RT.Mode"); chk_SwitchRtMode.ToolTip = Internationalization.FindString("Utility.RT.Mode");
            lb_Tips3.Text = Internationalization.FindString("Utility.RT.SwTips"); lb_Tips3.ToolTip = Internationalization.FindString("Utility.RT.SwTips");
            tbl_Sensitivity.Text = Internationalization.FindString("Utility.RT.Sensitivity");
            tbl_Press.Text = Internationalization.FindString("Utility.RT.Press");
            tbl_Release.Text = Internationalization.FindString("Utility.RT.Release");

            // The MT and TGL descriptions, each repeated as its tooltip.
            tbl_Mt.Text = Internationalization.FindString("Utility.CV.MTDesc"); tbl_Mt.ToolTip = Internationalization.FindString("Utility.CV.MTDesc");
            tbl_TGL_Descr.Text = Internationalization.FindString("Utility.CV.TGLDesc"); tbl_TGL_Descr.ToolTip = Internationalization.FindString("Utility.CV.TGLDesc");

            // Captions for the selection buttons and the SOCD switch.
            btn_SelectAll.Content = Internationalization.FindString("Utility.Advanced.SelectAll");
            btn_InvertSelection.Content = Internationalization.FindString("Utility.Advanced.InvertSelection");
            btn_DeselectAll.Content = Internationalization.FindString("Utility.Advanced.DeselectAll");
            chk_SocdOnOff.Content = Internationalization.FindString("Utility.Socd.OnOff");

            // Sets label widths by culture: "zh-Hans" gets 20, while "en" and every other culture
            // get 40.
            switch (Internationalization.FindString("CultureName"))
            {
                case "en":
                    BoLeft_High.Width = 40;
                    BoLeft_Low.Width = 40;
                    break;
                case "zh-Hans":
                    BoLeft_High.Width = 20;
                    BoLeft_Low.Width = 20;
                    break;
                default:
                    BoLeft_High.Width = 40;
                    BoLeft_Low.Width = 40;
                    break;
            }


            try
            {
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);
                // Reset writes the selected key's default code (its Tag) back to the device for
                // the active layer. On success it records the code, gives the key the neutral
                // color #404040, clears its tooltip so EnableDKS stops counting it, and empties
                // the macro name. With no key selected, the click is undone.
                rbKeyReset.Click += (s, e) =>
                {
                    if (Applybtn != null)
                    {
                        unCheck(s as System.Windows.Controls.RadioButton);
                        if ((s as System.Windows.Controls.RadioButton).IsChecked.GetValueOrDefault())
                        {
                            byte KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v => v == Applybtn)));
                            // The Tag passes through Int16 and then Byte, so a tag above 255
                            // throws OverflowException.
                            int FuncIndex = Convert.ToInt16(Applybtn.Tag);
                            if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex, Convert.ToByte(FuncIndex)))
                            {
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex = Convert.ToByte(FuncIndex);
                                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#404040"));
                                Applybtn.ToolTip = null;
                                lbMacroName.Text = "";
                                lbMacroName.Tag = null;
                            }
                        }
                    }
                    else
                    {
                        (s as System.Windows.Controls.RadioButton).IsChecked = false;
                    }
                };

                //Function (Apx_LayoutStr)
                gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, (this.FindResource("KeyFuntonStyle")) as Style, 0)); KeyFunctionList.Clear();
                // Only RadioButtons inside Grid children of gd_function are taken, and their order
                // fixes each key index. Every key button shares RadioButton_Click.
                foreach (var item in gd_function.Children)
                {
                    if (item is Grid)
                    {
                        foreach (var child in ((Grid)item).Children)
                        {
                            if (child is RadioButton)
                            {
                                RadioButton box = (RadioButton)child;
                                box.Click += RadioButton_Click;
                                // The tag is the key's default function code, looked up by the
                                // key's label, trimmed ("|\" has a trailing space). Reset writes it back.
                                box.Tag = Relation_Table.Normal_KeyBox[box.Content.ToString().Trim()];
                                // 閃燈按鍵不可更改
                                if (box.Tag.ToString() == "245")
                                {
                                    box.IsEnabled = false;
                                }
                                // Disabled keys are still listed, so the positions of later keys
                                // still match their device indexes. The Contains check stops a
                                // button from being added twice.
                                if (!KeyFunctionList.Contains(box))
                                {
                                    KeyFunctionList.Add(box);
                                }
                            }
                        }
                    }
                }

                //LightKeySetting (Apx_LayoutStr)
                gd_lightKey.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, (this.FindResource("KeyFuntonStyle")) as Style, 0));
                // Builds the same layout again for the light-key view. The label lookup here uses
                // Content as it is, without Trim, and every click unchecks the button, so none
                // stays selected.
                foreach (var item in gd_lightKey.Children)
                {
                    if (item is Grid)
                    {
                        foreach (var child in ((Grid)item).Children)
                        {
                            if (child is RadioButton)
                            {
                                RadioButton box = (RadioButton)child;
                                box.Tag = Relation_Table.Normal_KeyBox[box.Content];
                                box.Click += (s, e) => { (s as System.Windows.Controls.RadioButton).IsChecked = false; };

                            }
                        }
                    }
                }

                //AdvancedKeySetting (Apx_Cus_LayoutStr)
                gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Cus_LayoutStr, (this.FindResource("CheckBoxStyle2")) as Style,1));

                // Builds the advanced grid from the custom layout with CheckBoxStyle2, one
                // checkbox per key.
                foreach (var item in gd_Advanced.Children)
                {
                    if (item is Grid)
                    {
                        Grid g = (Grid)item;
                        // The list is cleared for each Grid child, so only the checkboxes of the
                        // last Grid stay listed.
                        KeySettingList.Clear();
                        foreach (var child in g.Children)
                        {
                            if (child is CheckBox)
                            {
                                CheckBox box = (CheckBox)child;
                                // Outside setting mode, any attempt to check a box is undone at
                                // once.
                                box.Checked += (s, e) => { if (ckSetting.IsChecked == false) { (s as System.Windows.Controls.CheckBox).IsChecked = false; } };
                                // Drag selection: entering a box with the left button held, while
                                // in setting mode, checks it and loads its rapid-trigger data from
                                // the device. The read always uses layer 0, not the current
                                // advanced layer.
                                box.MouseEnter += ((s, e) =>
                                {
                                    if (e.LeftButton == MouseButtonState.Pressed)
                                    {
                                        if (ckSetting.IsChecked.GetValueOrDefault())
                                        {
                                            {
                                                (s as System.Windows.Controls.CheckBox).IsChecked = true;
                                                // A box missing from KeySettingList gives -1, which
                                                // Convert.ToByte rejects with OverflowException.
                                                int index = (KeySettingList.ToList().FindIndex(v => v == (s as System.Windows.Controls.CheckBox)));
                                                Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidTriggerInfo = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(index), 0);
                                                // cbMakePos is divided by the double MakeRtPs, so
                                                // the result keeps its fraction: raw 30 shows 1.5.
                                                cbMakeDistance.Value = Math.Round(RapidTriggerInfo.Data.cbMakePos / MakeRtPs, 2);
                                                // Bit 0 says whether rapid trigger is on and bit 1
                                                // gives the mode. The two checkboxes mirror those
                                                // bits.
                                                bool cbOnOff = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 0);
                                                bool cbSwitchMode = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 1);
                                                chk_OnOffRt.IsChecked = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 0);
                                                chk_SwitchRtMode.IsChecked = cbSwitchMode;
                                                // The three sliders are refreshed only when rapid
                                                // trigger is on. For a key that is off, they keep
                                                // the previous key's values.
                                                if (cbOnOff)
                                                {
                                                    sld_Bkd.Value = Math.Round(RapidTriggerInfo.Data.cbBreakDistance / MakeRtPs, 2);
                                                    sld_Mkd.Value = Math.Round(RapidTriggerInfo.Data.cbMakeDistance / MakeRtPs, 2);
                                                    sld_Trd.Value = Math.Round(RapidTriggerInfo.Data.cbTriggerDistance / MakeRtPs, 2);
                                                }
                                                // Tag keeps the make position as text, as
                                                // InitControl does at load.
                                                KeySettingList.ToList()[index].Tag = cbMakeDistance.Value.ToString();
                                                // v1, v2 and v2_2 are used without a null check, so
                                                // the box's template must already be applied.
                                                var v1 = KeySettingList.ToList()[index].Template.FindName("v1", KeySettingList.ToList()[index]) as TextBlock;
                                                var v2 = KeySettingList.ToList()[index].Template.FindName("v2", KeySettingList.ToList()[index]) as TextBlock;
                                                var v2_2 = KeySettingList.ToList()[index].Template.FindName("v2_2", KeySettingList.ToList()[index]) as TextBlock;
                                                v1.Text = cbMakeDistance.Value.ToString();
                                                if (cbOnOff)
                                                {
                                                    if (cbSwitchMode)
                                                    {
                                                        v2.Text = sld_Mkd.Value.ToString();
                                                        v2_2.Text = sld_Bkd.Value.ToString();
                                                        tab_Switch_Mode.SelectedIndex = 1;
                                                    }
                                                    else
                                                    {
                                                        // Unlike the click handler, the first-mode texts
                                                        // change only when tab 1 is showing. Otherwise v2
                                                        // and v2_2 keep their earlier values.
                                                        if (tab_Switch_Mode.SelectedIndex == 1)
                                                        {
                                                            v2.Text = sld_Trd.Value.ToString();
                                                            v2_2.Text = "";
                                                            tab_Switch_Mode.SelectedIndex = 0;
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                });
                               
                                // Click selection. In setting mode, a checked box is unchecked,
                                // and an unchecked box is checked and loaded. Outside setting
                                // mode, the first click turns setting mode on and selects the box.
                                // e.Handled stops the checkbox's own toggle, so only this code
                                // decides its state.
                                box.PreviewMouseLeftButtonDown += ((s, e) =>
                                {
                                    if (ckSetting.IsChecked.GetValueOrDefault())
                                    {
                                        if ((s as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault())
                                        {
                                            (s as System.Windows.Controls.CheckBox).IsChecked = false;
                                        }
                                        else
                                        {
                                            (s as System.Windows.Controls.CheckBox).IsChecked = true;
                                            int index = (KeySettingList.ToList().FindIndex(v => v == (s as System.Windows.Controls.CheckBox)));
                                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidTriggerInfo = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(index), 0);
                                            cbMakeDistance.Value = Math.Round(RapidTriggerInfo.Data.cbMakePos / MakeRtPs, 2);
                                            bool cbOnOff = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 0);
                                            bool cbSwitchMode = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 1);
                                            chk_OnOffRt.IsChecked = cbOnOff;
                                            chk_SwitchRtMode.IsChecked = cbSwitchMode;
                                            if(cbOnOff)
                                            {
                                                sld_Bkd.Value = Math.Round(RapidTriggerInfo.Data.cbBreakDistance / MakeRtPs, 2);
                                                sld_Mkd.Value = Math.Round(RapidTriggerInfo.Data.cbMakeDistance / MakeRtPs, 2);
                                                sld_Trd.Value = Math.Round(RapidTriggerInfo.Data.cbTriggerDistance / MakeRtPs, 2);
                                            }
                                            KeySettingList.ToList()[index].Tag = cbMakeDistance.Value.ToString();
                                            var v1 = KeySettingList.ToList()[index].Template.FindName("v1", KeySettingList.ToList()[index]) as TextBlock;
                                            var v2 = KeySettingList.ToList()[index].Template.FindName("v2", KeySettingList.ToList()[index]) as TextBlock;
                                            var v2_2 = KeySettingList.ToList()[index].Template.FindName("v2_2", KeySettingList.ToList()[index]) as TextBlock;
                                            v1.Text = cbMakeDistance.Value.ToString();
                                            if (cbOnOff)
                                            {
                                                if (cbSwitchMode)
                                                {
                                                    v2.Text = sld_Mkd.Value.ToString();
                                                    v2_2.Text = sld_Bkd.Value.ToString();
                                                    tab_Switch_Mode.SelectedIndex = 1;
                                                }
                                                else
                                                {
                                                    // Here the first-mode texts are always set, whatever
                                                    // tab was showing.
                                                    v2.Text = sld_Trd.Value.ToString();
                                                    v2_2.Text = "";
                                                    tab_Switch_Mode.SelectedIndex = 0;

                                                }
                                            }
                                        }
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        // Only false enters this branch. A null ckSetting leaves
                                        // the click unhandled, so the checkbox toggles as usual.
                                        if (ckSetting.IsChecked == false)
                                        {
                                            // Setting mode is turned on before the box is checked,
                                            // so the Checked handler above sees it on and keeps
                                            // the check.
                                            ckSetting.IsChecked = true;
                                            (s as System.Windows.Controls.CheckBox).IsChecked = true;
                                            int index = (KeySettingList.ToList().FindIndex(v => v == (s as System.Windows.Controls.CheckBox)));
                                            Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO RapidTriggerInfo = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(index), 0);
                                            cbMakeDistance.Value = Math.Round(RapidTriggerInfo.Data.cbMakePos / MakeRtPs, 2);
                                            bool cbOnOff = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 0);
                                            bool cbSwitchMode = GetBitInByte(RapidTriggerInfo.Data.cbFlag, 1);
                                            chk_OnOffRt.IsChecked = cbOnOff;
                                            chk_SwitchRtMode.IsChecked = cbSwitchMode;
                                            if (cbOnOff)
                                            {
                                                sld_Bkd.Value = Math.Round(RapidTriggerInfo.Data.cbBreakDistance / MakeRtPs, 2);
                                                sld_Mkd.Value = Math.Round(RapidTriggerInfo.Data.cbMakeDistance / MakeRtPs, 2);
                                                sld_Trd.Value = Math.Round(RapidTriggerInfo.Data.cbTriggerDistance / MakeRtPs, 2);
                                            }
                                            KeySettingList.ToList()[index].Tag = cbMakeDistance.Value.ToString();
                                            var v1 = KeySettingList.ToList()[index].Template.FindName("v1", KeySettingList.ToList()[index]) as TextBlock;
                                            var v2 = KeySettingList.ToList()[index].Template.FindName("v2", KeySettingList.ToList()[index]) as TextBlock;
                                            var v2_2 = KeySettingList.ToList()[index].Template.FindName("v2_2", KeySettingList.ToList()[index]) as TextBlock;
                                            v1.Text = cbMakeDistance.Value.ToString();
                                            if (cbOnOff)
                                            {
                                                if (cbSwitchMode)
                                                {
                                                    v2.Text = sld_Mkd.Value.ToString();
                                                    v2_2.Text = sld_Bkd.Value.ToString();
                                                    tab_Switch_Mode.SelectedIndex = 1;
                                                }
                                                else
                                                {
                                                    if (tab_Switch_Mode.SelectedIndex == 1)
                                                    {
                                                        v2.Text = sld_Trd.Value.ToString();
                                                        v2_2.Text = "";
                                                        tab_Switch_Mode.SelectedIndex = 0;
                                                    }
                                                }
                                            }
                                            e.Handled = true;
                                        }
                                    }


                                });
                                // Boxes are added in grid order after their handlers are attached,
                                // which gives each its key index.
                                KeySettingList.Add(box);
                            }
                        }
                    }
                }

                // Keyboard category: every RadioButton inside a WrapPanel of spKeyBoard joins
                // RabKeySetting and radiosAll and gets the same assignment handler.
                foreach (var item in spKeyBoard.Children)
                {
                    if (item is WrapPanel)
                    {
                        foreach (var child in ((WrapPanel)item).Children)
                        {
                            if (child is RadioButton)
                            {
                                RadioButton box = child as RadioButton;
                                RabKeySetting.Add(box);
                                radiosAll.Add(box);
                                // With a key selected, the click sends this radio's code for that
                                // key on the active layer. With none selected, the click is
                                // undone.
                                box.Click += (s, e) =>
                                {
                                    if (Applybtn != null)
                                    {
                                        //Key Funtion

                                        unCheck(s as System.Windows.Controls.RadioButton);
                                        byte KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v => v == Applybtn)));
                                        // Keyboard tags are parsed as decimal, so the tag "26"
                                        // sends 26. A non-numeric tag or one above 255 throws.
                                        int FuncIndex = Convert.ToByte((s as System.Windows.Controls.RadioButton).Tag.ToString());
                                        if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex, Convert.ToByte(FuncIndex)))
                                        {
                                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex = Convert.ToByte(FuncIndex);
                                            // The same color btnStartMacro_Click uses after a
                                            // successful change. Reset uses #404040 instead.
                                            Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                                            // The radio's caption becomes the key's tooltip, which
                                            // EnableDKS compares against "DKS".
                                            Applybtn.ToolTip = (s as System.Windows.Controls.RadioButton).Content.ToString();

                                        }
                                    }
                                    else
                                    {
                                        (s as System.Windows.Controls.RadioButton).IsChecked = false;
                                    }
                                };

                            }
                        }
                    }
                }

                // Light category: tags are parsed with base 16, so "1A" sends 26. The tooltip
                // becomes the name GetFunctionName gives for the code.
                foreach (var item in wpLight.Children)
                {
                    if (item is RadioButton)
                    {
                        RadioButton box = item as RadioButton;
                        RabLightSetting.Add(box);
                        radiosAll.Add(box);
                        // Same flow as the keyboard handler: nothing is sent without a selected
                        // key, and profile and color change only on success.
                        box.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                //Light Setting

                                unCheck(s as System.Windows.Controls.RadioButton);

                                byte KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v => v == Applybtn)));
                                int FuncIndex = Convert.ToByte((s as System.Windows.Controls.RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex, Convert.ToByte(FuncIndex)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex = Convert.ToByte(FuncIndex);
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                                    Applybtn.ToolTip = DeviceUI.Function.FunctionClass.GetFunctionName[FuncIndex];
                                }
                            }
                            else
                            {
                                (s as System.Windows.Controls.RadioButton).IsChecked = false;
                            }
                        };
                    }
                }
                // Mouse radios follow the light pattern, with hexadecimal tags and a tooltip taken
                // from GetFunctionName.
                foreach (var item in wpMouse.Children)
                {
                    if (item is RadioButton)
                    {
                        RadioButton box = item as RadioButton;
                        RabMouseList.Add(box);
                        radiosAll.Add(box);
                        box.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                //Mouse Funtion
                                unCheck(s as System.Windows.Controls.RadioButton);
                                byte KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v => v == Applybtn)));
                                int FuncIndex = Convert.ToByte((s as System.Windows.Controls.RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex, Convert.ToByte(FuncIndex)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex = Convert.ToByte(FuncIndex);
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                                    Applybtn.ToolTip = DeviceUI.Function.FunctionClass.GetFunctionName[FuncIndex];
                                }
                            }
                            else
                            {
                                (s as System.Windows.Controls.RadioButton).IsChecked = false;
                            }
                        };
                    }
                }
                // Media radios follow the same pattern, and Reviewfunction later finds them by
                // parsing their tags the same way.
                foreach (var item in wpMedia.Children)
                {
                    if (item is RadioButton)
                    {
                        RadioButton box = item as RadioButton;
                        RabMediaList.Add(box);
                        radiosAll.Add(box);
                        box.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                //Media Funtion
                                unCheck(s as System.Windows.Controls.RadioButton);
                                byte KeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v => v == Applybtn)));
                                int FuncIndex = Convert.ToByte((s as System.Windows.Controls.RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, KeyIndex, Convert.ToByte(FuncIndex)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyIndex].cbFunctionIndex = Convert.ToByte(FuncIndex);
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f25750"));
                                    Applybtn.ToolTip = DeviceUI.Function.FunctionClass.GetFunctionName[FuncIndex];
                                }
                            }
                            else
                            {
                                (s as System.Windows.Controls.RadioButton).IsChecked = false;
                            }
                        };
                    }
                }
               
                //Light Key Setting
                foreach (var item in lightKey.Children)
                {
                    // Each click on a lightKey radio unchecks it, so none stays selected.
                    if (item is RadioButton)
                    {
                        (item as System.Windows.Controls.RadioButton).Click += (s, e) => { (s as System.Windows.Controls.RadioButton).IsChecked = false; };
                    }
                }
               

                //Key Profile

                btnProfileOut.Click += (s, e) =>
                {
                    // Import: once the user picks a .dat file and confirms in the Msg dialog, the
                    // file name without its extension becomes the profile name ("Game.dat" gives
                    // "Game"). On success, InitProfile is called.
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                    openFileDialog.DefaultExt = ".dat";
                    openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
                    openFileDialog.Filter = "dat files(.dat)|*.dat"; // Filter files by extension
                                                                     // Show open file dialog box
                    bool? result = openFileDialog.ShowDialog();
                    if (result.GetValueOrDefault())
                    {
                        Msg msg = new Msg();
                        msg.ShowDialog();

                        if (msg.DialogResult.GetValueOrDefault())
                        {
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, fileName))
                            {
                                InitProfile();
                            }
                        }
                    }
                };

                //Export
                btnProfileIn.Click += (s, e) =>
                {
                    // Export: the combo box text is both the suggested file name and the name of
                    // the profile exported.
                    string currentName = comPofile.Text;
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Title = Internationalization.FindString("Utility.Profile.Export");
                    // RestoreDirectory puts the process's current directory back after the dialog
                    // closes.
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.FileName = currentName;
                    saveFileDialog.Filter = "dat files (*.dat)|*.dat"; // Filter files by extension
                    bool? result = saveFileDialog.ShowDialog();
                    if (result.GetValueOrDefault())
                    {
                        // The SDK result is not checked, so a failed export gives no message.
                        Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFileDialog.FileName, currentName);
                    }
                };

                // The seven label radios share one handler, added below.
                LabelsList.Add(c1);
                LabelsList.Add(c2);
                LabelsList.Add(c3);
                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);
                foreach (System.Windows.Controls.RadioButton tabitem in LabelsList)
                {
                    // LightSetting runs only when the click leaves the radio checked.
                    tabitem.Click += (s, e) => { if ((s as System.Windows.Controls.RadioButton).IsChecked.GetValueOrDefault()) { LightSetting(); } };
                }
            }
            catch (Exception ex)
            {

                // Shows the full exception text. Handlers attached before the failure stay in
                // place, and those after it are never attached.
                MessageBox.Show(ex.ToString());
            }



        }
    }
}
