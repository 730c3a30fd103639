using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UtilityUI.Class
{
    public static class DeviceInfoProcess
    {
        /// <summary>
        /// Completes what the device service reports about a device ("DEVICE_ID=...;DEVICE_ENABLE=1;...")
        /// with its Device entry in strStartPath + strConfigName (the one whose Match text is in DEVICE_ID):
        /// the entry gives every key that the service leaves out, its workspace taken from strStartPath.
        /// DEVICE_ARRIVAL is iArrival (1 arrived, 0 removed). Gives "K=V;..." for DeviceMonitor.Get_Device_Msg,
        /// or "" for a device that no entry knows.
        /// </summary>
        public static string GetDeviceConfigInfo(string strDeviceInfo, string strStartPath, string strConfigName, int iArrival, List<string> lstDeviceID)
        {
            Dictionary<string, string> dicInfo = new Dictionary<string, string>();
            foreach (string strPair in strDeviceInfo.Split(';'))
            {
                int iEqual = strPair.IndexOf('=');
                if (iEqual > 0)
                    dicInfo[strPair.Substring(0, iEqual).Trim()] = strPair.Substring(iEqual + 1).Trim();
            }
            string strDeviceID = dicInfo.ContainsKey("DEVICE_ID") ? dicInfo["DEVICE_ID"].ToLower() : null;
            XElement device = XDocument.Load(Path.Combine(strStartPath, strConfigName)).Root.Elements("Device")
                .FirstOrDefault(d => strDeviceID != null && strDeviceID.Contains(((string)d.Attribute("Match")).ToLower()));
            if (device == null)
                return string.Empty;

            dicInfo["DEVICE_ARRIVAL"] = iArrival.ToString();
            foreach (XAttribute attribute in device.Attributes().Where(a => a.Name != "Match" && !dicInfo.ContainsKey(a.Name.LocalName)))
                dicInfo[attribute.Name.LocalName] = attribute.Value;
            dicInfo["DEVICE_WORKSAPCE_PATH"] = Path.Combine(strStartPath, dicInfo["DEVICE_WORKSAPCE_PATH"]);
            return string.Join("", dicInfo.Select(kv => kv.Key + "=" + kv.Value + ";"));
        }
    }
}
