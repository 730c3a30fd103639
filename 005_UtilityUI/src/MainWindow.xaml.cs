/*
 * Runs the main window of a device utility: it lists connected devices and swaps a per-device UI,
 * a cloud init or login page, or a settings page into ctrlContent. Device news arrives as window
 * messages: MainWindowProc, hooked on Loaded, decodes WM_COPYDATA text, passes it through
 * DeviceInfoProcess and DeviceMonitor, and the Devices_msg callback adds or removes DeviceCLS
 * entries according to DEVICE_ARRIVAL. Selecting an entry loads that device's UI assembly by
 * reflection on first use, caches it in m_dicDeviceUI by DEVICE_ID, and drives it through
 * IDeviceAction calls. m_lstBeforeShowDeviceUI holds the UI on screen so it can be hidden on the
 * next switch, while m_lstCurrentShowDeviceUI receives copy-data messages whose dwData is not 0, 1
 * or 2. Startup order matters: the constructor opens a splash, then Loaded hooks messages, asks a
 * service window for devices, checks versions and closes the splash.
 */
using DeviceUILibrary;
using MacroUI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using UNI.AppCommon5;
using UtilityUI.Class;
using UtilityUI.Common;
using UtilityUI.GarlaTor;
using UtilityUI.DTO;
using UtilityUI.UserControls;
using UtilityUI.Views;
using static UtilityUI.Class.CheckVersion;
using GalreLin.Class;
using System.Windows.Threading;

