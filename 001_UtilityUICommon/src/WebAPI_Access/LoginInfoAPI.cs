/*
 * Two login calls against strURL, one by password and one by SMS code. Each POSTs the phone and
 * prefix plus the secret as hand-built JSON with the configured bearer token and returns the reply
 * as LoginInfo. Both return null when anything throws. They differ in error reporting: only
 * LoginPassword can show a message box.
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
    public static class LoginInfoAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<LoginInfo> LoginPassword(string strURL, LoginPasswordInfo_Request requestLoginPasswordInfo)
        {
            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // The password travels in the body text after phone and prefix, each passed
                // through Add_DoubleQuote.
                request.AddParameter("undefined", "{\"phone\":"
                    + String_Common.Add_DoubleQuote(requestLoginPasswordInfo.phone) + "," + "\"prefix\":"
                    + String_Common.Add_DoubleQuote(requestLoginPasswordInfo.prefix) + ","
                    + "\"password\":" + String_Common.Add_DoubleQuote(requestLoginPasswordInfo.password) + "}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                LoginInfo loginInfo = deserial.Deserialize<LoginInfo>(resultData);
                return loginInfo;
            }
            catch (Exception ex)
            {
                // A message box with the full exception appears only when TestSwitchFlag is
                // exactly "True"; otherwise the message goes to LogOut.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") { MessageBox.Show(ex.ToString()); }
                else { LogProcess.LogOut(ex.Message); }
            }
            finally { }
            return null;
        }

        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<LoginInfo> LoginSMS(string strURL, LoginSmsInfo_Request requestLoginSmsInfo)
        {
            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // Sends sms_code where the other call sends the password, with the same phone and
                // prefix fields in front of it.
                request.AddParameter("undefined", "{\"phone\":"
                    + String_Common.Add_DoubleQuote(requestLoginSmsInfo.phone) + ",\"prefix\":"
                    + String_Common.Add_DoubleQuote(requestLoginSmsInfo.prefix) + ","
                    + "\"sms_code\":" + String_Common.Add_DoubleQuote(requestLoginSmsInfo.sms_code) + "}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();

                LoginInfo loginInfo = deserial.Deserialize<LoginInfo>(resultData);
                return loginInfo;
            }
            catch (Exception ex) { LogProcess.LogOut(ex.Message); }
            finally { }
            // Errors from this call reach only LogOut, regardless of TestSwitchFlag, and the
            // caller receives null.
            return null;
        }
    }
}
