/*
 * View models for the macro editor's list. MacroData is one macro, and MacroItem is one of its
 * steps. Only Name, Edit, ItemTxt and Delay raise PropertyChanged, so only edits to those reach
 * bound views after binding. MacroItemList starts as an empty collection, so steps can be added
 * without a null check.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MacroUI
{
    /// <summary>
    /// One macro in the editor's list. The steps are kept in memory; the daemon holds the macro.
    /// </summary>
    public class MacroData : INotifyPropertyChanged
    {
        private string name;
        private Visibility edit;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// MacroSDK sets ID and MacroID to the same string, the one read from szMacroID.
        /// </summary>
        public string ID { get; set; }
        public string MacroID { get; set; }
        public string Name { get => name; set { name = value; OnPropertyChanged(); } }
        /// <summary>
        /// MacroSDK creates each entry with Edit set to Hidden.
        /// </summary>
        public Visibility Edit { get => edit; set { edit = value; OnPropertyChanged(); } }
        public ObservableCollection<MacroItem> MacroItemList { get; set; } = new ObservableCollection<MacroItem>();

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter passes no
        /// argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string property = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    /// <summary>
    /// One step of a macro: ItemAction is "KeyDown", "KeyUp" or "Delay".
    /// </summary>
    public class MacroItem : INotifyPropertyChanged
    {
        private string itemTxt;
        private int delay;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ID { get; set; }
        public string ItemAction { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// One byte, the same size as MACRO_KEY_DATA.cbVkCode.
        /// </summary>
        public byte KeyCode { get; set; }
        public string ItemTxt { get => itemTxt; set { itemTxt = value; OnPropertyChanged(); } }
        /// <summary>
        /// An int here, whereas DeviceUI's MacroUIItem keeps Delay as a ushort.
        /// </summary>
        public int Delay { get => delay; set { delay = value; OnPropertyChanged(); } }

        private void OnPropertyChanged([CallerMemberName] string property = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
