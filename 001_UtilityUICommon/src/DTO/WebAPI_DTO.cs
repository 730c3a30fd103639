/*
 * Data shapes for the Web API's JSON bodies. Each request class holds the fields sent for one
 * call. Each reply class gets status and message from WebAPI_Response, and through
 * WebAPI_Response<TData> a typed data object, so one deserialize gives the whole reply. The two
 * paged lists, owned and authorized products, share page, pages, total and list. The _Model
 * classes are flat, display-side forms of those list rows.
 */
using System.Collections.Generic;

namespace UtilityUI.DTO
{
    /// <summary>
    /// Every Web API reply: {"status":"success"|"error","message":"...","data":{...}}.
    /// </summary>
    public class WebAPI_Response
    {
        public string status { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Each reply class below closes TData to its SubData_ type. VerifyCodeInfo_Response and
    /// TradeProduct_Response derive from the non-generic base instead, so their replies carry only
    /// status and message.
    /// </summary>
    public class WebAPI_Response<TData> : WebAPI_Response
    {
        public TData data { get; set; }
    }

    #region 手机号是否存在
    public class ExistsPhoneInfo_Request
    {
        public string phone { get; set; }
        /// <summary>
        /// The area code that goes with phone in every phone-based request, the same kind of value
        /// that ThirdList_AreaInfo.prefix lists.
        /// </summary>
        public string prefix { get; set; }
    }

    public class ExistsPhoneInfo_Response : WebAPI_Response<SubData_ExistsPhoneInfo> { }

    public class SubData_ExistsPhoneInfo
    {
        /// <summary>
        /// An int rather than a bool, so it is read as a number from the reply.
        /// </summary>
        public int user_exists { get; set; }
    }
    #endregion

    #region 短信验证码
    public class VerifyCodeInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
    }

    public class VerifyCodeInfo_Response : WebAPI_Response { }
    #endregion

    #region 注册
    public class RegistInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string password { get; set; }
        public string username { get; set; }
        /// <summary>
        /// Registration, SMS login and password change each send the SMS code along with phone and
        /// prefix.
        /// </summary>
        public string sms_code { get; set; }
    }

    public class RegistInfo : WebAPI_Response<SubData_RegistInfo> { }

    public class SubData_RegistInfo
    {
        public string username { get; set; }
        public string phone { get; set; }
    }
    #endregion

    #region 登录、修改密码
    public class LoginPasswordInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string password { get; set; }
    }

    public class LoginSmsInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string sms_code { get; set; }
    }

    public class ChangePasswordInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string sms_code { get; set; }
        public string password { get; set; }
    }

    public class LoginInfo : WebAPI_Response<SubData_LoginInfo> { }

    public class SubData_LoginInfo
    {
        /// <summary>
        /// The token that the user, code, product and trade requests below send back as their
        /// access_token field.
        /// </summary>
        public string access_token { get; set; }
    }
    #endregion

    #region 用户信息
    public class UserInfo_Request
    {
        public string access_token { get; set; }
    }

    public class UserInfo : WebAPI_Response<SubData_UserInfo> { }

    public class SubData_UserInfo
    {
        public int user_id { get; set; }
        public string username { get; set; }
        public string phone { get; set; }
        public string prefix { get; set; }
        public string avatar { get; set; }
        public int realname_status { get; set; }
        /// <summary>
        /// Decimal keeps the amount exact, while the product prices below are kept as strings.
        /// </summary>
        public decimal total_assets { get; set; }
    }

    public class UserCode_Request
    {
        public string access_token { get; set; }
    }

    public class UserCode_Response : WebAPI_Response<SubData_UserCode> { }

    public class SubData_UserCode
    {
        public string code { get; set; }
    }
    #endregion

    #region 我拥有的产品
    public class OwnProduct_Request
    {
        public string access_token { get; set; }
        /// <summary>
        /// The page wanted and the page size. The reply gives back page, the page count in pages,
        /// and the item count in total.
        /// </summary>
        public int page { get; set; }
        public int limit { get; set; }
    }

    public class OwnProduct_Response : WebAPI_Response<SubData_OwnProduct> { }

    public class SubData_OwnProduct
    {
        public int page { get; set; }
        public int pages { get; set; }
        public int total { get; set; }
        public List<ThirdList_OwnProduct> list { get; set; }
    }

    public class ThirdList_OwnProduct
    {
        public string ppr_code { get; set; }
        public string product_name { get; set; }
        public string main_image { get; set; }
        /// <summary>
        /// The price is kept as text, as the display model's OwnProductPrice is.
        /// </summary>
        public string sell_price { get; set; }
        public string ppr_date { get; set; }
    }

    /// <summary>
    /// 界面显示用的“我拥有的”产品
    /// </summary>
    public class OwnProduct_Model
    {
        /// <summary>
        /// One string property for each of ThirdList_OwnProduct's five fields, under display names.
        /// </summary>
        public string OwnProductName { get; set; }
        public string OwnProductCode { get; set; }
        public string OwnProductPrice { get; set; }
        public string OwnProductImagePath { get; set; }
        public string PPRdate { get; set; }
    }

    public class TradeProduct_Request
    {
        public string access_token { get; set; }
        public string ppcode { get; set; }
        public string phone { get; set; }
        public string prefix { get; set; }
    }

    public class TradeProduct_Response : WebAPI_Response { }
    #endregion

    #region 授权产品
    public class AuthorizedProduct_Request
    {
        public string access_token { get; set; }
        public int page { get; set; }
        public int limit { get; set; }
    }

    public class AuthorizedProduct_Response : WebAPI_Response<SubData_AuthorizedProduct> { }

    public class SubData_AuthorizedProduct
    {
        public int page { get; set; }
        public int pages { get; set; }
        public int total { get; set; }
        public List<ThirdList_AuthorizedProduct> list { get; set; }
    }

    public class ThirdList_AuthorizedProduct
    {
        public string spu_code { get; set; }
        public string product_name { get; set; }
        public string main_image { get; set; }
        /// <summary>
        /// One product (SPU) can list several SKUs, each with its own sell_price.
        /// </summary>
        public List<FourthList_ProductPropertyDetail> product_property_details { get; set; }
    }

    public class FourthList_ProductPropertyDetail
    {
        public string sku_code { get; set; }
        public string sell_price { get; set; }
    }

    /// <summary>
    /// 界面显示用的授权产品
    /// </summary>
    public class AuthorizedProduct_Model
    {
        /// <summary>
        /// Holds one SPU code with one SKU code and one price, so a row stands for a single SKU of
        /// a product.
        /// </summary>
        public string ProductSpuCode { get; set; }
        public string ProductSkuCode { get; set; }
        public string ProductImagePath { get; set; }
        public string NameAbbr { get; set; }
        public string ProductName { get; set; }
        public string ProductPrice { get; set; }
    }
    #endregion

    #region 国家/地区区号
    /// <summary>
    /// There is no request class for this call. The reply's data is a list of name and area-code
    /// pairs.
    /// </summary>
    public class AreaInfo : WebAPI_Response<SubData_AreaInfo> { }

    public class SubData_AreaInfo
    {
        public List<ThirdList_AreaInfo> list { get; set; }
    }

    public class ThirdList_AreaInfo
    {
        public string name { get; set; }
        public string prefix { get; set; }
    }
    #endregion
}
