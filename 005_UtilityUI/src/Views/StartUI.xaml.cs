/*
 * Shows a start-up loading window whose text is set on load from a localized format string. Init
 * runs from the Loaded handler and Exit, which does nothing, runs from Closed. Each handler shows
 * an exception only when TestSwitchFlag is "True".
 */
using System;
using System.Windows;
using System.Windows.Controls;

using UNI.AppCommon5;

namespace UtilityUI.Views
{
    /// <summary>
    /// StartUI.xaml 的交互逻辑
    /// </summary>
    public partial class StartUI : Window, Common.IWpfWindowAction
    {
        public MainWindow g_wpfMainWindow;

        private string m_strPhoneNumber = string.Empty;
        private string m_strPrefix = string.Empty;
        private DTO.ChangePasswordInfo_Request m_requestChangePasswordInfo = new DTO.ChangePasswordInfo_Request();

        public StartUI()
        {
            InitializeComponent();
        }

        public StartUI(string strPhoneNumber)
        {
            InitializeComponent();
            m_strPhoneNumber = strPhoneNumber;
        }

        #region event

        private void startUI_Loaded(object sender, RoutedEventArgs e)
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

        private void startUI_Closed(object sender, EventArgs e)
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
                // Closing raises Closed, which calls Exit.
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

            // FindString returns the format for the key Utility.Main.Loading, and "Nexora" fills
            // its {0} placeholder. A format with no placeholder is shown unchanged, while one
            // using an index above 0 makes string.Format throw, and the Loaded handler's catch
            // takes that exception.
            lb_Load.Text=string.Format(Internationalization.FindString("Utility.Main.Loading"),"Nexora");
        }


        public void Exit()
        {

        }


        #endregion
    }
}
