/*
 * Requests one page of authorized products for an access token and returns the parsed response, or
 * null after any exception. The JSON body is built by hand: the token is passed through
 * Add_DoubleQuote, and page and limit are written without quotes.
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
    public static class AuthorizedProductAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<AuthorizedProduct_Response> GetAuthorizedProduct(string strURL, AuthorizedProduct_Request requestAuthorizedProduct)
        {

            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                request.AddParameter("undefined", "{\"access_token\":"
                    + String_Common.Add_DoubleQuote(requestAuthorizedProduct.access_token) + ","
                    + "\"page\":" + requestAuthorizedProduct.page + ","
                    + "\"limit\":" + requestAuthorizedProduct.limit + "}"
                    , ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                // An empty list is turned into null before parsing, so callers must treat a null
                // list as no products. Only the exact text "list":[] with no spaces is matched. A
                // null Content throws here, and the method then returns null.
                resultData.Content = resultData.Content.Replace("\"list\":[]", "\"list\":null");
                AuthorizedProduct_Response authorizedProduct_response = deserial.Deserialize<AuthorizedProduct_Response>(resultData);
                return authorizedProduct_response;
            }
            catch (Exception ex)
            {
                // When the TestSwitchFlag setting is exactly "True", the full exception is shown
                // in a message box; with any other value only its message goes to LogOut.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") { MessageBox.Show(ex.ToString()); }
                else { LogProcess.LogOut(ex.Message); }
            }
            finally { }
            return null;
        }
    }
}
