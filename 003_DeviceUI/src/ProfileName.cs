using System.ComponentModel;
using System.Windows;

namespace DeviceUI
{
    /// <summary>
    /// One row of the profile list: a profile of the device, or the closing "Add" row. The
    /// visibilities pick which of the row's name, add, edit and delete parts show.
    /// </summary>
    public class ProfileName : INotifyPropertyChanged
    {
        private string name;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; set; }
        public string Name
        {
            get { return name; }
            set { name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); }
        }
        public string ConventName { get; set; }
        public Visibility Add { get; set; }
        public Visibility ShowTxt { get; set; }
        public Visibility Edit { get; set; }
        public Visibility Delete { get; set; }
    }
}
