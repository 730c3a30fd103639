/*
 * Helper statics used across the program: Config_Common reads appSettings, String_Common quotes a
 * string for JSON, File_Common finds the program folder and creates missing files or folders,
 * INI_Common edits [section] key=value text files line by line, and Log_Common_SC appends
 * time-stamped lines to log files.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace UNI.AppCommon5
{
    /// <summary>Reads the running program's settings (its .config appSettings).</summary>
    public static class Config_Common
    {
        public static string Get_KeyValue(string key)
        {
            // A missing key gives "", never null, so a check such as == "True" is simply false.
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }

    public static class String_Common
    {
        /// <summary>Gives the value as a quoted JSON string.</summary>
        public static string Add_DoubleQuote(this string value)
        {
            // Null becomes the bare JSON literal null, without quotes.
            if (value == null) { return "null"; }
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') { sb.AppendFormat("\\u{0:x4}", (int)c); }
                        else { sb.Append(c); }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public static class File_Common
    {
        /// <summary>The folder of the running program, ending with a separator.</summary>
        public static string Get_StartPathDirectory()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Adds the separator only when BaseDirectory lacks one, so callers can append a file
            // name directly.
            return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
        }

        public static void Create_Directory(string path)
        {
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }
        }

        public static void Create_File(string path)
        {
            // The stream that File.Create returns is disposed at once, so the new empty file is
            // not left open.
            if (!File.Exists(path)) { File.Create(path).Dispose(); }
        }
    }

    /// <summary>Reads and writes [section] key=value files.</summary>
    public static class INI_Common
    {
        public static void Write_Item(string section, string key, string value, string path)
        {
            var lines = File.Exists(path) ? new System.Collections.Generic.List<string>(File.ReadAllLines(path)) : new System.Collections.Generic.List<string>();
            // The header must match exactly after trimming; a missing section is appended at the
            // end together with its one key.
            int start = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int i = start + 1;
                // Scans until the next line starting with "[" or the end of the file; an existing
                // key is replaced in place, otherwise the new line goes at i, just before the next
                // section, so adding b=2 to "[A] a=1 [B]" gives "[A] a=1 b=2 [B]".
                for (; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
                {
                    int eq = lines[i].IndexOf('=');
                    if (eq > 0 && lines[i].Substring(0, eq).Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines);
                        return;
                    }
                }
                lines.Insert(i, key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }

        public static string Read_KeyValue(string section, string key, string defaultValue, string path)
        {
            if (!File.Exists(path)) { return defaultValue; }
            bool inSection = false;
            foreach (string line in File.ReadAllLines(path))
            {
                string t = line.Trim();
                // Each header line turns inSection on or off, so keys are read only between
                // [section] and the next header; the first matching key wins, and its value is
                // trimmed.
                if (t.StartsWith("[")) { inSection = t == "[" + section + "]"; continue; }
                int eq = t.IndexOf('=');
                if (inSection && eq > 0 && t.Substring(0, eq).Trim() == key) { return t.Substring(eq + 1).Trim(); }
            }
            return defaultValue;
        }
    }

    public static class Log_Common_SC
    {
        /// <summary>Appends a time-stamped line to a log file; a log that can't be written is skipped.</summary>
        public static void Write_LogText(string path, string text)
        {
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) { Directory.CreateDirectory(dir); }
                // The folder is created first, so a log in a new folder still gets written; each
                // line starts with the local time as yyyy-MM-dd HH:mm:ss.
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
            catch (Exception) { }
        }
    }
}
