/*
 * Parses a semicolon-separated list of name=value pairs describing a device into a JObject and
 * announces it through a static event. Get_Device_Msg pulls the DEVICE_ENABLE flag and the
 * DEVICE_ID out of the pairs while it builds the object, then raises Devices_msg once per call
 * with all three values.
 */
using Newtonsoft.Json.Linq;
using System;

namespace UtilityUI
{
    public class DeviceMonitor
    {
        /// <summary>
        /// DEVICE_ENABLE arrives as -1 when the pair is missing or holds anything other than 0 or
        /// 1.
        /// </summary>
        public delegate void Devices_Msg(int DEVICE_ENABLE, string DEVICE_ID, JObject INFO);

        public static event Devices_Msg Devices_msg;

        public static JObject devices_str = new JObject();

        #region 获取设备连接状态，与设备情报
        /// <summary>
        /// 获取设备连接状态，与设备情報
        /// </summary>
        /// <param name="str">A_0001=1;PRODUCT_CODE=UC3AD;EQUIPMENT_SN=0000000001; 
        ///                  A_0002=0;PRODUCT_CODE=UC3BD;EQUIPMENT_SN=0000000002;
        ///                  A_0003=2;PRODUCT_CODE=UC3AD;EQUIPMENT_SN=0000000001; 
        ///                  A_0004=3;PRODUCT_CODE=UC3BD;EQUIPMENT_SN=0000000002;</param>
        public static void Get_Device_Msg(string str)
        {
            // Input without any semicolon is ignored, and no event is raised.
            if (str.Contains(";"))
            {
                int device_enable = -1;
                string device_id = "";
                string[] pairs = str.Split(';');
                JObject json = new JObject();
                for (int i = 0; i < pairs.Length; i++)
                {
                    if (pairs[i].Contains("="))
                    {
                        // Only the text between the first and second '=' is kept, so "A=b=c"
                        // yields name A and value b. A repeated name makes JObject.Add throw.
                        string name = pairs[i].Split('=')[0].Trim();  //截取=前面字符，截取后面字符
                        string value = pairs[i].Split('=')[1].Trim();
                        json.Add(name, value);
                        if (name == "DEVICE_ENABLE" && value == "0")
                        {
                            device_enable = 0;
                        }
                        else if (name == "DEVICE_ENABLE" && value == "1")
                        {
                            device_enable = 1;
                        }
                        if (name == "DEVICE_ID")
                        {
                            device_id = value;
                        }
                    }
                }
                Devices_msg(device_enable, device_id, json);
            }
        }
        #endregion
    }
}
