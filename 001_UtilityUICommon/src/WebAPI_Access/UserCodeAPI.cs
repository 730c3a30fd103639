/*
 * Requests a user code for an access token and returns the parsed UserCode_Response, or null after
 * an exception. The exception is shown in a message box when TestSwitchFlag is "True" and
 * otherwise passed to LogOut.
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
    public static class UserCodeAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<UserCode_Response> GetUserCode(string strURL, UserCode_Request requestUserCode)
        {

            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // An empty token sends the POST with no body at all. A null token does not equal
                // string.Empty, so it still takes this branch.
                if (requestUserCode.access_token != string.Empty)
                {
                    request.AddParameter("undefined", "{\"access_token\":"
                    + String_Common.Add_DoubleQuote(requestUserCode.access_token) + "}"
                    , ParameterType.RequestBody);
                }

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                UserCode_Response userCode_Response = deserial.Deserialize<UserCode_Response>(resultData);
                return userCode_Response;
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
