/*
 * A modal picker in which the user chooses a profile with a radio button: the checked button's Tag
 * becomes Profile_Index, and OK closes the window with a true result only once that index is above
 * zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// CoverProfile.xaml 的互動邏輯
    /// </summary>
    public partial class CoverProfile : Window
    {
        public int Profile_Index;

        public CoverProfile()
        {
            InitializeComponent();
        }

        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A missing Tag converts to 0, so OK does nothing until a button with a positive Tag
            // is checked; setting DialogResult needs the window to have been opened with
            // ShowDialog.
            if (Profile_Index > 0)
            {
                DialogResult = true;
                Close();
            }
        }

        private void rdo_p1_Checked(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                RadioButton rdo = (RadioButton)sender;
                Profile_Index = System.Convert.ToInt32(rdo.Tag);
                btnOK.IsEnabled = true;
            }
        }
    }
}
