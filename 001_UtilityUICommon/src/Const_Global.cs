/*
 * Fixed Chinese prompt and message texts for the user name, phone, SMS code, password, exchange
 * code and transfer screens. Because each one is const, its value is copied into any assembly that
 * uses it at compile time, so changing a text means rebuilding those callers.
 */
namespace UtilityUI.Common
{
    public class Const_Global
    {
        public const string UserName_Prompt = "请输入用户名";
        public const string PhoneNumber_Prompt = "请输入手机号";
        public const string VerifyCode_Prompt = "请输入验证码";
        public const string SetPassword_Prompt = "请设置密码，6-20位";
        public const string ConfirmPassword_Prompt = "请再次输入密码";
        public const string ChangePassword_Prompt = "请修改密码，6-20位";
        public const string LoginPassword_Prompt = "请输入密码";
        public const string ExistentPhoneNumber_Prompt = "该手机号已经注册，请直接登录！";
        public const string TradePhoneNumberNoRegist_Prompt = "转让失败！受让人的手机号未注册，请注册之后，再进行转让。";
        public const string SendCode_Prompt = "验证码已发送。";
        public const string Warn_SendCode_Prompt = "获取短信验证码过于频繁！";
        public const string Fail_SendCode_Prompt = "获取短信验证码失败！请重新获取。";
        public const string ExchangeCode_Prompt = "请输入6位兑换码 (字母区分大小写)";
        public const string ReceivePhone_Prompt = "请输入对方手机号";
    }
}
