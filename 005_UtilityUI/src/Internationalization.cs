/*
 * Loads the WPF localized string resources at startup and serves lookups from them. Initialize
 * first collects every merged resource dictionary whose source path contains an i18n/ language
 * segment into CultureList and detaches those dictionaries. It then chooses a culture and hands it
 * to Install. Install puts back English plus the best matching dictionary near the front of the
 * application's merged dictionaries. FindString resolves keys against the application resources,
 * and the single Instance is built in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Globalization;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UtilityUI
{
    internal class Internationalization
    {
        /// <summary>
        /// Set only when the chosen culture name matches a dictionary key exactly. It is published
        /// as the CultureName resource and otherwise stays empty.
        /// </summary>
        public static string CurrentFont = string.Empty;
        public static string Ja = "Meiryo UI";

        public static Internationalization Instance { get; }

        public string CurrentCultureName { get; private set; }
        /// <summary>
        /// Maps keys such as "en" or "ja-JP", parsed from dictionary source paths, to the
        /// dictionaries themselves.
        /// </summary>
        public Dictionary<string, ResourceDictionary> CultureList { get; private set; }

        /// <summary>
        /// UserName API
        /// </summary>
        /// <param name="lpBuffer">A buffer for the user name. This buffer cannot be a constant.</param>
        /// <param name="nSize">On input, specifies the maximum size, in TCHARs, of the buffer. On output, receives the size of the string copied to the buffer, including the terminating null character.</param>
        /// <returns>If the function succeeds, the return value is nonzero.	If the function fails, the return value is zero.</returns>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetUserName(StringBuilder lpBuffer, ref uint nSize);

        /// <summary>
        /// 静的初期化.
        /// </summary>
        static Internationalization()
        {
            Instance = new Internationalization();
        }

        private Internationalization()
        {
            CurrentCultureName = "none";
            CultureList = new Dictionary<string, ResourceDictionary>();
        }

        /// <summary>
        /// 多言語リソース初期化関数
        /// </summary>
        public void Initialize()
        {
            try
            {
                // 強制指定言語
                string force_cultrue = ConfigurationManager.AppSettings.Get("force_cultrue");

                var rds = Application.Current.Resources.MergedDictionaries;
                // For a source like "i18n/ja-JP.xaml", group 1 is "ja" and group 2 is "JP". For
                // "i18n/en.xaml", group 2 is empty, so the key becomes just "en".
                var regex = new Regex("i18n/([a-zA-Z]+)-?([a-zA-Z]+)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                foreach (var rd in rds)
                {
                    if (rd.Source == null) continue;

                    var source = rd.Source.OriginalString;
                    foreach (Match match in regex.Matches(source))
                    {
                        var key = string.Format("{0}-{1}", match.Groups[1], match.Groups[2]);
                        if (match.Groups[2].ToString() == "" ) { key = string.Format("{0}", match.Groups[1]); }
                        // If two dictionaries yield the same key, Add throws, and the outer catch
                        // then leaves no language installed.
                        this.CultureList.Add(key, rd);
                    }       
                }

                // Detaching every language dictionary leaves only the culture-neutral ones, so
                // Install alone decides which languages are merged and in what order.
                foreach (var kvp in this.CultureList)
                    rds.Remove(kvp.Value);



                CultureInfo culture = CultureInfo.CurrentUICulture;
                try
                {
                    // The user's choice in the Language window overrides the force_cultrue setting,
                    // which overrides the OS UI culture. An unknown name throws and falls back to
                    // the OS culture.
                    uint size = 256;
                    StringBuilder sbUserName = new StringBuilder((int)size);
                    string strLanguageFile = Views.Language.LanguageDirectory(
                        GetUserName(sbUserName, ref size) ? sbUserName.ToString() : Environment.UserName) + "\\Language.json";
                    if (File.Exists(strLanguageFile))
                    {
                        // A missing force_cultrue property casts to null, so the ?? keeps the
                        // value taken from the configuration file.
                        force_cultrue = (string)JObject.Parse(File.ReadAllText(strLanguageFile))["force_cultrue"] ?? force_cultrue;
                    }
                    if (force_cultrue != null)
                    {
                        culture = CultureInfo.GetCultureInfo(force_cultrue);
                    }
                    else 
                    {
                        culture = CultureInfo.CurrentUICulture;
                    }
                }
                catch (Exception)
                {
                    culture = CultureInfo.CurrentUICulture;
                }

                Install(culture);
            }
            catch (Exception)
            {
            }
        }

        private void Install(CultureInfo culture)
        {
            string key = null;

            if (this.CultureList.ContainsKey(culture.Name))
            {
                key = culture.Name;
                CurrentFont = culture.Name;
            }

            if (key == null)
            {
                CultureInfo parentCulture = culture;
                // Walks up the parent chain and stops before the invariant culture, whose name is
                // empty. For example, "ja-JP" with only "ja" present resolves to "ja".
                while (parentCulture.Parent.Name != "")
                {
                    parentCulture = parentCulture.Parent;
                    if (CultureList.ContainsKey(parentCulture.Name))
                    {
                        key = parentCulture.Name;
                        break;
                    }
                }
            }

            // With no exact match and no parent match, English is used.
            if (key == null)
                key = "en";

            var rds = Application.Current.Resources.MergedDictionaries;


            // English goes in first and the chosen language after it. WPF searches later merged
            // dictionaries first, so strings come from the chosen language and fall back to
            // English for keys it lacks.
            if (key != "en")
                rds.Insert(0, this.CultureList["en"]);

            rds.Insert(1, this.CultureList[key]);

            // カルチャが変更された時のリソース更新ロジックが正しく動くように
            // カルチャ共通リソースはMergedDictionariesの最後の一つ前に追加する
            ResourceDictionary currentCultureRd = new ResourceDictionary();
            currentCultureRd.Add("CultureName", CurrentFont);
            rds.Insert(rds.Count - 1, currentCultureRd);

            this.CurrentCultureName = key;
        }

        public static string FindString(string key)
        {
            try
            {
                // Returns the resource's ToString text, so a non-string resource comes back as its
                // string form.
                return Application.Current.FindResource(key).ToString();
            }
            catch (Exception)
            {
                // リソースファイルの作成を考慮し、キー情報を返却する実装としている。
                return key;
            }
        }
    }
}
