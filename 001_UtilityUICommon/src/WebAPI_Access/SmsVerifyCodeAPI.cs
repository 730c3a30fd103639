/*
 * Requests a verification code for a phone number and prefix at strURL. It returns the parsed
 * VerifyCodeInfo_Response, or null after an exception, whose message goes only to LogOut.
 */
using System;
using System.Threading.Tasks;
using UNI.AppCommon5;
using RestSharp;
using RestSharp.Serialization.Json;
using UtilityUI.DTO;

namespace UtilityUI.Common.WebAPI_Access
{
    public static class SmsVerifyCodeAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<VerifyCodeInfo_Response> GetVerifyCode(string strURL, VerifyCodeInfo_Request requestVerifyCodeInfo)
        {
            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // Quotes are added inline instead of through Add_DoubleQuote, giving a body of the
                // form {"phone":"…","prefix":"…"}.
                request.AddParameter("undefined", "{\"phone\":" + "\"" + requestVerifyCodeInfo.phone + "\""
                    + ",\"prefix\":" + "\"" + requestVerifyCodeInfo.prefix + "\"" + "}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                VerifyCodeInfo_Response verifyCodeInfo = deserial.Deserialize<VerifyCodeInfo_Response>(resultData);
                return verifyCodeInfo;
            }
            catch (Exception ex) { LogProcess.LogOut(ex.Message); }
            finally { }
            return null;
        }
    }
}
