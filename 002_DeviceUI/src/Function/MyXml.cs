/*
 * Reads firmware update data from a per-user temporary XML copy into static fields. Callers run
 * ReadXml and then read the fields. Any failure, such as a missing file or node or a bad number,
 * is swallowed, and the fields keep their earlier values.
 */
using System;
using System.Xml;


namespace DeviceUI.Function
{
    public class MyXml
    {
        /// <summary>
        /// This field and int_version are parsed as hexadecimal, so "1A" in the XML gives 26.
        /// </summary>
        public static int int_support_ver = 0;//支援最低版本
        public static int int_version = 0;//更新版本

        public static int int_elapsed_time = 0;//升級時間
        public static void ReadXml()//讀取XML
        {
            try
            {

                string userName = Environment.UserName;

                string topLV1 = DeviceUILibrary.XmlConfigInfo.ProductNode; //XML第一層路徑, the node checked below

                //檔案路徑
                string strFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                + "\\Corvane\\Keyboard\\eS HE 70\\Corvane Fusion\\" + userName + "\\Temp\\DeviceUI\\"
                                + "Configs.xml".Split('.')[0] + "_temp.xml";
                // Create a new XmlDocument object
                XmlDocument doc = new();
                // With no file at this path, Load throws and the empty catch leaves all three
                // fields unchanged.
                doc.Load(strFilePath);
                XmlNode root = doc.DocumentElement;
                // Only a present version node leads to reading. If support_ver or elapsed_time is
                // then missing, the null InnerText access throws before any field is assigned.
                if (root.SelectSingleNode(DeviceUILibrary.XmlConfigInfo.ProductNode + "/fw/version") != null)
                {
                    string support_ver = root.SelectSingleNode(topLV1 + "/fw/support_ver").InnerText;
                    string all_version = root.SelectSingleNode(topLV1 + "/fw/version").InnerText;
                    // Parsed as decimal, unlike the two version values, and it must fit in a
                    // 16-bit integer.
                    int_elapsed_time = Convert.ToInt16(root.SelectSingleNode(topLV1 + "/fw/elapsed_time").InnerText);
                    // In base 16, Convert.ToInt16 reads "FFFF" as -1 rather than throwing.
                    int_support_ver = Convert.ToInt16(support_ver, 16);
                    int_version = Convert.ToInt16(all_version, 16);
                }
            }
            catch (Exception) { }
        }
    }

}
