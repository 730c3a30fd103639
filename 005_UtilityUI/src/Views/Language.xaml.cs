/*
 * Lets the user pick a display language with radio buttons and saves the choice as JSON in a
 * per-user folder under the common application data directory. Each checked button's Tag becomes
 * CurLanguage. Apply resolves the Windows user name, creates the folder and the file when they are
 * missing, overwrites the file with the choice and closes the window.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Principal;

namespace UtilityUI.Views
{
    /// <summary>
    /// Language.xaml 的交互逻辑
    /// </summary>
    public partial class Language : Window
    {
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetUserName([Out] StringBuilder lpBuffer, ref uint nSize);
        /// <summary>
        /// Stays "en" if no radio button is checked before Apply.
        /// </summary>
        string CurLanguage = "en";

        /// <summary>
        /// The user's language folder; Language.json in it holds the choice that Internationalization reads at start.
        /// </summary>
        internal static string LanguageDirectory(string username)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Nexora\\Keyboard\\eS HE 70\\ValbeZa\\" + username + "\\Language";
        }

        public Language()
        {
            InitializeComponent();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // 获取用户数据目录
            string userDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // 获取当前用户的身份
            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            // 获取用户名
            string username = identity.Name.Split('\\')[1];
            Console.WriteLine("当前用户名: " + username + " 用户数据目录 ：" + userDataDir);
            // The name after the backslash of the Windows identity is the fallback. GetUserName is
            // first called with no buffer to learn the size it needs, then again to fill a buffer
            // of that size, and on success its result replaces the fallback.
            uint size = 0;
            GetUserName(null, ref size);
            StringBuilder sb = new StringBuilder((int)size);

            if (GetUserName(sb, ref size))
            {
                Console.WriteLine("Username: " + username.ToString());
                username = sb.ToString();
            }
            else
            {
                Console.WriteLine("Failed to get username.");
            }
            string directoryPath = LanguageDirectory(username);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // Each Apply replaces the whole file; e.g. a button tagged "en" leaves an object whose
            // only key, force_cultrue, holds "en".
            string filePath = directoryPath + "\\Language.json";

            // 确保文件被创建，然后立即关闭流
            if (!File.Exists(filePath))
            {
                // File.Create returns an open stream; closing it releases the file before
                // WriteAllText opens it again.
                File.Create(filePath).Close(); // 立即关闭以确保没有锁定文件
                Thread.Sleep(50);
            }

            // 创建一个新的空 JObject
            JObject Json_Info = new JObject();
            // 手动设置键值对
            Json_Info["force_cultrue"] = CurLanguage;
            // 写入文件 
            System.IO.File.WriteAllText(filePath, Json_Info.ToString());

            Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CurLanguage = (sender as RadioButton).Tag.ToString();
        }
    }
}
