using UNI.AppCommon5;
using UtilityUI.Common;

namespace UtilityUI.Class
{
    /// <summary>
    /// The program's logs, one file per name in LogProcess's log folder.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// The core log, kept only while CruxLogSwitchFlag is "True".
        /// </summary>
        public static void LogCrux(string strName, string strText)
        {
            if (Config_Common.Get_KeyValue("CruxLogSwitchFlag") == "True")
                Log_Common_SC.Write_LogText(LogProcess.LogDirectory + "\\" + strName + ".log", strText);
        }

        public static void LogTest(string strName, string strText)
        {
            Log_Common_SC.Write_LogText(LogProcess.LogDirectory + "\\Test_" + strName + ".log", strText);
        }

        public static void LogOut(string strText)
        {
            Log_Common_SC.Write_LogText(LogProcess.LogDirectory + "\\Error.log", strText);
        }
    }
}
