/*
 * A confirm dialog that fills its labels and both buttons with localized text. OK sets
 * DialogResult to true. The other handler only closes, which leaves DialogResult unset, so
 * ShowDialog returns false.
 */
using DeviceUI.Control;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// Msg.xaml 的互動邏輯
    /// </summary>
    public partial class Msg : Window
    {
        public Msg()
        {
            InitializeComponent();
            this.lb_ConfigOutputTip.Text = Internationalization.FindString("Utility.Profile.Import");
            this.lb_OutputMsg.Text = Internationalization.FindString("Utility.Profile.ImportTitile");
            this.btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            this.btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
        }

        public Msg(string Txt)
        {
            InitializeComponent();
        }

        private void btnNG_Click(object sender, RoutedEventArgs e)
        {

            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // WPF lets DialogResult be set only on a window opened with ShowDialog; on a window
            // opened with Show it throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }
    }
}
