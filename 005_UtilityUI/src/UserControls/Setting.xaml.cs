/*
 * Shows and changes an auto-launch flag, kept as a DWORD under a per-user registry key. The
 * constructor reads the flag to pre-select the matching radio button, and each radio click writes
 * 1 or 0 through SetStartup.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace UtilityUI.UserControls
{
    public partial class Setting : UserControl
    {
        private const string REGISTRY_PATH = @"Software\Pulsar\Pulsar Fusion";
        private const string VALUE_NAME = "AutoLaunch";

        public Setting()
        {
            InitializeComponent();

            if (IsStartupEnabled())
            {
                rdo_Open.IsChecked = true;
            }
            else { 
                rdo_Close.IsChecked = true;
            }
        }

        // 检查开机启动状态
        private bool IsStartupEnabled()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH))
                {
                    // A missing key or value counts as enabled, so the open option is selected
                    // before anything has been written. Only a stored zero reads as disabled, and
                    // any read failure returns false.
                    if (key == null) return true;

                    object value = key.GetValue(VALUE_NAME);
                    if (value == null) return true;

                    // Convert.ToInt16 turns the stored DWORD into a number: 1 gives true and 0
                    // gives false. A value above 32767 overflows and lands in the catch as false.
                    return Convert.ToInt16(key.GetValue(VALUE_NAME)) != 0;

                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 设置开机启动状态
        private void SetStartup(bool enable)
        {
            try
            {
                // 创建或打开注册表键
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_PATH))
                {
                    // CreateSubKey opens the key if it exists and creates it otherwise. Access
                    // failures are swallowed, which leaves the stored flag unchanged.
                    if (key == null) return;

                    if (enable)
                    {
                        string exePath = Process.GetCurrentProcess().MainModule.FileName;
                        key.SetValue(VALUE_NAME, 1, RegistryValueKind.DWord);
                    }
                    else
                    {
                        key.SetValue(VALUE_NAME, 0, RegistryValueKind.DWord);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (Exception )
            {
            }
        }

        private void rdo_Open_Click(object sender, RoutedEventArgs e)
        {
            SetStartup(true);
            IsStartupEnabled();
        }

        private void rdo_Close_Click(object sender, RoutedEventArgs e)
        {
            SetStartup(false);
            IsStartupEnabled();
        }
    }
}
