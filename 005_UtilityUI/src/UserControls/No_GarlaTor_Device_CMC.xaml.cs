/*
 * Shows a button, labelled from the localized string table, that opens the store web page for the
 * current user. A click asks the server for a user code, sending the stored access token or an
 * empty one when no user is logged in. On success it opens the configured store URL with that code
 * appended as the user_code query parameter. A failed status shows the server's message instead.
 * Exceptions are displayed only when the TestSwitchFlag setting is "True".
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.UserControls
{
    /// <summary>
    /// No_GarlaTor_Device_CMC.xaml 的交互逻辑
    /// </summary>
    public partial class No_GarlaTor_Device_CMC : UserControl
    {
        public No_GarlaTor_Device_CMC()
        {
            InitializeComponent();
            btnAccessLegionStore.Content = Internationalization.FindString("Utility.Main.Store");
        }

        private void btnAccessLegionStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenWebLegionStore();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        #region 函数
        /// <summary>
        /// Async void: exceptions after the await do not reach the click handler's catch, so it
        /// catches its own.
        /// </summary>
        private async void OpenWebLegionStore()
        {
            try
            {
                UserCode_Request requestUserCode = new UserCode_Request();
                // A null token is sent as an empty string, so the request is still made when
                // nobody is logged in.
                if(FullUserInfo.access_token == null)
                {
                    requestUserCode.access_token = string.Empty;
                }
                else
                {
                    requestUserCode.access_token = FullUserInfo.access_token;
                }
            
                UserCode_Response responseUserCode = await UserCodeAPI.GetUserCode(Config_Common.Get_KeyValue("BaseURL") + "/user/code", requestUserCode);

                if (responseUserCode.status == Enum_WebAPI.status.success.ToString())
                {
                    string strProtocol = string.Empty;
                    string strCode = responseUserCode.data.code;
                    //跳转登录界面
                    string strUri = strProtocol + Config_Common.Get_KeyValue("URL_LegionStore") + "?" + "user_code=" + strCode;
                    // For example, a code abc gives <URL_LegionStore>?user_code=abc, and that
                    // string is handed to Process.Start.
                    ProcessStartInfo startInfo = new ProcessStartInfo(strUri);
                    Process.Start(startInfo);
                }
                else
                {
                    MessageBox.Show(responseUserCode.message + "！", "提示");
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }
        #endregion
    }
}
