/*
 * Shows the signed-in user's authorized products in a list box, fetched page by page from the
 * /product/list web endpoint. Init, run from the Loaded handler, and the "show next" link both
 * call LoadAuthorizedProductData. That method advances the page counter held in
 * m_requestAuthorizedProduct, awaits the request and appends each returned item to the
 * AuthorizedProducts collection bound to the list. The m_bConnectNet flag and the runText status
 * carry the outcome of the latest load. Double-clicking an item fetches a user code from
 * /user/code and opens that product's detail URL through Process.Start.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;
using UNI.AppCommon5;
using System.Diagnostics;

namespace UtilityUI.SubControls
{
    /// <summary>
    /// AuthorizedProductsSUC.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizedProductsSUC : UserControl, Common.IWpfUserControlAction
    {
        /// <summary>
        /// Grows across pages: each successful load appends to it and nothing in this class clears
        /// it, so the list shows every page loaded so far.
        /// </summary>
        public ObservableCollection<AuthorizedProduct_Model> AuthorizedProducts { get; set; }

        /// <summary>
        /// Kept for the control's lifetime because its page number is the paging cursor; every load
        /// reads and updates this same instance.
        /// </summary>
        private DTO.AuthorizedProduct_Request m_requestAuthorizedProduct = new AuthorizedProduct_Request();
        /// <summary>
        /// Maximum number of characters of a product name shown before truncation, read once at
        /// construction; a non-numeric setting makes Convert.ToInt32 throw while the control is
        /// being created.
        /// </summary>
        private int m_iAbbr_AuthorizedProduct = Convert.ToInt32(Config_Common.Get_KeyValue("Abbr_AuthorizedProduct"));

        private bool m_bConnectNet = false;

        public AuthorizedProductsSUC()
        {
            InitializeComponent();

            // Binding the control to itself lets the XAML bindings resolve against
            // AuthorizedProducts and the other members here.
            this.DataContext = this;
            AuthorizedProducts = new ObservableCollection<AuthorizedProduct_Model>();
        }

        private void sucAuthorizedProducts_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void linkShowNextData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadAuthorizedProductData();
                // The same collection is assigned again each time; items added later still appear
                // because ObservableCollection raises change notifications.
                lbxAuthorizedProducts.ItemsSource = AuthorizedProducts;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void lbxAuthorizedProducts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lbxAuthorizedProducts.SelectedItem != null)
                {
                    AuthorizedProduct_Model modelAuthorizedProduct = lbxAuthorizedProducts.SelectedItem as AuthorizedProduct_Model;

                    // 产品详情
                    OpenWebProductDetail(modelAuthorizedProduct);
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        public void Init()
        {
            // The load is async void and returns here at its first await, so m_bConnectNet below
            // still holds the result of any earlier load (false on the first run); the load sets
            // runText again once the response arrives.
            LoadAuthorizedProductData();
            lbxAuthorizedProducts.ItemsSource = AuthorizedProducts;

            if (m_bConnectNet)
            {
                runText.Text = "显示下 " + Config_Common.Get_KeyValue("AuthorizedList_limit") + " 条数据";
            }
            else
            {
                runText.Text = "未连接到互联网，请检查网络！";
            }

        }

        public void Exit()
        {

        }


        /// <summary>
        /// 授权产品
        /// </summary>
        private async void LoadAuthorizedProductData()
        {
            try
            {
                if (Common.FullUserInfo.access_token != string.Empty)
                {
                    m_requestAuthorizedProduct.access_token = Common.FullUserInfo.access_token;
                }
                else
                {
                    m_requestAuthorizedProduct.access_token = string.Empty;
                }

                // Pages are numbered from 1. The first call asks for page 1 and each later call asks
                // for the next one, e.g. 0 → 1 → 2 → 3; a failed load steps back, so the next call asks
                // for the same page again.
                if (m_requestAuthorizedProduct.page == 0)
                {
                    m_requestAuthorizedProduct.page = 1;
                }
                else
                {
                    ++m_requestAuthorizedProduct.page;
                }

                // Page size is read from configuration again on every load, and it is the same
                // value quoted in the "show next" link text.
                m_requestAuthorizedProduct.limit = Convert.ToInt32(Config_Common.Get_KeyValue("AuthorizedList_limit"));


                // 授权产品 - 登入用户
                DTO.AuthorizedProduct_Response responseAuthorizedProduct =
                    await AuthorizedProductAPI.GetAuthorizedProduct(Config_Common.Get_KeyValue("BaseURL") + "/product/list", m_requestAuthorizedProduct);

                if (responseAuthorizedProduct == null)
                {
                    // A null response is treated as no connection; the page is stepped back so
                    // that the next click asks for the same page again.
                    --m_requestAuthorizedProduct.page;
                    m_bConnectNet = false;
                    runText.Text = "未连接到互联网，请检查网络！";
                }
                else
                {
                    m_bConnectNet = true;
                    runText.Text = "显示下 " + Config_Common.Get_KeyValue("AuthorizedList_limit") + " 条数据";
                }



                if (responseAuthorizedProduct != null)
                {
                    if (responseAuthorizedProduct.status == Common.Enum_WebAPI.status.success.ToString())
                    {
                        // When the reported page reaches the page count, e.g. page 3 of 3, the
                        // link is disabled and recoloured and the status shows the total; the
                        // items of this last page are still added below.
                        if (responseAuthorizedProduct.data.page >= responseAuthorizedProduct.data.pages) // 最后一页
                        {
                            runText.Text = "已加载全部数据 " + responseAuthorizedProduct.data.total + " 条";
                            linkShowNextData.IsEnabled = false;
                            linkShowNextData.Foreground = (Brush)new BrushConverter().ConvertFromString("#59FFFFFF");
                        }

                        if (responseAuthorizedProduct.data.list != null)
                        {
                            // Holds the last item built, for the test-mode padding below; if the
                            // list is empty it stays a blank model.
                            AuthorizedProduct_Model lastModel = new AuthorizedProduct_Model();

                            foreach (DTO.ThirdList_AuthorizedProduct eachItem in responseAuthorizedProduct.data.list)
                            {
                                DTO.AuthorizedProduct_Model model = new AuthorizedProduct_Model();
                                model.ProductSpuCode = eachItem.spu_code;
                                // SKU and price come from the first entry of
                                // product_property_details. An empty details list throws, the
                                // catch below ends the page there, and items already added stay in
                                // the list.
                                model.ProductSkuCode = eachItem.product_property_details[0].sku_code;
                                model.ProductImagePath = eachItem.main_image;

                                // Example with the limit at 8: a 12-character name becomes its
                                // first 8 characters plus "...", while an 8-character name is kept
                                // whole.
                                if (eachItem.product_name.Length <= m_iAbbr_AuthorizedProduct)
                                {
                                    model.NameAbbr = eachItem.product_name;
                                }
                                else
                                {
                                    model.NameAbbr = eachItem.product_name.Substring(0, m_iAbbr_AuthorizedProduct) + "...";
                                }

                                model.ProductName = eachItem.product_name;
                                model.ProductPrice = eachItem.product_property_details[0].sell_price;

                                AuthorizedProducts.Add(model);

                                lastModel = model;
                            }

                            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                            {
                                // In test mode the last item is appended again as many times as
                                // TestStress_AuthorizedList_Value says, the same object each time;
                                // zero or a negative value adds none.
                                for (int index = Convert.ToInt32(Config_Common.Get_KeyValue("TestStress_AuthorizedList_Value")); index > 0; index--)
                                {
                                    AuthorizedProducts.Add(lastModel);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A response with a non-success status also steps the page back, without
                        // changing the connection status set above.
                        --m_requestAuthorizedProduct.page;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }


        /// <summary>
        /// 跳转到产品详情页
        /// </summary>
        /// <param name="modelAuthorizedProduct">授权产品</param>
        private async void OpenWebProductDetail(AuthorizedProduct_Model modelAuthorizedProduct)
        {
            try
            {
                /********获取产品详情页的url参数(start)********/

                DTO.UserCode_Request requestUserCode = new UserCode_Request();

                // A null token is sent as an empty string.
                if (Common.FullUserInfo.access_token == null)
                {
                    requestUserCode.access_token = string.Empty;
                }
                else
                {
                    requestUserCode.access_token = Common.FullUserInfo.access_token;
                }

                DTO.UserCode_Response responseUserCode =
                    await UserCodeAPI.GetUserCode(Config_Common.Get_KeyValue("BaseURL") + "/user/code", requestUserCode);

                // Only a success status builds the URL; any other status shows the server's
                // message with a full-width exclamation mark appended.
                if (responseUserCode.status == Common.Enum_WebAPI.status.success.ToString())
                {
                    string strUrl = string.Empty;

                    string strUserCode = responseUserCode.data.code;

                    /********获取产品详情页的url参数(end)********/

                    strUrl += Config_Common.Get_KeyValue("URL_BuyAuthorizedProduct") + "?";
                    // Example: a configured base of B gives B?spu=S&sku=K&user_code=C, where S and
                    // K come from the double-clicked item and C is the code just fetched.
                    strUrl += "spu=" + modelAuthorizedProduct.ProductSpuCode + "&sku=" + modelAuthorizedProduct.ProductSkuCode + "&user_code=" + strUserCode;


                    ProcessStartInfo pInfo = new ProcessStartInfo(strUrl);
                    // The built URL is handed to Process.Start, so the detail page opens outside
                    // this application.
                    Process.Start(pInfo);
                }
                else
                {
                    MessageBox.Show(responseUserCode.message + "！", "提示");
                }
            }
            catch (Exception ex)
            {
                // As in every handler here, an exception is shown only when TestSwitchFlag is
                // exactly "True"; otherwise it is dropped without notice.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
