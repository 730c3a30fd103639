/*
 * Exercises the cloud account client APIs against an in-process server, and also a few local
 * helpers: property mapping, the static session user, and export of a DataTable to spreadsheet
 * XML. One CloudServerFixture is shared by every test in the CloudServer collection. Its server
 * keeps its users and issued codes from one test to the next, so each test works on phone numbers
 * of its own. Tests read the issued SMS code straight from the server through GetSmsCode rather
 * than from a message, so a code request must come before that read.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;
using Xunit;

namespace Suite.Tests.Common
{
    /// <summary>Runs the cloud account stand-in in-process at the port of the BaseURL setting.</summary>
    public class CloudServerFixture : IDisposable
    {
        /// <summary>
        /// Read once from configuration; the server listens on this URL's port, and every request
        /// URL is built from it.
        /// </summary>
        public readonly string BaseURL = Config_Common.Get_KeyValue("BaseURL");
        public readonly CloudServer.Server Server;

        public CloudServerFixture()
        {
            // Only the port of BaseURL is used to start the server; the host part plays no role
            // here.
            Server = new CloudServer.Server(new Uri(BaseURL).Port);
            Server.Start();
        }

        /// <summary>
        /// xUnit disposes the collection fixture after the last test of the collection, which stops
        /// the server.
        /// </summary>
        public void Dispose() { Server.Stop(); }
    }

    /// <summary>Test classes that talk to the stand-in join this collection, so one server runs at a time.</summary>
    [CollectionDefinition("CloudServer")]
    public class CloudServerCollection : ICollectionFixture<CloudServerFixture> { }

    [Collection("CloudServer")]
    public class CommonTests
    {
        readonly CloudServerFixture m_fixture;
        string BaseURL => m_fixture.BaseURL;

        public CommonTests(CloudServerFixture fixture) { m_fixture = fixture; }

        Task<VerifyCodeInfo_Response> SendSmsCode(string kind, string phone)
        {
            // kind picks the endpoint: "register" maps to /sms/get-register-sms-code and "login"
            // to /sms/get-login-sms-code. The prefix is always 86.
            return SmsVerifyCodeAPI.GetVerifyCode(BaseURL + "/sms/get-" + kind + "-sms-code", new VerifyCodeInfo_Request { phone = phone, prefix = "86" });
        }

        Task<RegistInfo> Create(string phone, string smsCode)
        {
            return RegistInfoAPI.CreateUserInfo(BaseURL + "/user/create", new RegistInfo_Request
            { phone = phone, prefix = "86", password = "secret1", username = "用户" + phone, sms_code = smsCode });
        }

        async Task Register(string phone)
        {
            await SendSmsCode("register", phone);
            // The code is the one the server issued to this phone, so the code request above must
            // run first.
            Assert.Equal("success", (await Create(phone, m_fixture.Server.GetSmsCode(phone))).status);
        }

        Task<ExistsPhoneInfo_Response> ExistsPhone(string phone)
        {
            return ExistsPhoneAPI.GetIsExistsPhoneNumber(BaseURL + "/user/exists-phone", new ExistsPhoneInfo_Request { phone = phone, prefix = "86" });
        }

        [Fact]
        public async Task Exists_phone_tells_a_registered_phone_from_a_new_one()
        {
            // Asked before registration, the call still succeeds and reports user_exists 0; after
            // registration it reports 1.
            ExistsPhoneInfo_Response before = await ExistsPhone("13900000001");
            Assert.Equal(Enum_WebAPI.status.success.ToString(), before.status);
            Assert.Equal(0, before.data.user_exists);
            await Register("13900000001");
            Assert.Equal(1, (await ExistsPhone("13900000001")).data.user_exists);
        }

        [Fact]
        public async Task Register_sms_code_is_issued_only_for_a_new_phone()
        {
            Assert.Equal("success", (await SendSmsCode("register", "13900000002")).status);
            // The issued code is exactly six digits.
            Assert.Matches("^[0-9]{6}$", m_fixture.Server.GetSmsCode("13900000002"));
            await Register("13900000003");
            // A register code for a phone that is already registered is refused with an error
            // status and a non-empty message.
            VerifyCodeInfo_Response again = await SendSmsCode("register", "13900000003");
            Assert.Equal("error", again.status);
            Assert.False(string.IsNullOrEmpty(again.message));
        }

        [Fact]
        public async Task Register_creates_the_user_and_refuses_a_wrong_sms_code()
        {
            await SendSmsCode("register", "13900000004");
            string code = m_fixture.Server.GetSmsCode("13900000004");
            // The wrong code is chosen so it surely differs from the issued one: if the server
            // issued 000000, 111111 is sent, otherwise 000000.
            Assert.Equal("error", (await Create("13900000004", code == "000000" ? "111111" : "000000")).status);
            RegistInfo created = await Create("13900000004", code);
            Assert.Equal("success", created.status);
            Assert.Equal("13900000004", created.data.phone);
            Assert.Equal("用户13900000004", created.data.username);
            // A second create for the same phone with the same code is refused.
            Assert.Equal("error", (await Create("13900000004", code)).status);
        }

        [Fact]
        public async Task Login_by_sms_code_gives_a_token_once_per_code()
        {
            await Register("13900000005");
            Assert.Equal("success", (await SendSmsCode("login", "13900000005")).status);
            string code = m_fixture.Server.GetSmsCode("13900000005");
            var request = new LoginSmsInfo_Request { phone = "13900000005", prefix = "86", sms_code = code };
            LoginInfo login = await LoginInfoAPI.LoginSMS(BaseURL + "/user/login-sms", request);
            Assert.Equal("success", login.status);
            Assert.False(string.IsNullOrEmpty(login.data.access_token));
            // Sending the same request again fails, so a code logs in only once.
            Assert.Equal("error", (await LoginInfoAPI.LoginSMS(BaseURL + "/user/login-sms", request)).status);
            // A login code is refused for a phone that was never registered.
            Assert.Equal("error", (await SendSmsCode("login", "13900000006")).status);
        }

        [Fact]
        public async Task Country_list_holds_the_prefixes()
        {
            AreaInfo areaInfo = await AreaInfoAPI.GetAreaInfo(BaseURL);
            Assert.Equal("success", areaInfo.status);
            // The list must carry at least one entry with prefix 86, the prefix every request here
            // uses.
            Assert.Contains(areaInfo.data.list, area => area.prefix == "86");
        }

        [Fact]
        public void MappingProperty_copies_properties_of_the_same_name()
        {
            var userInfo = new SubData_UserInfo { user_id = 7, username = "张三", phone = "13900000007", total_assets = 48.9m };
            // Properties of SubData_UserInfo whose names also exist on SubData_RegistInfo are
            // copied; only username and phone are checked.
            SubData_RegistInfo mapped = ReflectProcess.MappingProperty<SubData_RegistInfo, SubData_UserInfo>(userInfo);
            Assert.Equal("张三", mapped.username);
            Assert.Equal("13900000007", mapped.phone);
        }

        [Fact]
        public void SettingFullUserInfo_puts_the_user_into_the_session()
        {
            var userInfo = new SubData_UserInfo { user_id = 7, username = "张三", phone = "13900000007", prefix = "86", total_assets = 48.9m };
            // FullUserInfo is static, so the values set here stay in place for any later code in
            // the same process.
            ReflectProcess.SettingFullUserInfo(userInfo, "token7");
            Assert.Equal(7, FullUserInfo.user_id);
            Assert.Equal("13900000007", FullUserInfo.phone);
            Assert.Equal(48.9m, FullUserInfo.total_assets);
            Assert.Equal("token7", FullUserInfo.access_token);
        }

        [Fact]
        public void OutputToExcel_writes_a_header_row_and_one_row_per_data_row()
        {
            DataTable table = new DataTable("Keys");
            table.Columns.Add("Key");
            table.Columns.Add("Count", typeof(int));
            table.Rows.Add("A", 3);
            table.Rows.Add("B", 5);
            // A fresh GUID file name keeps separate runs from writing to the same file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.True(LogProcess.OutputToExcel(table, path));
            XmlDocument saved = new XmlDocument();
            saved.Load(path);
            // Each Row element's InnerText joins the text of its cells, so the header row reads
            // KeyCount and the data rows read A3 and B5.
            var rows = saved.GetElementsByTagName("Row").Cast<XmlElement>().Select(row => row.InnerText).ToList();
            Assert.Equal(new[] { "KeyCount", "A3", "B5" }, rows);
            File.Delete(path);
            // A null table makes the export return false.
            Assert.False(LogProcess.OutputToExcel(null, path));
        }

        [Fact]
        public void OutputToExcel_writes_spreadsheet_xml_that_readers_understand()
        {
            // Elements and most attributes are in the spreadsheet namespace; the font's Family
            // attribute is in the excel namespace.
            const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
            DataTable table = new DataTable("Keys");
            table.Columns.Add("Key");
            table.Rows.Add("A");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.True(LogProcess.OutputToExcel(table, path));
            XmlDocument saved = new XmlDocument();
            saved.Load(path);
            // The file is deleted as soon as it is loaded, before the asserts, so a failed assert
            // leaves no file behind.
            File.Delete(path);
            // The worksheet is named after the DataTable, here Keys.
            Assert.Equal("Keys", ((XmlElement)saved.GetElementsByTagName("Worksheet", ss)[0]).GetAttribute("Name", ss));
            // The first cell in the document, the header cell, carries the style ID s16.
            Assert.Equal("s16", ((XmlElement)saved.GetElementsByTagName("Cell", ss)[0]).GetAttribute("StyleID", ss));
            Assert.Equal("Swiss", ((XmlElement)saved.GetElementsByTagName("Font", ss)[0]).GetAttribute("Family", "urn:schemas-microsoft-com:office:excel"));
            // Created is an ISO 8601 UTC time, whatever the culture.
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}Z$", saved.GetElementsByTagName("Created")[0].InnerText);
        }
    }
}
