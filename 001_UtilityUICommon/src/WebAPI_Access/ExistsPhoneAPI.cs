/*
 * Asks the server whether a phone number and prefix are already registered, returning the parsed
 * ExistsPhoneInfo_Response or null. Unlike most calls here, any exception goes only to LogOut,
 * whatever TestSwitchFlag says.
 */
using System;
using System.Threading.Tasks;
using UNI.AppCommon5;
using RestSharp;
using RestSharp.Serialization.Json;
using UtilityUI.DTO;

namespace UtilityUI.Common.WebAPI_Access
{
    public static class ExistsPhoneAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<ExistsPhoneInfo_Response> GetIsExistsPhoneNumber(string strURL, ExistsPhoneInfo_Request requestExistsPhoneInfo)
        {
            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // Quotes are written around phone and prefix directly rather than through
                // Add_DoubleQuote, so the values are inserted exactly as given.
                request.AddParameter("undefined", "{\"phone\":" + "\"" + requestExistsPhoneInfo.phone + "\""
                    + ",\"prefix\":" + "\"" + requestExistsPhoneInfo.prefix + "\""+"}", ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                ExistsPhoneInfo_Response existsPhoneInfo_Response = deserial.Deserialize<ExistsPhoneInfo_Response>(resultData);
                return existsPhoneInfo_Response;
            }
            catch (Exception ex) { LogProcess.LogOut(ex.Message); }
            finally { }
            return null;
        }
    }
}
