/*
 * Emulates placeholder text on WPF text controls by placing a prompt string in the control itself,
 * in translucent white, and clearing it on focus. The bFocus flag picks the direction of the
 * switch. ReplacePrompt strips the prompt back out when the entered text is read.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using UtilityUI.Common;
using UtilityUI.DTO;
using UNI.AppCommon5;
using RestSharp;
using RestSharp.Serialization.Json;
using System.Windows;

namespace UtilityUI.Common.WebAPI_Access
{
    public static class UserInfoProcess
    {
        /// <summary>
        /// 切换提示文字(UserName)
        /// </summary>
        public static void ExchangePrompt(TextBox txtPrompt, string strPrompt, bool bFocus)
        {
            // On focus, any text that contains the prompt is cleared in full, and the colour is
            // set to opaque white, #FFFFFFFF.
            if (bFocus)
            {
                if (txtPrompt.Text.Trim().Contains(strPrompt))
                {
                    txtPrompt.Text = String.Empty;
                    txtPrompt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                }
            }
            else
            {
                // On focus loss, blank or whitespace-only text is replaced by the prompt in
                // #59FFFFFF: white with alpha 0x59, which is 89 of 255, about 35 percent.
                if ((txtPrompt.Text.Trim()) == String.Empty)
                {
                    txtPrompt.Text = strPrompt;
                    txtPrompt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59FFFFFF"));
                }
            }
        }
       
        /// <summary>
        /// 切换提示文字(PhoneNumber、VerifyCode、SetPassword、ConfirmPassword、ChangePassword)
        /// </summary>
        public static void ExchangePrompt(string strPassword,TextBlock txtPrompt, string strPrompt, bool bFocus)
        {
            if (bFocus)
            {
                if (txtPrompt.Text.Trim().Contains(strPrompt))
                {
                    txtPrompt.Text = String.Empty;
                    txtPrompt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                }
            }
            else
            {
                // The prompt comes back only when both the separate strPassword value and the
                // TextBlock are blank, so an entered password keeps the prompt hidden.
                if ((strPassword.Trim() == String.Empty) && (txtPrompt.Text.Trim() == String.Empty))
                {
                    txtPrompt.Text = strPrompt;
                    txtPrompt.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59FFFFFF"));
                }
            }
        }

        /// <summary>
        /// 去除提示字符串
        /// </summary>
        public static string ReplacePrompt(TextBox txtReplacePrompt, string strPrompt)
        {
            // Trims, then removes every occurrence of the prompt. A control showing only the
            // prompt yields an empty string, and typed text is returned trimmed.
            return txtReplacePrompt.Text.Trim().Replace(strPrompt, string.Empty);
        }

        /// <summary>
        /// 去除提示字符串
        /// </summary>
        public static string ReplacePrompt(TextBlock txtReplacePrompt, string strPrompt)
        {
            return txtReplacePrompt.Text.Trim().Replace(strPrompt, string.Empty);
        }
    }
}
