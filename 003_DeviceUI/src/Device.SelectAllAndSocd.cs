/*
 * Handles three groups of UI events for the device control. A slider's value is mirrored to a text
 * block and to its tooltip. One click handler serves the select-all, invert and deselect-all
 * buttons over AdvancedKeyList. A SOCD checkbox pushes its state to the device through Device_SDK.
 * The selection handler keeps ckSetting in step with the key checkboxes: any of these buttons
 * first turns it on, and it is turned off again when the action leaves no key checked.
 */
#nullable disable
#pragma warning restore
using DeviceUI.SDK;
using DeviceUILibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using static System.Windows.Forms.LinkLabel;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.MessageBox;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using RichTextBox = System.Windows.Controls.RichTextBox;
using Size = System.Drawing.Size;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBox = System.Windows.Controls.TextBox;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using ToolTip = System.Windows.Controls.ToolTip;
using UserControl = System.Windows.Controls.UserControl;

namespace DeviceUI
{
    public partial class Device : UserControl, IDeviceAction
    {
        #region 滑块
        private void mySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // Both the tooltip and the text block update are skipped while valueTextBlock is null,
            // so the slider can change before that element exists without throwing.
            if (valueTextBlock != null)
            {
                mySlider.ToolTip = $"{e.NewValue}";
                valueTextBlock.Text = e.NewValue.ToString();
            }
        }
        #endregion

        #region 全选
        private void btn_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Button btn = sender as Button;
                var keyList = AdvancedKeyList;
                if (ckSetting.IsChecked == false)
                {
                    ckSetting.IsChecked = true;
                }
                // One handler serves three buttons and picks the action by the clicked button's
                // Name; a name matching none of the cases leaves only the ckSetting change above.
                switch (btn.Name)
                {
                    //全选状态
                    case "btn_SelectAll":
                        for (int i = 0; i < keyList.Count; i++)
                        {
                            keyList[i].IsChecked = true;
                        }
                        break;
                    //反选状态
                    case "btn_InvertSelection":
                        int countIndex = 0;  
                        for (int i = 0; i < keyList.Count; i++)
                        {
                            if (keyList[i].IsChecked == true)
                            {
                                keyList[i].IsChecked = false;
                            }
                            else if (keyList[i].IsChecked == false)
                            {
                                keyList[i].IsChecked = true;
                            }
                            // Counts keys that are unchecked after the toggle; a key whose
                            // IsChecked is null is neither toggled nor counted, so it keeps
                            // ckSetting on.
                            if (keyList[i].IsChecked == false)
                            {
                                countIndex++;
                            }
                        }
                        // Example: three keys all checked become all unchecked, countIndex reaches
                        // 3, which equals Count, and ckSetting is cleared; with an empty list 0
                        // equals 0, so ckSetting is cleared right after being set.
                        if (countIndex == keyList.Count && ckSetting.IsChecked == true)
                            {
                                ckSetting.IsChecked = false;
                            }
                        break;
                    //全不选状态
                    case "btn_DeselectAll":
                        for (int i = 0; i < keyList.Count; i++)
                        {
                            keyList[i].IsChecked = false;
                        }
                        // Deselecting always leaves no key checked, so ckSetting is cleared
                        // without counting.
                        if (ckSetting.IsChecked == true)
                            {
                                ckSetting.IsChecked = false;
                            }
                        break;
                }
            }
        }
        #endregion

        private void chk_SocdOnOff_Click(object sender, RoutedEventArgs e)
        {
            if(sender != null)
            {
                // cbSocdstate is written only when SetSocd reports success.
                if (chk_SocdOnOff.IsChecked == true)
                {
                    // Checked sends 1, while unchecked or null falls to the else branch and sends
                    // 0; a new StringBuilder is built from DEVICE_ID for each call, and the
                    // checkbox itself is not reset when the call returns false.
                    if (Device_SDK.SetSocd(new StringBuilder(mDeviceCLS.DEVICE_ID), 1))
                    {
                        mPROFILE_TYPE.cbSocdstate = 1;
                    }
                }
                else
                {
                    if(Device_SDK.SetSocd(new StringBuilder(mDeviceCLS.DEVICE_ID), 0))
                    {
                        mPROFILE_TYPE.cbSocdstate = 0;
                    }
                }
            }
        }

    }
}
