/*
 * Sends a registration request to a web server. CreateUserInfo posts the phone, prefix, password,
 * username and SMS code as JSON with a bearer token read from configuration, and turns the JSON
 * reply into a RegistInfo, or logs and returns null if anything throws.
 */
using RestSharp;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;
using UtilityUI.DTO;

namespace UtilityUI.Common.WebAPI_Access
{
    /// <summary>
    /// 회원가입 관련 Common 모듈입니다.
    /// </summary>
    public static class RegistInfoAPI
    {
        /// <summary>
        /// [REST] 웹 서버로 REST API 요청합니다.
        /// </summary>
        /// <param name="strURL">주소</param>
        /// <param name="requestRegistInfo">요청정보</param>
        /// <returns></returns>
        public static async Task<RegistInfo> CreateUserInfo(string strURL, RegistInfo_Request requestRegistInfo)
        {
            try
            {
                RestSharp.RestClient client = new RestSharp.RestClient(strURL);

                RestRequest request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                // The bearer token is read from the "Token" configuration key each time this
                // method runs.
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // The JSON body is built by string concatenation, with each field value passed
                // through Add_DoubleQuote, and is sent as the raw request body.
                request.AddParameter("undefined", "{" +
                    "\"phone\":" + requestRegistInfo.phone.Add_DoubleQuote() + "," +
                    "\"prefix\":" + requestRegistInfo.prefix.Add_DoubleQuote() + "," +
                    "\"password\":" + requestRegistInfo.password.Add_DoubleQuote() + "," +
                    "\"username\":" + requestRegistInfo.username.Add_DoubleQuote() + "," + 
                    "\"sms_code\":" + requestRegistInfo.sms_code.Add_DoubleQuote() + 
                    "}", ParameterType.RequestBody);

                
                IRestResponse response = await client.ExecuteAsync(request);

                var jsonDeserializer = new RestSharp.Serialization.Json.JsonDeserializer();
                return jsonDeserializer.Deserialize<RegistInfo>(response);
            }
            catch (Exception ex)
            {
                LogProcess.LogOut(ex.Message);
            }
            finally
            {

            }
            // This line is reached only after an exception was caught and logged, so callers get
            // null instead of an exception and must check for it.
            return null;
        }
    }
}
