/*
 * Looks up staff records for a chosen store through web service calls. On construction, the store
 * list is fetched from the URL in the GetStoreURL app setting and bound to comb_storeList, and the
 * first store is selected when any exist. The search button requires a selected store, then sends
 * the counter code, counter name and store code to the URL in GetCounterURL and shows the returned
 * list in dataGrid1. Both calls run inside MainWindow.LoadingData and update the controls through
 * Dispatcher.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using photoBLL;
using photoModel;
using System.Threading;
using System.Windows.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// ZGZDCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class ZGZDCXPage : Page
    {
        public ZGZDCXPage()
        {
            InitializeComponent();
            getStoreDate();
        }

        #region Row头
        /// <summary>
        /// Row头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        #endregion
        WebServiceBLL wsbll = new WebServiceBLL();
        #region 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 while no store is selected, for example when the store list came
            // back empty.
            if (comb_storeList.SelectedIndex < 0)
            {
                MessageWindow mw = new MessageWindow("请选择门店", "提示");
                mw.ShowDialog();
            }
            else
                getCounter();
        }
        #endregion

        #region 查询拍照员工
        /// <summary>
        /// 查询拍照员工
        /// </summary>
        private void getCounter()
        {
            string Url = ConfigurationManager.AppSettings["GetCounterURL"];

            ModCounter_Input counter_input = new ModCounter_Input();
            List<ModCounter> lstCounter = new List<ModCounter>();

            // All inputs are read from the controls before LoadingData, so the delegate uses only
            // the prepared input object.
            counter_input.code = txt_counterCode.Text.Trim();
            // Second guard: if the selected item is not a ModOrgStruct, the search returns without
            // a message.
            ModOrgStruct selectStore = comb_storeList.SelectedItem as ModOrgStruct;
            if (selectStore == null)
                return;
            counter_input.storeCode = selectStore.code;
            counter_input.name = txt_counterName.Text.Trim();
            MainWindow.LoadingData(delegate 
            {
                lstCounter = wsbll.GetModCounter(Url, counter_input);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                { 
                    // The grid shows the list returned by GetModCounter in place of any earlier
                    // result.
                    this.dataGrid1.ItemsSource = lstCounter;
                }));
            }, "正在查询,请稍候...");
        }
        #endregion

        #region 获取门店数据
        private void getStoreDate()
        {
            string Url = ConfigurationManager.AppSettings["GetStoreURL"];

            ModOrgStruct_Input store_input = new ModOrgStruct_Input();
            List<ModOrgStruct> lstStore = new List<ModOrgStruct>();
            store_input.code = "";
            store_input.type = "3";
            MainWindow.LoadingData(delegate 
            {
                lstStore = wsbll.GetModOrgStruct(Url, store_input);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                { 
                    this.comb_storeList.ItemsSource = lstStore;
                    // Items display their name property. Selecting index 0 lets a search run
                    // without the user picking a store first.
                    this.comb_storeList.DisplayMemberPath = "name";
                    if (lstStore.Count > 0)
                    {
                        this.comb_storeList.SelectedIndex = 0;
                    }
                }));
            }, "正在查询,请稍候...");
        }

        #endregion
    }
}
