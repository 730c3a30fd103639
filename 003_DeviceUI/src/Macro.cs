using System.Collections.ObjectModel;

namespace DeviceUI
{
    /// <summary>The macro on the selected key, as the macro page lists its steps.</summary>
    public class Macro
    {
        public string MacroID { get; set; }
        public string Name { get; set; }
        public ObservableCollection<MacroUIItem> MacroItemList { get; set; }

        /// <summary>One step: ItemAction is "KeyDown", "KeyUp" or "Delay".</summary>
        public class MacroUIItem
        {
            public int ID { get; set; }
            public string ItemAction { get; set; }
            public string ItemType { get; set; }
            public string ItemTxt { get; set; }
            public byte KeyCode { get; set; }
            public ushort Delay { get; set; }
        }
    }
}
