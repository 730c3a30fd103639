using System;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// GarlaTorInitCMC.xaml 的交互逻辑: the cloud page for a user not logged in, from which the user
    /// logs in or registers.
    /// </summary>
    public partial class GarlaTorInitCMC : UserControl
    {
        public MainWindow g_wpfMainWindow;

        public GarlaTorInitCMC()
        {
            InitializeComponent();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dimmed while the dialog is open; the dialog restores it when it closes.
                g_wpfMainWindow.Opacity = 0.5;
                g_wpfMainWindow.ShowLoginWindow(string.Empty);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                g_wpfMainWindow.Opacity = 0.5;
                g_wpfMainWindow.ShowRegistWindow();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }
    }
}
