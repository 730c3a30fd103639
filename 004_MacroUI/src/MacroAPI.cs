using System.Runtime.InteropServices;
using System.Text;

namespace MacroUI
{
    /// <summary>
    /// The macro store of the device daemon (DaemonApi.dll). The structs are marshaled byte for
    /// byte (Pack = 1, 2431 bytes in all), the same layout as DeviceUI.SDK.Device_SDK's macro
    /// structs. A null device path selects the daemon's default store.
    /// </summary>
    public class MacroAPI
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX_HEAD
        {
            public uint dwVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szMacroID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;
            public SYSTEMTIME stCreate;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX
        {
            public MACRO_DATA_EX_HEAD Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;
            public DEVICE_DATA_ITEM MacroData;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_ITEM
        {
            public DEVICE_DATA_HEAD Head;
            public MACRO_DATA Data;
        }

        /// <summary>wSize, then the name as UTF-8: 34 bytes.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_HEAD
        {
            public ushort wSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA
        {
            public byte cbFlag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public MACRO_KEY_DATA[] KeyTable;
        }

        /// <summary>A key code, then bit 15 the key state (1 down) and bits 0-14 the span in 5 ms.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_KEY_DATA
        {
            public byte cbVkCode;
            public ushort wHeigSpanTime_LowKeyState;
        }

        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Add([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, MACRO_DATA_EX _MacroData);

        [DllImport("DaemonApi.dll")]
        public static extern int MacroApi_GetCount([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath);

        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Get1([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, int _dwIndex, ref MACRO_DATA_EX _lpMacroData);

        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Get2([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroID, ref MACRO_DATA_EX _lpMacroData);

        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Delete([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroID);

        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Export1(MACRO_DATA_EX _MacroData, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszFile);

        /// <summary>Adds the macro held in the file to the default store; false when it can't be read or its ID or name is taken.</summary>
        [DllImport("DaemonApi.dll")]
        public static extern bool MacroApi_Import([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszFile, MACRO_DATA_EX _MacroData);
    }
}
