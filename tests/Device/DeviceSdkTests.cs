extern alias DeviceUIAsm;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using DeviceUIAsm::DeviceUI.SDK;
using MacroUI;
using Xunit;
using static DeviceUIAsm::DeviceUI.SDK.Device_SDK;

namespace Suite.Tests.Device
{
    /// <summary>
    /// The device plug-in's Device_SDK against the daemon stand-in, each test on a keyboard of its
    /// own. The wrappers that map the onboard profile's localized name need WPF, which Mono lacks:
    /// profiles are read and exported through the SDK's own imports instead.
    /// </summary>
    public class DeviceSdkTests
    {
        /// <summary>
        /// Name of the onboard profile: the one current on a fresh device, and the one Profile
        /// reads by default.
        /// </summary>
        private const string Onboard = "板载配置";
        /// <summary>
        /// A HID-style device path made unique by a GUID.
        /// </summary>
        private readonly string dev = "\\\\?\\hid#test-" + Guid.NewGuid();

        private static object Import(string name, params object[] args)
        {
            // Looks up a non-public static method of Device_SDK by name and calls it; the
            // arguments must match its parameters in number and type.
            return typeof(Device_SDK).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        private PROFILE_TYPE Profile(string name = Onboard)
        {
            // A zeroed struct becomes a byte buffer of the struct's size. The daemon fills that
            // buffer, and it is then turned back into the struct.
            byte[] data = kmp_SDK.StructToBytes(new PROFILE_TYPE());
            Assert.True((bool)Import("DeviceApi_GetProfile", new StringBuilder(dev), new StringBuilder(name), data, data.Length));
            return (PROFILE_TYPE)kmp_SDK.ByteToStruct(data, typeof(PROFILE_TYPE));
        }

        [Fact]
        public void Struct_sizes_match_the_daemon_layout()
        {
            // These sizes must match the daemon's layout; any change to a field of these structs
            // changes the byte count and breaks marshalling.
            Assert.Equal(25718, kmp_SDK.getSizeof(new PROFILE_TYPE()));
            Assert.Equal(21, Marshal.SizeOf(typeof(KEY_MAGNETISM_INFO)));
            Assert.Equal(9, Marshal.SizeOf(typeof(RAPID_TRIGGER_TRANSLATE_INFO)));
            Assert.Equal(26, Marshal.SizeOf(typeof(DEVICE_LIGHT_INFO)));
            Assert.Equal(2431, Marshal.SizeOf(typeof(DEVICE_DATA_ITEM_EX)));
            Assert.Equal(2431, Marshal.SizeOf(typeof(MacroAPI.MACRO_DATA_EX)));
        }

        [Fact]
        public void Profiles_are_added_renamed_and_deleted_by_name()
        {
            // A fresh device holds 5 profiles, with the onboard one current.
            Assert.Equal(5, GetProfileCount(dev));
            Assert.Equal(Onboard, GetCurrentProfile(dev));
            Assert.True(AddProfile(dev, "Profile 5"));
            // Adding a name that already exists fails, and so does renaming onto a name that
            // exists.
            Assert.False(AddProfile(dev, "Profile 5"));
            Assert.True(SetProfileName(dev, "Profile 5", "Race"));
            Assert.False(SetProfileName(dev, "Race", "Profile 1"));
            Assert.Equal(6, GetProfileCount(dev));
            Assert.True(DeleteProfile(dev, "Race"));
            // The onboard profile cannot be deleted; after one add and one delete the count is
            // back at 5.
            Assert.False(DeleteProfile(dev, Onboard));
            Assert.Equal(5, GetProfileCount(dev));
        }

        [Fact]
        public void Current_profile_is_read_when_it_is_not_the_first()
        {
            // The daemon writes the current profile's index, a DWORD, beside the name.
            Assert.True((bool)Import("DeviceApi_SetCurrentProfile", new StringBuilder(dev), new StringBuilder("Profile 3")));
            // Each of the 100 reads must give Profile 3.
            for (int i = 0; i < 100; i++)
            {
                Assert.Equal("Profile 3", GetCurrentProfile(dev));
            }
            GC.Collect();
        }

