/*
 * Tests the device-report pipeline, the shipped app settings and the update check against a local
 * test server. Report subscribes a collector to DeviceMonitor's static event, pushes a parsed
 * report through, and unsubscribes in a finally block, so each call returns only its own events.
 * VersionCheckTests shares a CloudServerFixture through an xUnit collection, changes the server's
 * AppVersion for two checks and then restores it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using GalreLin.Class;
using Newtonsoft.Json.Linq;
using Suite.Tests.Common;
using UtilityUI;
using UNI.AppCommon5;
using UtilityUI.Class;
using Xunit;

namespace Suite.Tests.Utility
{
    public class DeviceListTests
    {
        // The program's folder: the shipped Configs.xml, version.txt and settings are copied beside the tests.
        internal static readonly string StartPath = File_Common.Get_StartPathDirectory();

        /// <summary>What MainWindow does with a device service report: DeviceInfoProcess, then DeviceMonitor.</summary>
        static List<JObject> Report(string strReport, int iArrival)
        {
            List<JObject> lstInfo = new List<JObject>();
            // Collects every info object the monitor raises; Report returns this list, so an
            // unknown device gives an empty list.
            DeviceMonitor.Devices_Msg handler = (enable, id, info) => lstInfo.Add(info);
            // Devices_msg is static, so without the finally-unsubscribe later calls would keep
            // appending into earlier lists.
            DeviceMonitor.Devices_msg += handler;
            try
            {
                DeviceMonitor.Get_Device_Msg(DeviceInfoProcess.GetDeviceConfigInfo(strReport, StartPath, "Configs.xml", iArrival, new List<string>()));
            }
            finally { DeviceMonitor.Devices_msg -= handler; }
            return lstInfo;
        }

        [Fact]
        public void Known_device_arrives_with_its_plugin_and_an_unknown_one_is_not_listed()
        {
            // Assert.Single requires exactly one event for a known device.
            JObject info = Assert.Single(Report(@"DEVICE_ID=\\?\hid#VID_1A81&PID_206F&mi_02#8&39fa6fe&0&0000;DEVICE_CONNECT=Wireless;", 1));
            // Every key LoadDeviceList reads is there: the service's win, Configs.xml gives the rest.
            foreach (string key in new[] { "DEVICE_ARRIVAL", "DEVICE_ID", "DEVICE_CONNECT", "DEVICE_WORKSAPCE_PATH", "DEVICE_UI", "DEVICE_ICON",
                "DEVICE_DAEMON", "DEVICE_NAME", "DEVICE_ENABLE", "FWversion", "USBexe", "OTAexe", "BLEexe" })
                Assert.NotNull(info[key]);
            Assert.Equal("1", (string)info["DEVICE_ARRIVAL"]);
            Assert.Equal("Wireless", (string)info["DEVICE_CONNECT"]);
            Assert.Equal("DeviceUI.dll", (string)info["DEVICE_UI"]);
            Assert.Equal(Path.Combine(StartPath, "eS HE 70"), (string)info["DEVICE_WORKSAPCE_PATH"]);

            // The arrival flag passes through unchanged (0 gives "0"), and the lower-case form of
            // the ID is expected to match too.
            Assert.Equal("0", (string)Assert.Single(Report(@"DEVICE_ID=\\?\hid#vid_1a81&pid_206f&mi_02#8", 0))["DEVICE_ARRIVAL"]);
            // A device ID absent from Configs.xml raises no event at all.
            Assert.Empty(Report(@"DEVICE_ID=\\?\hid#vid_17ef&pid_6117&mi_02#8;DEVICE_ENABLE=1;", 1));
        }

        [Fact]
        public void Shipped_settings_name_the_cloud_stand_in_and_give_numbers_where_they_are_converted()
        {
            // Opens the config file beside the tests rather than the test host's own; the plain
            // concatenation relies on StartPath ending in a separator.
            KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = StartPath + "UtilityUI.exe.config" }, ConfigurationUserLevel.None).AppSettings.Settings;
            Assert.Equal("http://127.0.0.1:18080", settings["BaseURL"].Value);
            foreach (string key in new[] { "LoadDeviceUI_Delay", "AuthorizedList_limit", "Abbr_AuthorizedProduct", "TestStress_Device_Value", "TestStress_AuthorizedList_Value" })
                Convert.ToInt32(settings[key].Value);
        }
    }

    /// <summary>
    /// One fixture instance is shared by every class in this collection, and those classes do not
    /// run in parallel with each other.
    /// </summary>
    [Collection("CloudServer")]
    public class VersionCheckTests
    {
        readonly CloudServerFixture m_fixture;

        public VersionCheckTests(CloudServerFixture fixture) { m_fixture = fixture; }

        [Fact]
        public async Task Version_check_asks_the_update_url_in_version_txt()
        {
            BootCheckVersion bootCheckVersion = new BootCheckVersion();
            List<string> lstVersion = bootCheckVersion.ReadVersion(DeviceListTests.StartPath + "version.txt");
            // GetVersion reduces the first line of version.txt to the dotted number, as the next
            // assertion shows.
            string strCurVersion = bootCheckVersion.GetVersion(lstVersion[0]);
            Assert.Equal("0.2.6.37", bootCheckVersion.GetVersion("V0.2.6.37_20230602_Publish"));

            List<VersionStatus> lstStatus = new List<VersionStatus>();
            bootCheckVersion.Update_Event += (status, flag) => lstStatus.Add(status);
            string strOldVersion = m_fixture.Server.AppVersion;
            try
            {
                m_fixture.Server.AppVersion = strCurVersion;
                // Server version equal to ours gives Newest.
                await bootCheckVersion.CheckNew(strCurVersion, lstVersion[1], false);
                m_fixture.Server.AppVersion = "0.2.10.0";
                // Server reporting a higher version gives Renewable.
                await bootCheckVersion.CheckNew(strCurVersion, lstVersion[1], false);
            }
            finally { m_fixture.Server.AppVersion = strOldVersion; }
            // A URL the server lacks gives Null.
            await bootCheckVersion.CheckNew(strCurVersion, m_fixture.BaseURL + "/app/missing.txt", false);

            // The exact order also proves each CheckNew raised the event only once.
            Assert.Equal(new List<VersionStatus> { VersionStatus.Newest, VersionStatus.Renewable, VersionStatus.Null }, lstStatus);
        }
    }
}
