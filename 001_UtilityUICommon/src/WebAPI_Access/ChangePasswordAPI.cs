/*
 * Sends the phone, prefix, SMS code and new password to strURL as a hand-built JSON POST with the
 * configured bearer token. It parses the reply as LoginInfo, the same type the login calls return.
 * On any exception it returns null, after showing the exception in a message box when
 * TestSwitchFlag is "True" or otherwise passing the message to LogOut.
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
    public static class ChangePasswordAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<LoginInfo> ChangePassword(string strURL, ChangePasswordInfo_Request requestChangePasswordInfo)
        {

            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // Every value goes through Add_DoubleQuote, and the body fields come in the order
                // phone, prefix, sms_code, password.
                request.AddParameter("undefined", "{\"phone\":"
                    + String_Common.Add_DoubleQuote(requestChangePasswordInfo.phone) + "," + "\"prefix\":"
                    + String_Common.Add_DoubleQuote(requestChangePasswordInfo.prefix) + "," + "\"sms_code\":" + String_Common.Add_DoubleQuote(requestChangePasswordInfo.sms_code) + ","
                    + "\"password\":" + String_Common.Add_DoubleQuote(requestChangePasswordInfo.password) + "}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                LoginInfo loginInfo = deserial.Deserialize<LoginInfo>(resultData);
                return loginInfo;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") { MessageBox.Show(ex.ToString()); }
                else { LogProcess.LogOut(ex.Message); }
            }
            finally { }
            return null;
        }
    }
}