        [Fact]
        public void Key_function_is_set_on_its_layer_and_restored()
        {
            // In the onboard profile, layer 0 key 41 starts with function index 65.
            Assert.Equal(65, Profile().KeyTableFN[0].KeyTable[41].cbFunctionIndex);
            // The Fn layout's first key, " ", has no code in Fn_KeyBox: the page's Tag is null, 0.
            Assert.Equal(Convert.ToByte(DeviceUIAsm::DeviceUI.Relation_Table.Fn_KeyBox[" "]), Profile().KeyTableFN[1].KeyTable[0].cbFunctionIndex);
            // The arguments are the device, the layer, the key index and the function index, as
            // the read-back below shows.
            Assert.True(SetKeyFunction(dev, 1, 41, 0xB3));
            Assert.True(SetKeyFunction(dev, 0, 42, 0x01));
            PROFILE_TYPE p = Profile();
            Assert.Equal(0xB3, p.KeyTableFN[1].KeyTable[41].cbFunctionIndex);
            // Writing layer 1 leaves the same key on layer 0 unchanged.
            Assert.Equal(65, p.KeyTableFN[0].KeyTable[41].cbFunctionIndex);
            Assert.Equal(0x01, p.KeyTableFN[0].KeyTable[42].cbFunctionIndex);
            // Changes go only to the current profile: Profile 1 keeps 83 on layer 0 key 42.
            Assert.Equal(83, Profile("Profile 1").KeyTableFN[0].KeyTable[42].cbFunctionIndex);
        }

        [Fact]
        public void Macro_on_a_key_is_read_back_with_its_loop_mode()
        {
            MacroAPI.MACRO_DATA_EX m = new MacroAPI.MACRO_DATA_EX();
            m.Head.szMacroID = new byte[128];
            Encoding.Unicode.GetBytes("m-1").CopyTo(m.Head.szMacroID, 0);
            m.MacroData.Head.chName = new byte[32];
            Encoding.UTF8.GetBytes("Combo").CopyTo(m.MacroData.Head.chName, 0);
            // cbFlag is the field read back as the loop mode.
            m.MacroData.Data.cbFlag = 3;
            m.MacroData.Data.KeyTable = new MacroAPI.MACRO_KEY_DATA[512];
            m.MacroData.Data.KeyTable[0] = new MacroAPI.MACRO_KEY_DATA { cbVkCode = 0x41, wHeigSpanTime_LowKeyState = 0x8014 };
            // The macro is stored for key 5 with function index 0x98.
            Assert.True(SetMacro(dev, 5, 0x98, m));

            MacroAPI.MACRO_DATA_EX read = GetKeyFunction(dev, 5, 0x98);
            Assert.Equal("Combo", BitCalc.GetStrID(read.MacroData.Head.chName));
            Assert.Equal("m-1", BitCalc.GetStrID(read.Head.szMacroID));
            Assert.Equal(3, read.MacroData.Data.cbFlag);
            Assert.Equal(0x8014, read.MacroData.Data.KeyTable[0].wHeigSpanTime_LowKeyState);
            // Storing the macro also sets key 5 on layer 0 to that function index.
            Assert.Equal(0x98, Profile().KeyTableFN[0].KeyTable[5].cbFunctionIndex);
            // A key with no stored macro reads back a record whose cbFlag is 0.
            Assert.Equal(0, GetKeyFunction(dev, 6, 0x98).MacroData.Data.cbFlag);
        }

        [Fact]
        public void Dks_hold_tap_and_toggle_records_are_read_back_per_key()
        {
            // The mode 3 record fills its DKS part and the mode 0 record fills its MT part; each
            // is read back through the part that matches its mode.
            KEY_MAGNETISM_INFO dks = new KEY_MAGNETISM_INFO { cbDKSMode = 3 };
            dks.DKS.cbTriggerPos0 = 20;
            dks.DKS.cbTriggerPos3 = 72;
            dks.DKS.key2.wStatus = 0x0101;
            dks.DKS.key2.cbFunData.cbFunctionIndex = 0x42;
            KEY_MAGNETISM_INFO mt = new KEY_MAGNETISM_INFO { cbDKSMode = 0 };
            mt.MT.MTKey.wPressTime = 250;
            mt.MT.MTKey.cbPressFunData.cbFunctionIndex = 0xA2;
            // The arguments are the record, the layer, the device, the key and the function index;
            // the two calls put different records on layers 0 and 1 of key 10.
            Assert.True(SetDKS(dks, 0, dev, 10, 0xDA));
            Assert.True(SetDKS(mt, 1, dev, 10, 0xDA));

            KEY_MAGNETISM_INFO read = GetKeyDKSFunction(dev, 0, 10);
            Assert.Equal(3, read.cbDKSMode);
            Assert.Equal(72, read.DKS.cbTriggerPos3);
            Assert.Equal(0x0101, read.DKS.key2.wStatus);
            Assert.Equal(0x42, read.DKS.key2.cbFunData.cbFunctionIndex);
            read = GetKeyDKSFunction(dev, 1, 10);
            Assert.Equal(0, read.cbDKSMode);
            Assert.Equal(250, read.MT.MTKey.wPressTime);
            Assert.Equal(0xA2, read.MT.MTKey.cbPressFunData.cbFunctionIndex);
            // Only layer 1 is checked for key 10's function index 0xDA.
            Assert.Equal(0xDA, Profile().KeyTableFN[1].KeyTable[10].cbFunctionIndex);
        }

