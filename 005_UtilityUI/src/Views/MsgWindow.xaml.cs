/*
 * Shows a message window that dims the main window while it is open. Loading runs Init, which sets
 * g_wpfMainWindow to half opacity, and closing runs Exit, which restores full opacity, so the two
 * always happen as a pair.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;

namespace UtilityUI.Views
{
    /// <summary>
    /// MsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MsgWindow : Window, Common.IWpfWindowAction
    {
        /// <summary>
        /// Must be assigned before the window loads; a null value throws inside Init or Exit, and
        /// the surrounding catch takes the exception, showing it only when TestSwitchFlag is
        /// "True".
        /// </summary>
        public MainWindow g_wpfMainWindow;

        private string m_strParam = string.Empty;

        public MsgWindow()
        {
            InitializeComponent();
        }

        public MsgWindow(string strParam)
        {
            InitializeComponent();
            m_strParam = strParam;
        }

        #region event

        private void msgWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void msgWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                Exit();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises the Closed event, which runs Exit and undoes the dimming done on
                // load.
                this.Close();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        #endregion

        #region interface

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            g_wpfMainWindow.Opacity = 0.5;
        }


        public void Exit()
        {
            g_wpfMainWindow.Opacity = 1;
        }


        #endregion
    }
}
