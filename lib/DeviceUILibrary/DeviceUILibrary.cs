/*
 * Types shared by the program and its device plug-ins: IDeviceAction lists the calls the program
 * makes on a plug-in, COPYDATASTRUCT mirrors the Win32 WM_COPYDATA header, and DeviceCLS holds a
 * device's settings as properties named after its keys.
 */
using System;
using System.Runtime.InteropServices;

namespace DeviceUILibrary
{
    /// <summary>What the program calls on a device plug-in (DeviceUI.Device).</summary>
    public interface IDeviceAction
    {
        void OnCopyData(COPYDATASTRUCT stuCopyData, IntPtr lParam);
        bool OnInitialize(object objJson, string strTheme, string strLanguage);
        void OnExit();
        void OnUpdateData(string strContext);
        bool OnDeviceArrival(string strDevicePath);
        bool OnDeviceRemoved(string strDevicePath);
        void OnShow(bool bShow, string strContext);
        void OnThemeChanged(string strNewTheme);
        void OnLanguageChanged(string strNewLanguage);
        void OnMacroChanged(string strMacro);
    }

    /// <summary>The WM_COPYDATA payload header.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        /// <summary>
        /// Sequential layout keeps the Win32 field order: dwData is a sender-defined value, and
        /// cbData is the byte count of the block at lpData.
        /// </summary>
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    public enum Enum_ConnectModel
    {
        Wire,
        Wireless
    }

    /// <summary>A device as the device service reports it.</summary>
    public class DeviceCLS
    {
        /// <summary>
        /// Static, so one value is shared by every DeviceCLS.
        /// </summary>
        public static bool DongleFlag { get; set; }

        public string DEVICE_ID { get; set; }
        public string ConnectModel { get; set; }
        public string DEVICE_WORKSAPCE_PATH { get; set; }
        public string DEVICE_UI { get; set; }
        public string DEVICE_ICON { get; set; }
        public string DeviceImagePath { get; set; }
        public string DEVICE_DAEMON { get; set; }
        public string DEVICE_NAME { get; set; }
        public string DEVICE_ENABLE { get; set; }
        public string FWversion { get; set; }
        public string USBexe { get; set; }
        public string OTAexe { get; set; }
        public string BLEexe { get; set; }
        /// <summary>
        /// 1 for arrived and 0 for removed, as GetDeviceConfigInfo writes it; unlike most keys
        /// here, it is an int.
        /// </summary>
        public int DEVICE_ARRIVAL { get; set; }
        public int DEVICENUMBERID { get; set; }
        public bool TestDeviceUIFlag { get; set; }
        public bool DisableDevice { get; set; }
    }

    /// <summary>Names in the device configuration XML.</summary>
    public static class XmlConfigInfo
    {
        /// <summary>
        /// Settable, so the default product node can be replaced at run time.
        /// </summary>
        public static string ProductNode { get; set; } = "vid_1a81-pid_206f";
    }
}
