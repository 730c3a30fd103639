/*
 * Confirms the transfer of one owned product to another registered user, who is identified by
 * phone number. The window is built with the OwnProduct_Model to transfer and fills its labels
 * from it on load. The confirm button checks that the typed number is 11 characters long and asks
 * /user/exists-phone whether it belongs to a registered user. Only then does it post the transfer
 * to /property/transfer-ppr. On success the window closes and asks the main window, held in
 * g_wpfMainWindow, to reload login info; closing also restores that window's opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityUI.Common;
using UNI.AppCommon5;
using UtilityUI.DTO;
using UtilityUI.Common.WebAPI_Access;
using System.Text.RegularExpressions;

namespace UtilityUI.Views
{
    /// <summary>
    /// ConfirmTradeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmTradeWindow : Window
    {
        /// <summary>
        /// Must be set by whoever opens the window: both the Closed handler and the success path
        /// use it, and a null value throws there into the catch.
        /// </summary>
        public MainWindow g_wpfMainWindow;

        /// <summary>
        /// 手机号的前缀
        /// </summary>
        private string m_strPrefix = String.Empty;
        private string m_strReceivePhone = string.Empty;

        /// <summary>
        /// Reused across confirm clicks; phone, prefix, token and product code are overwritten on
        /// each attempt.
        /// </summary>
        private TradeProduct_Request m_requestTradeProduct = new TradeProduct_Request();

        /// <summary>
        /// Gives the parameterless constructor a non-null model for the load step to read.
        /// </summary>
        private OwnProduct_Model m_modelOwnProduct = new OwnProduct_Model();


        public ConfirmTradeWindow()
        {
            InitializeComponent();
        }

        public ConfirmTradeWindow(OwnProduct_Model modelOwnProduct)
        {
            InitializeComponent();
            m_modelOwnProduct = modelOwnProduct;
        }

        private void tradeWindow_Loaded(object sender, RoutedEventArgs e)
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

        private void tradeWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                g_wpfMainWindow.Opacity = 1;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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

        private void btnConfirmTrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessConfirmTradeInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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

        private void txtReceivePhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Handled is set when the typed text contains any non-digit, which cancels that input;
            // digits pass through.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);   // 禁止输入非数字
        }

        private void txtReceivePhone_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus passes true and LostFocus passes false here, with the same prompt string
            // that ProcessConfirmTradeInfo later gives to ReplacePrompt.
            try
            {
                // 使用水印
                UserInfoProcess.ExchangePrompt(txtReceivePhone, "请输入对方手机号", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void txtReceivePhone_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // 使用水印
                UserInfoProcess.ExchangePrompt(txtReceivePhone, "请输入对方手机号", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void Init()
        {
            // The prefix is fixed at "86" and is sent with both the existence check and the
            // transfer.
            m_strPrefix = "86";
            LoadConfirmTradeData();
        }

        private void LoadConfirmTradeData()
        {
            txbOwnProductName.Text = m_modelOwnProduct.OwnProductName;
            txbOwnProductCode.Text = m_modelOwnProduct.OwnProductCode;
            txbOwnProductPrice.Text = m_modelOwnProduct.OwnProductPrice;
            // The owner shown is the signed-in user's name from the shared user info, not a field
            // of the product model.
            txbOwner.Text = Common.FullUserInfo.username;
        }

        private async void ProcessConfirmTradeInfo()
        {
            try
            {
                #region 初步验证

                // 水印转换为内容
                string strPhone = UserInfoProcess.ReplacePrompt(txtReceivePhone, "请输入对方手机号");

                // Rejects an empty result from ReplacePrompt or any trimmed entry whose length is
                // not exactly 11, e.g. a 10-digit entry, then moves focus back to the box.
                if (strPhone == String.Empty || txtReceivePhone.Text.Trim().Length != 11)
                {
                    MessageBox.Show("请输入正确的手机号码！", "提示");
                    txtReceivePhone.Focus();

                    return;
                }

                #endregion

                m_requestTradeProduct.phone = txtReceivePhone.Text.Trim();
                m_requestTradeProduct.prefix = m_strPrefix;


                /****是否存在验证(start)****/

                // 验证手机号是否存在
                ExistsPhoneInfo_Request requestIsExistsPhone = new ExistsPhoneInfo_Request();
                requestIsExistsPhone.phone = txtReceivePhone.Text.Trim();
                requestIsExistsPhone.prefix = m_strPrefix;

                DTO.ExistsPhoneInfo_Response responseIsExistsPhone = await UtilityUI.Common.WebAPI_Access.ExistsPhoneAPI.GetIsExistsPhoneNumber(Config_Common.Get_KeyValue("BaseURL") + "/user/exists-phone", requestIsExistsPhone);

                // A registered number must come back with a success status and user_exists equal
                // to 1; any non-success status stops with a fixed message, and no transfer is
                // sent.
                if (responseIsExistsPhone.status == Common.Enum_WebAPI.status.success.ToString())
                {
                    if (responseIsExistsPhone.data.user_exists != 1)    // 不存在
                    {
                        MessageBox.Show("转让失败！受让人的手机号未注册，请注册之后，再进行转让。", "提示");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("获取短信验证码过于频繁！", "提示");
                    return;
                }

                /****是否存在验证(end)****/



                m_requestTradeProduct.access_token = Common.FullUserInfo.access_token;
                // The product being transferred is identified by the model's OwnProductCode.
                m_requestTradeProduct.ppcode = m_modelOwnProduct.OwnProductCode;

                // 转让产品
                DTO.TradeProduct_Response responseTradeProduct =
                    await TradeProductAPI.TradeProduct(Config_Common.Get_KeyValue("BaseURL") + "/property/transfer-ppr", m_requestTradeProduct);

                if (responseTradeProduct.status == UtilityUI.Common.Enum_WebAPI.status.success.ToString())
                {
                    MessageBox.Show("转让产品成功。", "提示");

                    // Close runs first and fires the Closed handler, which restores the main
                    // window's opacity; the refresh call after it still executes.
                    this.Close();

                    g_wpfMainWindow.LoadLoginInfo_Refresh();

                }
                else
                {
                    // On failure the window stays open and shows the server's message, so the user
                    // can correct the number and try again.
                    MessageBox.Show(responseTradeProduct.message + "！", "提示");
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
