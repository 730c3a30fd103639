/*
 * Drives the login dialog in three modes chosen by radio buttons: rdoMode_Checked stores the
 * checked button's Tag in m_strMode, and that one field decides which input grids show, which SMS
 * endpoint btnGetVerifyCode_Click calls, which checks btnLogin_Click applies and which endpoint it
 * posts to. The opener must set g_wpfMainWindow before the window loads or closes, since Exit and
 * a successful login both use it. Loaded runs Init, which sets the prefix every request carries
 * and selects Password mode, and Closed runs Exit. A successful login is two requests in sequence:
 * the login call that yields an access token, then a user-info call made with that token.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑: log in by password or by SMS code, or change the password with an
    /// SMS code (which logs in as well); then the user's info goes into FullUserInfo and the main window
    /// shows the logged-in cloud page.
    /// </summary>
    public partial class LoginWindow : Window, IWpfWindowAction
    {
        /// <summary>
        /// Set by the opener: Exit restores its opacity and a login shows its cloud page.
        /// </summary>
        public MainWindow g_wpfMainWindow;

        /// <summary>
        /// Country calling code sent in every request; it stays empty until Init runs on Loaded.
        /// </summary>
        string m_strPrefix = string.Empty;
        /// <summary>
        /// Number given by the opener; Init shows it in the phone box, or shows the prompt when it
        /// is empty.
        /// </summary>
        string m_strPhoneNumber = string.Empty;
        // "Password", "Sms" or "Change", the Tag of the checked mode button
        string m_strMode = "Password";
        /// <summary>
        /// Hint for txbHint_Password while the password is empty; rdoMode_Checked switches it
        /// between the login and change-password prompts, and the focus handlers pass it to
        /// ExchangePrompt.
        /// </summary>
        string m_strPasswordPrompt = Const_Global.LoginPassword_Prompt;

        /// <summary>
        /// Only stores the number; the boxes are filled in Init once the window has loaded.
        /// </summary>
        public LoginWindow(string strPhoneNumber)
        {
            InitializeComponent();
            m_strPhoneNumber = strPhoneNumber;
        }

        private void loginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                // Errors are shown only when the TestSwitchFlag setting is "True"; otherwise they
                // are dropped and the window stays as it was.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void loginWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                // Runs whichever way the window closes, from btnClose or after a login, so the
                // main window's opacity is restored either way.
                Exit();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void rdoMode_Checked(object sender, RoutedEventArgs e)
        {
            // The mode is the Tag of the checked button, so each mode button's Tag must be exactly
            // "Password", "Sms" or "Change"; any other Tag shows both grids and logs in through
            // the change-password branch.
            m_strMode = (sender as RadioButton).Tag.ToString();
            // Password mode hides the code grid, Sms mode hides the password grid, and Change
            // shows both; for example, choosing Sms leaves only the phone and code inputs.
            gridVerifyCode.Visibility = m_strMode == "Password" ? Visibility.Collapsed : Visibility.Visible;
            gridPassword.Visibility = m_strMode == "Sms" ? Visibility.Collapsed : Visibility.Visible;
            m_strPasswordPrompt = m_strMode == "Change" ? Const_Global.ChangePassword_Prompt : Const_Global.LoginPassword_Prompt;
            if (pwdPassword.Password == string.Empty)
                txbHint_Password.Text = m_strPasswordPrompt;
            btnLogin.Content = m_strMode == "Change" ? "确认修改" : "登录";
        }

        private void txtPhoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any input chunk containing a non-digit is marked handled and never reaches the box;
            // for example, "12" passes but "1a" is dropped whole.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void txtPhoneNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus passes true and losing focus passes false to the same helper, here and for the
            // code and password boxes below.
            UserInfoProcess.ExchangePrompt(txtPhoneNumber, Const_Global.PhoneNumber_Prompt, true);
        }

        private void txtPhoneNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            UserInfoProcess.ExchangePrompt(txtPhoneNumber, Const_Global.PhoneNumber_Prompt, false);
        }

        private void txtVerifyCode_GotFocus(object sender, RoutedEventArgs e)
        {
            UserInfoProcess.ExchangePrompt(txtVerifyCode, Const_Global.VerifyCode_Prompt, true);
        }

        private void txtVerifyCode_LostFocus(object sender, RoutedEventArgs e)
        {
            UserInfoProcess.ExchangePrompt(txtVerifyCode, Const_Global.VerifyCode_Prompt, false);
        }

        private void pwdPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            // The password box uses the overload that takes the typed password and the separate
            // hint TextBlock, with the prompt of the current mode.
            UserInfoProcess.ExchangePrompt(pwdPassword.Password, txbHint_Password, m_strPasswordPrompt, true);
        }

        private void pwdPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            UserInfoProcess.ExchangePrompt(pwdPassword.Password, txbHint_Password, m_strPasswordPrompt, false);
        }

        /// <summary>
        /// 请求服务器发送登录或修改密码的验证码
        /// </summary>
        private async void btnGetVerifyCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strPhone = ReadPhoneNumber();
                if (strPhone == null)
                    return;

                VerifyCodeInfo_Request requestVerifyCodeInfo = new VerifyCodeInfo_Request { phone = strPhone, prefix = m_strPrefix };
                // Change mode asks for a reset code and every other mode asks for a login code;
                // the await resumes on the UI thread, so the message boxes below run there.
                string strPath = m_strMode == "Change" ? "/sms/get-reset-sms-code" : "/sms/get-login-sms-code";
                VerifyCodeInfo_Response responseVerifyCodeInfo = await SmsVerifyCodeAPI.GetVerifyCode(Config_Common.Get_KeyValue("BaseURL") + strPath, requestVerifyCodeInfo);

                // A null answer is reported as the code not being sent, and any status other than
                // success shows the server's own message.
                if (responseVerifyCodeInfo == null)
                {
                    MessageBox.Show(Const_Global.Fail_SendCode_Prompt, "提示");
                }
                else if (responseVerifyCodeInfo.status == Enum_WebAPI.status.success.ToString())
                {
                    MessageBox.Show(Const_Global.SendCode_Prompt, "提示");
                    txtVerifyCode.Focus();
                }
                else
                {
                    MessageBox.Show(responseVerifyCodeInfo.message + "！", "提示");
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 登录 (或修改密码)，再取用户信息
        /// </summary>
        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strPhone = ReadPhoneNumber();
                if (strPhone == null)
                    return;

                string strVerifyCode = UserInfoProcess.ReplacePrompt(txtVerifyCode, Const_Global.VerifyCode_Prompt);
                // Only Sms and Change modes need a code; Password mode ignores the box.
                if (m_strMode != "Password" && strVerifyCode == string.Empty)
                {
                    MessageBox.Show("请输入验证码！", "提示");
                    txtVerifyCode.Focus();
                    return;
                }

                string strPassword = pwdPassword.Password.Trim();
                // Password mode needs any non-empty password, Change needs 6 to 20 characters
                // after trimming, and Sms skips the check; for example, "abc12" (5 characters) is
                // accepted under Password but refused under Change.
                if (m_strMode != "Sms" && (strPassword == string.Empty || m_strMode == "Change" && (strPassword.Length < 6 || strPassword.Length > 20)))
                {
                    MessageBox.Show("请输入正确的密码！", "提示");
                    pwdPassword.Focus();
                    return;
                }

                string strURL = Config_Common.Get_KeyValue("BaseURL");
                LoginInfo loginInfo;
                // Each mode posts to its own endpoint, but all three give a LoginInfo with an
                // access token, so changing the password also logs the user in.
                if (m_strMode == "Password")
                    loginInfo = await LoginInfoAPI.LoginPassword(strURL + "/user/login-password", new LoginPasswordInfo_Request { phone = strPhone, prefix = m_strPrefix, password = strPassword });
                else if (m_strMode == "Sms")
                    loginInfo = await LoginInfoAPI.LoginSMS(strURL + "/user/login-sms", new LoginSmsInfo_Request { phone = strPhone, prefix = m_strPrefix, sms_code = strVerifyCode });
                else
                    loginInfo = await ChangePasswordAPI.ChangePassword(strURL + "/user/change-password", new ChangePasswordInfo_Request { phone = strPhone, prefix = m_strPrefix, sms_code = strVerifyCode, password = strPassword });

                // On failure Succeeded has already told the user why, so the handler just stops.
                if (!Succeeded(loginInfo))
                    return;

                // The token from the first call is the only credential for the second; if this
                // call fails, the user stays logged out even though the login call succeeded.
                UserInfo userInfo = await UserInfoAPI.GetUserInfo(strURL + "/user/info", new UserInfo_Request { access_token = loginInfo.data.access_token });
                if (!Succeeded(userInfo))
                    return;

                // FullUserInfo is filled, with the token, before the main window switches pages.
                ReflectProcess.SettingFullUserInfo(userInfo.data, loginInfo.data.access_token);
                // Shows the logged-in cloud page and closes this window.
                g_wpfMainWindow.LoadLoginInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        #region 函数
        /// <summary>
        /// Called on Loaded; checking rdoPassword raises rdoMode_Checked if it was not already
        /// checked, which sets the grids, hint and button text for Password mode.
        /// </summary>
        public void Init()
        {
            //1.默认中国区域号码
            m_strPrefix = "86";

            //2.提示语初始化
            txtPhoneNumber.Text = m_strPhoneNumber == string.Empty ? Const_Global.PhoneNumber_Prompt : m_strPhoneNumber;
            // The code box starts with its prompt, while the phone box holds the prompt only when
            // no number was given.
            txtVerifyCode.Text = Const_Global.VerifyCode_Prompt;
            rdoPassword.IsChecked = true;
        }

        public void Exit()
        {
            // Undoes the dimming the opener applies before showing this window.
            g_wpfMainWindow.Opacity = 1;
        }

        /// <summary>
        /// The phone number typed (11 digits), or null after telling the user.
        /// </summary>
        private string ReadPhoneNumber()
        {
            string strPhone = UserInfoProcess.ReplacePrompt(txtPhoneNumber, Const_Global.PhoneNumber_Prompt);
            // Only the length is checked here; PreviewTextInput keeps typed input to digits, so 11
            // characters normally means 11 digits.
            if (strPhone.Length == 11)
                return strPhone;

            MessageBox.Show("请输入正确的手机号码！", "提示");
            txtPhoneNumber.Focus();
            return null;
        }

        /// <summary>
        /// Whether the server answered success; else tells the user why not.
        /// </summary>
        private bool Succeeded(WebAPI_Response response)
        {
            // A null response is reported as no internet connection.
            if (response == null)
                MessageBox.Show("未连接到互联网，请检查网络！", "提示");
            else if (response.status != Enum_WebAPI.status.success.ToString())
                MessageBox.Show(response.message + "！", "提示");
            // True only for a non-null response whose status equals the name of
            // Enum_WebAPI.status.success.
            return response != null && response.status == Enum_WebAPI.status.success.ToString();
        }
        #endregion
    }
}
