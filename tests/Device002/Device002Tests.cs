using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace Suite.Tests.Device002
{
    /// <summary>
    /// 002_DeviceUI's own pieces. Its build is named DeviceUI like 003's, which the tests reference,
    /// so it is loaded as the program loads the plug-in, by Assembly.LoadFile from its own output
    /// folder, and reached by reflection. The constructor loads its strings, as Device's does.
    /// </summary>
    public class Device002Tests
    {
        private static readonly Assembly Plugin = Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory
            .Replace(Path.Combine("tests", "bin"), Path.Combine("002_DeviceUI", "bin")), "DeviceUI.dll"));

        private static Type T(string name) => Plugin.GetType("DeviceUI." + name, true);

        private static object Field(string type, string name) => T(type).GetField(name).GetValue(null);

        private static string FindString(string key) => (string)T("Internationalization").GetMethod("FindString", new[] { typeof(string) }).Invoke(null, new object[] { key });

        public Device002Tests()
        {
            T("Internationalization").GetMethod("Initialize").Invoke(null, new object[] { "DeviceUI", "Multilanguage" });
        }

        [Fact]
        public void Strings_come_from_the_embedded_resource_and_a_missing_key_gives_the_key()
        {
            Assert.Equal("Apply", FindString("Utility.Main.Apply"));
            Assert.Equal("en", FindString("CultureName"));
            Assert.Equal("Utility.No.Such", FindString("Utility.No.Such"));
        }

        [Fact]
        public void Function_names_are_localised_and_key_labels_are_found_by_code()
        {
            Assert.Equal("Play/Pause", ((Dictionary<int, string>)Field("Function.FunctionClass", "GetFunctionName"))[179]);
            Assert.Equal("Left button", ((Dictionary<int, string>)Field("Function.FunctionClass", "GetFunctionName"))[1]);
            Assert.Equal(3, ((Dictionary<int, int>)Field("Function.FunctionClass", "MediaList"))[1]);
            Assert.Equal("ESC", ((Dictionary<int, string>)Field("Function.FunctionClass", "BtnShow"))[27]);
        }

        [Fact]
        public void Firmware_versions_are_kept_when_the_config_file_cannot_be_read()
        {
            // The file lies under %ProgramData%, which the tests don't write; a failed read keeps
            // the values already held.
            FieldInfo version = T("Function.MyXml").GetField("int_version");
            version.SetValue(null, 0x0105);
            T("Function.MyXml").GetMethod("ReadXml").Invoke(null, null);
            Assert.Equal(0x0105, version.GetValue(null));
        }
    }
}