namespace UtilityUI
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        // Macro功能，設置NIFAMacro_DevUI對象，以便於Device UI進行調用。
        private IDeviceAction nifaDeviceAction;

        // 用於首次啟動軟件時，給予第一個DeviceUI.
        private Boolean m_bFirstLoadFlag = false;

        // 傳給DeviceUI的COPYDATASTRUCT结构體
        private COPYDATASTRUCT m_stuCopyData;
        // 暫時的
        private int m_iTestFlag = 0;

        // -------- Minidump Test --------
        public static string gs_strIniDir = Environment.GetEnvironmentVariable("systemdrive") + c_strProgramDataInfinityPath + "\\" + "INI";
        /// <summary>
        /// Test-mode INI file in which MainWindowProc records the hwnd, wParam and lParam of the
        /// first hook call and from which it reads DongleFlag; gs_strIniDir is its folder and is
        /// created before the file.
        /// </summary>
        public static string gs_strIniPath = Environment.GetEnvironmentVariable("systemdrive") + c_strProgramDataInfinityPath + "\\" + "INI" + "\\" + "TestDongle.ini";

        // -------- Minidump --------
        public int DBT_CUSTOMEVENT = 0x8006;
        /// <summary>
        /// Appended to the systemdrive environment value, which is a drive letter and colon such as
        /// "C:", so this text must begin with a backslash to form a rooted path.
        /// </summary>
        const string c_strProgramDataInfinityPath = "\\ProgramData\\Pulsar\\Keyboard\\eS HE 70\\ValbeZa";

        // UI 显示
        public System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily("Microsoft YaHei UI");

        // -------- SN Detection --------
        public ObservableCollection<DeviceCLS> DeviceList { get; set; }

        // Windows 消息
        public const int WM_GETTEXT = 0x0D;
        public const int WM_SETTEXT = 0x0C;
        public const int WM_SIZING = 0x0214;
        /// <summary>
        /// MainWindowProc switches on this message, and test mode rewrites incoming message numbers
        /// to it so that the copy-data branch runs without a real sender.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        public const int WM_LBUTTONDBLCLK = 0x0203;

        private static System.Timers.Timer ms_btDeviceTimer;
        public string mDeviceID;
        public int mDEVICE_ARRIVAL;
        private bool IsShow;
        private Dispatcher Timers;
        private Window ms;

        // 當前工具的版本    
        string m_strInstallNum = "V0.2.6.37_20230602_Publish";
        /// <summary>
        /// Replaced with a new instance on every LoadOwnProductDetailInfo call.
        /// </summary>
        UtilityUI.GarlaTor.OwnProductDetailCMC m_cmcOwnProductDetail;
        /// <summary>
        /// Splash window opened by the constructor and closed by IsShowWindows once Loaded
        /// finishes.
        /// </summary>
        UtilityUI.Views.StartUI m_startUI;
        public UtilityUI.Class.CheckVersion chkv = new UtilityUI.Class.CheckVersion();
        /// <summary>
        /// Holds the JSON of the most recent arrival (DEVICE_ARRIVAL 1) seen by
        /// ProcessDeviceListInfo.
        /// </summary>
        JObject Last_Info = new JObject();

        // 全局私有變量
        string m_strPrivate = string.Empty;
        // 设备类中的DeviceUI路径
        string m_strDeviceUI_Path = string.Empty;

        // 在设备类中要调用自DeviceUI
        string m_strClassName = String.Empty;
        // Key:DEVICE_ID,Value:Device

        Dictionary<String, System.Windows.Controls.UserControl> m_dicDeviceUI = new Dictionary<String, System.Windows.Controls.UserControl>();
        // 用於審核是否保存過對應設備的DeviceUI
        List<String> m_lstDeviceID_Key = new List<String>();

        // 用於存儲所有當前存在的DeviceUI
        List<System.Windows.Controls.UserControl> m_lstCurrentShowDeviceUI = new List<System.Windows.Controls.UserControl>();
        // 進來先儲存第一個DeviceUI
        // 比較用
        // 進來比較有無，如果有，給他上一個的 IDeviceAction imp  帶到函式確認顯示方式
        List<System.Windows.Controls.UserControl> m_lstBeforeShowDeviceUI = new List<System.Windows.Controls.UserControl>();

        // -------- eSLauncher --------
        private string m_strTestFlag = string.Empty;

        // -------- No - SN Detection --------
        UtilityUI.UserControls.No_GarlaTor_Device_CMC m_cmcNo_GarlaTor_Device = new No_GarlaTor_Device_CMC();

        // Cloud
        GarlaTorInitCMC m_cmcGarlaTorInit = new GarlaTorInitCMC();
        /// <summary>
        /// The init and login pages are each built once and reused; the constructor gives both a
        /// reference to this window through g_wpfMainWindow.
        /// </summary>
        GarlaTorLoginCMC m_cmcGarlaTorLogin = new GarlaTorLoginCMC();
        /// <summary>
        /// Filled by Init and passed, together with "Configs.xml", to
        /// DeviceInfoProcess.GetDeviceConfigInfo for each device message; it stays empty until Init
        /// runs.
        /// </summary>
        string m_strStartPath = string.Empty;

        /// <summary>
        /// Kept so that LoadLoginInfo can close the dialog that ShowLoginWindow opened.
        /// </summary>
        UtilityUI.Views.LoginWindow m_windowLogin;
        /// <summary>
        /// Wraps each reflected device object into a UserControl through CreateUIObject and
        /// receives it back in DestroyUIObject when the device is removed.
        /// </summary>
        DeviceUIFactory m_clsDeviceUIFactory = new DeviceUIFactory();

        public BootCheckVersion bootCheckVersion = new BootCheckVersion();

        /// <summary>
        /// All three overloads bind to the same user32 PostMessage entry; GetDeviceEnum and
        /// btnUpdateDriver_Click both call the int overload, passing this window's handle as wParam
        /// and 0 as lParam.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Locates the service window by its class name only, because the window name is passed as
        /// null; returns IntPtr.Zero when no such window exists.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// RegisterWindowMessage returns the same message number for the same string across the
        /// session, so this window and the service window agree on a message ID without sharing a
        /// constant.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Signature of Refresh_devices; the string is the device info text returned by
        /// GetDeviceConfigInfo.
        /// </summary>
        public delegate void MSG_FOR_InfinityCentral(string str);

        // 背景切换与窗口开启逻辑
        public event DispatchCall DisCall;
        /// <summary>
        /// DisCall is raised once with true at the end of mainWindow_Loaded, and its handler
        /// IsShowWindows closes the splash.
        /// </summary>
        public delegate void DispatchCall(bool Action);

        /// <summary>
        /// Raised by MainWindowProc after each copy-data device message; the constructor subscribes
        /// MainWindow_Refresh_devices, which hands the text to DeviceMonitor.
        /// </summary>
        public event MSG_FOR_InfinityCentral Refresh_devices;

        /// <summary>
        /// Wires events, sets localized texts, opens the splash and shows the version. Code that
        /// runs in the constructor sits outside any try, so if ReadVersion returns an empty list,
        /// the lstOldVer[0] index at the end throws while the window is being built.
        /// </summary>
        public MainWindow()
        {


            InitializeComponent();
            // Subscribed here so the finally block of mainWindow_Loaded can raise DisCall without
            // checking for null.
            DisCall += new DispatchCall(IsShowWindows);

            // 软件图标
            this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Pulsar.ico"));
            // 初始化多语言
            tbl_tilp.Text = Internationalization.FindString("Utility.Main.Connected");
            // Each text is looked up by key from Internationalization at construction; a later
            // language change through the Language dialog does not rerun these lines.
            txbNoDevice.Text = Internationalization.FindString("Utility.Main.NoneDevice");
            btnMacro.ToolTip = Internationalization.FindString("Utility.Main.MacroEdit");
            btnMin.ToolTip = Internationalization.FindString("Utility.Main.Minimize");
            btnClose.ToolTip = Internationalization.FindString("Utility.Main.Close");
            btnPopCheckUpdate.Content = Internationalization.FindString("Utility.Main.CheckUpdate");
            btnPopHelp.Content = Internationalization.FindString("Utility.Main.Help");

            // The constructor already runs on the UI thread, so this Invoke executes inline and
            // the splash is on screen before the main window loads.
            System.Windows.Application.Current.Dispatcher.Invoke((ThreadStart)delegate
            {
                m_startUI = new UtilityUI.Views.StartUI();
                m_startUI.Show();
            });

            // Created before DataContext is set to this window, so bindings against DeviceList
            // find a live collection on their first evaluation.
            DeviceList = new ObservableCollection<DeviceCLS>();

            this.DataContext = this;
            m_cmcGarlaTorInit.g_wpfMainWindow = this;
            m_cmcGarlaTorLogin.g_wpfMainWindow = this;

            // MainWindowProc feeds Refresh_devices, and DeviceMonitor's static Devices_msg event
            // feeds DeviceMonitor_Devices_msg, which turns the JSON into list changes.
            Refresh_devices += new MSG_FOR_InfinityCentral(MainWindow_Refresh_devices);

            DeviceMonitor.Devices_msg += new DeviceMonitor.Devices_Msg(DeviceMonitor_Devices_msg);

            this.StateChanged += (s, e) =>
            {
                // The main grid is hidden while the window is minimized and shown again in any
                // other state.
                if (WindowState == WindowState.Minimized)
                    gridMain.Visibility = Visibility.Hidden;
                else
                    gridMain.Visibility = Visibility.Visible;

                // Max and restore buttons are swapped so that only the one that changes the
                // current state is visible; WindowState.Minimized leaves both as they were.
                if (WindowState == WindowState.Maximized)
                {
                    btnRestore.Visibility = Visibility.Visible;
                    btnMax.Visibility = Visibility.Collapsed;
                }
                else if (WindowState == WindowState.Normal)
                {
                    btnRestore.Visibility = Visibility.Collapsed;
                    btnMax.Visibility = Visibility.Visible;
                }
            };

            // Every button in spBtn dispatches on its Tag string: "0" minimize, "1" maximize, "2"
            // restore, "3" close, "4" macro dialog, "5" language dialog, anything else nothing.
            // Each such button therefore needs a non-null Tag, because Tag.ToString() runs on
            // every click.
            foreach (Button button in spBtn.Children)
            {
                button.Click += (s, e) =>
                {
                    // btnUpdateDriver is skipped by name; btnUpdateDriver_Click carries its
                    // action.
                    if ((s as Button).Name != "btnUpdateDriver")
                    {
                        switch ((s as Button).Tag.ToString())
                        {
                            case "0":
                                //Side Minimize button code
                                WindowState = WindowState.Minimized;
                                break;
                            case "1":
                                //Side Maximize button code                           
                                WindowState = WindowState.Maximized;
                                break;
                            //Side Restore button code
                            case "2":
                                WindowState = WindowState.Normal;
                                break;
                            case "3":
                                //Close Program
                                this.Close();
                                break;
                            case "4":
                                // The Macro dialog is modal. After it closes, the most recently
                                // loaded device UI (nifaDeviceAction, set in Sub_DynLoadDeviceUI)
                                // is told OnShow(true, "InitMacro"); before any device UI has been
                                // built, this call is skipped.
                                Macro setPage = new Macro();
                                setPage.Owner = this;
                                setPage.ShowDialog();

                                if (nifaDeviceAction != null)
                                    nifaDeviceAction.OnShow(true, "InitMacro");
                                break;
                            case "5":

                                // The Language dialog is modal, and nothing here refreshes the
                                // window's texts afterwards.
                                Language languagePage = new Language();
                                languagePage.Owner = this;
                                languagePage.ShowDialog();
                                break;
                            default:
                                break;
                        }
                    }
                };
            }

            // version.txt sits next to the executable; its first line, passed through GetVersion,
            // becomes the version label, shown as the localized "Version" text followed by ": v"
            // and that result.
            string strOldVerPath = System.Windows.Forms.Application.StartupPath + "\\version.txt";
            List<string> lstOldVer = bootCheckVersion.ReadVersion(strOldVerPath);
            string strCurVersion = bootCheckVersion.GetVersion(lstOldVer[0]);
            tbl_version.Text = Internationalization.FindString("Utility.Main.Version") + ": v" + strCurVersion;
        }
        
        /// <summary>
        /// Marshals to the UI thread; when raised from Loaded this is already the UI thread, so the
        /// call runs inline. With true it blocks the UI thread for 1.5 seconds, closes the splash
        /// and makes the main window visible; false does nothing.
        /// </summary>
        public void IsShowWindows(bool Isshow)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(
                (ThreadStart)delegate
                {
                    if (Isshow == true)
                    {
                        System.Threading.Thread.Sleep(1500);
                        m_startUI.Close();
                        this.Visibility = Visibility.Visible;
                    }
                });
        }


        // ------------------------------------  初始化-------------------------------------
        public void InitControl()
        {
            // Config values must equal the exact string "True" for a button to show; any other
            // value hides it with Hidden, which keeps its layout space.
            if (Config_Common.Get_KeyValue("UpdateProgram") == "True")
            {
                btnUpdateDriver.Visibility = Visibility.Visible;
            }
            else
            {
                btnUpdateDriver.Visibility = Visibility.Hidden;
            }

            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                btnMacro.Visibility = Visibility.Visible;
            }
            else
            {
                btnMacro.Visibility = Visibility.Hidden;
            }
        }

        // 主视窗启动事件
        private void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters here. The hook is installed before GetDeviceEnum posts this window's
            // handle, so messages sent back to that handle pass through MainWindowProc. GetVersion
            // arms m_bFirstLoadFlag before any device can be added. An exception skips the
            // remaining steps, but the finally block still runs Init and raises DisCall, so the
            // splash always closes.
            try
            {
                // 無Cloud時，控制按鈕的隱藏與顯示
                InitControl();
                // 執行Winproc，回傳操作效果：Click event, 處理傳來的訊息
                // 所有要處理的訊息包含：HID List push, open UI, 處理第三方傳來庫的CopyData, Connect Model send to Utility.
                WindowProc();
                //启动工具后调用exe，实现用户权限运行程序. 
                StartDeElevatedLaunch();
                // 取得Device的Enum
                GetDeviceEnum();
                // 不管有無設備，先取得主工具的版本並秀出，這樣實體Model才不會秀到舊版.
                GetVersion();
                // 更新設備邏輯
                UpdateProgram();
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
            finally
            {
                // Init sets m_strStartPath and shows the no-device view or the cloud page when the
                // list is still empty.
                Init();

                DisCall(true);

                //2021-12-10-修復好久未修的Bug：軟體啟動後.ICON消失
                //重新設定ICON
                this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Pulsar.ico"));
            }
        }
        // Windoc Proc 處理自定義的訊息
        // 接收Copydata中的訊息.
        private void WindowProc()
        {
            // The window handle exists by Loaded; AddHook inserts MainWindowProc into this
            // window's message processing for every message it receives.
            WindowInteropHelper _Helper = new WindowInteropHelper(this);
            HwndSource.FromHwnd(_Helper.Handle).AddHook(MainWindowProc);
        }

        /// <summary>
        /// Besides setting the label, this arms m_bFirstLoadFlag so that AddDeviceData selects
        /// index 0 for the first device added after startup.
        /// </summary>
        private void GetVersion()
        {
            // For Update Version
            m_bFirstLoadFlag = true;
            btnVersion.Content = (m_strInstallNum.Split('_')[0]);
        }

        // 更新設備.(線下調光程式)
        public void UpdateProgram()
        {
            // Runs only when UpdateProgram is "True". A missing "No_check_version" entry defaults
            // to 0, which means the online check runs; with a value of 1, bnc is false and
            // CheckNew is skipped.
            if (Config_Common.Get_KeyValue("UpdateProgram") == "True")
            {
                string strUpdateMsg = "";
                // Subscribed before CheckNew so the result reaches BootCheckVersion_Update_Event;
                // btnPopCheckUpdate_Click relies on this same subscription.
                bootCheckVersion.Update_Event += BootCheckVersion_Update_Event;
                GloObject.UpdateInfo = bootCheckVersion.GetUpdateInfo(ref strUpdateMsg);

                if (GloObject.UpdateInfo.ContainsKey("No_check_version") == false)
                {
                    GloObject.UpdateInfo["No_check_version"] = 0;
                }

                if (GloObject.UpdateInfo != null)
                {
                    string strOldVerPath = System.Windows.Forms.Application.StartupPath + "\\version.txt";
                    List<string> lstOldVer = bootCheckVersion.ReadVersion(strOldVerPath);

                    // bnc is true when the stored value is 0; the result goes into the static
                    // BootCheckVersion fields as well as into the UpdateSetting.
                    bool bnc = Convert.ToInt16(GloObject.UpdateInfo["No_check_version"]) == 0;
                    BootCheckVersion.No_check_version = bnc;
                    BootCheckVersion.Cur_Version = bootCheckVersion.GetVersion(lstOldVer[0]);

                    // Of this object, only URL is read afterwards, by the CheckNew call below.
                    UpdateSetting us = new UpdateSetting
                    {
                        Cur_FullVersion =  bootCheckVersion.GetVersion(lstOldVer[0]),
                        Cur_Version = "Version " + bootCheckVersion.GetVersion(lstOldVer[0]),
                        // 判斷是否更新的布林值
                        No_check_version = bnc,
                        // 版號讀檔url字串
                        URL = lstOldVer[1]
                    };
                    if (bnc )
                     {
                      //bootCheckVersion.CheckNew（目前版号，URL，是否要强制更新）
                      bootCheckVersion.CheckNew(BootCheckVersion.Cur_Version, us.URL, false);
                    }

                }

            }
        }

        // Catch Exception Final act (PrintError)
        static void PrintError(Exception ex)
        {
            // Errors are shown only when TestSwitchFlag is "True"; otherwise every exception
            // routed here is dropped without a trace.
            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
            {
                MessageBox.Show(ex.ToString());
            }
        }

        // Click MouseLeftButtonDown to drag WPF Window
        private void mainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is not pressed;
                // the catch sends that to PrintError.
                this.DragMove();
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        // ListBox 点击事件
        private void lbxDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Resets the cloud button to its unselected colour. btnGarlaTor_Click clears the
                // selection first, which comes back here, and only then paints the button blue, so
                // it ends up blue.
                btnGarlaTor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363641")); 

                // SelectedIndex -1, set by btnGarlaTor_Click and btn_Setting_Click, gives a null
                // item, and nothing beyond the colour reset happens.
                if (lbxDeviceList.SelectedItem != null)
                {
                    imgNoDevice.Visibility = Visibility.Collapsed;
                    txbNoDevice.Visibility = Visibility.Collapsed;
                    lbxDeviceList.Visibility = Visibility.Visible;

                    DeviceCLS deviceCLS = lbxDeviceList.SelectedItem as DeviceCLS;
                    // Passing "Device" as the class name makes Sub_DynLoadDeviceUI create the type
                    // "DeviceUI.Device" from the device's UI assembly.
                    Sub_DynLoadDeviceUI(deviceCLS.DEVICE_UI, "Device", deviceCLS, deviceCLS.DEVICE_WORKSAPCE_PATH);
                    this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Pulsar.ico"));
                }
            }
            catch (Exception ex)
            {
                PrintError(ex);


            }
        }

        // 点击EasyInfinity按钮
        private void btnGarlaTor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deselecting first raises SelectionChanged, which resets this button's colour
                // before the blue is applied at the end.
                lbxDeviceList.SelectedIndex = -1;
                // A positive FullUserInfo.user_id selects the login page; zero or a negative value
                // selects the init page.
                if (FullUserInfo.user_id > 0)
                {
                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }
                    ctrlContent.Content = m_cmcGarlaTorLogin;
                    // Clearing the list means the next switch does not call OnShow(false) on a UI
                    // that is already hidden. m_lstCurrentShowDeviceUI is left alone, so copy-data
                    // messages with other dwData values still reach that UI.
                    m_lstBeforeShowDeviceUI.Clear();
                }
                else
                {

                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }

                    ctrlContent.Content = m_cmcGarlaTorInit;

                    m_lstBeforeShowDeviceUI.Clear();
                }

                btnGarlaTor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF2A66EA"));
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        // Catch pop Menu event
        private void btnPopMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.menuPopSetting.IsOpen = true;
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        private void btnPopCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // 与启动时相同的版本检查，结果经 BootCheckVersion_Update_Event（UpdateProgram 中已注册）标记更新按钮
                List<string> lstOldVer = bootCheckVersion.ReadVersion(System.Windows.Forms.Application.StartupPath + "\\version.txt");
                // Index 0 gives the local version and index 1 the URL checked against, as in
                // UpdateProgram.
                bootCheckVersion.CheckNew(bootCheckVersion.GetVersion(lstOldVer[0]), lstOldVer[1], false);
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }
        // Catch Help pdf Event
        private void btnPopHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strLoadPath = File_Common.Get_StartPathDirectory();

                // The help file name comes from the "UserHelp" config key and is looked up in the
                // Help folder under the start directory.
                Process.Start(new ProcessStartInfo(strLoadPath + "\\Help\\" + Config_Common.Get_KeyValue("UserHelp")));
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        private void btnVersion_Click(object sender, RoutedEventArgs e)
        {
        }

        

            // 导入登录页面
        public void ShowLoginWindow(string strPhoneNumber)
        {
            // Modal dialog; the reference is kept so that LoadLoginInfo can close it later.
            m_windowLogin = new LoginWindow(strPhoneNumber);
            m_windowLogin.g_wpfMainWindow = this;
            m_windowLogin.ShowDialog();
        }
        public void ShowRegistWindow()
        {
            // A new registration window is created and shown modally on every call.
            UtilityUI.Views.RegistWindow m_windowRegist = new UtilityUI.Views.RegistWindow();
            m_windowRegist.g_wpfMainWindow = this;
            m_windowRegist.ShowDialog();
        }
        public void LoadInitInfo()
        {
            // Does the same as the not-logged-in branch of btnGarlaTor_Click, but without clearing
            // the list selection or recolouring the button.
            if (m_lstBeforeShowDeviceUI.Count > 0)
            {
                ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
            }
            ctrlContent.Content = m_cmcGarlaTorInit;

            m_lstBeforeShowDeviceUI.Clear();
        }

        // 登录窗口控件需要调用的委托
        public void LoadLoginInfo()
        {
            // Must follow ShowLoginWindow, because the last line closes m_windowLogin; before any
            // login dialog exists, that field is null and the call throws to the caller.
            if (m_lstBeforeShowDeviceUI.Count > 0)
            {
                ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
            }
            ctrlContent.Content = m_cmcGarlaTorLogin;
            m_lstBeforeShowDeviceUI.Clear();
            m_windowLogin.Close();
        }

        // 登录窗口控件需要调用的委托->OnLogin()_IncorrectVerify => NetError 時的刷新機制.
        public void LoadLoginInfo_Refresh()
        {
            // Only swaps the content; the device UI list and the login window are left as they
            // are.
            ctrlContent.Content = m_cmcGarlaTorLogin;
        }

        //当点击某个产品后的此产品所属产品的详细界面的委托
        public void LoadOwnProductDetailInfo(OwnProduct_Model modelOwnProduct)
        {
            // A new detail page is built for each product shown, and the previous page is dropped
            // from ctrlContent.
            m_cmcOwnProductDetail = new OwnProductDetailCMC(modelOwnProduct);
            ctrlContent.Content = m_cmcOwnProductDetail;
            m_cmcOwnProductDetail.g_wpfMainWindow = this;
        }

        // StartProcess UAC
        public void StartDeElevatedLaunch()
        {
            //以 ValbeZa.exe 为启动项

            string parameter = AppDomain.CurrentDomain.BaseDirectory + "ValbeZa.exe" + "|" + "--show";

            // The base directory ends in a backslash, so plain concatenation forms the paths. The
            // single argument is an executable path and "--show" joined by "|". If the launcher is
            // missing, Process.Start throws into mainWindow_Loaded's try, and the later startup
            // steps are skipped.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + "DeElevatedLaunch.exe", parameter);
        }

        /// <summary>
        /// Copydata.dll => Windows Message Receive Event & Process 
        /// </summary>
        /// Windows 訊息，Copydata - 将第三方应用的内容传递到WPF中.
        private IntPtr MainWindowProc(IntPtr hwnd, Int32 msg, IntPtr wParam,
            IntPtr lParam, ref Boolean handled)
        {


            // Every message sent to the window passes through here. handled is never set, so WPF
            // still processes each message, and the return value is always IntPtr.Zero.
            try
            {
                // Both logging blocks depend only on CruxLogSwitchFlag and log every message, not
                // just copy-data messages.
                if (Config_Common.Get_KeyValue("CruxLogSwitchFlag") == "True")
                {
                    LogManager.LogCrux("MainWindowProc", "核心日志：执行 MainWindowProc 方法 => \n");
                }

                // 适用[传递任意】（结构体）參數 - 操作系統背後訊息.
                if (Config_Common.Get_KeyValue("CruxLogSwitchFlag") == "True")
                {
                    LogManager.LogCrux("DeviceFullMsg", "核心日志 CopyData => \n" +
                                                        "hwnd：" + hwnd.ToString() + "\n" +
                                                        "msg：" + msg.ToString() + "\n" +
                                                        "wParam：" + wParam.ToString() + "\n" +
                                                        "lParam：" + lParam.ToString() + "\n" +
                                                        "handled：" + handled.ToString() + "\n");
                }

                // Test mode rewrites msg by call count. For example, calls 1 to 16 become
                // WM_COPYDATA; from call 17 onward a call becomes WM_COPYDATA only while
                // DongleFlag reads true in the INI file, and otherwise it becomes 70, which falls
                // to the default case.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    // Test Copydata
                    m_iTestFlag++;
                    // On the very first hook call, the INI folder and file are created and the
                    // current hwnd, wParam and lParam are written with DongleFlag set to false.
                    if (m_iTestFlag == 1)
                    {
                        File_Common.Create_Directory(gs_strIniDir);
                        File_Common.Create_File(gs_strIniPath);

                        INI_Common.Write_Item("TestDongle", "hwnd", " " + hwnd.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "wParam", " " + wParam.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "lParam", " " + lParam.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "DongleFlag", "false", gs_strIniPath);

                        msg = WM_COPYDATA;
                    }
                    if (m_iTestFlag <= 16)
                    {
                        msg = WM_COPYDATA;
                    }
                    else
                    {
                        if (Convert.ToBoolean(INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", gs_strIniPath)) == true)
                        {
                            msg = WM_COPYDATA;
                        }
                        else
                        {
                            msg = 70;
                        }
                    }
                    LogManager.LogTest("DeviceFullMsg", "测试 CopyData => \n" +
                                                        "hwnd：" + hwnd.ToString() + "\n" +
                                                        "msg：" + msg.ToString() + "\n" +
                                                        "wParam：" + wParam.ToString() + "\n" +
                                                        "lParam：" + lParam.ToString() + "\n" +
                                                        "handled：" + handled.ToString() + "\n");
                    
                }
                switch (msg)
                {
                    // OS官方的參數，官方結構體.
                    // Utility 響應CopyData作出的一系列操作：Start.............................
                    case WM_COPYDATA:
                        {
                            // In test mode strFirstInfo stays empty, and that empty text is what
                            // reaches GetDeviceConfigInfo.
                            string strFirstInfo = string.Empty;
                            LogManager.LogCrux("DeviceCrux", "实际处理_步骤1 DeviceInfo\n");
                            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                            {
                                // When DongleFlag is set, the counter is forced to 17, which makes
                                // LoadDeviceList rename the device as a dongle. The flag is reset
                                // so that later calls go back to message 70.
                                if (Convert.ToBoolean(INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", gs_strIniPath)) == true)
                                {
                                    m_iTestFlag = 17;
                                    INI_Common.Write_Item("TestDongle", "DongleFlag", "false", gs_strIniPath);
                                }
                            }
                            else
                            {
                                LogManager.LogCrux("DeviceCrux", "实际处理_步骤2 DeviceInfo\n");

                                // For a real WM_COPYDATA, lParam points to a COPYDATASTRUCT. Test
                                // mode never reads it, because there the message number was
                                // rewritten and lParam may point elsewhere.
                                m_stuCopyData =
                                    (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                                //取出非託管指標型別，轉型成結構體.
                                if ((int)m_stuCopyData.dwData == 0 || (int)m_stuCopyData.dwData == 1)
                                {
                                    //第一段訊息 - Json Request String.
                                    int i = Marshal.SizeOf(m_stuCopyData) * 2;
                                    // The text is read directly from lParam at an offset of twice
                                    // the struct size, not through lpData. For example, with a
                                    // 24-byte struct the buffer is 48 + cbData bytes, and the
                                    // bytes from 48 onward are decoded as UTF-16, so a cbData of
                                    // 10 yields 5 characters.
                                    int iLength = i + m_stuCopyData.cbData;

                                    byte[] buffer = new byte[iLength];
                                    Marshal.Copy(lParam, buffer, 0, iLength);
                                    strFirstInfo = Encoding.Unicode.GetString(
                                        buffer.Skip(i).Take(iLength - i).ToArray());
                                }
                                else if ((int)m_stuCopyData.dwData == 2)//有收到DeviceUI的搞
                                {
                                    // dwData 2 messages go to the UI recorded in
                                    // m_lstBeforeShowDeviceUI, that is, the one last shown by
                                    // Sub_DynLoadDeviceUI.
                                    if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                                    {
                                        LogManager.LogTest("DeviceUI", "测试 OnCopyData 方法 => \n" +
                                                             "m_stuCopyData：" + m_stuCopyData.ToString() + "\n");
                                    }
                                    // With no UI shown, for example after the cloud page has
                                    // cleared the list, the message is dropped.
                                    if (m_lstBeforeShowDeviceUI.Count > 0)
                                    {
                                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnCopyData(m_stuCopyData, lParam);
                                    }

                                    // Returns early, so a forwarded message never reaches the
                                    // device list refresh below.
                                    return IntPtr.Zero;                          
                                }
                                else
                                {
                                    // Test Copydata 收到 DeviceUI 給值的狀況. 
                                    if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                                    {
                                        LogManager.LogTest("DeviceUI", "测试 OnCopyData 方法 => \n" +
                                            "m_stuCopyData：" + m_stuCopyData.ToString() + "\n");
                                    }
                                    // Any dwData other than 0, 1 or 2 goes to
                                    // m_lstCurrentShowDeviceUI, which the cloud and login pages do
                                    // not clear.
                                    if (m_lstCurrentShowDeviceUI.Count > 0)
                                    {
                                        ((IDeviceAction)m_lstCurrentShowDeviceUI[0]).OnCopyData(m_stuCopyData, lParam);
                                    }

                                    return IntPtr.Zero;
                                }
                                LogManager.LogCrux("DeviceCrux", "实际处理_步骤3 -> strFirstInfo ："
                                                                    + strFirstInfo + "\n");
                            }

                            // Surrounding whitespace is trimmed before the text goes on.
                            string strDeviceInfos = strFirstInfo.Trim();
                            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                            {
                                LogManager.LogTest("DeviceTest", "测试 DeviceInfo ：" + strDeviceInfos + "\n");

                            }

                            // Receives the dwData value (0 or 1 here, or the last stored value in
                            // test mode) and the IDs whose UIs are already built.
                            strDeviceInfos = DeviceInfoProcess.GetDeviceConfigInfo(strDeviceInfos, m_strStartPath, "Configs.xml", (int)m_stuCopyData.dwData, m_lstDeviceID_Key);
                            // This is the only point where copy-data text enters device handling:
                            // MainWindow_Refresh_devices passes it on to DeviceMonitor.
                            Refresh_devices.Invoke(strDeviceInfos);

                        }
                        break;
                    // 鍵盤上有按下voice drum時的訊息碼：1125.
                    case 1125:
                        {
                            // Message 1125 brings the window forward only when lParam is 101; any
                            // other lParam is ignored.
                            if (lParam.ToInt32() == 101)
                            {
                                // 當前窗口為縮小的状态，視訊縮放至原視窗大小.
                                if (this.WindowState == WindowState.Minimized)
                                {
                                    this.WindowState = WindowState.Normal;
                                }

                                // 顯示主程序
                                this.Visibility = Visibility.Visible;
                                this.ShowInTaskbar = true;

                                // 使視窗往前.
                                Activate();
                            }
                        }
                        break;
                    default:
                        // Every other message returns at once, without logging beyond the lines
                        // above.
                        return IntPtr.Zero;
                }

            }
            catch (Exception ex)
            {
                // Unlike PrintError, this shows every exception whatever the test flags say.
                MessageBox.Show(ex.ToString());
            }

            return IntPtr.Zero;
        }

        #region Device 监控功能
        // 監控更新設備的方式.丟給DeviceMonitor 來做. 
        void DeviceMonitor_Devices_msg(int DEVICE_ENABLE, string DEVICE_ID, JObject INFO)
        {
            // Hands the whole INFO object on. A missing or non-numeric DEVICE_ARRIVAL throws from
            // ProcessDeviceListInfo and is shown only in test mode.
            try
            {
                ProcessDeviceListInfo(INFO);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        // 监听 Device 情况 Call Back
        private void MainWindow_Refresh_devices(string str)
        {
            // Passes the processed text to DeviceMonitor; the device list changes come back
            // through DeviceMonitor_Devices_msg.
            DeviceMonitor.Get_Device_Msg(str);
        }

        // 依照 DEVICE_ARRIVAL 加入或移除设备
        private void ProcessDeviceListInfo(JObject INFO)
        {
            // This conversion sits outside the try, so a bad DEVICE_ARRIVAL reaches the caller's
            // catch.
            int iArrival = Convert.ToInt16(INFO["DEVICE_ARRIVAL"]);
            Convert.ToInt16(INFO["DEVICE_ENABLE"]);
            try
            {
                // 1 adds or updates a device and 0 removes it; any other value is ignored.
                // Exceptions raised inside either call are swallowed here.
                if (iArrival == 1)
                {
                    LoadDeviceList(INFO);
                    Last_Info = INFO;
                }
                else if (iArrival == 0)
                {
                    DeleteDeviceList(INFO);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        // 恢复到一开始的运行状态 - 从底层往上追加.
        private void Init()
        {
            // Sets the start path that MainWindowProc passes to GetDeviceConfigInfo for every
            // device message after this.
            m_strStartPath = File_Common.Get_StartPathDirectory();

            string currentCulturalName = "zh-CN";
            // The cloud rows collapse when HideGarlaTorFlag is "True", or when the culture is not
            // zh-CN, or when the time zone's standard name differs from the one compared. For
            // example, under en-US both rows get height 0 and the device list may grow 88 pixels
            // taller.
            if (Config_Common.Get_KeyValue("HideGarlaTorFlag") == "True")
            {
                //选择 EasyInfinity 隐藏
                gridRow_Blank.Height = new GridLength(0);
                gridRow_GarlaTor.Height = new GridLength(0);
                lbxDeviceList.MaxHeight = lbxDeviceList.MaxHeight + 88;
            }
            else if (!Thread.CurrentThread.CurrentCulture.Name.Equals(currentCulturalName)
                || !TimeZone.CurrentTimeZone.StandardName.Equals("中国标准时间"))
            {
                gridRow_Blank.Height = new GridLength(0);
                gridRow_GarlaTor.Height = new GridLength(0);
                lbxDeviceList.MaxHeight = lbxDeviceList.MaxHeight + 88;
            }
            // Runs after the row heights are set, because Sub_ProcessLoadUI decides between the
            // no-device page and the cloud page from gridRow_GarlaTor.Height.
            Sub_ProcessLoadUI();

            bool bSPK_SPP = Config_Common.Get_KeyValue("SPK_SPP_SwitchFlag") == "True" ? true : false;
        }

        // 判斷是否有設備.
        private void GetDeviceEnum()
        {
            // Posts a registered message carrying this window's handle as wParam to the service
            // window found by class name; if that window is absent, the method returns without
            // posting or reporting anything.
            int iHandle = new WindowInteropHelper(this).Handle.ToInt32();

            int iMsg = RegisterWindowMessage("{D0D11D16-5AE9-4E4F-B777-BA7A4CA2F15C}");
            IntPtr hWndService = new IntPtr(0);
            hWndService = FindWindow("{D8CD46A1-4F67-421F-9731-C2ED258A7206}", null);
            if (hWndService == IntPtr.Zero)
            {
                return;
            }
            PostMessage(hWndService, iMsg, iHandle, 0);
        }

        // -------------------------------------- 更新设备 --------------------------------

        private delegate void DelegAddDeviceData(DeviceCLS clsDevice);

        private void AddDeviceData(DeviceCLS clsDevice)
        {
            // Runs on the UI thread through the dispatcher. Setting SelectedIndex raises
            // SelectionChanged, which loads the UI. For example, if devices A and B arrive, A gets
            // index 0 through the first-load flag and B gets Count - 1 = 1.
            DeviceList.Add(clsDevice);

            if (lbxDeviceList.Items.Count > 0)
            {
                if (m_bFirstLoadFlag)
                {
                    lbxDeviceList.SelectedIndex = 0;
                    // 第一次加载后进行清空
                    m_bFirstLoadFlag = false;
                }
                else
                {
                    // 切换到新设备
                    lbxDeviceList.SelectedIndex = DeviceList.Count - 1;
                }
            }
        }


        //------------------------------------硬體相關：解析Copydata收到的參數----------------------------
        // Copydata.dll 传递的JSON Device 添加
        // 所有電腦連線的狀況.
        private void LoadDeviceList(JObject jobj)
        {
            // An empty JSON object is ignored. A DeviceCLS is created for every call but filled
            // only when the ID is new.
            if (jobj.Count > 0)
            {
                try
                {
                    DeviceCLS clsDevice = new DeviceCLS();
                    // 前景化（定址）Utility 应用程式.
                    if (this.IsVisible == false)
                    {
                        this.Show();
                        this.Activate();
                    }
                    // 清单中没有此设备时.
                    if (!DeviceList.ToList().Exists
                        (device => (device).DEVICE_ID == jobj["DEVICE_ID"].ToString()))
                    {
                        // 加载设备到 ListBox 中

                        if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                        {
                            clsDevice.TestDeviceUIFlag = true;
                        }
                        else
                        {
                            clsDevice.TestDeviceUIFlag = false;
                        }
                        // Every key read below must be present; a missing key yields null, its
                        // ToString throws NullReferenceException, and the catch logs and shows it,
                        // so the device is not added.
                        clsDevice.DEVICE_ARRIVAL = Convert.ToInt16(jobj["DEVICE_ARRIVAL"]);
                        clsDevice.DEVICE_ID = jobj["DEVICE_ID"].ToString();
                        clsDevice.ConnectModel = jobj["DEVICE_CONNECT"].ToString();

                        clsDevice.DEVICE_WORKSAPCE_PATH = jobj["DEVICE_WORKSAPCE_PATH"].ToString();
                        clsDevice.DEVICE_UI = jobj["DEVICE_UI"].ToString();
                        clsDevice.DEVICE_ICON = jobj["DEVICE_ICON"].ToString();

                        // The icon path is the workspace path, a backslash and the icon name, for
                        // example "D:\W" and "a.png" give "D:\W\a.png".
                        clsDevice.DeviceImagePath = clsDevice.DEVICE_WORKSAPCE_PATH + "\\" + jobj["DEVICE_ICON"].ToString();

                        clsDevice.DEVICE_DAEMON = jobj["DEVICE_DAEMON"].ToString();

                        clsDevice.DEVICE_NAME = jobj["DEVICE_NAME"].ToString();
                        clsDevice.DEVICE_ENABLE = jobj["DEVICE_ENABLE"].ToString();
                        clsDevice.DisableDevice = true;


                        clsDevice.FWversion = jobj["FWversion"].ToString();
                        clsDevice.USBexe = jobj["USBexe"].ToString();
                        clsDevice.OTAexe = jobj["OTAexe"].ToString();
                        clsDevice.BLEexe = jobj["BLEexe"].ToString();


                        // Gives the device the smallest number from 1 to 999 not held by a listed
                        // device.
                        clsDevice.DEVICENUMBERID = Sub_GetNumberID();

                        // Only devices with a DEVICE_UI are listed. The add is queued to the
                        // thread pool and marshalled back with dispatcher.Invoke; the one-second
                        // sleep then delays only that worker thread, after the add has run.
                        if (clsDevice.DEVICE_UI != string.Empty)
                        {
                            Dispatcher dispatcher = this.lbxDeviceList.Dispatcher;
                            ThreadPool.QueueUserWorkItem(delegate (object obj)
                            {
                                dispatcher.Invoke(new DelegAddDeviceData(AddDeviceData), clsDevice);
                                Thread.Sleep(1000);
                            });
                        }

                        // 啟動Test設備
                        if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                        {
                            // TestStress_Device_Value must parse as an integer; anything else
                            // throws FormatException into the catch below.
                            int iNum = Convert.ToInt32(Config_Common.Get_KeyValue("TestStress_Device_Value"));

                            // A value of 0 empties DeviceList.
                            if (iNum == 0)
                            {
                                DeviceList.Clear();
                            }
                            else
                            {
                                int i;
                                if (iNum > 0)
                                {
                                    // A counter of exactly 16 adds stress clones. The real device
                                    // is renamed "Test0-..." and each clone copies its properties
                                    // through ReflectProcess.MappingProperty, then gets its own ID
                                    // suffix and name; for example, iNum 3 adds Test1, Test2 and
                                    // Test3 with IDs ending -1, -2 and -3.
                                    if (m_iTestFlag == 16)
                                    {
                                        DeviceCLS testDevice = new DeviceCLS();

                                        clsDevice.DEVICE_NAME = "Test0" + "-" + clsDevice.DEVICE_NAME;
                                        for (i = 1; i <= iNum; i++)
                                        {
                                            testDevice = ReflectProcess.MappingProperty<DeviceCLS, DeviceCLS>(clsDevice);
                                            testDevice.DEVICE_ID =
                                                 "\\\\?\\hid#vid_17ef&pid_6117&mi_02&col01#8&39fa6fe&0&0000#{555e55b2-f16f-11cf-88cb-001111000030}" + "-" + i.ToString();

                                            testDevice.DeviceImagePath = clsDevice.DEVICE_WORKSAPCE_PATH + "\\pic-Device2.png";
                                            testDevice.DEVICE_NAME = "Test" + i.ToString();

                                            DeviceList.Add(testDevice);
                                        }
                                    }
                                    // Test Dongle.
                                    else if (m_iTestFlag == 17)
                                    {
                                        // A counter of 17, set when DongleFlag was read, prefixes
                                        // the device name with "Dongle-".
                                        clsDevice.DEVICE_NAME = "Dongle" + "-" + clsDevice.DEVICE_NAME;
                                    }
                                }
                            }
                        }
                    }
                    else  // 设备断开
                    {
                        // For an ID already listed, only DEVICE_ENABLE changes. ToList copies the
                        // list but not the DeviceCLS objects, so the edit reaches the listed
                        // instance.
                        DeviceList.ToList().Find(device => device.DEVICE_ID == jobj["DEVICE_ID"].ToString()).DEVICE_ENABLE =
                                                                        jobj["DEVICE_ENABLE"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Every failure here is both logged and shown in a message box.
                    LogManager.LogOut(ex.ToString());
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        // 如果设备移除，触发此方法，释放那台设备的配置 - JSON => ArrayRemove 事件elementRemoved
        private void DeleteDeviceList(JObject jobj)
        {
            try
            {
                if (jobj.Count > 0)
                {
                    // An ID that is not listed is ignored.
                    var element = DeviceList.ToList().Find(device => device.DEVICE_ID == jobj["DEVICE_ID"].ToString());
                    if (element == null)
                    {
                        return;
                    }

                    // null when the device's UI was never built
                    var obj = m_dicDeviceUI.Where(dic => dic.Key == element.DEVICE_ID).Select(dic => dic.Value).FirstOrDefault();

                    // Teardown order: the entry leaves the list, the UI is told OnDeviceRemoved
                    // and then OnExit, the factory destroys it, and then every cache drops it, so
                    // no later switch calls OnShow on a destroyed UI.
                    DeviceList.Remove(element);

                    IDeviceAction actionComponent = (IDeviceAction)obj;
                    actionComponent?.OnDeviceRemoved(element.DEVICE_WORKSAPCE_PATH);

                    actionComponent?.OnExit();



                    // obj is null when the device's UI was never built, and DestroyUIObject
                    // receives it unchanged.
                    m_clsDeviceUIFactory.DestroyUIObject(obj, element);
                    m_lstBeforeShowDeviceUI.Remove(obj);
                    m_lstCurrentShowDeviceUI.Remove(obj);

                    // Dropping the ID from both caches lets a reconnect of the same device build a
                    // fresh UI.
                    m_lstDeviceID_Key.Remove(element.DEVICE_ID);
                    m_dicDeviceUI.Remove(element.DEVICE_ID);


                    // Selecting index 0 loads the first remaining device's UI through
                    // SelectionChanged. If index 0 was already selected, no change event fires and
                    // the content stays as it was.
                    if (lbxDeviceList.Items.Count > 0)
                    {
                        lbxDeviceList.SelectedIndex = 0;
                    }

                    // When the list is now empty, this shows the no-device page or the cloud page.
                    Sub_ProcessLoadUI();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown only when BT_MessageBox_SwitchFlag is "True"; otherwise they
                // are dropped.
                if (Config_Common.Get_KeyValue("BT_MessageBox_SwitchFlag") == "True")
                {
                    MessageBox.Show("DeleteDeviceList Exception：\n" + ex.ToString(), "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        // 版本检查结果回调
        private void BootCheckVersion_Update_Event(VersionStatus status, bool update_flag)
        {
            // The result may arrive on another thread, so Invoke moves it onto the UI thread. Only
            // Renewable sets the Tag to "True"; any other status leaves the Tag unchanged.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (status == VersionStatus.Renewable)
                {
                    btnUpdateDriver.Tag = "True";
                }
            }));
        }

        // DPI 改变时调整窗口大小
        private void Main_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            // Acts only at exactly 150 percent scaling with a height of exactly 706: the window
            // moves to the top-left and shrinks by 10 in height and 20 in width, so 706 becomes
            // 696. A later change to 150 percent does nothing unless the height is back at 706.
            if (e.NewDpi.DpiScaleX == 1.5 && e.NewDpi.DpiScaleY == 1.5)
            {
                if (this.Height == 706)
                {
                    this.Top = 0;
                    this.Left = 0;
                    this.Height -= 10;
                    this.Width -= 20;
                }
            }
        }

        //--------------------從ListView來的動作----------------------------

        //Device UI相關：實際透過反射來呼叫設備UI
        private void Sub_DynLoadDeviceUI(string dllName, string classname, object objDevice, string DEVICE_WORKSAPCE_PATH)
        {
            try
            {

                // objDevice must be a DeviceCLS; any other type throws InvalidCastException into
                // the catch.
                DeviceCLS clsDevice = (DeviceCLS)objDevice;

                // 已经存在当前设备对应的UI
                if (m_dicDeviceUI.Keys.Contains(clsDevice.DEVICE_ID.ToString()))
                {
                    // Cached path: hide the previous UI, put this one in ctrlContent, make it the
                    // only entry of both show lists, then OnShow(true). No assembly is loaded
                    // again.
                    var currentDeviceUI = m_dicDeviceUI.Where(dic => dic.Key == clsDevice.DEVICE_ID).Select(dic => dic.Value).First();
                    IDeviceAction initComponent = (IDeviceAction)currentDeviceUI;

                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }

                    ctrlContent.Content = currentDeviceUI;

                    m_lstCurrentShowDeviceUI.Clear();
                    m_lstCurrentShowDeviceUI.Add(currentDeviceUI);
                    m_lstBeforeShowDeviceUI.Clear();
                    m_lstBeforeShowDeviceUI.Add(currentDeviceUI);

                    //OnShow(true)，打开，显示某个指定UI时，
                    //同步修改，之前的，代表正在显示的UI的 m_lstBeforeShowDeviceUI，
                    //使之存留 最新打开的指定的UI.	

                    initComponent.OnShow(true, "显示设备UI");

                    return;
                }

                string targetDir = DEVICE_WORKSAPCE_PATH;
                // A missing workspace folder is only created; no UI loads and the content stays
                // the same, so a later selection is needed to try again.
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }
                else
                {
                    // Called from the UI thread, so this Invoke runs inline; the
                    // LoadDeviceUI_Delay value, in seconds, blocks the UI for that long before the
                    // assembly loads.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                    (ThreadStart)delegate
                    {
                        string _strTargetDir = targetDir;
                        string _strDllName = dllName;
                        string _strUI = "DeviceUI";
                        string _strClassName = classname;

                        int iSleepTime = Convert.ToInt32(UNI.AppCommon5.Config_Common.Get_KeyValue("LoadDeviceUI_Delay"));
                        Thread.Sleep(iSleepTime * 1000);

                        // 设备的 UI 装入com接口 DLL
                        Assembly assembly = Assembly.LoadFile(_strTargetDir + "\\" + _strDllName);
                        // The type name is "DeviceUI." plus the class name, for example
                        // "DeviceUI.Device", and the assembly file is the workspace folder, a
                        // backslash and dllName.
                        Type type = assembly.GetType(_strUI + "." + _strClassName);
                        object obj = assembly.CreateInstance(_strUI + "." + _strClassName);
                        IDeviceAction initComponent = (IDeviceAction)obj;
                        // The factory turns the reflected object into the UserControl that is
                        // cached and displayed.
                        System.Windows.Controls.UserControl newDeviceUI = (System.Windows.Controls.UserControl)m_clsDeviceUIFactory.CreateUIObject(obj);
                        // 如果取得新的DeviceUI
                        if (!m_dicDeviceUI.Keys.Contains(clsDevice.DEVICE_ID.ToString()))
                        {
                            m_dicDeviceUI.Add(clsDevice.DEVICE_ID, newDeviceUI);
                            m_lstDeviceID_Key.Add(clsDevice.DEVICE_ID);

                            m_lstCurrentShowDeviceUI.Clear();
                            m_lstCurrentShowDeviceUI.Add(newDeviceUI);
                        }

                        // Any UI still on screen is hidden before the new one replaces it.
                        if (m_lstBeforeShowDeviceUI.Count > 0)
                        {
                            ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                        }

                        //新UI，取完之後直接給資訊
                        initComponent.OnInitialize(objDevice, "DarkTheme", "zh-Hans");
                        // OnInitialize runs before the UI is placed in ctrlContent, and
                        // OnDeviceArrival runs after it is shown.
                        ctrlContent.Content = m_dicDeviceUI.Where(dic => dic.Key == clsDevice.DEVICE_ID).Select(dic => dic.Value).First();


                        m_lstBeforeShowDeviceUI.Clear();
                        m_lstBeforeShowDeviceUI.Add(newDeviceUI);

                        initComponent.OnDeviceArrival(clsDevice.DEVICE_WORKSAPCE_PATH);

                        // The latest loaded UI becomes the target of the Macro dialog's
                        // OnShow(true, "InitMacro") call.
                        nifaDeviceAction = initComponent;

                    }
                    );

                }
            }
            catch (Exception ex)
            {
              // Load failures, such as a missing assembly file, are always logged and shown.
              LogManager.LogOut(ex.ToString());
              MessageBox.Show(ex.ToString());

            }
        }
        // 打水排隊號碼
        private int Sub_GetNumberID()
        {
            // Scans 1 to 999 for the first number not held by any listed device; for example, held
            // numbers 1, 2 and 4 give 3. If all 999 are taken, it returns 0.
            int iNumberID = 0;
            try
            {
                // 第一次數字為1
                for (int i = 1; i < 1000; i++)
                {
                    // 流水号:从清单中找有沒有現存的號碼沒被使用..
                    if (DeviceList.ToList().Find(device => device.DEVICENUMBERID == i) == null)
                    {
                        iNumberID = i;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return iNumberID;
        }

        // 处理DeviceList为空时的跳转
        private void Sub_ProcessLoadUI()
        {
            // Nothing happens while at least one device is listed.
            if (DeviceList.Count <= 0)
            {
                imgNoDevice.Visibility = Visibility.Visible;
                txbNoDevice.Visibility = Visibility.Visible;
                lbxDeviceList.Visibility = Visibility.Collapsed;
                // When the cloud rows are collapsed, the no-device page is shown; otherwise the
                // cloud page opens as if its button had been clicked.
                if (gridRow_GarlaTor.Height == new GridLength(0))
                {
                    ctrlContent.Content = m_cmcNo_GarlaTor_Device;
                }
                else
                {
                    btnGarlaTor_Click(this, new RoutedEventArgs());
                }
            }
        }


        #region 動態釋放資訊
        // 关闭主窗体
        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            // OnExit is called for every cached UI. DeleteDeviceList has already removed the UIs
            // of disconnected devices, and closing is never cancelled here.
            if (m_dicDeviceUI.Count > 0)
            {
                foreach (System.Windows.Controls.UserControl deviceUI in m_dicDeviceUI.Values)
                {
                    IDeviceAction actionComponent = (IDeviceAction)deviceUI;
                    actionComponent.OnExit();
                }

            }
        }
        #endregion

        // 触发 更新固件 事件
        private void btnUpdateDriver_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same pattern as GetDeviceEnum, with a different registered message
                // string; a missing service window or any error is silently ignored.
                int iHandle = new WindowInteropHelper(this).Handle.ToInt32();
                int iMsg = RegisterWindowMessage("{10CE2DA8-24DF-44E4-ABD0-26761DD9204E}");
                IntPtr hWndService = new IntPtr(0);
                hWndService = FindWindow("{D8CD46A1-4F67-421F-9731-C2ED258A7206}", null);

                if (hWndService == IntPtr.Zero)
                {
                    return;
                }
                PostMessage(hWndService, iMsg, iHandle, 0);
            }
            catch (Exception)
            {
            }
        }

        private void btn_language_Click(object sender, RoutedEventArgs e)
        {
        }

        private void mainWindow_StateChanged(object sender, EventArgs e)
        {
            // Resets the icon on every state change; the constructor's StateChanged lambda runs
            // for the same event as well.
            this.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Pulsar.ico"));

        }

        private void btn_Setting_Click(object sender, RoutedEventArgs e)
        {
            // Deselecting shows nothing in the list, and a new Setting page is created on each
            // click. The device UI is not sent OnShow(false) here, and m_lstBeforeShowDeviceUI
            // stays as it was.
            lbxDeviceList.SelectedIndex = -1;

            ctrlContent.Content = new Setting();

        }
    }
}
