using System;
using System.IO;
using System.Text;
using MacroUI;
using Xunit;

namespace Suite.Tests.Macro
{
    /// <summary>The macro store through MacroAPI, against the device daemon stand-in's default store.</summary>
    public class MacroApiTests
    {
        /// <summary>
        /// Builds a macro with two steps on one key: state 1 with a span of 20, then state 0 with a
        /// span of 5.
        /// </summary>
        private static MacroAPI.MACRO_DATA_EX NewMacro(string id, string name, byte flag, byte key)
        {
            MacroAPI.MACRO_DATA_EX m = new MacroAPI.MACRO_DATA_EX();
            m.Head.dwVersion = 256;
            // The id is UTF-16 and the name UTF-8, each padded with zeros to the size of its
            // buffer.
            m.Head.szMacroID = Fixed(Encoding.Unicode.GetBytes(id), 128);
            m.Head.szDesc = new byte[520];
            m.Head.szAuthor = Fixed(Encoding.Unicode.GetBytes("anon"), 128);
            m.cbReserve = new byte[64];
            m.MacroData.Head.chName = Fixed(Encoding.UTF8.GetBytes(name), 32);
            m.MacroData.Data.cbFlag = flag;
            m.MacroData.Data.KeyTable = new MacroAPI.MACRO_KEY_DATA[512];
            m.MacroData.Data.KeyTable[0] = new MacroAPI.MACRO_KEY_DATA { cbVkCode = key, wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(20, 1) };
            m.MacroData.Data.KeyTable[1] = new MacroAPI.MACRO_KEY_DATA { cbVkCode = key, wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(5, 0) };
            // The size comes to 41, the value the read-back test expects.
            m.MacroData.Head.wSize = 35 + 6;
            return m;
        }

        private static byte[] Fixed(byte[] bytes, int len)
        {
            // Array.Resize pads with zeros, or drops any bytes past len.
            Array.Resize(ref bytes, len);
            return bytes;
        }

        private static bool Get(string id, out MacroAPI.MACRO_DATA_EX m)
        {
            m = new MacroAPI.MACRO_DATA_EX();
            // Returns false for an id not in the store; m is reset before the call.
            return MacroAPI.MacroApi_Get2(null, new StringBuilder(id), ref m);
        }

        [Fact]
        public void Added_macro_is_listed_with_its_name_and_id()
        {
            string id = Guid.NewGuid().ToString();
            int before = MacroAPI.MacroApi_GetCount(null);
            Assert.True(MacroAPI.MacroApi_Add(null, NewMacro(id, "宏 list", 1, 0x41)));
            Assert.Equal(before + 1, MacroAPI.MacroApi_GetCount(null));
            MacroAPI.MACRO_DATA_EX m = new MacroAPI.MACRO_DATA_EX();
            // A new macro is appended, so it sits at the index equal to the old count, and reading
            // one index past it fails.
            Assert.True(MacroAPI.MacroApi_Get1(null, before, ref m));
            Assert.Equal(id, MacroHelp.GetStrID(m.Head.szMacroID));
            Assert.Equal("宏 list", MacroHelp.GetStrID(m.MacroData.Head.chName));
            Assert.False(MacroAPI.MacroApi_Get1(null, before + 1, ref m));
        }

        [Fact]
        public void Macro_is_read_by_id_with_its_steps()
        {
            string id = Guid.NewGuid().ToString();
            MacroAPI.MacroApi_Add(null, NewMacro(id, "get", 0xFE, 0x42));
            Assert.True(Get(id, out MacroAPI.MACRO_DATA_EX m));
            Assert.Equal(0xFE, m.MacroData.Data.cbFlag);
            Assert.Equal(41, m.MacroData.Head.wSize);
            // The key table comes back with 512 entries, and the unused ones are zero.
            Assert.Equal(512, m.MacroData.Data.KeyTable.Length);
            Assert.Equal(0x42, m.MacroData.Data.KeyTable[1].cbVkCode);
            // 0x8014 is set16_bit(20, 1), the first step as NewMacro built it.
            Assert.Equal(0x8014, m.MacroData.Data.KeyTable[0].wHeigSpanTime_LowKeyState);
            Assert.Equal(0, m.MacroData.Data.KeyTable[2].cbVkCode);
            Assert.False(Get(Guid.NewGuid().ToString(), out m));
        }

