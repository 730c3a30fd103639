/*
 * Keeps one shared instance that finds the culture-specific resource dictionaries among the
 * application's merged dictionaries and installs one of them. Initialize collects every merged
 * dictionary whose source path contains an i18n/ language segment into CultureList and removes all
 * of them from the application. It then picks a culture from the force_cultrue app setting, or
 * else from the UI culture, and calls Install. Install chooses the best matching key, re-inserts
 * English at index 0 as a base and the chosen dictionary at index 1, and records the key.
 * FindString then reads strings through the application's resources.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Globalization;
using System;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Configuration;

namespace DeviceUI
{
    class Internationalization
    {

        /// <summary>
        /// Install sets this to the culture name on an exact match, or to zh-Hans for zh-CN;
        /// otherwise it keeps its earlier value, which starts empty.
        /// </summary>
        public static string CurrentFont = string.Empty;
        public static string Ja = "Meiryo UI";


        private Internationalization()
        {
            CurrentCultureName = "none";
            CultureList = new Dictionary<string, ResourceDictionary>();
        }

        public static Internationalization Instance { get; private set; }

        static Internationalization()
        {
            Instance = new Internationalization();
        }

        public string CurrentCultureName { get; private set; }

        public Dictionary<string, ResourceDictionary> CultureList { get; private set; }

        public void Initialize()
        {
            try
            {
                Collection<ResourceDictionary> mergedDictionaries = Application.Current.Resources.MergedDictionaries;
                var regex = new Regex(@"i18n/([a-zA-Z]+)-?([a-zA-Z]+)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                foreach (var dictionary in mergedDictionaries)
                {


                    if (dictionary.Source != null)
                    {
                        var path = dictionary.Source.OriginalString;
                        foreach (Match match in regex.Matches(path))
                        {
                            GroupCollection groups = match.Groups;
                            // Example: a source ending in i18n/zh-Hans.xaml gives the key zh-Hans,
                            // while i18n/en.xaml leaves group 2 empty and gives en. Add throws on
                            // a second dictionary with the same key, and the outer catch then ends
                            // Initialize before Install runs.
                            string key = string.Format("{0}-{1}", groups[1], groups[2]);
                            if (groups[2].ToString() == "")
                            {
                                key = string.Format("{0}", groups[1]);
                            }
                            CultureList.Add(key, dictionary);
                        }
                    }
                }
                // Every culture dictionary leaves the application here, so only the one Install
                // re-inserts stays active.
                foreach (var item in CultureList)
                {
                    mergedDictionaries.Remove(item.Value);
                }
                var cultureInfo = CultureInfo.CurrentUICulture;

                var languageCode = cultureInfo.TwoLetterISOLanguageName;
                try
                {
                    // An unknown culture name makes GetCultureInfo throw, and the inner catch
                    // falls back to the UI culture.
                    string force_cultrue = ConfigurationManager.AppSettings.Get("force_cultrue");
                    if (force_cultrue != null)
                    {
                        cultureInfo = CultureInfo.GetCultureInfo(force_cultrue);
                    }
                    else
                    {
                        cultureInfo = CultureInfo.CurrentUICulture;
                    }


                }
                catch (Exception ex)
                {
                    cultureInfo = CultureInfo.CurrentUICulture;
                }

                Install(cultureInfo);


            }
            catch (Exception exception)
            {
            }
        }

        private void Install(CultureInfo culture)
        {
            string key = null;
            if (CultureList.ContainsKey(culture.Name))
            {

                key = culture.Name;
                CurrentFont = culture.Name;


            }
            // zh-CN always maps to the zh-Hans key, whether or not a zh-Hans dictionary was
            // collected.
            if (culture.Name == "zh-CN")
            {
                CurrentFont = "zh-Hans";
                key = CurrentFont;
            }

            if (key == null)
            {
                // Walks up parent cultures until the next parent is the invariant culture; for
                // example, ja-JP checks ja and then stops.
                var ancestor = culture;
                while (ancestor.Parent.Name != "")
                {
                    ancestor = ancestor.Parent;
                    if (CultureList.ContainsKey(ancestor.Name))
                    {
                        key = ancestor.Name;
                        break;
                    }
                }
            }


            if (key == null)
            {
                key = "en";
            }

            var dictionaries = Application.Current.Resources.MergedDictionaries;
            // In WPF a later merged dictionary wins on duplicate keys, so the chosen culture at
            // index 1 overrides any English strings it redefines. When the key is en, no base is
            // inserted, and index 1 places English after the first remaining dictionary.
            if (key != "en" && CultureList.ContainsKey("en"))
            {
                dictionaries.Insert(0, CultureList["en"]);
            }

            // Indexing throws if the key is missing from CultureList, including en when no English
            // dictionary was found; the catch in Initialize absorbs this.
            dictionaries.Insert(1, CultureList[key]);
            CurrentCultureName = key;
        }


        /// <summary>
        /// Returns the resource text with all backslashes removed. A key with no resource makes
        /// FindResource throw, and the key itself is returned instead.
        /// </summary>
        public static string FindString(string key)
        {
            try
            {
                return Application.Current.FindResource(key).ToString().Replace(@"\", "");
            }
            catch (Exception exception)
            {
                return key;
            }
        }

    }
}
