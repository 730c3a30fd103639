/*
 * Handles the bulk-selection buttons and the SOCD switch of the device control. The three
 * selection buttons share one click handler that tells them apart by control name and sets the
 * IsChecked state of every entry in AdvancedKeyList, keeping ckSetting checked only while some key
 * is selected. The SOCD handler sends the new switch state to the device through
 * Device_SDK.SetSocd and copies it into mPROFILE_TYPE.cbSocdstate.
 */
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;


using DeviceUILibrary;

using DeviceUI.SDK;

using Path = System.IO.Path;
using File = System.IO.File;
using Button = System.Windows.Controls.Button;
using Point = System.Windows.Point;
using CheckBox = System.Windows.Controls.CheckBox;
using ListBox = System.Windows.Controls.ListBox;
using TabControl = System.Windows.Controls.TabControl;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using System.IO;
using Newtonsoft.Json.Linq;

namespace DeviceUI
{
    public partial class Device : UserControl, IDeviceAction
    {


        private void btn_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                var btnAll = sender as Button;
                var keyList = AdvancedKeyList;

                // ckSetting is checked before any branch runs, so a click on any of the three
                // buttons turns it on first.
                if (ckSetting.IsChecked == false) ckSetting.IsChecked = true;

                // Dispatch is by the sender's Name, so a button whose name matches no case only
                // changes ckSetting.
                switch (btnAll.Name)
                {
                    case "btn_SelectAll":
                        for (int i = 0; i < keyList.Count; i++)   keyList[i].IsChecked = true;
                        break;

                    case "btn_InvertSelection":
                        int uncheckedCount = 0;

                        for (int i = 0; i < keyList.Count; i++)
                        {
                            // A key whose IsChecked is null matches neither branch and keeps its
                            // null state.
                            if (keyList[i].IsChecked == true)
                                keyList[i].IsChecked = false;
                            else if (keyList[i].IsChecked == false)
                                keyList[i].IsChecked = true;
                            // Counted after flipping; e.g. three checked keys become three
                            // unchecked, giving 3 == Count. An empty list also gives 0 == 0.
                            if (keyList[i].IsChecked == false) uncheckedCount++;
                        }

                        // When no key is left checked, the ckSetting set at the top is cleared
                        // again.
                        if (uncheckedCount == keyList.Count & ckSetting.IsChecked == true)
                        {
                            ckSetting.IsChecked = false;
                        }
                        break;

                    case "btn_DeselectAll":
                        for (int i = 0; i < keyList.Count; i++) keyList[i].IsChecked = false;
                        if (ckSetting.IsChecked == true) ckSetting.IsChecked = false;
                        break;
                }
            }
        }
        private void chk_SocdOnOff_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // By the time Click is raised the CheckBox has already toggled, so IsChecked is
                // the new state.
                if (chk_SocdOnOff.IsChecked == true)
                {
                    bool succeeded = Device_SDK.SetSocd(new StringBuilder(mDeviceCLS.DEVICE_ID), 1);
                    if (succeeded) mPROFILE_TYPE.cbSocdstate = 1;
                }
                else
                {
                   // cbSocdstate is updated only when the switch succeeds.
                   bool succeeded = Device_SDK.SetSocd(new StringBuilder(mDeviceCLS.DEVICE_ID), 0);
                   if (succeeded) mPROFILE_TYPE.cbSocdstate = 0;
                }
            }
        }

    }
}