        [Fact]
        public void Rapid_trigger_is_set_per_key_and_for_all_keys_on_each_layer()
        {
            // The array has 79 slots but the count passed is 2, so only records 0 and 1, for keys
            // 3 and 7, are sent.
            RAPID_TRIGGER_TRANSLATE_INFO[] records = new RAPID_TRIGGER_TRANSLATE_INFO[79];
            records[0] = new RAPID_TRIGGER_TRANSLATE_INFO { cbIndex = 3, Data = new KEY_RAPID_TRIGGER_INFO { cbFlag = 5, cbMakePos = 30, cbBreakPos = 30, cbTriggerDistance = 4 } };
            records[1] = new RAPID_TRIGGER_TRANSLATE_INFO { cbIndex = 7, Data = records[0].Data };
            Assert.True(SetTRIGGER_TRANSLATE_Single_79(dev, records, 2));
            // cbIndex 0xFF marks a record for all keys; the fourth argument, 1, picks the layer.
            RAPID_TRIGGER_TRANSLATE_INFO[] all = { new RAPID_TRIGGER_TRANSLATE_INFO { cbIndex = 0xFF, Data = new KEY_RAPID_TRIGGER_INFO { cbTriggerDistance = 12 } } };
            Assert.True(SetTRIGGER_TRANSLATE_Glo(dev, all, 1, 1, 2));

            KEY_RAPID_TRIGGER_INFO key7 = GetKEY_RAPID_TRIGGER_INFO(dev, 7).Data;
            Assert.Equal(7, GetKEY_RAPID_TRIGGER_INFO(dev, 7).cbIndex);
            Assert.Equal(5, key7.cbFlag);
            Assert.Equal(30, key7.cbMakePos);
            Assert.Equal(4, key7.cbTriggerDistance);
            // Key 8 is not among the per-key records, so it keeps the default make position 24.
            Assert.Equal(24, GetKEY_RAPID_TRIGGER_INFO(dev, 8).Data.cbMakePos);
            KEY_RAPID_TRIGGER_INFO fn7 = GetKEY_RAPID_TRIGGER_INFO(dev, 7, 1).Data;
            // On layer 1 the global record gives distance 12 while the make position stays at its
            // default of 24; layer 0 key 7 keeps its own values.
            Assert.Equal(12, fn7.cbTriggerDistance);
            Assert.Equal(24, fn7.cbMakePos);
            // The per-key values also appear in the profile's rapid trigger table under key 3.
            Assert.Equal(30, Profile().RapidTriggerTable.RapidTriggerTable[3].cbMakePos);
        }

        [Fact]
        public void Global_rapid_trigger_record_is_sent_whatever_size_is_passed()
        {
            // The actuation page passed its value, here 30 (1.5 mm), as the size.
            RAPID_TRIGGER_TRANSLATE_INFO[] all = { new RAPID_TRIGGER_TRANSLATE_INFO { cbIndex = 0xFF, Data = new KEY_RAPID_TRIGGER_INFO { cbMakePos = 30, cbBreakPos = 30 } } };
            // The third argument is 30 here, and the single record is still applied, as key 9
            // shows.
            Assert.True(SetTRIGGER_TRANSLATE_Glo(dev, all, 30, 0, 1));
            Assert.Equal(30, GetKEY_RAPID_TRIGGER_INFO(dev, 9).Data.cbMakePos);
        }

        [Fact]
        public void Backslash_key_of_both_layouts_is_named_as_in_the_table()
        {
            foreach (string layout in new[] { DeviceUIAsm::DeviceUI.Layout_Box.Apx_LayoutStr, DeviceUIAsm::DeviceUI.Layout_Box.Apx_Cus_LayoutStr })
            {
                // The layout strings are comma-separated quoted key names. The token holding |\ is
                // taken with its quotes stripped, and it must be a key of Normal_KeyBox.
                string name = Array.Find(layout.Split(','), t => t.Contains("|\\")).Replace("\"", "");
                Assert.True(DeviceUIAsm::DeviceUI.Relation_Table.Normal_KeyBox.ContainsKey(name), name);
            }
        }

