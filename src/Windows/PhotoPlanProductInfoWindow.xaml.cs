/*
 * Lists the goods the caller put in listCheckedGoods so a counter and a size can be chosen for
 * each one. Choosing a counter copies its name, code and level onto the row's ModGoods. It then
 * asks the web service at the configured GetSize path for sizes and fills the sibling size combo.
 * Choosing a size writes it onto the goods. Save requires every item to have both, then hands the
 * list to CommonWayClass.GetProduct and closes.
 */
using photoBLL;
using photoModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DataHelper;
using photoMan.Common;
using System.Configuration;

namespace photoMan.Windows
{
    /// <summary>
    /// PhotoPlanProductInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PhotoPlanProductInfoWindow : Window
    {
        /// <summary>
        /// Sent as storeCode with every size request.
        /// </summary>
        string storeCode = string.Empty;
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// The caller fills this before the window loads, and Window_Loaded binds the grid to it.
        /// </summary>
        public List<ModGoods> listCheckedGoods = new List<ModGoods>();
        public PhotoPlanProductInfoWindow(string storeID)
        {
            InitializeComponent();
            storeCode = storeID;
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if ((TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != SystemParameters.WorkArea.Width || this.Height != SystemParameters.WorkArea.Height))
                    this.DragMove();
            }

        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF throws if ItemsSource is assigned while Items still holds entries, so they are
            // cleared first.
            dataGrid1.Items.Clear();
            dataGrid1.ItemsSource = listCheckedGoods;
        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // Counters are checked in a separate pass first, so a missing counter is reported
            // before a missing size.
            foreach (ModGoods modGoods in listCheckedGoods)
            {
                if (string.IsNullOrEmpty(modGoods.specialCounterName))
                {
                    MessageWindow MW = new MessageWindow("存在未选择专柜的拍照商品，请配置专柜", "提示");
                    MW.Show();
                    return;
                }
            }
            foreach (ModGoods modGoods in listCheckedGoods)
            {
                if (string.IsNullOrEmpty(modGoods.size))
                {
                    MessageWindow MW = new MessageWindow("存在未选择尺码的拍照商品，请配置尺码", "提示");
                    MW.Show();
                    return;
                }
            }
            // With no GetProduct handler assigned, Save does nothing and the window stays open.
            if (photoBLL.CommonWayClass.GetProduct != null)
            {
                photoBLL.CommonWayClass.GetProduct(listCheckedGoods);
                this.Close();
            }
        }

        private void cmbSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each row combo's DataContext is that row's ModGoods, so the choice is written
            // straight onto the bound item.
            ComboBox cboSize = sender as ComboBox;
            SizeModel sizeModel = cboSize.SelectedItem as SizeModel;
            if (sizeModel != null)
            {
                ((ModGoods)cboSize.DataContext).size = sizeModel.size;
            }
        }

        private void cmbSpica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cboSupica = sender as ComboBox;
            SpecialCounterRecevieModel mcsr = cboSupica.SelectedItem as SpecialCounterRecevieModel;
            if (mcsr != null)
            {
                ModGoods modgoods = (ModGoods)cboSupica.DataContext;
                // The size service is sent a one-item list built from the goods, the chosen
                // counter and this window's store.
                List<SendproSidAndColorCoModel> SendproSidAndColorCoModelList = new List<SendproSidAndColorCoModel>();
                SendproSidAndColorCoModel item = new SendproSidAndColorCoModel();
                item.product_sid = modgoods.ProductSid;
                item.colorCode = modgoods.colorCode;
                item.shoppeCode = mcsr.specialCounterCode;
                item.storeCode = storeCode;
                SendproSidAndColorCoModelList.Add(item);
                string sizeApiPath = ConfigurationManager.AppSettings["GetSize"];
                string strData = Json.JsonSerializerBySingleData<List<SendproSidAndColorCoModel>>(SendproSidAndColorCoModelList);
                // The request runs on the UI thread, and the combo handler waits for its reply.
                SizeServiceReturnModel sizeMoles=  wsbll.GetModSize(sizeApiPath, strData);
                modgoods.specialCounterName = mcsr.specialCounterName;
                modgoods.specialCounterCode = mcsr.specialCounterCode;
                modgoods.level = mcsr.levelss;
                // The size combo is found by position as the second child of the same DockPanel,
                // so changing that panel's layout changes which control is filled.
                DockPanel dockPanel = cboSupica.Parent as DockPanel;
                if (dockPanel != null)
                {
                    // With no size data the size combo keeps its previous items. Otherwise the
                    // first entry's sizes are shown and the first one is selected.
                    if (sizeMoles.data.Count > 0)
                    {
                        ComboBox cmbx = dockPanel.Children[1] as ComboBox;
                        cmbx.ItemsSource = sizeMoles.data[0].size;
                        cmbx.DisplayMemberPath = "size";
                        cmbx.Items.Refresh();
                        cmbx.SelectedIndex = 0;
                    }            
                }            
            }
        }
    }
}
