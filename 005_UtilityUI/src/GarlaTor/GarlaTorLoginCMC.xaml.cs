using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;
using UtilityUI.UserControls;
using UtilityUI.Views;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// GarlaTorLoginCMC.xaml 的交互逻辑
    /// </summary>
    public partial class GarlaTorLoginCMC : UserControl
    {
        public MainWindow g_wpfMainWindow;

        public GarlaTorLoginCMC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the logged-in user's own products each time the page is shown (so after a transfer).
        /// </summary>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // One page holds all of a user's products.
                OwnProduct_Request requestOwnProduct = new OwnProduct_Request { access_token = FullUserInfo.access_token, page = 1, limit = 100 };
                OwnProduct_Response responseOwnProduct = await OwnProductAPI.GetOwnProduct(Config_Common.Get_KeyValue("BaseURL") + "/property/list", requestOwnProduct);

                List<OwnProduct_Model> lstOwnProduct = new List<OwnProduct_Model>();
                // An empty list arrives as null.
                if (responseOwnProduct != null && responseOwnProduct.status == Enum_WebAPI.status.success.ToString() && responseOwnProduct.data.list != null)
                {
                    foreach (ThirdList_OwnProduct eachItem in responseOwnProduct.data.list)
                    {
                        lstOwnProduct.Add(new OwnProduct_Model
                        {
                            OwnProductName = eachItem.product_name,
                            OwnProductCode = eachItem.ppr_code,
                            OwnProductPrice = eachItem.sell_price,
                            OwnProductImagePath = eachItem.main_image,
                            PPRdate = eachItem.ppr_date
                        });
                    }
                }
                lbxOwnProducts.ItemsSource = lstOwnProduct;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void lbxOwnProducts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbxOwnProducts.SelectedItem is OwnProduct_Model modelOwnProduct)
                g_wpfMainWindow.LoadOwnProductDetailInfo(modelOwnProduct);
        }
       
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel data into a new bubbling MouseWheel event raised from this control,
            // so handlers above it receive the scroll; the original is marked handled so it
            // scrolls only once.
            e.Handled = true;
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UserControl).RaiseEvent(eventArg);
        }
    }
}
