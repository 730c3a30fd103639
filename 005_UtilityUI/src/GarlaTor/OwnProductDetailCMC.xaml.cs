/*
 * Shows the details of one owned product, passed in as an OwnProduct_Model, in named text blocks
 * and an image, together with the logged-in user's phone and total assets from FullUserInfo. The
 * Loaded handler runs Init, which fills every field from the stored model each time the control
 * loads. The return button hands control back to the main window's login view. The trade button
 * opens a modal confirmation window for the same model. Both buttons use g_wpfMainWindow, so the
 * creator must assign it before they are clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.DTO;
using UtilityUI.UserControls;
using UtilityUI.Views;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// OwnProductDetailCMC.xaml 的交互逻辑
    /// </summary>
    public partial class OwnProductDetailCMC : UserControl, IWpfUserControlAction
    {
        public MainWindow g_wpfMainWindow;

        /// <summary>
        /// Starts as an empty model, so the parameterless constructor still leaves something to
        /// read. The other constructor replaces it with the caller's model.
        /// </summary>
        private OwnProduct_Model m_modelOwnProduct = new OwnProduct_Model();

        public OwnProduct_Model OwnProductDetail { get; set; }

        public OwnProductDetailCMC()
        {
            InitializeComponent();
        }

        public OwnProductDetailCMC(OwnProduct_Model modelOwnProduct)
        {
            InitializeComponent();

            // Binds the XAML to this control so that bindings on OwnProductDetail resolve. The
            // parameterless constructor sets no DataContext.
            this.DataContext = this;
            OwnProductDetail = new OwnProduct_Model();

            m_modelOwnProduct = modelOwnProduct;
        }

        private void cmcOwnProductDetail_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                g_wpfMainWindow.LoadLoginInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }
        }

        private void btnTrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConfirmTradeWindow wndConfirmTrade = new ConfirmTradeWindow(m_modelOwnProduct);
                wndConfirmTrade.g_wpfMainWindow = g_wpfMainWindow;
                // Dims the main window while the dialog is open. ShowDialog blocks here until the
                // dialog closes.
                g_wpfMainWindow.Opacity = 0.3;
                wndConfirmTrade.ShowDialog();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                    MessageBox.Show(ex.ToString());
            }            
        }

        #region 函数
        public void Init()
        {
            LoadOwnProductDetailData();
        }

        /// <summary>
        /// Empty. It is kept as the IWpfUserControlAction counterpart of Init.
        /// </summary>
        public void Exit()
        {
            
        }

        /// <summary>
        /// 界面加载“我拥有的”产品详情数据
        /// </summary>
        private void LoadOwnProductDetailData()
        {
            OwnProductDetail = m_modelOwnProduct;

            txbOwnProductName.Text = m_modelOwnProduct.OwnProductName;
            // Set, not appended: Loaded can fire again when the control re-enters the tree.
            txbOwner.Text = FullUserInfo.phone;
            txbAsset.Text = FullUserInfo.total_assets.ToString();
            txbOwnProductCode.Text = m_modelOwnProduct.OwnProductCode;
            txbOwnProductPrice.Text = m_modelOwnProduct.OwnProductPrice;
            txbPPRdate.Text = m_modelOwnProduct.PPRdate;
            // new Uri(string) needs an absolute path. A relative or missing one throws and the
            // Loaded catch takes it; the fields above are already shown.
            imgOwnProduct.Source = new BitmapImage(new Uri(m_modelOwnProduct.OwnProductImagePath));
        }
        #endregion
    }
}