        [Fact]
        public void Lighting_is_written_to_the_current_profile()
        {
            // The current profile is read first, so SettingLight receives every field back as it
            // was, with only the lighting fields changed.
            PROFILE_TYPE p = Profile();
            p.LightInfo.cbLightEffect = 3;
            p.LightInfo.cbLightSpeed = 1;
            p.LightInfo.cbCurrentledColorIndexe = 6;
            p.LightInfo.LedColor[6] = new LED_COLOR { cbRed = 1, cbGreen = 2, cbBlue = 3 };
            Assert.True(SettingLight(dev, p));

            DEVICE_LIGHT_INFO light = Profile().LightInfo;
            Assert.Equal(3, light.cbLightEffect);
            Assert.Equal(1, light.cbLightSpeed);
            Assert.Equal(6, light.cbCurrentledColorIndexe);
            Assert.Equal(2, light.LedColor[6].cbGreen);
            // Colour slot 0 was not touched and keeps its default red of 255.
            Assert.Equal(255, light.LedColor[0].cbRed);
        }

        [Fact]
        public void Socd_switch_is_kept_in_the_profile()
        {
            Assert.True(SetSocd(new StringBuilder(dev), 1));
            // Turning the switch on sets both cbSocdSwith and cbSocdstate to 1.
            Assert.Equal(1, Profile().cbSocdSwith);
            Assert.Equal(1, Profile().cbSocdstate);
            Assert.True(SetSocd(new StringBuilder(dev), 0));
            Assert.Equal(0, Profile().cbSocdSwith);
        }

        [Fact]
        public void Restore_factory_resets_only_its_part()
        {
            PROFILE_TYPE p = Profile();
            p.LightInfo.cbLightEffect = 5;
            SettingLight(dev, p);
            SetKeyFunction(dev, 0, 0, 0x70);
            SetTRIGGER_TRANSLATE_Glo(dev, new[] { new RAPID_TRIGGER_TRANSLATE_INFO { cbIndex = 0xFF, Data = new KEY_RAPID_TRIGGER_INFO { cbMakePos = 40, cbBreakPos = 40 } } }, 1, 0, 1);

            // Part 1 resets the key table, putting key 0 back to 27, and leaves the lighting
            // effect at 5.
            Assert.True(All_RestoreFactory(dev, 1));
            p = Profile();
            Assert.Equal(27, p.KeyTableFN[0].KeyTable[0].cbFunctionIndex);
            Assert.Equal(5, p.LightInfo.cbLightEffect);
            // Part 2 resets the lighting but not the rapid trigger values written above.
            Assert.True(All_RestoreFactory(dev, 2));
            Assert.Equal(0, Profile().LightInfo.cbLightEffect);
            Assert.Equal(40, Profile().RapidTriggerTable.RapidTriggerTable[9].cbMakePos);
            // Part 3 resets rapid trigger to the default make position of 24; part 4 is refused.
            Assert.True(All_RestoreFactory(dev, 3));
            Assert.Equal(24, Profile().RapidTriggerTable.RapidTriggerTable[9].cbMakePos);
            Assert.False(All_RestoreFactory(dev, 4));
        }

        [Fact]
        public void Exported_profile_is_imported_and_copied_onto_another()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            SetKeyFunction(dev, 0, 20, 0xAF);
            try
            {
                // The export is an SDK import called directly; it writes the onboard profile, with
                // key 20 set to 0xAF, to the file.
                Assert.True((bool)Import("DeviceApi_ExportProfile", new StringBuilder(dev), new StringBuilder(Onboard), new StringBuilder(file)));
                // The import adds the file's content as a new profile, so the count goes from 5 to
                // 6.
                Assert.True(ImportProfile(dev, file, "Imported"));
                Assert.Equal(6, GetProfileCount(dev));
                Assert.Equal(0xAF, Profile("Imported").KeyTableFN[0].KeyTable[20].cbFunctionIndex);
                Assert.False(ImportProfile(dev, file + ".missing", "Other"));
            }
            finally
            {
                // The file is deleted even when an assert fails.
                File.Delete(file);
            }
            // CoverProfile copies Imported onto Profile 2; a target name that does not exist is
            // refused.
            Assert.True(CoverProfile(dev, "Profile 2", "Imported"));
            Assert.Equal(0xAF, Profile("Profile 2").KeyTableFN[0].KeyTable[20].cbFunctionIndex);
            Assert.False(CoverProfile(dev, "Profile 9", "Imported"));
        }

        [Fact]
        public void Firmware_version_is_given_as_text_and_number()
        {
            string version = "";
            // The version comes back both as the return number and, through ref, as text: 0x0123
            // reads as V1.23.
            Assert.Equal(0x0123, GetFirmwareVersion(dev, ref version));
            Assert.Equal("V1.23", version);
        }
    }
}
