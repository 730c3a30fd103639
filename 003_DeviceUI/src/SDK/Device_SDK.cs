/*
 * Wraps the keyboard daemon's native DaemonApi.dll exports behind static methods that take plain
 * strings and managed structs. Most wrappers copy the device path and any names into new
 * StringBuilder objects, turn a struct into a byte buffer with kmp_SDK.StructToBytes, call the
 * matching extern, and for reads parse the filled buffer back with kmp_SDK.ByteToStruct. Reads
 * size their buffers from a default instance of the struct they expect, so the Pack = 1 structs at
 * the bottom fix every byte count the daemon sees. Field order, array lengths and packing there
 * must match the daemon's layout. GetProfileName builds the profile list the UI shows, and the
 * profile wrappers then take names from that list.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;


namespace DeviceUI.SDK
{
    /// <summary>
    /// Has only static members and no instance state, so each call stands alone and carries the
    /// device path string it targets. The public static byte fields are mutable and read at call
    /// time, so reassigning them changes every later call that reads them.
    /// </summary>
    public class Device_SDK
    {
        #region dll-入口
        /// <summary>
        /// One key slot inside the DKS record: a 16-bit status word followed by a 2-byte function
        /// pair, 4 bytes with Pack = 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_DKS_SINGEL_KEY_INFO
        {
            public ushort wStatus;
            public BUTTON_FUNCTION_DATA cbFunData;
        }

        /// <summary>
        /// Eight-byte record behind the MT view of KEY_MAGNETISM_INFO: two position bytes, a 16-bit
        /// press time, then two 2-byte function pairs, cbPressFunData and cbClickFunData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_DKS_MT_KEY_INFO_MT
        {
            public byte cbMakePos;
            public byte cbBreakPos;
            public ushort wPressTime;
            public BUTTON_FUNCTION_DATA cbPressFunData;
            public BUTTON_FUNCTION_DATA cbClickFunData;
        }

        /// <summary>
        /// Six-byte record behind the TGL view: the same three leading fields as the MT record, but
        /// with a single function pair.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_DKS_MT_KEY_INFO_TGL
        {
            public byte cbMakePos;
            public byte cbBreakPos;
            public ushort wPressTime;
            public BUTTON_FUNCTION_DATA FunData;
        }
        /// <summary>
        /// Explicit layout makes this a union: cbDKSMode sits at offset 0, and the DKS, MT and TGL
        /// views all start at offset 1 over the same bytes. The size is 1 plus the largest view (20
        /// bytes for DKS), 21 in all. Writing one view overwrites the others, and nothing in this
        /// class reads cbDKSMode to pick a view.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public struct KEY_MAGNETISM_INFO
        {
            [FieldOffset(0)]
            public byte cbDKSMode;
            [FieldOffset(1)]
            public KEY_DKS_FULL_INFO DKS;
            [FieldOffset(1)]
            public KEY_MAGNETISM_INFO_MT MT;
            [FieldOffset(1)]
            public KEY_MAGNETISM_INFO_TGL TGL;
        }

        /// <summary>
        /// DKS view: four trigger-position bytes, then four 4-byte key slots, 20 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_DKS_FULL_INFO
        {
            public byte cbTriggerPos0;
            public byte cbTriggerPos1;
            public byte cbTriggerPos2;
            public byte cbTriggerPos3;
            public KEY_DKS_SINGEL_KEY_INFO key1;
            public KEY_DKS_SINGEL_KEY_INFO key2;
            public KEY_DKS_SINGEL_KEY_INFO key3;
            public KEY_DKS_SINGEL_KEY_INFO key4;
        }

        /// <summary>
        /// These fields are public static rather than const, so they can be reassigned at run time.
        /// SetMacro and GetKeyFunction read KEYBOARD_LAYER_LEVEL_NORMAL on every call, so changing
        /// it moves both to another layer.
        /// </summary>
        public static byte KEY_ADDRESS_1 = 0x01;
        public static byte KEYBOARD_LAYER_LEVEL_NORMAL = 0x00;
        public static byte KEYBOARD_ADVANCED_LAYER = 0x00;
        /// <summary>The values KEYBOARD_ADVANCED_LAYER takes: 0 the normal advanced layer, 1 the Fn one.</summary>
        public enum KeyBoardAdvanced { Normal = 0, Function = 1 }

        #region DLL－SDK－函数引入
        /// <summary>
        /// The daemon writes into the caller's function-ID and data arrays and reports a size
        /// through the out int. Only GetKeyDKSFunction calls it, and it parses the data array
        /// alone.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        private static extern bool DeviceApi_GetKeyDKSFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbLayerLevel,
                byte _cbKeyAddress,
                byte[] _lpcbFunctionID,
                byte[] _lpcbFunctionData,
                out int _lpdwFunctionDataSize);
        /// <summary>
        /// Public, so callers can bypass SetDKS; the data array goes with an explicit byte count.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        public static extern bool DeviceApi_SetKeyDKSFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePathByte,
            byte _cbLayerLevel,
            byte _cbKeyAddress,
            byte _cbFunctionID,
            byte[] _pcbFunctionData,
            int _dwFunctionDataSize);

        /// <summary>
        /// The callback delegate handed to native code here must stay referenced by the caller for
        /// as long as the device is open. The garbage collector does not track the native copy and
        /// can collect the delegate while native code may still call it.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        public static extern bool DeviceApi_OpenDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
            Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc);
        /// <summary>
        /// Takes only the device path, the same string form used to open it.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        public static extern bool DeviceApi_CloseDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath);


        /// <summary>
        /// The version comes back as one 16-bit value through ref; GetFirmwareVersion turns it into
        /// text.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        private static extern bool DeviceApi_GetFirmwareVersion([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, ref ushort _lpwVersion);

        [DllImport("DaemonApi.dll")]
        private static extern bool DeviceApi_RestoreFactory([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbType);

        /// <summary>
        /// Takes a bare int code and no data buffer.
        /// </summary>
        [DllImport("DaemonApi.dll")]
        private static extern bool DeviceApi_Apply([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, int _dwCode);

        /// <summary>
        /// Default parameter values on these externs are filled in by the C# compiler at each call
        /// site, so a caller that omits _cbLayerIndex sends 0.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置键盘<所有键>的快速触发
        private static extern bool DeviceApi_SetAllRapidTriggle([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        byte cbMakeDistance, byte cbBreakDistance, byte _cbLayerIndex = 0);

        /// <summary>
        /// The macro bytes go with an explicit int size.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置按键宏功能
        private static extern bool DeviceApi_SetKeyMacro([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
      byte _cbLayerLevel,
      byte _cbKeyAddress,
      byte[] _pcbMacroData,
      int _dwMacroDataSize);

        /// <summary>
        /// Unlike DeviceApi_GetKeyFunction, the size here is an input only; no written length comes
        /// back.
        /// </summary>
        [DllImport("DaemonApi.dll")]//获取按键宏功能
        private static extern bool DeviceApi_GetKeyMacro([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
      byte _cbLayerLevel,
      byte _cbKeyAddress,
      byte[] _pcbMacroData,
      int _dwMacroDataSize);

        /// <summary>
        /// A null data array with size 0 is a valid shape for this call. SetKeyFunction uses it for
        /// every function index except 0x98.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置按键功能
        private static extern bool DeviceApi_SetKeyFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          byte _cbLayerLevel,
          byte _cbKeyAddress,
          byte _cbFunctionID,
          byte[] _pcbFunctionData,
          int _dwFunctionDataSize);

        [DllImport("DaemonApi.dll")]//获取按键功能
        private static extern bool DeviceApi_GetKeyFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          byte _cbLayerLevel,
          byte _cbKeyAddress,
          byte[] _lpcbFunctionID,
          byte[] _lpcbFunctionData,
          out int _lpdwFunctionDataSize);
        /// <summary>
        /// The light data length is a single byte, so it can describe at most 255 bytes;
        /// DEVICE_LIGHT_INFO is 26.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置配置文件预设灯效
        private static extern bool DeviceApi_SetPrefinedLight([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          byte[] _lpcbLigtData,
          byte _cbLightDataSize);

        [DllImport("DaemonApi.dll")]//得到配置文件预设灯效
        private static extern bool DeviceApi_GetPrefinedLight([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          byte[] _lpcbLigtData,
          byte _cbLightDataSize);

        /// <summary>
        /// Returns the count directly as an int rather than a bool plus an out value.
        /// </summary>
        [DllImport("DaemonApi.dll")]//获取配置文件 个数
        private static extern int DeviceApi_GetProfileCount([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath);

        /// <summary>
        /// The name buffer's capacity goes as a byte length; GetProfileName passes 128.
        /// </summary>
        [DllImport("DaemonApi.dll")]//获取配置文件名称
        private static extern bool DeviceApi_GetProfileName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          int _dwProfileInde,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          byte _cbProfileNameLenght);

        [DllImport("DaemonApi.dll")]//设置配置文件名称
        private static extern bool DeviceApi_SetProfileName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszOldProfileName,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszNewProfileName);

        /// <summary>
        /// The index slot is a byte array rather than an out int.
        /// </summary>
        [DllImport("DaemonApi.dll")]//得到当前配置文件
        private static extern bool
          DeviceApi_GetCurrentProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          byte[] _pdwProfileIndex,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          byte _cbProfileNameLenght);

        [DllImport("DaemonApi.dll")]//设置当前配置文件
        private static extern bool
          DeviceApi_SetCurrentProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        /// <summary>
        /// The daemon fills the caller's buffer of the stated size in place; GetProfile sizes it
        /// from a default PROFILE_TYPE.
        /// </summary>
        [DllImport("DaemonApi.dll")]//得到配置文件
        private static extern bool DeviceApi_GetProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          byte[] _lpcbProfileData,
          int _dwProfileDataSize);

        [DllImport("DaemonApi.dll")]//设置配置文件
        private static extern bool DeviceApi_SetProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          byte[] _lpcbProfileData,
          int _dwProfileDataSize);

        /// <summary>
        /// Takes only the new profile's name; no profile data goes with it.
        /// </summary>
        [DllImport("DaemonApi.dll")]//添加配置文件
        private static extern bool DeviceApi_AddProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        [DllImport("DaemonApi.dll")]//删除配置文件
        private static extern bool DeviceApi_DeleteProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        /// <summary>
        /// Takes the profile name's length as a byte next to the name itself; ImportProfile derives
        /// it from the string length.
        /// </summary>
        [DllImport("DaemonApi.dll")]//导入配置文件
        private static extern bool DeviceApi_ImportProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          byte _cbProfileNameSize,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileFile);

        [DllImport("DaemonApi.dll")]//导出配置文件
        private static extern bool DeviceApi_ExportProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileFile);

        /// <summary>
        /// Target comes before source; CoverProfile keeps that order.
        /// </summary>
        [DllImport("DaemonApi.dll")]//覆盖配置文件
        private static extern bool DeviceApi_ApplyToTargetProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszTargetProfileName,
          [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszSourceProfileName);






        /// <summary>
        /// GetKEY_RAPID_TRIGGER_INFO sends the buffer with the key index already in its first byte
        /// and reads the same buffer back. The out size is not used afterwards.
        /// </summary>
        [DllImport("DaemonApi.dll")]//得到键盘<单个键>的快速触发
        private static extern bool DeviceApi_GetRapidTriggle([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        byte[] _pcbRapidTriggleData,
        out int _lpdwRapidTriggleDataSize,
        byte _cbLayerIndex = 0);



        /// <summary>
        /// Despite its lpdw prefix, the size is an input: the byte count taken from the buffer.
        /// Both wrappers compute it apart from the buffer's full length, and both pass the layer
        /// index and modify flag explicitly.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置<单个键>的快速触发
        private static extern bool DeviceApi_SetRapidTriggle(
        [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        byte[] _pcbRapidTriggleData,
        int _lpdwRapidTriggleDataSize,
        byte _cbLayerIndex = 0,
        byte _cbModifyFlag = 0xFF);


        /// <summary>
        /// SetSocd omits _cbSocdState, so the compiler inserts 0x00 at that call.
        /// </summary>
        [DllImport("DaemonApi.dll")]//SOCD设置
        private static extern bool DeviceApi_SetSOCDData(
       [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        byte _cbSocdSwitch,
        byte _cbSocdState = 0x00);

     
        /// <summary>
        /// Reads the two mode bytes into the caller's variables by ref; CUSTOM_DATA holds the same
        /// pair as one struct.
        /// </summary>
        [DllImport("DaemonApi.dll")]//得到自定义数据
        public static extern bool
        DeviceApi_GetCustomData([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        ref byte _lpcbTachyonMode,
        ref byte _lpcbFocusMode);


        /// <summary>
        /// Both modes go by value despite their lp prefixes.
        /// </summary>
        [DllImport("DaemonApi.dll")]//设置自定义数据
        public static extern bool
        DeviceApi_SetCustomData([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
        byte _lpcbTachyonMode,
        byte _lpcbFocusMode);
        #endregion

        #region DLL－SDK－结构体
        //传输SOCD结构体
        public static bool SetSocd([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbSocdSwitch)
        {
            // Only the switch byte is forwarded; the state byte takes its default 0x00 from the
            // extern's declaration.
            return Device_SDK.DeviceApi_SetSOCDData(_lpszDevicePath, _cbSocdSwitch);
        }

        //得到DKS 和 MT初始化 结构体
        public static KEY_MAGNETISM_INFO  GetKeyDKSFunction(string ID, int nKEYBOARD_LAYER_LEVEL_NORMAL, byte Key)
        {
            // A default union is built only to size the buffer, 21 bytes with the layout above.
            KEY_MAGNETISM_INFO _KEY_MAGNETISM_INFO = new KEY_MAGNETISM_INFO();
            byte[] buffer = kmp_SDK.StructToBytes(_KEY_MAGNETISM_INFO);
            // The function-ID array is made as long as the data buffer, but it is never read after
            // the call.
            byte[] _lpcbFunctionID = new byte[buffer.Length];
            int _lpdwFunctionDataSize = buffer.Length;
            // The layer int is cast to byte, so 256 becomes 0. The bool result and the written
            // size are both ignored, so a failed call returns whatever the buffer held before the
            // call.
            DeviceApi_GetKeyDKSFunction(new StringBuilder(ID), (byte)nKEYBOARD_LAYER_LEVEL_NORMAL, (byte)Key, _lpcbFunctionID, buffer, out _lpdwFunctionDataSize);
            KEY_MAGNETISM_INFO value = (KEY_MAGNETISM_INFO)kmp_SDK.ByteToStruct(buffer, typeof(KEY_MAGNETISM_INFO));
          return value;
        }
        //传输DKS 和 MT初始化 结构体
        public static bool SetDKS(KEY_MAGNETISM_INFO DKSData, int index, string id,byte KEY_ADDRESS, byte cbFunctionIndex)
        {
            // The whole 21-byte union is sent, whichever view the caller filled. index travels as
            // the layer level byte and cbFunctionIndex as the function ID.
            byte[] buffer = kmp_SDK.StructToBytes(DKSData);
            if (DeviceApi_SetKeyDKSFunction(new StringBuilder(id), (byte)index, KEY_ADDRESS, cbFunctionIndex, buffer, buffer.Length))
                return true;
            else
                return false;
        }
        #endregion

        /// <summary>
        /// 得到固件 版本
        /// </summary>
        /// <param name="DEVID"></param>
        /// <param name="FwVersion"></param>
        public static ushort GetFirmwareVersion(string DEVID, ref string FwVersion)
        {
            // b stays 0 when the daemon call fails, since its result isn't checked; that formats
            // as V0.0.
            ushort b = 0;
            DeviceApi_GetFirmwareVersion(new StringBuilder().Append(DEVID), ref b);
            // Formats the 16-bit value as lowercase hex padded to four digits, e.g. 0x0123 becomes
            // "0123" and 0x0A10 becomes "0a10".
            string tml = Convert.ToString(b, 16).PadLeft(4, '0');

            if (tml.Length == 1)
            {
                FwVersion = "V" + "0" + "." + tml[0];
            }
            else if (tml.Length > 2)
            {
                // Drops the first hex digit, uses the second as major and the third as minor, and
                // appends the fourth only when it isn't '0'. "0123" gives V1.23, "0120" gives V1.2
                // and "0000" gives V0.0.
                FwVersion = "V" + tml[1] + "." + tml[2] + (tml[3] != '0' ? tml[3].ToString() : "");
            }
            else
            {
                FwVersion = "V" + tml;
            }
            // The text goes out through FwVersion, the number as the result.
            return b;
        }

        #region SDK-获取配置文件
        /// <summary>
        /// 获取配置文件个数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int GetProfileCount(string id)
        {
            // The count comes straight from the daemon, and GetProfileName uses it as its loop
            // bound.
            return DeviceApi_GetProfileCount(new StringBuilder().Append(id));
        }

        /// <summary>
        /// 获取配置文件名称
        /// </summary>
        /// <param name="DEVID"></param>
        /// <returns></returns>
        public static ObservableCollection<ProfileName> GetProfileName(string DEVID)
        {
            // One 128-character buffer is reused for every index. Its capacity is converted to a
            // byte as the daemon's length limit, and Convert.ToByte would throw OverflowException
            // if the capacity ever went past 255.
            StringBuilder stringBuilder = new StringBuilder(128);
            ObservableCollection<ProfileName> Others = new ObservableCollection<ProfileName>();
            var _ProfileCount = GetProfileCount(DEVID);
            // The four default profile names. A name matching one of them exactly is listed
            // without edit or delete, like the onboard entry.
            var others = new List<string> {
             ("Profile 1"),
              ("Profile 2"),
               ("Profile 3"),
                ("Profile 4")
            };
            // Indexes run from 0 to count minus 1. An index whose name comes back empty adds no
            // row, so the Index values in the list can skip numbers.
            for (int i = 0; i < _ProfileCount; i++)
            {
                DeviceApi_GetProfileName(new StringBuilder(DEVID), Convert.ToInt32(i), stringBuilder, Convert.ToByte(stringBuilder.Capacity));
                if (stringBuilder.Length > 0)
                {
                    // The daemon's fixed onboard name is listed under its localized label, which
                    // GetProfile, SetCurrentProfile and ExportProfile map back.
                    if (stringBuilder.ToString() == "板载配置")
                    {
                        // Edit and Delete use Hidden rather than Collapsed, so the row keeps the
                        // space of those buttons while showing neither.
                        Others.Add(new ProfileName()
                        {
                            Index = i,
                            Name = Internationalization.FindString("Utility.Profile.Onboard"),
                            ConventName = Internationalization.FindString("Utility.Profile.Onboard"),
                            Add = Visibility.Collapsed,
                            ShowTxt = Visibility.Visible,
                            Edit = Visibility.Hidden,
                            Delete = Visibility.Hidden,
                        });
                    }
                    else if (others.Contains(stringBuilder.ToString()))
                    {
                        // The name stays as the daemon returned it, since the defaults aren't
                        // localized here.
                        Others.Add(new ProfileName()
                        {
                            Index = i,
                            Name = stringBuilder.ToString(),
                            ConventName = stringBuilder.ToString(),
                            Add = Visibility.Collapsed,
                            ShowTxt = Visibility.Visible,
                            Edit = Visibility.Hidden,
                            Delete = Visibility.Hidden,
                        }); ;
                    }
                    else
                    {
                        // Any other non-empty name is treated as a user profile, the only kind
                        // shown with edit and delete.
                        Others.Add(new ProfileName()
                        {
                            Index = i,
                            Name = stringBuilder.ToString(),
                            ConventName = stringBuilder.ToString(),
                            Add = Visibility.Collapsed,
                            ShowTxt = Visibility.Visible,
                            Edit = Visibility.Visible,
                            Delete = Visibility.Visible,
                        });
                    }
                }
            }
            // Sentinel row appended after all profiles. Index 1000, out of the loop's range for
            // any count up to 1000, and ConventName "Add" mark it as the add button rather than a
            // profile; its Name is the localized add label.
            Others.Add(new ProfileName()
            {
                Index = 1000,
                Name = Internationalization.FindString("Utility.Profile.AddProfile"),
                ConventName ="Add",
                Add = Visibility.Visible,
                ShowTxt = Visibility.Collapsed,
                Edit = Visibility.Hidden,
                Delete = Visibility.Hidden,
            });
            // The list always ends with the add row, so even a zero profile count returns one
            // entry.
            return Others;
        }
        #endregion

        #region SDK－灯光配置文件
        /// <summary>
        ///灯光配置文件
        /// </summary>
        /// <param name="DEVID"></param>
        /// <param name="_TYPE"></param>
        /// <returns></returns>
        public static bool SettingLight(string DEVID, PROFILE_TYPE _TYPE)
        {
            // Only the light block of the profile struct is sent; its 26-byte length fits the
            // extern's byte size parameter.
            byte[] _lpcbLigtData = kmp_SDK.StructToBytes(_TYPE.LightInfo);
            if (DeviceApi_SetPrefinedLight(new StringBuilder(DEVID), _lpcbLigtData, (byte)_lpcbLigtData.Length))
                return true;
            else
                return false;
        }
        public static PROFILE_TYPE GetProfile(string DEVID, string name)
        {
				// The comparison is exact equality with the current localized text, so the match
				// depends on the active UI language.
				name = name == Internationalization.FindString("Utility.Profile.Onboard") ? "板载配置" : name;

            StringBuilder ProfileName = new StringBuilder(name);
            // The buffer is sized from a default PROFILE_TYPE and filled in place. The call's
            // result isn't checked, so a failed read parses the bytes the buffer started with.
            byte[] _lpcbProfileData = kmp_SDK.StructToBytes(new PROFILE_TYPE());
            DeviceApi_GetProfile(new StringBuilder(DEVID), ProfileName, _lpcbProfileData, _lpcbProfileData.Length);
            return (PROFILE_TYPE)kmp_SDK.ByteToStruct(_lpcbProfileData, typeof(PROFILE_TYPE));
        }

        public static void GetLight(string Devid)
        {
            DEVICE_LIGHT_INFO _DEVICE_LIGHT_INFO = new DEVICE_LIGHT_INFO();
            byte[] _lpcbRapidTriggleData = kmp_SDK.StructToBytes(_DEVICE_LIGHT_INFO);
            DeviceApi_GetPrefinedLight(new StringBuilder(Devid), _lpcbRapidTriggleData, (byte)_lpcbRapidTriggleData.Length);
        }
        #endregion
        #region SDK－按键功能
        /// <summary>
        /// 设置键位功能
        /// </summary>
        /// <param name="devid"></param>
        /// <param name="KEYBOARD_LAYER_LEVEL"></param>
        /// <param name="KEY_ADDRESS"></param>
        /// <param name="cbFunctionIndex"></param>
        /// <returns></returns>
        public static bool SetKeyFunction(string devid, int KEYBOARD_LAYER_LEVEL, byte KEY_ADDRESS, byte cbFunctionIndex)
        {
            BUTTON_FUNCTION_DATA buttonfunctiondata = new BUTTON_FUNCTION_DATA();
            byte[] _pcbFunctionData = kmp_SDK.StructToBytes(buttonfunctiondata);
            // A default 2-byte BUTTON_FUNCTION_DATA goes only with function index 0x98; any other
            // index goes with a null array and length 0, so no function data at all. The layer int
            // is truncated to a byte.
            if (cbFunctionIndex == 0x98)
                return DeviceApi_SetKeyFunction(new StringBuilder(devid), (byte)KEYBOARD_LAYER_LEVEL, KEY_ADDRESS, cbFunctionIndex, _pcbFunctionData, _pcbFunctionData.Length);
            else
                return DeviceApi_SetKeyFunction(new StringBuilder(devid), (byte)KEYBOARD_LAYER_LEVEL, KEY_ADDRESS, cbFunctionIndex, null, 0);
        }

        #endregion

        #region SDK-宏设置
        /// <summary>
        /// 设置宏
        /// </summary>
        /// <param name="devid"></param>
        /// <param name="KEY_ADDRESS"></param>
        /// <param name="cbFunctionIndex"></param>
        /// <param name="Macro"></param>
        /// <returns></returns>
        public static bool SetMacro(string devid, byte KEY_ADDRESS, byte cbFunctionIndex, MacroUI.MacroAPI.MACRO_DATA_EX Macro)
        {
            // The whole marshaled macro struct is sent as function data through the general
            // key-function extern, always on layer KEYBOARD_LAYER_LEVEL_NORMAL.
            byte[] _pcbFunctionData = kmp_SDK.StructToBytes(Macro);
            if (DeviceApi_SetKeyFunction(new StringBuilder(devid), KEYBOARD_LAYER_LEVEL_NORMAL, KEY_ADDRESS, cbFunctionIndex, _pcbFunctionData, _pcbFunctionData.Length))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 传入一个键帽值 和 一个 功能索引 得到单个键帽的 宏数据
        /// </summary>
        /// <param name="DEVID"></param>
        /// <param name="Key"></param>
        /// <param name="FunctionIndex"></param>
        /// <returns></returns>

        public static MacroUI.MacroAPI.MACRO_DATA_EX GetKeyFunction(string DEVID, byte Key, byte FunctionIndex)
        {
            MacroUI.MacroAPI.MACRO_DATA_EX _MACRO_DATA_EX = new MacroUI.MacroAPI.MACRO_DATA_EX();
            byte[] _lpcbMacroData = kmp_SDK.StructToBytes(_MACRO_DATA_EX);
            // The two-byte ID argument carries FunctionIndex in byte 0 and 0 in byte 1; it isn't
            // read after the call.
            byte[] _lpcbFunctionID = new byte[2] { FunctionIndex, 0x00 };
            int j = _lpcbMacroData.Length;
            // j is overwritten by the out parameter and never used. The macro is parsed from the
            // buffer whatever the call returned.
            DeviceApi_GetKeyFunction(new StringBuilder(DEVID), KEYBOARD_LAYER_LEVEL_NORMAL, Key, _lpcbFunctionID, _lpcbMacroData, out j);
            return (MacroUI.MacroAPI.MACRO_DATA_EX)kmp_SDK.ByteToStruct(_lpcbMacroData, typeof(MacroUI.MacroAPI.MACRO_DATA_EX));
        }
        #endregion

        #region SDK-快速触发
        /// <summary>
        /// 传入一个索引，得到 单个键帽的快速触发数据
        /// </summary>
        /// <param name="DEVICE"></param>
        /// <param name="i"></param>
        /// <param name="LayoutFn_Index"></param>
        /// <returns></returns>
        public static RAPID_TRIGGER_TRANSLATE_INFO GetKEY_RAPID_TRIGGER_INFO(string DEVICE, byte i, byte LayoutFn_Index = 0)
        {
            // Setting cbIndex makes the 9-byte buffer go in with key index i in byte 0.
            RAPID_TRIGGER_TRANSLATE_INFO _RAPID_TRIGGER_TRANSLATE_INFO = new() { cbIndex = i };
            byte[] _lpcbRapidTriggleData = kmp_SDK.StructToBytes(_RAPID_TRIGGER_TRANSLATE_INFO);
            int j = _lpcbRapidTriggleData.Length;
            // LayoutFn_Index is sent as the layer index; the bool result and the returned size are
            // both ignored.
            DeviceApi_GetRapidTriggle(new StringBuilder(DEVICE), _lpcbRapidTriggleData, out j, LayoutFn_Index);
            return (RAPID_TRIGGER_TRANSLATE_INFO)kmp_SDK.ByteToStruct(_lpcbRapidTriggleData, typeof(RAPID_TRIGGER_TRANSLATE_INFO));
        }

        public static bool SetTRIGGER_TRANSLATE_Single_79(string DEVID, RAPID_TRIGGER_TRANSLATE_INFO[] list, byte size, byte LayoutIndex = 0, byte Type = 0xFF)
        {
            // TEST declares a 79-entry fixed array of 9-byte entries, 711 bytes when marshaled.
            TEST _RAPID_TRIGGER_TRANSLATE_INFO = new TEST
            {
                _INFO = list
            }; ;
            // The byte count sent is 9 × size, e.g. size 3 gives 27. An empty list throws
            // IndexOutOfRangeException here at _INFO[0], and a null list throws
            // NullReferenceException.
            var size2 = Marshal.SizeOf(_RAPID_TRIGGER_TRANSLATE_INFO._INFO[0]) * size;
            byte[] _lpcbRapidTriggleData = kmp_SDK.StructToBytes(_RAPID_TRIGGER_TRANSLATE_INFO);
            // Type goes as the modify flag, 0xFF unless the caller passes another value.
            bool flag = DeviceApi_SetRapidTriggle(new StringBuilder(DEVID), _lpcbRapidTriggleData, (size2), LayoutIndex, Type);
            return flag;
        }

        public static bool SetTRIGGER_TRANSLATE_Glo(string DEVID, RAPID_TRIGGER_TRANSLATE_INFO[] list, byte size, byte LayoutIndex = 0, byte flagType = 0xFF)
        {
            // Glo declares a one-entry fixed array for the list.
            Glo aa = new()
            {
                _INFO = list
            };
            // The length is that of the one marshaled entry, 9 bytes, whatever size says.
            byte len = (byte)Marshal.SizeOf(aa._INFO[0]);
            byte[] b = kmp_SDK.StructToBytes(aa);
            // flagType goes as the modify flag, as Type does in the 79-entry version.
            if (DeviceApi_SetRapidTriggle(new StringBuilder(DEVID), b, len, LayoutIndex, flagType))
                return true;
            else
                return false;
        }

        #endregion

        #region SDK-配置文件

        public static bool AddProfile(string DEVID, string name)
        {
            // The name is sent as given, with no onboard-label mapping.
            if (DeviceApi_AddProfile(new StringBuilder(DEVID), new StringBuilder(name))) return true; else return false;
        }

        public static string GetCurrentProfile(string DEVID)
        {
            // A 32-character name buffer; the same 32 goes to the daemon as its length limit.
            byte _cbProfileNameLenght = 32;
            StringBuilder stringBuilder = new StringBuilder(_cbProfileNameLenght);
            // The daemon writes the profile index, a DWORD, into the 4-byte array; only the name
            // is returned.
            DeviceApi_GetCurrentProfile(new StringBuilder(DEVID), new byte[4], stringBuilder, _cbProfileNameLenght);
            // The daemon's raw name is returned with no mapping, so the onboard profile comes back
            // under the daemon's fixed name, not the localized label GetProfileName shows.
            return stringBuilder.ToString();

        }
        public static bool SetCurrentProfile(string DEVID, string NAME)
        {
            // Same exact-match label mapping as GetProfile, applied before the name is sent.
            NAME = NAME == Internationalization.FindString("Utility.Profile.Onboard") ? "板载配置" : NAME;

            bool flag =
            DeviceApi_SetCurrentProfile(new
            StringBuilder(DEVID), new StringBuilder(NAME));
            return flag;
        }

        public static bool DeleteProfile(string DEVID, string name)
        {
            // The name is sent as given; the localized onboard label is not mapped here.
            bool flag =
                DeviceApi_DeleteProfile(new
                StringBuilder(DEVID), new
                StringBuilder(name));
            return flag;
        }

        /// <summary>
        /// 将指定文件导入到目标配置文件
        /// </summary>
        /// <returns>调用结果。true：成功，false：失败</returns>
        /// <remarks>不管配置文件存不存在</remarks>
        public static bool ImportProfile(string DEVID, string path, string name)
        {
            // (byte)ProfileName.Length truncates in the default unchecked context, so a
            // 300-character name would report 44.
            StringBuilder ProfileName = new StringBuilder(name);
            bool flag =
            DeviceApi_ImportProfile(new StringBuilder(DEVID), ProfileName, (byte)ProfileName.Length, new
                StringBuilder(path));
            return flag;

        }

        /// <summary>
        /// 将配置导出到文件
        /// </summary>
        /// <param name="DEVID">设备ID</param>
        /// <param name="path">配置文件路径和名称（导出文件名）</param>
        /// <param name="name">配置名称</param>
        /// <returns>使用结果。true：成功，false：失败</returns>
        public static bool ExportProfile(string DEVID, string path, string name)
        {
            // Maps the localized onboard label to the daemon's name before exporting; other names
            // pass unchanged.
            name = name == Internationalization.FindString("Utility.Profile.Onboard") ? "板载配置" : name;

            bool flag =
            DeviceApi_ExportProfile(new StringBuilder(DEVID), new StringBuilder(name), new StringBuilder(path));
            return flag;
        }

        /// <summary>
        /// Copies the settings of the source profile over the target profile.
        /// </summary>
        public static bool CoverProfile(string DEVID, string target, string source)
        {
            // Target first, source second, in the same order as the extern.
            bool flag =
            DeviceApi_ApplyToTargetProfile(new StringBuilder(DEVID), new StringBuilder(target), new StringBuilder(source));
            return flag;
        }

        /// <summary>
        /// type is passed through as the restore type byte (_cbType).
        /// </summary>
        public static bool All_RestoreFactory(string ID, byte type)
        {
            bool flag =
            DeviceApi_RestoreFactory(new StringBuilder(ID), type);
            return flag;

        }

        public static bool SetProfileName(string id, string oldname, string newname)
        {
            // Both names are sent as given, with no onboard-label mapping.
            bool flag = DeviceApi_SetProfileName(new StringBuilder(id), new StringBuilder(oldname), new StringBuilder(newname));
            return flag;
        }

        public static bool SetAllRapidTrigger(string ID, byte cbMakeDistance, byte cbBreakDistance, byte Layout_Index = 0)
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Two-byte function pair, an index byte then a parameter byte. It is the unit inside key
        /// tables, DKS slots and the MT and TGL records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BUTTON_FUNCTION_DATA
        {
            public byte cbFunctionIndex;
            public byte cbFunctionParam;
        }
        /// <summary>
        /// Wraps one MACRO_DATA_EX2 so FunctionParam_2 can hold a fixed array of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FunctionParam
        {
            public MACRO_DATA_EX2 FUNCTION_PARAM_ITEM;
        }
        /// <summary>
        /// Same byte layout as MACRO_DATA_EX2. EX1 groups the version, ID, description, author and
        /// creation time in MACRO_DATA_EX_HEAD, while EX2 lists them inline, and both follow with
        /// 64 reserved bytes and a DEVICE_DATA_ITEM1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX1
        {
            public MACRO_DATA_EX_HEAD Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;
            public DEVICE_DATA_ITEM1 MacroData;
        }
        /// <summary>
        /// Uses kmp_SDK.DEVICE_DATA_HEAD, not the DEVICE_DATA_HEAD nested in this class, so its
        /// header bytes follow that type's definition.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_ITEM1
        {
            public kmp_SDK.DEVICE_DATA_HEAD Head;
            public MACRO_DATA Data;
        }
        /// <summary>
        /// Eight bytes per key with Pack = 1: six single-byte fields and a trailing 16-bit field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_RAPID_TRIGGER_INFO
        {
            public byte cbFlag;
            public byte cbMakePos;
            public byte cbTriggerDistance;
            public byte cbBreakDistance;
            public byte cbMakeDistance;
            public byte cbBreakPos;
            public ushort wStwDeadZoneatus;
        }
        /// <summary>
        /// Nine bytes, a key index byte then the 8-byte record; the unit both rapid-trigger setters
        /// send and GetKEY_RAPID_TRIGGER_INFO reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGER_TRANSLATE_INFO
        {
            public byte cbIndex;
            public KEY_RAPID_TRIGGER_INFO Data;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX2
        {
            public uint dwVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szMacroID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;
            public SYSTEMTIME stCreate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;
            public DEVICE_DATA_ITEM1 MacroData;
        }
        /// <summary>
        /// Eight 16-bit fields, 16 bytes, the same layout as the Win32 SYSTEMTIME.
        /// </summary>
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
        /// <summary>
        /// The header fields shared by both macro layouts: 4 + 128 + 520 + 128 + 16 bytes.
        /// </summary>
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
        /// <summary>
        /// Has no StructLayout attribute, so it gets the default sequential layout: a flag byte
        /// followed by 512 three-byte entries.
        /// </summary>
        public struct MACRO_DATA
        {
            public byte cbFlag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public MACRO_KEY_DATA[] KeyTable;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_KEY_DATA
        {
            /// <summary>
            /// Three bytes with Pack = 1: a key code byte then a 16-bit field.
            /// </summary>
            public byte cbVkCode;
            public ushort wSpanTime_State;
        }
        /// <summary>
        /// Has no StructLayout attribute; it holds one 9-byte entry in a one-element fixed array.
        /// </summary>
        public struct Glo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public RAPID_TRIGGER_TRANSLATE_INFO[] _INFO;
        }
        /// <summary>
        /// 79 entries × 9 bytes = 711 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TEST
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 79)]
            public RAPID_TRIGGER_TRANSLATE_INFO[] _INFO;
        }

        /// <summary>
        /// Whole-profile image in the byte order GetProfile parses: two 80-entry key tables (320
        /// bytes), the 26-byte light block, an 80-entry rapid-trigger table (640 bytes), two SOCD
        /// bytes, ten function-parameter items and twenty 21-byte magnetism records (420 bytes).
        /// Reordering or resizing any field shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PROFILE_TYPE
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public BUTTON_FUNCTION_DATA_2[] KeyTableFN;
            public DEVICE_LIGHT_INFO LightInfo;
            public KEY_RAPID_TRIGGER_INFO_2 RapidTriggerTable;
            public byte cbSocdSwith;
            public byte cbSocdstate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public DEVICE_DATA_ITEM_EX[] FunctionParamTable;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public KEY_MAGNETISM_INFO[] MagnetismInfoTable;
        }

        /// <summary>
        /// Holds the same kinds of tables in a different order, with 68-entry rapid-trigger and
        /// parameter tables, so its bytes are not interchangeable with PROFILE_TYPE.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PROFILE_TYPE_OLD
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public BUTTON_FUNCTION_DATA_2[] KeyTableFN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public FunctionParam_2[] FunctionParamTable2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public KEY_MAGNETISM_INFO[] MagnetismInfoTable;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
            public KEY_RAPID_TRIGGER_INFO[] RapidTriggerTable;
            public DEVICE_LIGHT_INFO LightInfo;
        }
        /// <summary>
        /// Five setting bytes then seven 3-byte colors, 26 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_LIGHT_INFO
        {
            public byte cbLightOn;
            public byte cbLightEffect;
            public byte cbLightBrightness;
            public byte cbLightSpeed;
            public byte cbCurrentledColorIndexe;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public LED_COLOR[] LedColor;
        }

        #region SDk
        /// <summary>
        /// 设备数据回调
        /// </summary>
        /// <param name="_lpszDevicePath"></param>
        /// <param name="_dwCode"></param>
        /// <param name="_lpcbData"></param>
        /// <param name="_dwDataBytes"></param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void LPFN_FW_UPDATE_PROGRESS
             ([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, uint _dwCode,
            nint _lpcbData, uint _dwDataBytes);
        #endregion

        /// <summary>
        /// 80 two-byte function pairs, 160 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BUTTON_FUNCTION_DATA_2
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public BUTTON_FUNCTION_DATA[] KeyTable;

        }
        /// <summary>
        /// 68 FunctionParam entries, each wrapping one MACRO_DATA_EX2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FunctionParam_2
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68, ArraySubType = UnmanagedType.Struct)]
            public FunctionParam[] FunctionParamTable;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_MAGNETISM_INFO_MT
        {
            public KEY_DKS_MT_KEY_INFO_MT MTKey;

        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_MAGNETISM_INFO_TGL
        {
            public KEY_DKS_MT_KEY_INFO_TGL TGLKey;
        }
        /// <summary>
        /// Matches MACRO_DATA_EX2 field for field, except that its header is this class's
        /// DEVICE_DATA_HEAD rather than kmp_SDK's.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_ITEM_EX
        {
            public uint dwVersion;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;
            public SYSTEMTIME stCreate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;

            public DEVICE_DATA_HEAD DeviceDataItem;
            public MACRO_DATA Macro_Data;
        }
        /// <summary>
        /// A 16-bit size then a 32-byte name field, 34 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_HEAD
        {
            public ushort wSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }
        /// <summary>
        /// Three bytes: red, green, blue.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LED_COLOR
        {
            public byte cbRed;
            public byte cbGreen;
            public byte cbBlue;
        }
        /// <summary>
        /// An opaque 1660-byte block carried as raw bytes with no field structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LONG_FUNCTION_PARAM_ITEM
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1660)]
            public byte[] LONG_FUNCTION_PARAM_ITEM_SIZE;
        }
        /// <summary>
        /// An opaque 38-byte block carried as raw bytes with no field structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SHORT_FUNCTION_PARAM_ITEM
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
            public byte[] SHORT_FUNCTION_PARAM_ITEM_SIZE;
        }
        /// <summary>
        /// 80 entries × 8 bytes = 640 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_RAPID_TRIGGER_INFO_2
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public KEY_RAPID_TRIGGER_INFO[] RapidTriggerTable;
        }


        /// <summary>
        /// Two bytes: a distance byte then a key code byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MULTI_KEY_RAPID_TRIGGER_INFO
        {
            public byte cbDistance;//按下和触发 中间的距离
            public byte cbVkCode;
        }

        /// <summary>
        /// Holds the same two bytes that DeviceApi_GetCustomData and DeviceApi_SetCustomData pass
        /// separately.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CUSTOM_DATA
        {
            public byte cbTachyonMode;
            public byte cbFocusMode;
        }

        #endregion
    }
}
