/*
 * Reads firmware settings from a per-user temporary XML file into static fields. If the product's
 * fw/version node exists, it parses support_ver and version as hexadecimal and elapsed_time as
 * decimal. Any load or parse failure is swallowed, so the fields keep their earlier values, or
 * zero if never set.
 */
using System;
using System.Xml;
using DeviceUILibrary;

namespace DeviceUI.Function
{
    public class MyXml
    {
        public static int int_support_ver;
        public static int int_version;
        public static int int_elapsed_time;

        // 讀取xml
        public static void ReadXml()
        {
            try
            {
                var User = Environment.UserName;
                var VIDPID_STR = "vid_1a81-pid_206f";
                var ConfigPath =
                    UNI.AppCommon5.File_Common.Get_StartPathDirectory()
                        .Replace(@"\Program Files\", @"\ProgramData\") + @"\Configs.xml";

                // The file name is "Configs" plus "_temp.xml", placed under the common application
                // data folder in a subfolder named after the current Windows user.
                string xml_File_Path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Northwind\\Keyboard\\eS HE 70\\Northwind Studio\\" + User + "\\Temp\\DeviceUI\\" + "Configs.xml".Split('.')[0] + "_temp.xml";
                XmlDocument doc = new XmlDocument();
                doc.Load(xml_File_Path);
                // Get root node
                XmlNode root = doc.DocumentElement;
                string VID_PID = string.Empty;

                if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/version") != null)
                {
                    var support_ver = root.SelectSingleNode(VIDPID_STR + "/fw/support_ver").InnerText;
                    var version = root.SelectSingleNode(VIDPID_STR + "/fw/version").InnerText;
                    // elapsed_time is decimal text, and a value outside the Int16 range throws.
                    int_elapsed_time = Convert.ToInt16(root.SelectSingleNode(VIDPID_STR + "/fw/elapsed_time").InnerText);
                    // Base 16 parsing: "1A" gives 26, and "FFFF" gives -1 as a 16-bit
                    // two's-complement value.
                    int_support_ver = Convert.ToInt16(support_ver, 16);
                    int_version = Convert.ToInt16(version, 16);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
