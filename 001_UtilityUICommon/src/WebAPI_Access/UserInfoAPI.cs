/*
 * Fetches the user record for an access token from strURL and returns it as UserInfo, or null if
 * building, sending or parsing throws.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using UNI.AppCommon5;
using RestSharp;
using RestSharp.Serialization.Json;
using UtilityUI.DTO;

namespace UtilityUI.Common.WebAPI_Access
{
    public static class UserInfoAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<UserInfo> GetUserInfo(string strURL, UserInfo_Request requestUserInfo)
        {
            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // The body holds only the access token; the bearer header comes from the Token
                // config value, not from this token.
                request.AddParameter("undefined", "{\"access_token\":"
                    + String_Common.Add_DoubleQuote(requestUserInfo.access_token) + "}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                UserInfo userInfo = deserial.Deserialize<UserInfo>(resultData);
                return userInfo;
            }
            catch (Exception ex)
            {
                // Error reporting follows TestSwitchFlag: exactly "True" shows the full exception,
                // and any other value logs only the message.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") { MessageBox.Show(ex.ToString()); }
                else { LogProcess.LogOut(ex.Message); }
            }
            finally { }
            return null;
        }
    }
}
