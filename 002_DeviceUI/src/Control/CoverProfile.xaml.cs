/*
 * A modal window for choosing one of four profiles. The constructor fills the title, radio buttons
 * and buttons with localized text. A checked radio button stores its Tag in Profile_Index, and
 * Apply closes the window with DialogResult true only once a profile is chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// CoverProfile.xaml 的互動邏輯
    /// </summary>
    public partial class CoverProfile : Window
    {
        /// <summary>
        /// Stays 0 until a radio button is checked, and 0 is the value Apply treats as no choice
        /// made.
        /// </summary>
        public int Profile_Index = 0;

        public CoverProfile()
        {
            InitializeComponent();

            tbl_title.Text = Internationalization.FindString("Utility.CV.Title");

            // Each label fills the same localized template with a fixed profile name.
            rdo_p1.Content = string.Format(Internationalization.FindString("Utility.CV.AppProfile"), "Profile 1");
            rdo_p2.Content = string.Format(Internationalization.FindString("Utility.CV.AppProfile"), "Profile 2");
            rdo_p3.Content = string.Format(Internationalization.FindString("Utility.CV.AppProfile"), "Profile 3");
            rdo_p4.Content = string.Format(Internationalization.FindString("Utility.CV.AppProfile"), "Profile 4");

            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
        }

        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // While no button has been checked, Profile_Index is 0, so Apply leaves the window
            // open and sets no result.
            if (Profile_Index > 0)
            {
                DialogResult = true;
                this.Close();
            }
        }

        private void rdo_p1_Checked(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                RadioButton rdo = (RadioButton)sender;
                // A Tag of "3" gives 3; a null Tag converts to 0, which Apply then rejects.
                Profile_Index = Convert.ToInt32(rdo.Tag);
                btnOK.IsEnabled = true;
            }
        }
    }
}
