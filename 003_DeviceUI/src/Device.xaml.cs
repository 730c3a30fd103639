/*
 * Builds the keyboard device page. The constructor first puts localized text on every label, then
 * generates the on-screen key layouts and wires the handlers for remapping keys, picking keys for
 * rapid-trigger editing, and importing or exporting profiles. A remap works from Applybtn, the key
 * chosen in the function layout. A click on a keyboard, lighting, mouse, media or reset option
 * finds that key's position in KeyFunctionList and sends it, with the option's code and the
 * selected profile layer, to Device_SDK.SetKeyFunction. Only when that call succeeds is the code
 * recorded in mPROFILE_TYPE and the key recolored. All wiring sits in one try block, so a failure
 * stops the setup at that step.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using WinForm = System.Windows.Forms;
using Microsoft.Win32;
using static DeviceUI.SDK.Device_SDK;
using System.Drawing.Imaging;
using DeviceUI.Function;
using Newtonsoft.Json;

namespace DeviceUI
{
    /// <summary>
    /// Device.xaml 的互?
    /// </summary>
    public partial class Device : UserControl, IDeviceAction
    {

        /// <summary>
        /// Divisor between the raw distance values from GetKEY_RAPID_TRIGGER_INFO and the values
        /// shown on the sliders and key faces. Each read divides by it and rounds to two decimals,
        /// so a raw 30 shows as 1.5 and a raw 7 shows as 0.35.
        /// </summary>
        public double MakeRtPs = 20.0;
        /// <summary>
        /// Public count with a default of 20; this constructor does not read it.
        /// </summary>
        public int DKSCount = 20;
        /// <summary>
        /// Check boxes of the advanced layout, in the order they were found. A box's position here
        /// is the key index passed to GetKEY_RAPID_TRIGGER_INFO, so the order of the generated grid
        /// decides which key is read.
        /// </summary>
        List<CheckBox> KeySettingList = new List<CheckBox>();
        List<CheckBox> KeySettingList_Fn = new List<CheckBox>();
        /// <summary>
        /// Radio buttons gathered in the constructor from the media, mouse, keyboard and lighting
        /// panels; each one is also added to radiosAll.
        /// </summary>
        List<RadioButton> RabMediaList = new List<RadioButton>();
        List<RadioButton> RabMouseList = new List<RadioButton>();
        List<RadioButton> RabKeySetting = new List<RadioButton>();
        List<RadioButton> RabLightSetting = new List<RadioButton>();
        int m_iAbbr_DeviceName = 30;

        /// <summary>
        /// Version, timing and path strings kept as public fields with empty defaults; nothing in
        /// this constructor sets them.
        /// </summary>
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVersion = string.Empty;

        /// <summary>
        /// Holds the radios c1 to c7, filled near the end of the constructor.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        /// <summary>
        /// Function-layout keys in grid order, each held once. The position of Applybtn in this
        /// list is the key index every remap handler sends to SetKeyFunction and uses for KeyTable,
        /// so reordering the list changes which key is written.
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();
        /// <summary>
        /// Every remap option radio: the reset and macro buttons plus all keyboard, lighting, mouse
        /// and media radios added in the constructor.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();

        ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();
        string LastType = "";
        List<CheckBox> radiosSpeed = new List<CheckBox>();
        List<CheckBox> radiosBrightness = new List<CheckBox>();
        int rdFocusMode = -1;

        public Device()
        {
            // InitializeComponent must run first, because it creates every named element that the
            // rest of the constructor sets text on and attaches handlers to.
            InitializeComponent();
            // Each caption and tooltip is looked up by key through
            // Internationalization.FindString, so the text follows the loaded language resources.
            tbi_Keyset.Header = Internationalization.FindString("Utility.KB.Settings");
            tbi_Light.Header = Internationalization.FindString("Utility.KB.LightEffect");
            tbi_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");

            // Captions for the remap category list. The media and mouse radios below get the same
            // string as both their caption and their tooltip.
            lb_Category.Text = Internationalization.FindString("Utility.Main.Category");
            lbi_Media.Content = Internationalization.FindString("Utility.Main.Multimedia");
            MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
            lbi_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
            lbi_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
            lbi_default.Content = Internationalization.FindString("Utility.Main.Default");

            rb_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer");
            rb_MediaPlayer.ToolTip = Internationalization.FindString("Utility.Main.MediaPlayer"); ;
            rb_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause");
            rb_PlayPause.ToolTip = Internationalization.FindString("Utility.Main.PlayPause"); ;
            rb_Shang.Content = Internationalization.FindString("Utility.Main.Previous");
            rb_Shang.ToolTip = Internationalization.FindString("Utility.Main.Previous"); ;
            rb_Xia.Content = Internationalization.FindString("Utility.Main.Next");
            rb_Xia.ToolTip = Internationalization.FindString("Utility.Main.Next"); ;
            rb_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp");
            rb_VolUp.ToolTip = Internationalization.FindString("Utility.Main.VolUp"); ;
            rb_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown");
            rb_VolDown.ToolTip = Internationalization.FindString("Utility.Main.VolDown"); ;
            rb_VolMute.Content = Internationalization.FindString("Utility.Main.Mute");
            rb_VolMute.ToolTip = Internationalization.FindString("Utility.Main.Mute"); ;
            rb_Left.Content = Internationalization.FindString("Utility.Main.LeftButton");
            rb_Left.ToolTip = Internationalization.FindString("Utility.Main.LeftButton"); ;
            rb_Right.Content = Internationalization.FindString("Utility.Main.RightButton");
            rb_Right.ToolTip = Internationalization.FindString("Utility.Main.RightButton"); ;
            rb_Mid.Content = Internationalization.FindString("Utility.Main.MidButton");
            rb_Mid.ToolTip = Internationalization.FindString("Utility.Main.MidButton"); ;
            rb_Forward.Content = Internationalization.FindString("Utility.Main.Forward");
            rb_Forward.ToolTip = Internationalization.FindString("Utility.Main.Forward"); ;
            rb_Backward.Content = Internationalization.FindString("Utility.Main.Backward");
            rb_Backward.ToolTip = Internationalization.FindString("Utility.Main.Backward"); ;
            rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting");
            rbKeyReset.ToolTip = Internationalization.FindString("Utility.Main.DefaultSetting"); ;


            // Captions for the lighting tab: effect switch, speed and brightness labels, and the
            // ten effect names lbi_1 to lbi_10.
            tb_LightType.Text = Internationalization.FindString("Utility.Light.Effect"); ;
            tb_LightType.ToolTip = Internationalization.FindString("Utility.Light.Effect"); ;
            ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn"); ;
            ckSwitchLight.ToolTip = Internationalization.FindString("Utility.Light.EffectOn"); ;
            lb_LightSetting.Text = Internationalization.FindString("Utility.Light.LightSettings"); ;
            lb_Speed.Text = Internationalization.FindString("Utility.Light.Speed"); ;
            lb_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness"); ;

            lbi_1.Content = Internationalization.FindString("Utility.Light.SpectralCycle"); ;
            lbi_2.Content = Internationalization.FindString("Utility.Light.AlwaysOn"); ;
            lbi_3.Content = Internationalization.FindString("Utility.Light.SurfLeft"); ;
            lbi_4.Content = Internationalization.FindString("Utility.Light.Breathing"); ;
            lbi_5.Content = Internationalization.FindString("Utility.Light.Snake"); ;
            lbi_6.Content = Internationalization.FindString("Utility.Light.Magnetic"); ;
            lbi_7.Content = Internationalization.FindString("Utility.Light.Rotating"); ;
            lbi_8.Content = Internationalization.FindString("Utility.Light.SurfMid"); ;
            lbi_9.Content = Internationalization.FindString("Utility.Light.Colorful"); ;
            lbi_10.Content = Internationalization.FindString("Utility.Light.Laser"); ;

            // Captions for the rapid-trigger key picker. ckSetting is the switch that the advanced
            // check boxes depend on.
            lb_SetDownKeyValue.Text = Internationalization.FindString("Utility.Main.Pressed"); ;
            lb_Tips.Text = Internationalization.FindString("Utility.Main.PleaseMove"); ;
            lb_Tips.ToolTip = Internationalization.FindString("Utility.Main.PleaseMove"); ;
            ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
            ckSetting.ToolTip = Internationalization.FindString("Utility.Main.SetRelaxKey"); ;

            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore"); ;
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore"); ;
            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore"); ;
            lb_Select.Text = Internationalization.FindString("Utility.Main.Select"); ;

            // The three save buttons share one string, as do the three restore buttons above.
            btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            btnMt_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            btnTGL_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            tbl_ShortClick.Text = Internationalization.FindString("Utility.MT.Tap");
            tbl_LongClick.Text = Internationalization.FindString("Utility.MT.Hold");
            tbl_HoldTime.Text = Internationalization.FindString("Utility.MT.Duration");
            tbl_TGL.Text = Internationalization.FindString("Utility.TGL.Key");
            tbl_TimeTile_TGL.Text = Internationalization.FindString("Utility.MT.Duration");
            rdo_LightInc.Content = Internationalization.FindString("Utility.Main.BrigInc");
            rdo_LightDec.Content = Internationalization.FindString("Utility.Main.BrigDec");
            rdo_SpeedInc.Content = Internationalization.FindString("Utility.Main.SpeedInc");
            rdo_SpeedDec.Content = Internationalization.FindString("Utility.Main.SpeedDec");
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
            lb_RtTips.Text = Internationalization.FindString("Utility.RT.RtTips");
            chk_OnOffRt.Content = Internationalization.FindString("Utility.RT.OnOff");
            chk_OnOffRt.ToolTip = Internationalization.FindString("Utility.RT.OnOff");
            chk_SwitchRtMode.Content = Internationalization.FindString("Utility.RT.Mode");
            chk_SwitchRtMode.ToolTip = Internationalization.FindString("Utility.RT.Mode");
            lb_Tips3.Text = Internationalization.FindString("Utility.RT.SwTips");
            lb_Tips3.ToolTip = Internationalization.FindString("Utility.RT.SwTips");
            tbl_Sensitivity.Text = Internationalization.FindString("Utility.RT.Sensitivity");
            tbl_Press.Text = Internationalization.FindString("Utility.RT.Press");
            tbl_Release.Text = Internationalization.FindString("Utility.RT.Release");
            tbl_Mt.Text = Internationalization.FindString("Utility.CV.MTDesc"); ;
            tbl_Mt.ToolTip = Internationalization.FindString("Utility.CV.MTDesc");
            tbl_TGL_Descr.Text = Internationalization.FindString("Utility.CV.TGLDesc"); ;
            tbl_TGL_Descr.ToolTip = Internationalization.FindString("Utility.CV.TGLDesc");

            btn_SelectAll.Content = Internationalization.FindString("Utility.Advanced.SelectAll");
            btn_InvertSelection.Content = Internationalization.FindString("Utility.Advanced.InvertSelection");
            btn_DeselectAll.Content = Internationalization.FindString("Utility.Advanced.DeselectAll");
            chk_SocdOnOff.Content = Internationalization.FindString("Utility.Socd.OnOff");

            // Picks the width of BoLeft_High and BoLeft_Low from the culture name. zh-Hans gets
            // 20, while en and every other culture get 40.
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

            // All layout generation and handler wiring run inside this try. If any step throws,
            // the steps after it are skipped and only the exception text is shown, so the control
            // is left partly wired.
            try
            {
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);

                // Reset option. It maps the chosen key back to the code held in that key's own
                // Tag, which returns the key to its default function. If no key is chosen, the
                // radio is just unchecked again.
                rbKeyReset.Click += (s, e) => {
                    if (Applybtn != null)
                    {
                        unCheck(s as RadioButton);
                        if ((s as RadioButton).IsChecked == true)    //當打勾的時候套用功能
                        {
                            // Applybtn is matched by reference in a copy of KeyFunctionList.
                            // Convert.ToByte throws if the key is not in the list (index -1) or if
                            // its index is above 255. The handler runs on click, outside the
                            // constructor's try, so that exception is not caught here.
                            Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));   //找到要套用的按鍵
                            // Unlike the option handlers, the target code comes from Applybtn's
                            // own Tag. That Tag was set from Relation_Table.Normal_KeyBox when the
                            // layout was built.
                            int targetIndex = Convert.ToInt16(Applybtn.Tag);   //目標按鍵 ex:1

                            // SetKeyFunction receives the device id, the profile layer selected in
                            // list_KeyModel, the key index and the target code. The local profile
                            // copy, the key color and the labels change only if the call reports
                            // success.
                            if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, index, (Byte)targetIndex)) //實作設定
                            {
                                //紀錄
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (Byte)targetIndex;
                                // #404040 marks a key left at its default; the other handlers use
                                // #f25750 for a remapped key. The tooltip and the macro name label
                                // are cleared because the key no longer carries a custom function
                                // or macro.
                                Applybtn.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#404040"));
                                Applybtn.ToolTip = null;

                                lbMacroName.Text = "";
                                lbMacroName.Tag = null;

                            }
                        }
                    }
                    else
                    {
                        (s as RadioButton).IsChecked = false;
                    }  
                };

                // Builds the function layout from Apx_LayoutStr with KeyFuntonStyle; its
                // RadioButtons are the keys a user picks to remap. KeyFunctionList is cleared
                // first, so the loop below fills it only from this layout.
                gd_function.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, this.FindResource("KeyFuntonStyle") as Style, 0));
                KeyFunctionList.Clear();
                // Only Grid children, and RadioButton children inside those Grids, are taken;
                // anything else in the layout is skipped.
                foreach (Object grid in gd_function.Children) //第一層 Grid
                {
                    if (grid is Grid)
                    {
                        foreach (Object o in ((Grid)grid).Children) //第二層
                        {
                            if (o is RadioButton)
                            {
                                RadioButton b = o as RadioButton;
                                b.Click += RadioButton_Click; ;
                                // The Tag holds the key's code, looked up by the key's caption. If
                                // the lookup yields null and the caption contains the |\ pair, the
                                // code comes from the |\ entry instead. A key whose caption holds
                                // more than just that pair still gets a code this way.
                                b.Tag = Relation_Table.Normal_KeyBox[b.Content];
                                if (b.Tag == null && b.Content.ToString().Contains("|\\"))
                                {
                                    b.Tag = Relation_Table.Normal_KeyBox["|\\"];
                                }
                                // A key whose code is 245 is disabled, so it can never become
                                // Applybtn.
                                if (b.Tag != null && b.Tag.ToString() == "245") { b.IsEnabled = false; }
                                
                                // The Contains check keeps each key once, so every position in the
                                // list points to exactly one key.
                                if (!KeyFunctionList.Contains(b))
                                {
                                    KeyFunctionList.Add(b);
                                }
                            }
                        }
                    }
                }

                // A second copy of the same layout, for the lighting tab. These keys get their
                // codes in Tag, but each click unchecks the key at once, so none stays selected.
                // They are not added to KeyFunctionList, and the |\ fallback is not applied here.
                gd_lightKey.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_LayoutStr, this.FindResource("KeyFuntonStyle") as Style, 0));
                foreach (Object grid in gd_lightKey.Children) //第一層 Grid
                {
                    if (grid is Grid)
                    {
                        foreach (Object o in ((Grid)grid).Children) //第二層
                        {
                            if (o is RadioButton)
                            {
                                RadioButton b = o as RadioButton;
                                b.Tag = Relation_Table.Normal_KeyBox[b.Content];
                                b.Click += (s, e) => {
                                    (s as RadioButton).IsChecked = false;
                                };
                            }
                        }
                    }
                }
                // Advanced layout built from Apx_Cus_LayoutStr with CheckBoxStyle2. Its check
                // boxes select the keys whose rapid-trigger data is shown and edited.
                gd_Advanced.Children.Add(Layout_Box.GetLayoutGrid(Layout_Box.Apx_Cus_LayoutStr, this.FindResource("CheckBoxStyle2") as Style, 1));
                foreach (Object grid in gd_Advanced.Children) //第一層 Grid
                {
                    if (grid is Grid)
                    {
                        Grid g = (Grid)grid;
                        // Cleared once for each Grid found. If several Grids were present, the
                        // list would hold only the boxes of the last one.
                        KeySettingList.Clear();
                        foreach (Object o in g.Children)//第二層 
                        {
                            if (o is CheckBox)
                            {
                                CheckBox c = ((CheckBox)o);
                                // Any check made while ckSetting is off is undone at once, so
                                // boxes can be selected only in setting mode. This is why the
                                // mouse-down handler below turns ckSetting on before it checks a
                                // box.
                                c.Checked += (s, e) => {
                                    if (ckSetting.IsChecked == false)
                                    {
                                        (s as CheckBox).IsChecked = false;
                                    }
                                };

                                // Drag selection. Moving over a box with the left button held
                                // checks it and loads that key's rapid-trigger data into the
                                // editors, so the panel ends up showing the last key crossed.
                                c.MouseEnter += (s, e) => {
                                    if (e.LeftButton == MouseButtonState.Pressed)
                                    {
                                        if (ckSetting.IsChecked == true)
                                        {
                                            (s as CheckBox).IsChecked = true;

                                            // FindIndex compares by reference and gives this box's
                                            // position, which is cast to byte as the key index.
                                            // The third argument, 0, is passed as is.
                                            int index = KeySettingList.FindIndex(v => v ==(s as CheckBox));
                                            var res = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 0);
                                            // The raw make position is divided by MakeRtPs and
                                            // rounded to two places; a raw 36 gives 36 / 20 = 1.8.
                                            cbMakeDistance.Value = Math.Round(res.Data.cbMakePos / MakeRtPs, 2);
                                            // Two positions of the flag byte are read. Position 0
                                            // drives the rapid-trigger check box and decides
                                            // whether the sliders and v2 are refreshed. Position 1
                                            // drives the mode check box and which tab is shown.
                                            Boolean RT = GetBitInByte(res.Data.cbFlag, 0);
                                            Boolean GL = GetBitInByte(res.Data.cbFlag, 1);
                                            chk_OnOffRt.IsChecked = GetBitInByte(res.Data.cbFlag, 0);
                                            chk_SwitchRtMode.IsChecked = GL;
                                            // The three sliders are refreshed only when position 0
                                            // of the flag is set. Otherwise they keep whatever
                                            // values the previous key left in them.
                                            if (RT)
                                            {
                                                sld_Bkd.Value = Math.Round(res.Data.cbBreakDistance / MakeRtPs, 2);
                                                sld_Mkd.Value = Math.Round(res.Data.cbMakeDistance / MakeRtPs, 2);
                                                sld_Trd.Value = Math.Round(res.Data.cbTriggerDistance / MakeRtPs, 2);
                                            }
                                            // The key's Tag stores the make distance as text, and
                                            // the v1 part of its template shows the same value.
                                            KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                            // v1, v2 and v2_2 are looked up by name inside this
                                            // box's applied template, so the template must already
                                            // be applied when this runs.
                                            TextBlock Text1 = KeySettingList[index].Template.FindName("v1", KeySettingList[index]) as TextBlock;
                                            TextBlock Text2 = KeySettingList[index].Template.FindName("v2", KeySettingList[index]) as TextBlock;
                                            TextBlock Text2_2 = KeySettingList[index].Template.FindName("v2_2", KeySettingList[index]) as TextBlock;
                                            Text1.Text = cbMakeDistance.Value.ToString();
                                            // When position 0 is clear, v2 and v2_2 are left
                                            // untouched and can still show values written earlier.
                                            if (RT)
                                            {
                                                // Mode bit set shows the make and break distances
                                                // and switches to tab 1. Mode bit clear shows the
                                                // trigger distance and switches to tab 0.
                                                if (GL)
                                                {
                                                    Text2.Text = sld_Mkd.Value.ToString();
                                                    Text2_2.Text = sld_Bkd.Value.ToString();
                                                    tab_Switch_Mode.SelectedIndex = 1;
                                                }


                                                else
                                                {
                                                    Text2.Text = sld_Trd.Value.ToString();
                                                    Text2_2.Text = "";
                                                    tab_Switch_Mode.SelectedIndex = 0;
                                                }
                                            }
                                        }

                                    }
                                };

                                // Mouse-down toggle, run in the preview phase, before the
                                // CheckBox's own handling. Setting e.Handled stops the built-in
                                // click toggle, so in setting mode the check state changes only
                                // here.
                                c.PreviewMouseLeftButtonDown += (s, e) => {
                                    if (ckSetting.IsChecked == true)
                                    {
                                        // Clicking a box that is already checked only unchecks it;
                                        // no device data is read.
                                        if ((s as CheckBox).IsChecked == true)
                                        {
                                            (s as CheckBox).IsChecked = false;
                                        }

                                        else
                                        {
                                            (s as CheckBox).IsChecked = true;
                                            // Checking a box loads its rapid-trigger data in the
                                            // same way the drag handler does.
                                            int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                            var res = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 0);
                                            cbMakeDistance.Value = Math.Round(res.Data.cbMakePos / MakeRtPs, 2);
                                            // Example: if GetBitInByte reports position 0 set and
                                            // position 1 clear, the rapid-trigger box is checked
                                            // and the mode box cleared. v2 then shows the trigger
                                            // distance (a raw 10 gives 0.5), v2_2 is emptied, and
                                            // tab 0 is selected.
                                            Boolean RT = GetBitInByte(res.Data.cbFlag, 0);
                                            Boolean GL = GetBitInByte(res.Data.cbFlag, 1);
                                            chk_OnOffRt.IsChecked = RT;
                                            chk_SwitchRtMode.IsChecked = GL;
                                            if (RT)
                                            {
                                                sld_Bkd.Value = Math.Round(res.Data.cbBreakDistance / MakeRtPs, 2);
                                                sld_Mkd.Value = Math.Round(res.Data.cbMakeDistance / MakeRtPs, 2);
                                                sld_Trd.Value = Math.Round(res.Data.cbTriggerDistance / MakeRtPs, 2);
                                            }
                                            KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                            TextBlock Text1 = KeySettingList[index].Template.FindName("v1", KeySettingList[index]) as TextBlock;

                                            TextBlock Text2 = KeySettingList[index].Template.FindName("v2", KeySettingList[index]) as TextBlock;
                                            TextBlock Text2_2 = KeySettingList[index].Template.FindName("v2_2", KeySettingList[index]) as TextBlock;
                                            Text1.Text = cbMakeDistance.Value.ToString();
                                            if (RT)
                                            {
                                                if (GL)
                                                {
                                                    Text2.Text = sld_Mkd.Value.ToString();
                                                    Text2_2.Text = sld_Bkd.Value.ToString();
                                                    tab_Switch_Mode.SelectedIndex = 1;
                                                }
                                                else
                                                {
                                                    Text2.Text = sld_Trd.Value.ToString();
                                                    Text2_2.Text = "";
                                                    tab_Switch_Mode.SelectedIndex = 0;
                                                }
                                            }
                                        }
                                        // Handled in both directions, so the default click does
                                        // not toggle the box back.
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        // This branch is reached when ckSetting is off or
                                        // indeterminate. Only the off case does anything; with an
                                        // indeterminate ckSetting, the press falls through to
                                        // normal handling.
                                        if (ckSetting.IsChecked == false)
                                        {
                                            // ckSetting is switched on before the box is checked.
                                            // In the reverse order, the Checked handler above
                                            // would undo the check straight away.
                                            ckSetting.IsChecked = true;

                                            (s as CheckBox).IsChecked = true;
                                            int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                            var res = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, 0);
                                            cbMakeDistance.Value = Math.Round(res.Data.cbMakePos / MakeRtPs, 2);

                                            Boolean RT = GetBitInByte(res.Data.cbFlag, 0);
                                            Boolean GL = GetBitInByte(res.Data.cbFlag, 1);
                                            chk_OnOffRt.IsChecked = RT;
                                            chk_SwitchRtMode.IsChecked = (GL);
                                            if (RT)
                                            {
                                                sld_Bkd.Value = Math.Round(res.Data.cbBreakDistance / MakeRtPs, 2);
                                                sld_Mkd.Value = Math.Round(res.Data.cbMakeDistance / MakeRtPs, 2);
                                                sld_Trd.Value = Math.Round(res.Data.cbTriggerDistance / MakeRtPs, 2);
                                            }
                                            KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                            TextBlock Text1 = KeySettingList[index].Template.FindName("v1", KeySettingList[index]) as TextBlock;
                                            TextBlock Text2 = KeySettingList[index].Template.FindName("v2", KeySettingList[index]) as TextBlock;
                                            TextBlock Text2_2 = KeySettingList[index].Template.FindName("v2_2", KeySettingList[index]) as TextBlock;
                                            Text1.Text = cbMakeDistance.Value.ToString();
                                            if (RT)
                                            {

                                                if (GL)
                                                {
                                                    Text2.Text = sld_Mkd.Value.ToString();
                                                    Text2_2.Text = sld_Bkd.Value.ToString();
                                                    tab_Switch_Mode.SelectedIndex = 1;
                                                }
                                                else
                                                {
                                                    Text2.Text = sld_Trd.Value.ToString();
                                                    Text2_2.Text = "";
                                                    tab_Switch_Mode.SelectedIndex = 0;
                                                }
                                            }
                                            // Handled so that the default click does not uncheck
                                            // the box that was just checked.
                                            e.Handled = true;
                                        }
                                    }
                                };
                                KeySettingList.Add(c);
                            }
                        }
                    }
                }

                // Keyboard options sit in WrapPanels inside spKeyBoard; only RadioButtons placed
                // directly in a WrapPanel are wired.
                foreach (Object obj in spKeyBoard.Children)
                {
                    if (obj is WrapPanel)
                    {
                        foreach (Object child in ((WrapPanel)obj).Children) //第一層 Grid
                        {
                          
                            if (child is RadioButton) //第二層
                            {
                                RadioButton rb = child as RadioButton;
                                RabKeySetting.Add(rb);
                                radiosAll.Add(rb);
                                // Unlike the reset option, this applies the remap on every click
                                // without testing IsChecked.
                                rb.Click += (s, e) => {
                                    if (Applybtn != null)
                                    {
                                        unCheck(s as RadioButton);
                                        Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));   //找到要套用的按鍵
                                        // The option's Tag is parsed as a decimal byte, so "26"
                                        // gives 26. The lighting, mouse and media handlers parse
                                        // base 16 instead, where "1A" gives 26. A Tag outside 0 to
                                        // 255 makes Convert.ToByte throw.
                                        int targetIndex = System.Convert.ToByte((s as RadioButton).Tag.ToString());   //目標按鍵 ex:1
                                        
                                        if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, index, (Byte)targetIndex)) //實作設定
                                        {
                                            //紀錄
                                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (Byte)targetIndex;
                                            // A remapped key is shown in #f25750, with the
                                            // option's caption as its tooltip.
                                            Applybtn.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f25750"));
                                            Applybtn.ToolTip = (s as RadioButton).Content.ToString();
                                        }
                                    }
                                    else
                                    {
                                        (s as RadioButton).IsChecked = false;
                                    }    
                                };
                            }
                        }
                    }
                }

                // Lighting options come straight from wpLight and follow the same apply flow. The
                // key's tooltip comes from FunctionClass.GetFunctionName, indexed by the code.
                foreach (Object o in wpLight.Children) //第一層
                {
                    if (o is RadioButton)
                    {
                        RadioButton rb = o as RadioButton;
                        RabLightSetting.Add(rb);
                        radiosAll.Add(rb);
                        rb.Click += (s, e) => {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);   //當打勾的時候套用功能
                                Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));   //找到要套用的按鍵
                                // The Tag is read as hexadecimal, so "10" gives 16, not 10.
                                int targetIndex = System.Convert.ToByte((s as RadioButton).Tag.ToString(), 16);   //目標按鍵 ex:1

                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, index, (Byte)targetIndex)) //實作設定
                                {
                                    //紀錄
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (Byte)targetIndex;
                                    Applybtn.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f25750"));
                                    Applybtn.ToolTip = Function.FunctionClass.GetFunctionName[targetIndex];
                                }
                            }
                            else
                            {
                                (s as RadioButton).IsChecked = false;
                            }  
                        };
                    }
                }

                // Mouse options from wpMouse follow the lighting flow exactly, including the
                // hexadecimal Tag and the tooltip lookup by code.
                foreach (Object o in wpMouse.Children) //第一層 Mouse
                {
                    if (o is RadioButton)
                    {
                        RadioButton rb = o as RadioButton;
                        RabMouseList.Add(rb);
                        radiosAll.Add(rb);
                        rb.Click += (s, e) => {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);   //當打勾的時候套用功能
                                Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));   //找到要套用的按鍵
                                int targetIndex = System.Convert.ToByte((s as RadioButton).Tag.ToString(),16);   //目標按鍵 ex:1

                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, index, (Byte)targetIndex)) //實作設定
                                {
                                    //紀錄
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (Byte)targetIndex;
                                    Applybtn.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f25750"));
                                    Applybtn.ToolTip = Function.FunctionClass.GetFunctionName[targetIndex];
                                }
                            }
                            else
                            {
                                (s as RadioButton).IsChecked = false;
                            }  
                        };
                    }
                }

                // Media options from wpMedia follow the same flow as the lighting and mouse
                // options.
                foreach (Object o in wpMedia.Children) //第一層
                {
                    if (o is RadioButton)
                    {
                        RadioButton rb = o as RadioButton;
                        RabMediaList.Add(rb);
                        radiosAll.Add(rb);
                        rb.Click += (s, e) => {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);   //當打勾的時候套用功能
                                Byte index = System.Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));   //找到要套用的按鍵
                                int targetIndex = System.Convert.ToByte((s as RadioButton).Tag.ToString(), 16);   //目標按鍵 ex:1

                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, index, (Byte)targetIndex)) //實作設定
                                {
                                    //紀錄
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (Byte)targetIndex;
                                    Applybtn.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#f25750"));
                                    Applybtn.ToolTip = Function.FunctionClass.GetFunctionName[targetIndex];
                                }
                            }
                            else
                            {
                                (s as RadioButton).IsChecked = false;
                            }
                        };
                    }
                }

                // Keys in lightKey are display-only; any click unchecks them again.
                foreach (Object o in lightKey.Children) //第一層
                {
                    if (o is RadioButton)
                    {
                        (o as RadioButton).Click += (s, e) => {
                            (s as RadioButton).IsChecked = false;
                           };
                    }
                }

                // Imports a profile. The user picks a .dat file and confirms in a Msg dialog. The
                // file is then imported under its own name without the extension, and on success
                // InitProfile reloads the profile list. Cancelling either dialog stops the import.
                btnProfileOut.Click += (s, e) =>
                {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.DefaultExt = ".dat";
                    fileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
                    fileDialog.Filter = "dat files(.dat)|*.dat"; //設定檔名類型為dat檔
                    if (fileDialog.ShowDialog() == true)
                    {
                        Msg window = new Msg();
                        if (window.ShowDialog() == true)
                        {
                            // Example: a file named Game.dat is imported as the profile Game.
                            String Name = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, fileDialog.FileName, Name))
                            {
                                InitProfile();
                            }
                        }
                    }
                };

                // Exports the current profile. The text of comPofile serves as both the suggested
                // file name and the profile name passed to ExportProfile; nothing on the page is
                // refreshed afterward.
                btnProfileIn.Click += (s, e) =>
                {
                    string Filename = comPofile.Text;
                    Microsoft.Win32.SaveFileDialog resultfile = new Microsoft.Win32.SaveFileDialog();
                    resultfile.Title = Internationalization.FindString("Utility.Profile.Export");
                    resultfile.RestoreDirectory = true;
                    resultfile.FileName = Filename;

                    //設定目錄檔為dat，可依照需求自行設定附檔名種類
                    resultfile.Filter = "dat files (*.dat)|*.dat";

                    if (resultfile.ShowDialog() == true)
                    {
                        Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, resultfile.FileName, Filename);

                    }
                };

                // c1 to c7 form the lighting label group handled below.
                LabelsList.Add(c1);
                LabelsList.Add(c2);
                LabelsList.Add(c3);

                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);

                foreach (RadioButton item in LabelsList)
                {
                    // A click that leaves the radio checked calls LightSetting; a click that
                    // leaves it unchecked does nothing.
                    item.Click += (s, e) => {
                        if ((s as RadioButton).IsChecked == true) 
                        { 
                            LightSetting(); 
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included, and lets construction
                // finish with whatever was wired before the failure.
                MessageBox.Show(ex.ToString());
            }

        }
    }
}
