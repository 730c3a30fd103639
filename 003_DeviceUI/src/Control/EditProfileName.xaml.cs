/*
 * A dialog that renames one profile. The caller passes the combo box, the device id, the current
 * name and the shared profile collection. On Apply, the trimmed text is checked against every Name
 * and ConventName in that collection. Only when Device_SDK accepts the rename on the device is the
 * matching list entry changed and the combo box redrawn.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DeviceUI.SDK;

namespace DeviceUI.Control
{
    /// <summary>
    /// Renames a profile on the device and in the profile list.
    /// </summary>
    public partial class EditProfileName : Window
    {
        private readonly ComboBox comPofile;
        private readonly string deviceId;
        private readonly string oldName;
        private readonly ObservableCollection<ProfileName> profiles;

        public EditProfileName(ComboBox comPofile, string deviceId, string oldName, ObservableCollection<ProfileName> profiles)
        {
            InitializeComponent();
            this.comPofile = comPofile;
            this.deviceId = deviceId;
            this.oldName = oldName;
            this.profiles = profiles;
            Title = Internationalization.FindString("Utility.Device.Rename");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            txtName.Text = oldName;
            // Selecting the old name means the first keystroke replaces it.
            txtName.SelectAll();
            txtName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string newName = txtName.Text.Trim();
            // The comparison is made after Trim, so a name changed only by spaces closes the
            // dialog like an unchanged one.
            if (newName == oldName)
            {
                Close();
                return;
            }
            // Profiles are known by name, so a name may be used once.
            if (newName.Length == 0 || profiles.Any(v => v.Name == newName || v.ConventName == newName))
            {
                tbl_Error.Text = Internationalization.FindString("Utility.Device.NameExists");
                return;
            }
            // The list is changed only after the device accepts the rename. On false the dialog
            // stays open with the old name still in place.
            if (Device_SDK.SetProfileName(deviceId, oldName, newName))
            {
                ProfileName profile = profiles.First(v => v.Name == oldName);
                profile.Name = newName;
                profile.ConventName = newName;
                // ProfileName raises change events only for Name, not ConventName, so the items
                // are refreshed to redraw them.
                comPofile.Items.Refresh();
                // Setting DialogResult closes the dialog, and ShowDialog returns true to the
                // caller.
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
