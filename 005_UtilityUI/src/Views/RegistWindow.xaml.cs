/*
 * Runs a registration dialog that collects a user name, an 11-character phone number, an SMS
 * verification code and a password typed twice. Init fills each box with prompt text that the
 * focus handlers swap in and out, and the registration checks treat that prompt as empty input.
 * Getting a code first asks the server whether the phone is already registered and requests an SMS
 * only when it is not. Registering repeats that check, validates every field in order and posts
 * the collected request to the user-create endpoint. On success the window closes and the main
 * window shows its login view with the new phone number.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.Views
{
    /// <summary>
    /// RegistWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegistWindow : Window, IWpfWindowAction
    {
        /// <summary>
        /// Must be assigned by the opener before the window closes, because Exit and the success
        /// path both use it.
        /// </summary>
        public MainWindow g_wpfMainWindow;

        /// <summary>
        /// The calling-code prefix sent with both phone requests; only Init sets it.
        /// </summary>
        string m_strPrefix = string.Empty;
        /// <summary>
        /// A request built up across calls. GetVerifyCode stores phone and prefix after a code is
        /// sent, and ProcessUserRegistInfo adds username, phone, sms_code and password before
        /// posting it.
        /// </summary>
        RegistInfo_Request m_requestRegistInfo = new RegistInfo_Request();

        public RegistWindow()
        {
            InitializeComponent();
        }

        private void registWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void registWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                Exit();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 用户点击获取验证码触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnGetVerifyCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int iResult = 0;
                // A result of -1 comes after ProcessIsExistsPhoneNumber has already shown its own
                // message, for a bad phone or a failed request. Otherwise the result is the
                // server's user_exists value: 0 leads to an SMS request, 1 to the
                // already-registered notice, and any other value does nothing.
                iResult = await ProcessIsExistsPhoneNumber();
                
                if (iResult == 0){
                    // Not awaited and async void; it catches its own exceptions.
                    GetVerifyCode();
                } else if(iResult == 1) {
                    MessageBox.Show("该手机号已经注册，请直接登录！", "提示");
                }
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
                // Async void as well; it catches its own exceptions.
                ProcessUserRegistInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Closed, whose handler restores the main window's opacity.
                this.Close();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtUserName_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // ExchangePrompt gets true on focus and false on blur, with the same prompt
                // literal that Init wrote into the box. The literals in Init, in these handlers
                // and in the ReplacePrompt calls must stay identical.
                UserInfoProcess.ExchangePrompt(txtUserName, "请输入用户名", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtUserName, "请输入用户名", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtPhoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains a non-digit. The regex matches one or more
            // characters outside 0-9, and Handled = true drops that input, so "7" is accepted and
            // "a" is not.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void txtPhoneNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtPhoneNumber, "请输入手机号", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtPhoneNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtPhoneNumber, "请输入手机号", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtVerifyCode_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtVerifyCode, "请输入验证码", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void txtVerifyCode_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtVerifyCode, "请输入验证码", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void pwdSet_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // A PasswordBox's content is masked, so the prompt lives in the separate
                // txbHint_Set text block. The current Password is passed in for the decision.
                UserInfoProcess.ExchangePrompt(pwdSet.Password, txbHint_Set, "请设置密码，6-20位", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void pwdSet_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdSet.Password, txbHint_Set, "请设置密码，6-20位", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void pwdConfirm_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation box follows the same pattern, with its own hint block
                // txbHint_Confirm.
                UserInfoProcess.ExchangePrompt(pwdConfirm.Password, txbHint_Confirm, "请再次输入密码", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void pwdConfirm_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdConfirm.Password, txbHint_Confirm, "请再次输入密码", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        #region 函数
        /// <summary>
        /// 界面布局初始化
        /// </summary>
        public void Init()
        {
            //1.默认中国区域号码
            m_strPrefix = "86";

            //2.提示语初始化
            txtUserName.Text = "请输入用户名";
            // These strings are the texts the focus handlers and ReplacePrompt compare against. A
            // prompt left in a box counts as no input.
            txtPhoneNumber.Text = "请输入手机号";
            txtVerifyCode.Text = "请输入验证码";
            // The password prompts go into hint blocks, not into the PasswordBoxes themselves.
            txbHint_Set.Text = "请设置密码，6-20位";
            txbHint_Confirm.Text = "请再次输入密码";
        }

        public void Exit()
        {
            // Makes the main window fully opaque again when this dialog closes. The registration
            // success path dims it again afterwards.
            g_wpfMainWindow.Opacity = 1;
        }

        /// <summary>
        /// 业务逻辑处理:判断输入的手机号是否已经存在
        /// </summary>
        private async Task<int> ProcessIsExistsPhoneNumber() {
            ExistsPhoneInfo_Request requestExistsPhoneInfo = new ExistsPhoneInfo_Request();
            //1.界面字段转化为接入所需的字段
            requestExistsPhoneInfo.phone = txtPhoneNumber.Text.Trim();
            requestExistsPhoneInfo.prefix = m_strPrefix;

            //2.用户输入不能为空
            if (requestExistsPhoneInfo.phone.Trim() == string.Empty || requestExistsPhoneInfo.phone.Length != 11)
            {
                // Only an 11-character trimmed entry passes. The six-character phone prompt left
                // in an untouched box fails here, as does a 10-digit number.
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return -1;
            }

            // If this call throws, or returns null, the exception leaves this method and reaches
            // the calling handler's catch.
            ExistsPhoneInfo_Response responseExistsPhoneInfo = await ExistsPhoneAPI.GetIsExistsPhoneNumber(Config_Common.Get_KeyValue("BaseURL") + "/user/exists-phone", requestExistsPhoneInfo);

            //3.判断返回结果
            if (responseExistsPhoneInfo.status == Enum_WebAPI.status.success.ToString())
            {
                // The server's user_exists value, which the callers read as 0 for a new phone and
                // 1 for a registered one.
                return responseExistsPhoneInfo.data.user_exists;
            }
            else
            {
                // Any non-success status is reported with the too-frequent-requests message and
                // returns -1.
                MessageBox.Show("获取短信验证码过于频繁！", "提示");
                return -1;
            }
        }

        /// <summary>
        /// 业务逻辑处理:请求服务器发送验证码
        /// </summary>
        private async void GetVerifyCode()
        {
            try
            {
                VerifyCodeInfo_Request requestVerifyCodeInfo = new VerifyCodeInfo_Request();
                //1.界面字段转化为接入所需的字段
                requestVerifyCodeInfo.phone = txtPhoneNumber.Text.Trim();
                requestVerifyCodeInfo.prefix = m_strPrefix;

                //2.用户输入不能为空
                if (requestVerifyCodeInfo.phone.Trim() == string.Empty || requestVerifyCodeInfo.phone.Length != 11)
                {
                    MessageBox.Show("请输入正确的手机号码！", "提示");
                    txtPhoneNumber.Focus();
                    return;
                }

                //3.访问WebAPI
                VerifyCodeInfo_Response responseVerifyCodeInfo = await SmsVerifyCodeAPI.GetVerifyCode(Config_Common.Get_KeyValue("BaseURL") + "/sms/get-register-sms-code", requestVerifyCodeInfo);

                //4.判断返回结果
                if (responseVerifyCodeInfo.status == Enum_WebAPI.status.success.ToString())
                {
                    //4.1.临时保存本次验证码对应的手机区号和手机号
                    m_requestRegistInfo.phone = txtPhoneNumber.Text.Trim();
                    // Records the phone and prefix that the SMS code belongs to. This is the only
                    // place where the shared request's prefix is set.
                    m_requestRegistInfo.prefix = requestVerifyCodeInfo.prefix;

                    MessageBox.Show("验证码已发送。", "提示");
                    txtVerifyCode.Focus();
                }
                else {
                    MessageBox.Show("获取短信验证码过于频繁！", "提示");
                    // Both outcomes move focus to the code box.
                    txtVerifyCode.Focus();
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 业务逻辑处理: 用户注册
        /// </summary>
        private async void ProcessUserRegistInfo()
        {
            try
            {
                // Fields are checked in order. Each failure shows a message, focuses the offending
                // control and returns before any request is made.
                int iResult = 0;
                //1.判断界面输入:
                if (UserInfoProcess.ReplacePrompt(txtUserName, "请输入用户名") == string.Empty)
                {
                    MessageBox.Show("请输入用户名！", "提示");
                    txtUserName.Focus();
                    return;
                }
                else
                {
                    m_requestRegistInfo.username = txtUserName.Text.Trim();
                }
           
                // ReplacePrompt treats the prompt text as empty, and the phone must also be
                // exactly 11 trimmed characters.
                if (UserInfoProcess.ReplacePrompt(txtPhoneNumber, "请输入手机号") == string.Empty || txtPhoneNumber.Text.Trim().Length != 11)
                {
                    MessageBox.Show("请输入正确的手机号码！", "提示");
                    txtPhoneNumber.Focus();
                    return;
                }
                else
                {
                    m_requestRegistInfo.phone = txtPhoneNumber.Text.Trim();

                    // Queries the server again. Only a result of 1 stops registration here; -1 and
                    // 0 both continue to the remaining checks.
                    iResult = await ProcessIsExistsPhoneNumber();
                    if (iResult == 1) { 
                        MessageBox.Show("该手机号已经注册，请直接登录！", "提示");
                        return;                                   
                    }
                }
          
                // ReplacePrompt maps the untouched prompt to empty, so a code box left unchanged
                // fails this check.
                if (UserInfoProcess.ReplacePrompt(txtVerifyCode, "请输入验证码") == string.Empty)
                {
                    MessageBox.Show("请输入验证码！", "提示");
                    txtVerifyCode.Focus();
                    return;
                }
                else
                {
                    m_requestRegistInfo.sms_code = txtVerifyCode.Text.Trim();
                }

                // The trimmed password must be at least 6 characters. For example, "12345" is
                // rejected and "123456" continues.
                if (pwdSet.Password.Trim().Length < 6)
                {
                    MessageBox.Show("请输入正确的密码！", "提示");
                    pwdSet.Focus();
                    return;
                }
                else
                {
                    m_requestRegistInfo.password = pwdSet.Password.Trim();
                }

                // Both passwords are compared after trimming, so surrounding spaces are ignored.
                // The trimmed first password is the one sent.
                if (pwdSet.Password.Trim() != pwdConfirm.Password.Trim())
                {
                    MessageBox.Show("确认密码与设置密码不一致，请修改！", "提示");
                    pwdConfirm.Focus();
                    return;
                }
            
                //2.访问WebAPI
                RegistInfo responseRegistInfo = await RegistInfoAPI.CreateUserInfo(Config_Common.Get_KeyValue("BaseURL") + "/user/create", m_requestRegistInfo);

                //3.判断返回结果
                if (responseRegistInfo.status == Enum_WebAPI.status.success.ToString())
                {
                    // Shows the user name as the server returned it, not as it was typed.
                    MessageBox.Show(responseRegistInfo.data.username + " " + "用户注册成功。", "提示");
                    //默认用户主界面返回登录界面
                    this.Close();
                    // Close has already run Exit through Closed and set the opacity to 1. This
                    // line comes after it so the main window stays dimmed for the login window
                    // that follows.
                    g_wpfMainWindow.Opacity = 0.5;
                    // Passes the phone number the server returned for the new account.
                    g_wpfMainWindow.ShowLoginWindow(responseRegistInfo.data.phone);
                }
                else
                {
                    // The server's reason, e.g. a wrong SMS code.
                    MessageBox.Show(responseRegistInfo.message + "！", "提示");
                }
            }
            catch (Exception ex)
            {
                // Catches any exception thrown after the awaits, including one from a null
                // response. It is shown only when TestSwitchFlag is "True".
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }
        #endregion
    }
}
