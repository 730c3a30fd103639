using System;
using System.Windows;

namespace MacroUI
{
    internal class Internationalization
    {
        /// <summary>The text of key in the program's language dictionaries, or the key itself.</summary>
        public static string FindString(string key)
        {
            try
            {
                return Application.Current.FindResource(key).ToString();
            }
            catch (Exception)
            {
                return key;
            }
        }
    }
}
