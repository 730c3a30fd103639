/*
 * Requests one page of OwnProduct_Response data for an access token and returns the parsed
 * response, or null after any exception. The body layout, the empty-list rewrite and the error
 * handling match those of the authorized-product call.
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
    public static class OwnProductAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<OwnProduct_Response> GetOwnProduct(string strURL, OwnProduct_Request requestOwnProduct)
        {

            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                // Page and limit are concatenated without quotes, so page 1 and limit 10 produce
                // "page":1,"limit":10 in the body.
                request.AddParameter("undefined", "{\"access_token\":"
                    + String_Common.Add_DoubleQuote(requestOwnProduct.access_token) + ","
                    + "\"page\":" + requestOwnProduct.page + ","
                    + "\"limit\":" + requestOwnProduct.limit + "}"
                    , ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                // Rewrites an empty list to null before parsing, so an empty result reaches
                // callers as a null list. A null Content throws here, and the method then returns
                // null.
                resultData.Content = resultData.Content.Replace("\"list\":[]", "\"list\":null");
                OwnProduct_Response ownProduct_Response = deserial.Deserialize<OwnProduct_Response>(resultData);
                return ownProduct_Response;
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
