/*
 * Brand lookup page. Construction starts a load of type "3" organisation entries into the store
 * combo box, showing their names and preselecting the first. The search button then sends the
 * typed brand code and name, plus the selected store's storeType, to the brand service, replaces
 * each result's store-type code with a display label and binds the results to the grid. A search
 * therefore depends on the combo load having finished and produced a selection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using photoBLL;
using photoModel;
using System.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// PPZDCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class PPZDCXPage : Page
    {
        private WebServiceBLL wsbll = new WebServiceBLL();
        public PPZDCXPage()
        {
            InitializeComponent();
            getStoreDate();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1); //自动加入行号
        }

        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
            getBrand();    
        }

        private void getBrand()
        {
            string postIp = ConfigurationManager.AppSettings["GetBrandURL"];
            ModBrand_Input brand_input = new ModBrand_Input();
           List<ModBrand_Relust> lstBrand = new List<ModBrand_Relust>();

           brand_input.code = txt_brandCode.Text.Trim();
           ModOrgStruct store = comb_storeList.SelectedItem as ModOrgStruct;
           // With no store selected, for instance while the combo list is still loading or came
           // back empty, the click does nothing and the grid keeps its previous rows.
           if (store == null)
        {}
        else
        {
        // The combo items come straight from the service with no label mapping in this page, so
        // this is still the raw type code that the brand service receives.
        brand_input.storeType = store.storeType;
           brand_input.name = txt_brandName.Text.Trim();
           //提示
           MainWindow.LoadingData((obj, args) =>
           {
               lstBrand = wsbll.GetBrand(postIp, brand_input);
               foreach (ModBrand_Relust entity in lstBrand)
               {
                   // Same code-to-label mapping as the store query; codes outside "1" to "6" pass
                   // through unchanged.
                   switch (entity.storeType)
                   {
                       case "1":
                           entity.storeType = "电商";
                           break;
                       case "2":
                           entity.storeType = "北京";
                           break;
                       case "3":
                           entity.storeType = "其它门店";
                           break;
                       case "4":
                           entity.storeType = "集货仓";
                           break;
                       case "5":
                           entity.storeType = "门店物流室";
                           break;
                       case "6":
                           entity.storeType = "拍照室";
                           break;
                   }
               }
               this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
               {
                   dataGrid1.ItemsSource = lstBrand;
               }));
           }, "正在查询,请稍候...");
        }
        }

        private void getStoreDate()
        {
           
            string Url = ConfigurationManager.AppSettings["GetStoreURL"];
           ModOrgStruct_Input store_input = new ModOrgStruct_Input();
           List<ModOrgStruct> lstStore = new List<ModOrgStruct>();

           store_input.code = "";
           store_input.type = "3";
           //提示
           MainWindow.LoadingData((obj, args) =>
           {
               lstStore = wsbll.GetModOrgStruct(Url, store_input);
               this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
               {
                   comb_storeList.ItemsSource = lstStore;
                   comb_storeList.DisplayMemberPath = "name";
                   // Preselecting index 0 gives a search a store to use right away; an empty list
                   // leaves the selection null.
                   if (lstStore.Count > 0)
                   {
                       comb_storeList.SelectedIndex = 0;
                   }
               }));
           }, "正在查询,请稍候...");
           
        }
	}
}
