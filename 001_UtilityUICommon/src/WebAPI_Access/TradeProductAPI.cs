/*
 * Posts a trade request that carries an access token, a product code, and a phone number with its
 * prefix. It returns the parsed TradeProduct_Response, or null after any exception.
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
    public static class TradeProductAPI
    {
        /// <summary>
        /// API连接
        /// </summary>
        public async static Task<TradeProduct_Response> TradeProduct(string strURL, TradeProduct_Request requestTradeProduct)
        {

            try
            {
                RestClient client = new(strURL);
                RestRequest request = new(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + Config_Common.Get_KeyValue("Token"));
                request.AddParameter("undefined", "{\"access_token\":"
                    + String_Common.Add_DoubleQuote(requestTradeProduct.access_token) + ","
                    + "\"ppr_code\":" + String_Common.Add_DoubleQuote(requestTradeProduct.ppcode) + ","
                    + "\"phone\":" + String_Common.Add_DoubleQuote(requestTradeProduct.phone) + ","
                    + "\"prefix\":" + String_Common.Add_DoubleQuote(requestTradeProduct.prefix) + "}"
                    , ParameterType.RequestBody);

                var resultData = await client.ExecuteAsync(request);
                JsonDeserializer deserial = new JsonDeserializer();
                TradeProduct_Response tradeProduct_response = deserial.Deserialize<TradeProduct_Response>(resultData);
                return tradeProduct_response;
            }
            catch (Exception ex)
            {
                // When TestSwitchFlag is "True" the whole exception is shown in a message box; any
                // other value sends only the message to LogOut.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") { MessageBox.Show(ex.ToString()); }
                else { LogProcess.LogOut(ex.Message); }
            }
            finally { }
            return null;
        }
    }
}
