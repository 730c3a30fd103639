namespace DeviceUI
{
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Windows;

    /// <summary>
    /// 多語系管理工具。
    /// </summary>
    public sealed class Internationalization
    {
        #region Member Variables

        /// <summary>
        /// 程式組件中的多語系字串。
        /// </summary>
        private ResourceManager ResourceFromAssembly = null;

        /// <summary>
        /// 當前程式主目錄下的多語系字串。
        /// </summary>
        private ResourceManager ResourceFromPhysicalPath = null;

        /// <summary>
        /// 唯讀變數，將多語系字串從檔案中載入。
        /// </summary>
        public static readonly Internationalization Instance = new Internationalization();

        /// <summary>
        /// 限制在其他類別中禁止使用 new 語法來宣告本類別。
        /// </summary>
        private Internationalization()
        {
        }

        #endregion Member Variables

        #region Methods

        /// <summary>
        /// 初始化多語系字串資料來源路徑。
        /// </summary>
        /// <param name="assemblyName">取得 assembly 的名稱。</param>
        /// <param name="resourceName">多語系資料檔名，預設值為 Multilanguage。</param>
        public static void Initialize(string assemblyName, string resourceName)
        {
            // When either name is null or empty nothing is set, so FindString(key) has no resource
            // manager to read. Call this with both names first.
            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(resourceName))
            {
                // For example, "DeviceUI" and "Multilanguage" give the base name
                // "DeviceUI.Multilanguage", read from this plug-in: the program loads it by file,
                // where loading "DeviceUI" by name would miss it.
                Instance.ResourceFromAssembly = new ResourceManager(assemblyName + "." + resourceName,
                    Assembly.GetExecutingAssembly());
            }
        }

        /// <summary>
        /// 依據鍵值與目前設定的文化特性取得字串。
        /// </summary>
        /// <param name="key">查詢的鍵。</param>
        /// <returns>透過字典檔轉換後的字串。</returns>
        public static string FindString(string key)
        {
            string find = Instance.ResourceFromAssembly.GetString(key);

            // A missing key falls back to the key itself, and either result is trimmed.
            if (find == null)
            {
                find = key;
            }

            return find.Trim();
        }

        /// <summary>
        /// 依據鍵值、文化特性與實體檔案路徑取得字串。
        /// </summary>
        /// <param name="key">查詢的鍵。</param>
        /// <param name="physicalPath">字典檔所在的實體路徑。</param>
        /// <returns>透過字典檔轉換後的字串。</returns>
        public static string FindString(string key, string physicalPath)
        {
            // The file-based manager is built on the first call only. The physicalPath passed in
            // later calls is ignored.
            if (Instance.ResourceFromPhysicalPath == null)
            {
                Instance.ResourceFromPhysicalPath = ResourceManager.CreateFileBasedResourceManager(
                    Assembly.GetExecutingAssembly().GetName().Name + ".Multilanguage", physicalPath, null);
            }

            // Unlike FindString(key), a missing key yields null here, and the result is not
            // trimmed.
            return Instance.ResourceFromPhysicalPath.GetString(key);
        }

        #endregion Methods
    }
}
