/*
 * Store lookup page: a search fetches type "3" organisation entries from the configured web
 * service inside the main window's loading wrapper. It then narrows them by the typed store code
 * and name, swaps each numeric store-type code for a display label and binds the list to the grid.
 * The text box values are read before the wrapper runs, so the handler works only on those string
 * copies and on the page's service instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using photoModel;
using photoBLL;
using System.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// MDZDCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class MDZDCXPage : Page
    {
        private WebServiceBLL wsbll = new WebServiceBLL();
        public MDZDCXPage()
        {
            InitializeComponent();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row header shows a 1-based number, so the row at index 0 reads " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1); //自动加入行号
        }

        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
           getStoreDate();    
        }

        private void getStoreDate()
        {
           
            string Url = ConfigurationManager.AppSettings["GetStoreURL"];
           ModOrgStruct_Input store_input = new ModOrgStruct_Input();
           List<ModOrgStruct> lstStore = new List<ModOrgStruct>();

           store_input.code = txt_storeCode.Text.Trim();
           store_input.type = "3";
           string storeCode = txt_storeCode.Text.Trim();
           string storeName = txt_storeName.Text.Trim();
           //提示
           MainWindow.LoadingData((obj, args) =>
           {
               lstStore =wsbll.GetModOrgStruct(Url, store_input);
               if (!string.IsNullOrEmpty(storeCode))
               {
                   // Exact, case-sensitive match; an empty filter box skips its step, so with both
                   // boxes empty the whole service result is kept.
                   lstStore = lstStore.Where(t => t.code == storeCode).ToList();
               }
               if (!string.IsNullOrEmpty(storeName))
               {
                   lstStore = lstStore.Where(t => t.name == storeName).ToList();
               }
               foreach (ModOrgStruct entity in lstStore)
               {
                   // Labels overwrite the codes on the fetched objects themselves; a code outside
                   // "1" to "6" is left as it is, so "4" becomes "集货仓" while "9" stays "9".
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
               // The grid is assigned through the page's Dispatcher so the control is touched on
               // its owning thread.
               this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
               {
                   dataGrid1.ItemsSource = lstStore;
               }));
           }, "正在查询,请稍候...");
           
        }
	}
}
