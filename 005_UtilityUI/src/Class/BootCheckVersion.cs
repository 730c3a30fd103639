using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalreLin.Class;
using Newtonsoft.Json.Linq;
using UNI.AppCommon5;

namespace UtilityUI.Class
{
    /// <summary>
    /// A version check's result is GalreLin.Class.VersionStatus (003's file, compiled into the program
    /// by link); the program calls nothing else here.
    /// </summary>
    public class CheckVersion
    {
    }

    /// <summary>
    /// The program's version (version.txt beside the program: line 1 the version, line 2 the update
    /// URL) and the check against the newest version that the update URL gives in the same format.
    /// </summary>
    public class BootCheckVersion
    {
        public delegate void UpdateEventHandler(VersionStatus status, bool update_flag);

        /// <summary>
        /// Raised on a worker thread when CheckNew has its answer.
        /// </summary>
        public event UpdateEventHandler Update_Event;

        public static bool No_check_version;
        public static string Cur_Version;

        public List<string> ReadVersion(string strPath)
        {
            return File.ReadAllLines(strPath).Select(line => line.Trim()).ToList();
        }

        /// <summary>
        /// The version number in a version line: "V0.2.6.37_20230602_Publish" gives "0.2.6.37".
        /// </summary>
        public string GetVersion(string strVersionLine)
        {
            Match match = Regex.Match(strVersionLine, @"\d+(\.\d+)+");
            return match.Success ? match.Value : strVersionLine.Trim();
        }

        /// <summary>
        /// The user's update settings, UpdateInfo.json beside the program (e.g. {"No_check_version":1});
        /// empty, with the reason in strMsg, when there are none.
        /// </summary>
        public Dictionary<string, object> GetUpdateInfo(ref string strMsg)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(File_Common.Get_StartPathDirectory() + "UpdateInfo.json")).ToObject<Dictionary<string, object>>();
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Reads the newest version from strURL and raises Update_Event with Renewable when it is newer
        /// than strCurVersion, Newest when not, Null when it can't be read; bForce is handed on.
        /// </summary>
        public Task CheckNew(string strCurVersion, string strURL, bool bForce)
        {
            return Task.Run(() =>
            {
                VersionStatus status;
                try
                {
                    string strNewest;
                    using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                    {
                        strNewest = client.DownloadString(strURL).Split('\n')[0];
                    }
                    status = new Version(GetVersion(strNewest)) > new Version(strCurVersion) ? VersionStatus.Renewable : VersionStatus.Newest;
                }
                catch (Exception)
                {
                    status = VersionStatus.Null;
                }
                Update_Event?.Invoke(status, bForce);
            });
        }
    }

    public class UpdateSetting
    {
        public string Cur_FullVersion { get; set; }
        public string Cur_Version { get; set; }
        public bool No_check_version { get; set; }
        public string URL { get; set; }
    }

    public static class GloObject
    {
        public static Dictionary<string, object> UpdateInfo;
    }
}
