using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// MsgBox.xaml 的互動邏輯
    /// </summary>
    public partial class MsgBox : Window
    {
        public MsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows text with a localized OK caption; the parameterless constructor leaves both empty.
        /// </summary>
        public MsgBox(string text)
        {
            InitializeComponent();
            this.btnOK.Content = Internationalization.FindString("Utility.SwUpdate.OK");
            this.str2.Text = text;
        }


        private void btnNG_Click(object sender, RoutedEventArgs e)
        {

            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws unless the window was opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
