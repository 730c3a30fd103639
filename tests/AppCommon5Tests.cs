/*
 * Checks two helpers from UNI.AppCommon5: quoting a string in the JSON manner, and writing and
 * reading INI items in a temporary file.
 */
using System.IO;
using UNI.AppCommon5;
using Xunit;

namespace Suite.Tests
{
    public class AppCommon5Tests
    {
        [Fact]
        public void Add_DoubleQuote_escapes_a_json_string()
        {
            // Quoting wraps the text in double quotes and escapes both the quote and the
            // backslash, so a"b\c becomes "a\"b\\c".
            Assert.Equal("\"a\\\"b\\\\c\"", "a\"b\\c".Add_DoubleQuote());
        }

        [Fact]
        public void Ini_item_is_written_replaced_and_read_back()
        {
            string path = Path.GetTempFileName();
            INI_Common.Write_Item("TestDongle", "DongleFlag", "true", path);
            INI_Common.Write_Item("TestDongle", "hwnd", "7", path);
            // Writing DongleFlag a second time must replace the earlier value, so the read below
            // gives false.
            INI_Common.Write_Item("TestDongle", "DongleFlag", "false", path);
            Assert.Equal("false", INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "x", path));
            // A key read from a section that doesn't hold it gives back the default that was
            // passed in.
            Assert.Equal("x", INI_Common.Read_KeyValue("Other", "hwnd", "x", path));
        }
    }
}
