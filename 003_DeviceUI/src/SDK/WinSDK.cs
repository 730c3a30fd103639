using System.Data;
using MacroUI;

namespace DeviceUI.SDK
{
    /// <summary>
    /// The key-name table that the macro editor loads (MacroUI.MacroHelp), under the names the
    /// device plug-in uses.
    /// </summary>
    public static class WinSDK
    {
        /// <summary>Row 0, column "CODE_" + the virtual-key code as two hex digits.</summary>
        public static DataTable DataTable
        {
            get { return MacroHelp.DataTable; }
        }

        public static void ConvertXMLToDataSet()
        {
            MacroHelp.ConvertXMLToDataSet();
        }
    }
}