        [Fact]
        public void Adding_a_macro_again_replaces_it()
        {
            string id = Guid.NewGuid().ToString();
            MacroAPI.MacroApi_Add(null, NewMacro(id, "old", 1, 0x41));
            int count = MacroAPI.MacroApi_GetCount(null);
            // Adding with an id already in the store replaces that macro and leaves the count
            // unchanged.
            Assert.True(MacroAPI.MacroApi_Add(null, NewMacro(id, "new", 0xFF, 0x43)));
            Assert.Equal(count, MacroAPI.MacroApi_GetCount(null));
            Get(id, out MacroAPI.MACRO_DATA_EX m);
            Assert.Equal("new", MacroHelp.GetStrID(m.MacroData.Head.chName));
            Assert.Equal(0xFF, m.MacroData.Data.cbFlag);
            Assert.Equal(0x43, m.MacroData.Data.KeyTable[0].cbVkCode);
        }

        [Fact]
        public void Deleted_macro_is_gone()
        {
            string id = Guid.NewGuid().ToString();
            MacroAPI.MacroApi_Add(null, NewMacro(id, "del", 1, 0x41));
            int count = MacroAPI.MacroApi_GetCount(null);
            Assert.True(MacroAPI.MacroApi_Delete(null, new StringBuilder(id)));
            Assert.Equal(count - 1, MacroAPI.MacroApi_GetCount(null));
            Assert.False(Get(id, out _));
            // Deleting the same id a second time fails.
            Assert.False(MacroAPI.MacroApi_Delete(null, new StringBuilder(id)));
        }

        [Fact]
        public void Exported_macro_imports_back_once()
        {
            string id = Guid.NewGuid().ToString();
            string name = "exp " + id.Substring(0, 8);
            // The file name is built from the macro name, which holds part of the GUID, so runs
            // don't write to the same file.
            string file = Path.Combine(Path.GetTempPath(), name + ".dat");
            MacroAPI.MACRO_DATA_EX macro = NewMacro(id, name, 3, 0x44);
            MacroAPI.MacroApi_Add(null, macro);
            // The macro is read back from the store before export, so the file holds the stored
            // form.
            Get(id, out macro);
            MacroAPI.MacroApi_Export1(macro, new StringBuilder(file));
            MacroAPI.MacroApi_Delete(null, new StringBuilder(id));
            // Importing after the delete puts the macro back under its old id.
            Assert.True(MacroAPI.MacroApi_Import(new StringBuilder(file), new MacroAPI.MACRO_DATA_EX()));
            Assert.True(Get(id, out MacroAPI.MACRO_DATA_EX m));
            Assert.Equal(name, MacroHelp.GetStrID(m.MacroData.Head.chName));
            Assert.Equal(3, m.MacroData.Data.cbFlag);
            Assert.Equal(0x44, m.MacroData.Data.KeyTable[1].cbVkCode);
            // The same macro is in the store now: a second import is refused.
            Assert.False(MacroAPI.MacroApi_Import(new StringBuilder(file), new MacroAPI.MACRO_DATA_EX()));
            File.Delete(file);
        }
    }

    public class MacroHelpTests
    {
        [Fact]
        public void Key_names_are_read_by_virtual_key_code()
        {
            // Loads the key name table; DataTable is read only after this call.
            MacroHelp.ConvertXMLToDataSet();
            // Columns are named CODE_ plus the hex virtual key code; code FF has an empty name.
            Assert.Equal("A", MacroHelp.DataTable.Rows[0]["CODE_41"].ToString());
            Assert.Equal("Num Enter", MacroHelp.DataTable.Rows[0]["CODE_6C"].ToString());
            Assert.Equal("", MacroHelp.DataTable.Rows[0]["CODE_FF"].ToString());
        }

        [Fact]
        public void GetStrID_reads_utf16_ids_and_utf8_names()
        {
            byte[] id = new byte[128];
            Encoding.Unicode.GetBytes("3f2a-b1").CopyTo(id, 0);
            byte[] name = new byte[32];
            Encoding.UTF8.GetBytes("宏 1").CopyTo(name, 0);
            // GetStrID gives the right text both for a UTF-16 id and for a UTF-8 name.
            Assert.Equal("3f2a-b1", MacroHelp.GetStrID(id));
            Assert.Equal("宏 1", MacroHelp.GetStrID(name));
        }

        [Fact]
        public void set16_bit_puts_the_state_in_bit_15_and_the_span_below()
        {
            Assert.Equal(0x8014, MacroHelp.set16_bit(20, 1));
            Assert.Equal(0x0005, MacroHelp.set16_bit(5, 0));
            // The span keeps only the low 15 bits, so 0xFFFF with state 0 gives 0x7FFF; state 1
            // sets bit 15, so a span of 20 gives 0x8014.
            Assert.Equal(0x7FFF, MacroHelp.set16_bit(0xFFFF, 0));
        }
    }
}
