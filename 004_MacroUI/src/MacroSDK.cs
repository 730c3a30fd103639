/*
 * Reads macros from the daemon's default store (null device path). It reads either all of them as
 * list entries or one full record by ID.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;

namespace MacroUI
{
    /// <summary>
    /// The daemon's macros for the device plug-in's macro list.
    /// </summary>
    public class MacroSDK
    {
        public List<MacroData> Get_MACRO_DATA_EX_All()
        {
            List<MacroData> list = new List<MacroData>();
            // Indexes 0 to count-1 are read in order, so the list follows the store's order.
            int count = MacroAPI.MacroApi_GetCount(null);
            for (int i = 0; i < count; i++)
            {
                MacroAPI.MACRO_DATA_EX info = new MacroAPI.MACRO_DATA_EX();
                MacroAPI.MacroApi_Get1(null, i, ref info);
                string id = MacroHelp.GetStrID(info.Head.szMacroID);
                // Only the ID and name are kept. The key steps stay in the daemon's record.
                list.Add(new MacroData() { ID = id, MacroID = id, Name = MacroHelp.GetStrID(info.MacroData.Head.chName), Edit = Visibility.Hidden });
            }
            return list;
        }

        public MacroAPI.MACRO_DATA_EX Get_MACRO_DATA_EX(string id)
        {
            MacroAPI.MACRO_DATA_EX info = new MacroAPI.MACRO_DATA_EX();
            MacroAPI.MacroApi_Get2(null, new StringBuilder(id), ref info);
            return info;
        }
    }
}
