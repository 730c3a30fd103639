/*
 * Copies like-named properties from one object to a new one by reflection. It also loads a fetched
 * user record and its access token into FullUserInfo, a static holder shared by the whole process.
 */
using System;
using UtilityUI.DTO;


namespace UtilityUI.Common
{
    public static class ReflectProcess
    {
        /// <summary>
        /// 对象赋值
        /// </summary>
        /// <typeparam name="TargeCLS">目标类</typeparam>
        /// <typeparam name="SourceCLS">源类</typeparam>
        /// <param name="sourceCLS">源类对象</param>
        public static TargeCLS MappingProperty<TargeCLS, SourceCLS>(SourceCLS sourceCLS)
        {
            // Created before the try, so a target type without a public parameterless constructor
            // throws straight to the caller.
            TargeCLS targeCLS = Activator.CreateInstance<TargeCLS>();
            try
            {
                // Uses the runtime type of the source, so properties declared on a derived class
                // are copied too. A null source throws here and the exception is rethrown.
                var sourceType = sourceCLS.GetType();
                var targetType = typeof(TargeCLS);
                foreach (var sourceProperty in sourceType.GetProperties())
                {
                    foreach (var targetProperty in targetType.GetProperties())
                    {
                        // Names must match exactly, case included. A type mismatch, or a target
                        // property without a setter, throws and stops the copy, leaving the
                        // earlier properties already set.
                        if (targetProperty.Name == sourceProperty.Name)
                            targetProperty.SetValue(targeCLS, sourceProperty.GetValue(sourceCLS));
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }
            return targeCLS;
        }

        /// <summary>
        /// Overwrites every FullUserInfo value, so the most recent call is what all readers see.
        /// </summary>
        public static void SettingFullUserInfo(SubData_UserInfo userInfoData, string access_token)
        {
            FullUserInfo.user_id = userInfoData.user_id;
            FullUserInfo.username = userInfoData.username;
            FullUserInfo.phone = userInfoData.phone;
            FullUserInfo.prefix = userInfoData.prefix;
            FullUserInfo.avatar = userInfoData.avatar;
            FullUserInfo.realname_status = userInfoData.realname_status;
            FullUserInfo.total_assets = userInfoData.total_assets;
            FullUserInfo.access_token = access_token;
        }
    }

    public static class FullUserInfo
    {
        public static int user_id { get; set; }
        public static string username { get; set; }
        public static string phone { get; set; }
        public static string prefix { get; set; }
        public static string avatar { get; set; }
        public static int realname_status { get; set; }
        public static decimal total_assets { get; set; }
        public static string access_token { get; set; }
    }
}
