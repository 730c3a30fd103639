/*
 * Connects the keyboard UI control to the host program's device interface and to the device SDK.
 * The host calls the IDeviceAction methods, and OnDeviceArrival opens the device with a native
 * callback, loads the profile list and firmware version, then compares that version with the
 * versions in MyXml. Selecting a profile sends it to the device and rebuilds the key, light,
 * distance and custom views from SDK reads. The native callback moves device reports onto the UI
 * thread, where they reselect profiles or refresh those same views. Per-key travel values are read
 * into mPROFILE_TYPE.RapidTriggerTable and shown in each key's template text blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MacroUI;
using Newtonsoft.Json;
using UNI.AppCommon5;
using Color = System.Windows.Media.Color;
using DeviceUI.Function;
using static DeviceUI.SDK.Device_SDK;
using Point = System.Windows.Point;
using DeviceUI.SDK;
using DeviceUILibrary;

namespace DeviceUI
{
    /// <summary>
    /// Device.xaml 的交互逻辑
    /// </summary>
    public partial class Device : UserControl, IDeviceAction
    {
        #region 初始化单键距离

        /// <summary>
        /// Resets the travel controls to their defaults: every key gets 1.2 as its tag and v1 text,
        /// the three sliders get 0.4, rapid trigger and its mode switch are unchecked, and the
        /// first mode tab is shown. The v2 and v2_2 labels are emptied so no per-key secondary
        /// value is left from an earlier profile.
        /// </summary>
        public void InitcbMakeDistance()
        {
            double makeDistance = 1.2;
            cbMakeDistance.Value = 1.2;
            sld_Trd.Value = 0.4;
            sld_Mkd.Value = 0.4;
            sld_Bkd.Value = 0.4;
            chk_OnOffRt.IsChecked = false;
            chk_SwitchRtMode.IsChecked = false;
            tab_Switch_Mode.SelectedIndex = 0;
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                this.KeySettingList[i].IsChecked = false;
                this.KeySettingList[i].Tag = makeDistance.ToString();
                // ApplyTemplate builds the key's template now, so FindName can return its named
                // text blocks even for a key that has not been laid out yet; otherwise they come
                // back null and the label update below is skipped.
                this.KeySettingList[i].ApplyTemplate();
                TextBlock t1 = (KeySettingList[i].Template.FindName("v1", this.KeySettingList[i])) as TextBlock;
                TextBlock t2 = (KeySettingList[i].Template.FindName("v2", this.KeySettingList[i])) as TextBlock;
                TextBlock t2_2 = (KeySettingList[i].Template.FindName("v2_2", this.KeySettingList[i])) as TextBlock;

                if (t1 != null)
                {
                    t1.Text = makeDistance.ToString();
                    t2.Text = "";
                    t2_2.Text = "";
                }
            }
        }

        #endregion
        #region 灯效取消正在使用

        /// <summary>
        /// Unchecks every radio in radiosAll except the one passed, so only one effect stays marked
        /// as in use, then clears the macro list and the applied-macro selection. Passing null
        /// unchecks all of them.
        /// </summary>
        private void unCheck(System.Windows.Controls.RadioButton radio)
        {
            foreach (var item in radiosAll)
            {
                if (item != radio)
                {
                    item.IsChecked = false;
                }
            }
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;
        }

        #endregion

        #region 复位dpi

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            DpiScale newDpiInfo = e.NewDpi;
        }
        #endregion

        #region IDeviceAction 成员

        #region 消息交互 ( 错误提示)
        /// <summary>
        /// Form分窗
        /// </summary>
        /// <param name="stuCopyData"></param>
        /// <param name="lParam"></param>
        public void OnCopyData(DeviceUILibrary.COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strMsgContent = string.Empty;
            try
            {
                // The payload is read past an offset of twice the structure's marshalled size: the
                // buffer copied from lParam holds that many leading bytes followed by cbData
                // bytes, and only those cbData bytes are decoded.
                int iskip = Marshal.SizeOf(stuCopyData) * 2;

                Byte[] arrMsgRecv = new Byte[iskip + stuCopyData.cbData];

                Marshal.Copy(lParam, arrMsgRecv, 0, iskip + stuCopyData.cbData);
                // cbData counts bytes and Encoding.Unicode uses two bytes per character, so a
                // cbData of 10 yields a 5-character string; an odd final byte does not form a
                // whole character.
                strMsgContent = Encoding.Unicode.GetString(arrMsgRecv.Skip(iskip).Take(stuCopyData.cbData).ToArray());
                int nTemp = (int)stuCopyData.dwData;//接收序号

                // The decoded text is only displayed when the test flag is set; in normal mode
                // nothing further is done with it.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString() + "\ndwData：" + stuCopyData.dwData.ToString() + "\ncbData：" + stuCopyData.cbData.ToString() + "\nlpData：" + stuCopyData.lpData + "\nstrMsgContent：" + strMsgContent);
                }

            }
            catch (Exception ex)
            {
                // Errors from the copy or the decoding are passed back to the host that sent the
                // message.
                throw ex;
            }
        }
        #endregion

        #region 初始化设备 (错误提示)
        /// <summary>
        /// Stores the host's device descriptor, whose DEVICE_ID and DEVICE_NAME every later SDK
        /// call and label use, so this must run before OnDeviceArrival. objJson must be a
        /// DeviceCLS; any other type throws an InvalidCastException before the try block, which
        /// reaches the caller.
        /// </summary>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            this.mDeviceCLS = (DeviceUILibrary.DeviceCLS)objJson; //来自主程序相应的"DEVICE_NAME"
            bool bRet = false;

            string tempDeviceString = string.Empty;
            try
            {
                // Only a wireless connection changes state here: it clears DongleFlag, a static
                // field shared by every DeviceCLS user in the process.
                if (this.mDeviceCLS.ConnectModel == Enum_ConnectModel.Wire.ToString())
                {
                    //有线连接

                }
                else if (this.mDeviceCLS.ConnectModel == Enum_ConnectModel.Wireless.ToString())
                {
                    //无线连接(Dongle)
                    DeviceUILibrary.DeviceCLS.DongleFlag = false;

                }
                // In test mode the tooltip carries a version tag and a status suffix; otherwise it
                // is just the device name.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    tempDeviceString = "[v3.4] " + mDeviceCLS.DEVICE_NAME + "：完成初始化处理";
                    txbDeviceUI.ToolTip = tempDeviceString;
                }
                else
                {
                    tempDeviceString = mDeviceCLS.DEVICE_NAME;
                    txbDeviceUI.ToolTip = tempDeviceString;
                }


                // Names up to m_iAbbr_DeviceName characters are kept whole, and longer ones are
                // cut to that length plus "...". With a limit of 10, for example, a 14-character
                // name keeps its first 10 characters and gains the ellipsis. In test mode the
                // length tested is that of the tagged tooltip text, but a short result still falls
                // back to the plain name.
                if (tempDeviceString.Length <= m_iAbbr_DeviceName)
                {
                    tempDeviceString = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    tempDeviceString = tempDeviceString.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                bRet = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRet;
        }
        #endregion

        #region 退出应用 (错误提示)
        /// <summary>
        /// Detaches the SDK callback from _lpfnDeviceDataProc before closing the device. Removing
        /// through a new delegate works because delegates compare equal when their target and
        /// method match. lbShow_Click also calls this before starting the updater.
        /// </summary>
        public void OnExit()
        {
            try
            {
                _lpfnDeviceDataProc -= new LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 更新数据 ( 错误提示) 更新配置
        /// <summary>
        /// Only shows the pushed context in test mode; no UI data are reloaded here.
        /// </summary>
        public void OnUpdateData(string strContext)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：重新刷新 UI 上的数据 (应用到所有设备)\n更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 初化设备 ( 错误提示)
        /// <summary>
        /// Opens the device and loads its profiles, shows its name, then checks for a firmware
        /// update. The return value is profilesLoaded, which InitProfile sets only after the profile list has
        /// loaded.
        /// </summary>
        public bool OnDeviceArrival(string strDevicePath)
        {
            try
            {
                // Init must come before Check, because Check compares DeviceVer, which is only
                // read from the device inside InitProfile once the open succeeds. If the open
                // fails, Check uses whatever DeviceVer held before.
                Init();
                InitName();
                Check();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return profilesLoaded;
        }
        #endregion
        /// <summary>
        /// 检查固件是否可升级
        /// </summary>
        public void Check()
        {
            // The update marker is hidden first, so it only reappears when this check finds a
            // newer firmware.
            imgUpdateLogo.Visibility = Visibility.Collapsed;
            // Nothing further runs unless the FWProgram setting is exactly "True"; ReadXml then
            // refreshes MyXml's version fields before they are compared.
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                MyXml.ReadXml();
                // Three outcomes are possible. Below int_support_ver, lbShow is left as it was.
                // From that version up to just below int_version, the marker shows and lbShow
                // becomes an enabled upgrade link tagged "1". At or above int_version, lbShow is
                // disabled and tagged "0". For example, with support 100 and latest 120, device
                // 110 is offered an update and device 120 is not.
                if (DeviceVer >= MyXml.int_support_ver)//判断支持版本
                {
                    if (DeviceVer < MyXml.int_version)//判断固件版本是否需要升级
                    {
                        imgUpdateLogo.Visibility = Visibility.Visible;

                        lbShow.Content = Internationalization.FindString("Utility.FW.Upgradeable");
                        lbShow.Tag = "1";
                        lbShow.IsEnabled = true;

                        return;
                    }
                    else
                    {
                        lbShow.Content = Internationalization.FindString("Utility.FW.Newest");
                        lbShow.Tag = "0";
                        lbShow.IsEnabled = false;

                    }
                }
            }
        }

        /// <summary>
        /// Registers the callback only while _lpfnDeviceDataProc is empty, so repeated arrivals do
        /// not add it twice, and hands that same delegate to DeviceApi_OpenDevice. The profile list
        /// is loaded only when the open reports success.
        /// </summary>
        private void Init()
        {
            if (_lpfnDeviceDataProc == null)
            {
                _lpfnDeviceDataProc += new LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
            }
            if (DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc))
            {
                InitProfile();
            }
        }

        /// <summary>
        /// 显示固件版本
        /// </summary>
        public void ShowFirmwareVersion()
        {
            String strFWVer = "";
            // GetFirmwareVersion returns the numeric version kept in DeviceVer for Check, and
            // fills strFWVer with the text shown through the localized format string.
            DeviceVer = GetFirmwareVersion(mDeviceCLS.DEVICE_ID, ref strFWVer);
            txbDeviceVer.Text = String.Format(Internationalization.FindString("Utility.FW.Version"), strFWVer);
        }
        private void InitProfile()
        {
            try
            {
                DeviceUI.SDK.WinSDK.ConvertXMLToDataSet();
                ShowFirmwareVersion();
                // Clearing to -1 before the list is replaced sends nothing to the device, because
                // comPofile_SelectionChanged ignores index -1.
                this.comPofile.SelectedIndex = -1;
                this.ProfileList = GetProfileName(mDeviceCLS.DEVICE_ID);
                // ProfileList is both the combo source and the list searched by name below, so the
                // found index matches a combo item.
                this.comPofile.ItemsSource = this.ProfileList;
                string CurrentPro = GetCurrentProfile(mDeviceCLS.DEVICE_ID);
                CurrentPro = FindOnBoard(CurrentPro);
                // profilesLoaded is set before the index is assigned, so this selection goes through
                // comPofile_SelectionChanged and loads the profile. If no name matches, FindIndex
                // returns -1 and nothing is selected.
                profilesLoaded = true;
                this.comPofile.SelectedIndex = this.ProfileList.ToList().FindIndex(v => v.Name == CurrentPro);
                ReCheckRt();
            }
            catch (Exception ex)
            {
                // Failures are shown and not rethrown, so Init and OnDeviceArrival carry on. On a
                // first load that fails before profilesLoaded is set, OnDeviceArrival returns
                // false.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Swaps the fixed onboard profile name returned by GetCurrentProfile for its localized
        /// text, so it can be matched against the names in ProfileList. Any other name passes
        /// through unchanged.
        /// </summary>
        private static string FindOnBoard(string CurrentPro)
        {

            if (CurrentPro == "板载配置")
            {
                CurrentPro = Internationalization.FindString("Utility.Profile.Onboard");
            }
            return CurrentPro;
        }
        /// <summary>
        /// Native callback from the SDK. The reported bytes are copied into a managed array first,
        /// and the UI work runs through Dispatcher.Invoke, which blocks this callback thread until
        /// the UI thread has handled the report. Byte 1 selects the kind of report and bytes 2 to 5
        /// carry its values, so the buffer must hold at least as many bytes as a case reads.
        /// </summary>
        private void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {

            int size = (int)_dwDataBytes;
            byte[] managedArray = new byte[size];
            Marshal.Copy(_lpcbData, managedArray, 0, (int)size);

            this.Dispatcher.Invoke(() =>
            {

                switch (managedArray[1])
                {

                    case 0x93:
                        // Byte 3 is a one-based profile number, so 3 selects index 2. With 0x01 it
                        // is selected directly. With 0x07 it is reloaded only if already shown:
                        // setting -1 first makes the same index count as a change, because WPF
                        // raises SelectionChanged only when the index differs.
                        if (managedArray[2] == 0x01)
                        {
                            int index = managedArray[3] - 1;

                            comPofile.SelectedIndex = index;
                        }
                        else if (managedArray[2] == 0x07)
                        {
                            int index = managedArray[3] - 1;
                            if (index == comPofile.SelectedIndex)
                            {
                                comPofile.SelectedIndex = -1;
                                comPofile.SelectedIndex = index;
                            }
                        }
                        break;

                    case 0x94://RGB-------------------------

                        // Unlike the profile number above, byte 3 is used here as a zero-based
                        // index into the effect list, which is then scrolled into view.
                        comLightEff.SelectedIndex = managedArray[3];
                        comLightEff.ScrollIntoView(comLightEff.SelectedItem);

                        break;
                    case 0x95://设置灯效颜色
                        {
                            // Byte 3 is passed straight through as the index of the swatch to
                            // check.
                            settingColorGrid(managedArray[3]);
                        }
                        break;
                    case 0x96://设置灯亮度
                        {
                            settingLightBrightness(managedArray[3]);
                        }
                        break;
                    case 0x97://设置灯速度
                        {
                            settingLightSpeed(managedArray[3]);

                        }
                        break;
                    case 0x9E://设置轮询率
                        {
                            // The device was set anew: its current profile is selected again by
                            // name, which reloads every view. If the name is not found, the index
                            // becomes -1.
                            comPofile.SelectedIndex = -1;
                            var CurrentPro = FindOnBoard(GetCurrentProfile(mDeviceCLS.DEVICE_ID));
                            comPofile.SelectedIndex = ProfileList.ToList().FindIndex(v => v.Name == CurrentPro);
                        }
                        break;
                    case 0x9F://RT /Key
                        {
                            // Only the distance labels are refreshed; the profile is not
                            // reselected.
                            ReView_Distance();
                        }
                        break;
                    case 0x9b:
                        // Values other than 0x01 and 0x00 leave ckSwitchLight as it is.
                        if (managedArray[3] == 0x01)
                        {
                            ckSwitchLight.IsChecked = true;
                        }
                        else if (managedArray[3] == 0x00)
                        {
                            ckSwitchLight.IsChecked = false;
                        }
                        break;

                    case 0x9C:
                        // The new state is stored before the redraws so they see it; ShowDistance
                        // also uses cbSocdstate to label keys 41 and 43.
                        mPROFILE_TYPE.cbSocdstate = managedArray[3];
                        ReView_Distance();//App SOCD
                        var i = managedArray[3];
                        Review_SocdKey();
                        break;

                    case 0xD9://KEY 恢复成出厂值
                        {
                            // Only a report whose byte 2 matches the current FnType is applied.
                            // Bytes 3 to 5 go to Reviewfunction, then the key colours, distances
                            // and key functions are redrawn in that order.
                            if (FnType == managedArray[2])
                            {
                                Reviewfunction(managedArray[3], managedArray[4], managedArray[5]);
                                ReviewKeyFunction_BackColor();
                                ReView_Distance();
                                InitKeyFunction();
                            }
                        }
                        break;
                }

            }
            );
        }
        /// <summary>
        /// Checks the swatch at index, which comes straight from a device report, so it must lie
        /// within LabelsList.
        /// </summary>
        public void settingColorGrid(int index)
        {
            LabelsList[index].IsChecked = true;
        }
        private void InitName()
        {
            txbDeviceUI.Text = mDeviceCLS.DEVICE_NAME;
        }
        #region 删除设备 (错误提示)
        /// <summary>
        /// Closes the device by its DEVICE_ID; the callback stays attached to _lpfnDeviceDataProc.
        /// Exceptions are rethrown, so whenever the method returns, it returns true.
        /// </summary>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bRet = false;
            try
            {
                DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                bRet = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRet;
        }
        #endregion

        #region 本/隐藏事件 ＝ 页 ( 错误提示)
        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                // The contexts are matched as exact strings. "InitMacro" acts only when bShow is
                // true, while the hide and show contexts act whatever bShow is.
                if (bShow && strContext == "InitMacro")
                {
                    InitMacro(); //(比如设备自定义宏需要)
                }

                if (strContext == "隐藏设备UI")
                {
                    // Hiding detaches the callback and closes the device, so no reports reach the
                    // control while it is hidden.
                    _lpfnDeviceDataProc -= new LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                }

                if (strContext == "显示设备UI")
                {
                    // Showing attaches the callback again and reopens the device with it; the
                    // profile is not reloaded here.
                    _lpfnDeviceDataProc += new LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 风格切换 (错误提示)  ==D  对 本设备 的 UI 处理
        /// <summary>
        /// Like the language and macro handlers below, this only reports the change in test mode
        /// and otherwise changes nothing.
        /// </summary>
        public void OnThemeChanged(string strNewTheme)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。\n切换的新风格：" + strNewTheme);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 语言 切换  (错误提示)  ==D  对 本设备 的 UI 处理
        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。\n切换的新语言：" + strNewLanguage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 修改 Macro宏 (错误提示)  ==D  对 本设备 的 UI 处理
        public void OnMacroChanged(string strMacro)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\nMacro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #endregion

        #region 固件升级
        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The updater receives the device name, the DEVICE_ID without null characters, the
                // connection type, the elapsed time from MyXml and a RunPath built from the
                // running executable path. The name is quoted when it has a space, so it stays one
                // argument.
                bool bWired = mDeviceCLS.ConnectModel == Enum_ConnectModel.Wire.ToString();//是否有线
                string device = mDeviceCLS.DEVICE_NAME;
                string device_path = mDeviceCLS.DEVICE_ID.Replace("\0", "");
                if (device.Contains(" "))
                {
                    device = "\"" + device + "\"";
                }
                String file = AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";

                string sFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                // The updater executable is looked for under the common application data folder.
                file = string.Format("{0}\\Northwind\\Northwind Studio\\{1}", sFolder, "Tools\\DeviceUpdate.exe");

                String pInvoke = "\"" + System.Windows.Forms.Application.ExecutablePath;
                // When the running executable is the UI program, RunPath names the main executable
                // in the same folder instead.
                if (pInvoke.Contains("ValbeZaUI.exe"))
                {
                    pInvoke = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("ValbeZaUI.exe", "ValbeZa.exe");

                }

                string Argument = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5}", device, device_path, bWired ? "wired" : "wireless", MyXml.int_elapsed_time, "1", pInvoke);

                if (File.Exists(file))
                {
                    System.Diagnostics.Process p = new Process();
                    System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(file, Argument);
                    p.StartInfo = info;
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(file);
                    // OnExit detaches the callback and closes the device before the updater
                    // starts, so this control no longer holds it open.
                    OnExit();
                    p.Start();
                }
                else
                {
                    MessageBox.Show("This path cannot be found...");
                }
            }
            catch (Exception)
            {
                // Any failure, including the process failing to start, ends in this same message.
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }

        }
        #endregion

        #region 拖动改变距离
        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        #endregion
        #region RGB拖动改变色盘

        private void DragDelta(object sender, DragDeltaEventArgs e)
        {

            // The new position is the thumb's current Canvas position plus the drag delta, clamped
            // so the thumb stays inside SpRGB. For example, with a thumb 10 wide on a panel 200
            // wide, a left of 195 becomes 190 and a negative left becomes 0.
            double left = Canvas.GetLeft(thumb1) + e.HorizontalChange;
            double top = Canvas.GetTop(thumb1) + e.VerticalChange;
            if (left < 0)
            {
                left = 0;
            }
            if (top < 0)
            {
                top = 0;
            }
            if (left + thumb1.Width >= this.SpRGB.Width)
            {
                left = SpRGB.Width - thumb1.Width;
            }
            if (top + thumb1.Height >= SpRGB.Height)
            {
                top = SpRGB.Height - thumb1.Height;
            }

            // The colour is sampled from Map five pixels right of and below the thumb's top-left
            // corner. It is then shown in BorColor and as decimal R, G and B text before the thumb
            // is moved.
            System.Drawing.Color color = Map.GetPixel((int)left + 5, (int)top + 5);
            BorColor.Background = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
            txt1.Text = color.R + "";
            txt2.Text = color.G + "";
            txt3.Text = color.B + "";
            Canvas.SetLeft(thumb1, left);
            Canvas.SetTop(thumb1, top);
            ListBoxItem lb_item = this.comLightEff.SelectedItem as ListBoxItem;
            if (lb_item != null)
            {
                if (lb_item.Tag != null)
                {
                    // Only effects tagged "1" or "2" take a custom color. For those, the checked
                    // swatch, if any, is repainted live.
                    if (lb_item.Tag.ToString() == "1" || lb_item.Tag.ToString() == "2")
                    {
                        var swatch = LabelsList.ToList().Find((v) => v.IsChecked.GetValueOrDefault() == true);
                        if (swatch != null) { swatch.Background = BorColor.Background; }

                    }
                }
            }
        }
        #endregion
        #region 选择方案

        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // profilesLoaded stays false until InitProfile has filled the list. Before that, selection
            // changes are not sent to the device.
            if (comPofile.SelectedItem != null && profilesLoaded && comPofile.SelectedIndex != -1)
            {
                // The profile is set on the device first, and the views are rebuilt only when that
                // succeeds. SwitchProfile runs before the view loaders, and an exception from any
                // step is shown and skips the steps after it.
                if (Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as ProfileName).Name))
                {

                    try
                    {
                        SwitchProfile();
                        InitKeyFunction();
                        InitLight();
                        InitDistance();
                        InitCustom();
                        ShowDistance();
                        Review_SocdKey();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Loadprofile :" + ex.ToString());
                    }
                }
            }
        }
        #endregion
        #region 区分场景单独录制
        public void InitCustom()
        {
            byte cbTachyonMode = 0, cbFocusMode = 0;
            // Each focus radio is checked when its Tag, read as an integer, equals cbFocusMode, so
            // if neither tag matches, both end up unchecked. When the SDK call fails, the radios
            // keep their state.
            if (DeviceApi_GetCustomData(new StringBuilder(mDeviceCLS.DEVICE_ID), ref cbTachyonMode, ref cbFocusMode))
            {
                rdFocusOn.IsChecked = Convert.ToInt32(rdFocusOn.Tag) == cbFocusMode;
                rdFocusOff.IsChecked = Convert.ToInt32(rdFocusOff.Tag) == cbFocusMode;
            }
        }
        #endregion
        #region 初始化距离

        /// <summary>
        /// Reads every key's travel values from the device into RapidTriggerTable and fills each
        /// key's labels. For each of the four sliders, it takes a value shared by enough keys.
        /// Values are kept raw in the table and shown divided by MakeRtPs and rounded to two
        /// decimals.
        /// </summary>
        public void InitDistance(bool IsClean_TGLMTDKS = false)
        {

            if (mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable == null)
            {
                return;
            }
            double count1 = 0;
            int index1 = 0;

            double count2 = 0;
            int index2 = 0;

            double count3 = 0;
            int index3 = 0;

            double count4 = 0;
            int index4 = 0;
            // The loop index is both the key's position in KeySettingList and the key number sent
            // to the SDK, so the list order must follow the device's key order.
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                var key_Info_rt = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, KEYBOARD_ADVANCED_LAYER);
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = key_Info_rt.Data;

                // The first non-zero rounded value becomes the reference. Keys whose value is 0
                // are counted only until one with a non-zero value sets it, and the count then
                // starts again from that key.
                if (count1 == 0)
                {
                    // Worked case for one counter: if keys 0 and 1 round to 0 and key 2 to 1.2,
                    // index1 reaches 2, is reset to 0 at key 2 and then counted to 1. Each later
                    // key equal to 1.2 adds one, whether or not the keys are adjacent. The slider
                    // is set only when more than 10 keys match, that is, 11 or more.
                    count1 = Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2);
                    if (count1 != 0) index1 = 0;
                }
                if (index1 >= 0)
                {
                    if (Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2) == count1)
                    {
                        index1 += 1;
                    }

                }
                if (count2 == 0)
                {
                    count2 = Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2);
                    if (count2 != 0) index2 = 0;
                }
                if (index2 >= 0)
                {
                    if (Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2) == count2)
                    {
                        index2 += 1;
                    }

                }
                if (count3 == 0)
                {
                    count3 = Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2);
                    if (count3 != 0) index3 = 0;
                }
                if (index3 >= 0)
                {
                    if (Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2) == count3)
                    {
                        index3 += 1;
                    }

                }
                if (count4 == 0)
                {
                    count4 = Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2);
                    if (count4 != 0) index4 = 0;
                }
                if (index4 >= 0)
                {
                    if (Math.Round((mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2) == count4)
                    {
                        index4 += 1;
                    }

                }
                //初始化RT
                if (i == 0)
                {
                    // Key 0 alone decides the global controls. Bit 0 of its cbFlag checks rapid
                    // trigger or, if clear, hides spl_Rt. Bit 1 checks the mode switch and shows
                    // the second tab. Nothing here unchecks them, so they keep an earlier checked
                    // state unless reset elsewhere, as InitcbMakeDistance does.
                    if (GetBitInByte(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag, 0))
                    {
                        chk_OnOffRt.IsChecked = true;
                    }
                    else
                    {
                        spl_Rt.Visibility = Visibility.Hidden;
                    }
                    if (GetBitInByte(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag, 1))
                    {
                        chk_SwitchRtMode.IsChecked = true;
                        tab_Switch_Mode.SelectedIndex = 1;
                    }
                }


                var flag = mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag;

                var makepos = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2);
                var triggerDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2);
                var makeDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2);
                var breakDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2);
                this.KeySettingList[i].Tag = makepos.ToString();
                this.KeySettingList[i].ApplyTemplate();
                TextBlock t1 = (KeySettingList[i].Template.FindName("v1", this.KeySettingList[i])) as TextBlock;
                TextBlock t1_2 = (KeySettingList[i].Template.FindName("v1_2", this.KeySettingList[i])) as TextBlock;
                TextBlock t2 = (KeySettingList[i].Template.FindName("v2", this.KeySettingList[i])) as TextBlock;
                TextBlock t2_2 = (KeySettingList[i].Template.FindName("v2_2", this.KeySettingList[i])) as TextBlock;

                if (t1 != null)
                {
                    t1.Text = makepos.ToString();
                    // A flag of 5 (bits 0 and 2) shows the trigger distance alone, and 7 (bits 0,
                    // 1 and 2) shows the make and break distances. With bit 0 clear, both labels
                    // are blanked. Any key without bit 1 returns the mode tab to the first tab.
                    if (flag == 5)
                    {
                        t2.Text = triggerDistance.ToString();
                        t2_2.Text = "";
                    }
                    if (flag == 7)
                    {
                        t2.Text = makeDistance.ToString();
                        t2_2.Text = breakDistance.ToString();
                    }

                    if (!GetBitInByte(flag, 0))
                    {
                        t2.Text = "";
                        t2_2.Text = "";
                    }
                    if (!GetBitInByte(flag, 1) && tab_Switch_Mode.SelectedIndex == 1)
                    {
                        tab_Switch_Mode.SelectedIndex = 0;
                    }

                }

                // Keys whose function index in the selected layer is 218 get a mode tag in v1_2:
                // mode 0, 2 and 3 show HT, TGL and DKS, and mode 1 shows nothing. list_KeyModel
                // must have a selection, since its index picks the layer. An SDK failure here is
                // ignored and the key keeps its previous tag.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                {
                    try
                    {
                        var work = GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, (byte)i).cbDKSMode;

                        switch (work)
                        {
                            case 0:
                                t1_2.Text = "HT";
                                break;
                            case 1:
                                t1_2.Text = "";
                                break;
                            case 2:
                                t1_2.Text = "TGL";
                                break;
                            case 3:
                                t1_2.Text = "DKS";
                                break;
                            default:
                                t2_2.Text = "";
                                break;
                        }

                    }
                    catch (Exception)
                    {
                    }
                }

            }
            if (index1 > 10)
            {
                cbMakeDistance.Value = count1;
            }
            if (index2 > 10)
            {
                sld_Trd.Value = count2;
            }
            if (index3 > 10)
            {
                sld_Mkd.Value = count3;
            }
            if (index4 > 10)
            {
                sld_Bkd.Value = count4;
            }
        }

        /// <summary>
        /// 显示距离
        /// </summary>
        public void ShowDistance()
        {
            // Same reading and labelling as InitDistance, but over AdvancedKeyList, and the
            // secondary labels are made visible for flags 5 and 7. The sliders and the global
            // rapid trigger controls are not touched. RapidTriggerTable must already exist, since
            // this method does not check it for null.
            List<CheckBox> keyList = AdvancedKeyList;
            for (int i = 0; i < keyList.Count; i++)
            {
                // As in InitDistance, the list position doubles as the key number sent to the SDK
                // and as the table slot that is overwritten.
                var key_Info_rt = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, KEYBOARD_ADVANCED_LAYER);
                mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i] = key_Info_rt.Data;

                var cbFlag = mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbFlag;
                var makepos = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakePos / MakeRtPs), 2);
                var triggerDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbTriggerDistance / MakeRtPs), 2);
                var makeDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbMakeDistance / MakeRtPs), 2);
                var breakDistance = Math.Round((double)(mPROFILE_TYPE.RapidTriggerTable.RapidTriggerTable[i].cbBreakDistance / MakeRtPs), 2);

                keyList[i].Tag = makepos.ToString();
                keyList[i].ApplyTemplate();
                TextBlock t1 = (keyList[i].Template.FindName("v1", keyList[i])) as TextBlock;
                TextBlock t1_2 = (keyList[i].Template.FindName("v1_2", keyList[i])) as TextBlock;
                TextBlock t2 = (keyList[i].Template.FindName("v2", keyList[i])) as TextBlock;
                TextBlock t2_2 = (keyList[i].Template.FindName("v2_2", keyList[i])) as TextBlock;
                if (t1 != null)
                {
                    t1.Text = makepos.ToString();
                    if (cbFlag == 5)
                    {
                        t2.Visibility = Visibility.Visible;
                        t2_2.Visibility = Visibility.Visible;
                        t2.Text = triggerDistance.ToString();
                        t2_2.Text = "";
                    }
                    if (cbFlag == 7)
                    {
                        t2.Visibility = Visibility.Visible;
                        t2_2.Visibility = Visibility.Visible;
                        t2.Text = makeDistance.ToString();
                        t2_2.Text = breakDistance.ToString();
                    }

                    if (!GetBitInByte(cbFlag, 0))
                    {
                        t2.Text = "";
                        t2_2.Text = "";
                    }
                    if (!GetBitInByte(cbFlag, 1) && tab_Switch_Mode.SelectedIndex == 1)
                    {
                        tab_Switch_Mode.SelectedIndex = 0;
                    }

                }

                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                {
                    try
                    {

                        var work = GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, (byte)i).cbDKSMode;

                        switch (work)
                        {
                            case 0:
                                t1_2.Text = "HT";
                                break;
                            case 1:
                                t1_2.Text = "";
                                break;
                            case 2:
                                t1_2.Text = "TGL";
                                break;
                            case 3:
                                t1_2.Text = "DKS";
                                break;
                            default:
                                t1_2.Text = "";
                                break;
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
                else if (i == 41 || i == 43)
                {
                    // Keys 41 and 43, when not set to function 218, show "QT" while cbSocdstate is
                    // above 0 and nothing when it is 0.
                    if (mPROFILE_TYPE.cbSocdstate > 0)
                    {
                        t1_2.Text = "QT";
                    }
                    else if (mPROFILE_TYPE.cbSocdstate == 0)
                    {
                        t1_2.Text = "";
                    }
                }
                else
                {
                    // All other keys have their v1_2 tag cleared, so a tag left from an earlier
                    // profile does not remain.
                    t1_2.Text = "";
                }
            }
        }
        #endregion
    }
}
