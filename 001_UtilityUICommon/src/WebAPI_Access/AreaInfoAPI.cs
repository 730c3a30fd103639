/*
 * Fetches the country list by POSTing to strURL with /get-country-list appended, sending the Token
 * config value as a bearer header, and deserializes the reply into AreaInfo. Any exception has its
 * message written to a fixed log file, and the method then returns null.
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
    public static class AreaInfoAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<AreaInfo> GetAreaInfo(string strURL)
        {
            try
            {
                RestClient client = new(strURL + @"/get-country-list");
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                AreaInfo areaInfo = deserial.Deserialize<AreaInfo>(resultData);
                return areaInfo;
            }
            catch (Exception ex) { Log_Common_SC.Write_LogText(@"F:\Test_SampleApp_Log\WebAPI_Access.log", ex.Message); }
            return null;
        }
    }
}
