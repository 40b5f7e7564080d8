/*
 * Lets the user look up borrow plans for the entry chosen in CBOPhotoCenter and inspect each
 * plan's goods. From there the user can mark goods received, record a give-up reason for a
 * product, and preview or print plan documents. The constructor fills the combo box, and
 * Button_Click_Select loads plans into dataGrid1. Every selection change in dataGrid1 reloads
 * dataGrid2 from the selected plan's BorrowID through LSTBRW. listBorrow and LSTBRWDetial hold the
 * lists bound to the two grids and are shared by all handlers; a null LSTBRWDetial means there are
 * no goods to act on. Data calls run inside MainWindow.LoadingData, and control updates are handed
 * back through Dispatcher.BeginInvoke.
 */
using photoBLL;
using photoModel;
using photoMan.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace photoMan.Pages
{
    /// <summary>
    /// 借调货单确认
    /// </summary>
    public partial class JDHDQRPage : Page
    {
        /// <summary>
        /// Business-layer objects are created once per page: brl serves plan queries, and BDBLL
        /// serves detail queries, receive marks and give-up records.
        /// </summary>
        BorrowBLL brl = new BorrowBLL();
        BorrowDetialsBLL BDBLL = new BorrowDetialsBLL();
        //计划
        List<Borrow> listBorrow = new List<Borrow>();
        //计划明细货物
        List<BorrowDetails> LSTBRWDetial = new List<BorrowDetails>();

        WebServiceBLL wsbll = new WebServiceBLL();
        public JDHDQRPage()
        {
            InitializeComponent();
            // Filling CBOPhotoCenter here gives Button_Click_Select a selected value to read.
            GetStoreData();
        }
        /// <summary>
        /// 序列号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }
        /// <summary>
        /// 信息显示
        /// </summary>
        void GetStoreData()
        {
            MainWindow.LoadingData((obj, args) =>
            {
                // Control properties are set through the page's dispatcher instead of directly
                // inside the LoadingData callback.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
              new System.Threading.ThreadStart(
              delegate()
              {
                  //体验店列表
                  CBOPhotoCenter.ItemsSource = CommonWayClass.listModOrgStruct;
                  CBOPhotoCenter.DisplayMemberPath = "name";
                  CBOPhotoCenter.SelectedValuePath = "code";
                  // When CommonWayClass.listModOrgStruct is not empty, index 0 selects its first
                  // entry by default.
                  CBOPhotoCenter.SelectedIndex = 0;
              }));
            }, "正在查询,请稍候...");

        }
        /// <summary>
        /// 查询
        /// </summary>
        void searchDate(string PhotoCenterID, string borrowNo,string planName)
        {
            MainWindow.LoadingData((obj, args) =>
            {
                // listBorrow is replaced, not updated, so check marks set on the previous result
                // are dropped.
                listBorrow = brl.GetBorrowInfo(PhotoCenterID, borrowNo, planName);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
          new System.Threading.ThreadStart(
          delegate()
          {
              dataGrid1.ItemsSource = listBorrow;
              // Setting SelectedIndex to 0 raises SelectionChanged, which loads the details. When
              // there are no rows, or index 0 is already selected so no event would fire, the
              // handler is called directly to refresh dataGrid2.
              if (listBorrow.Count > 0 && dataGrid1.SelectedIndex != 0)
              {
                  dataGrid1.SelectedIndex = 0;
              }
              else
              {
                  dataGrid1_SelectionChanged(null, null);
              }
          }));

            }, "正在查询,请稍候...");
        }
        /// <summary>
        /// 获取单品信息
        /// </summary>
        void LSTBRW()
        {

            try
            {
                // With no selected plan the detail list becomes null, which the receive, give-up,
                // select-all and preview handlers treat as nothing to act on.
                if (dataGrid1.SelectedItems.Count > 0)
                {
                    dataGrid1.SelectedIndex = dataGrid1.SelectedIndex;
                    string borrowid = ((Borrow)dataGrid1.SelectedItem).BorrowID;
                    string PcCode = ((Borrow)dataGrid1.SelectedItem).StoreCode;
                    // Details are fetched fresh for the selected BorrowID on every call; for
                    // example, selecting the second plan replaces LSTBRWDetial with that plan's
                    // goods.
                    LSTBRWDetial = BDBLL.GetBorrowDetialInfo(borrowid);
                    dataGrid2.ItemsSource = LSTBRWDetial;
                }
                else
                {
                    LSTBRWDetial = null;
                    dataGrid2.ItemsSource = LSTBRWDetial;
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup or the binding is caught and reported in a message
                // window.
                MessageWindow mw = new MessageWindow("查询借货明细失败", "提示");
                mw.Show();
            }
        }
        #region used
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            // Passes the combo box's store code plus the trimmed borrow number and plan name as
            // filters; SelectedValue must be set, because ToString is called on it.
            searchDate(CBOPhotoCenter.SelectedValue.ToString(), txtBorrowNo.Text.Trim(), txtPlanName.Text.Trim());
        }

        /// <summary>
        /// 明细群数据查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LSTBRW();
        }

        #region 界面操作
        /// <summary>
        /// 收货
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Mark(object sender, RoutedEventArgs e)
        {
            List<BorrowDetails> list = new List<BorrowDetails>();
            if (LSTBRWDetial == null)
            {
                MessageWindow mw = new MessageWindow("计划下无商品", "提示");
                mw.Show();
            }
            else
            {
                // Only rows whose isChecked is true are marked; an empty selection shows a prompt
                // and stops.
                list = LSTBRWDetial.Where(t => t.isChecked == true).ToList();
                if (list.Count <= 0)
                {
                    MessageWindow mw = new MessageWindow("请选择借货商品", "操作提示");
                    mw.Show();
                    return;
                }
                else
                {
                    // Walks the filtered list from last to first, setting each item's status
                    // locally and calling ProductReceiveMark with its BorrowID and ProductID.
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        if (list[i].isChecked == true)
                        {
                            list[i].BorrowStatues = "已收货";
                            BDBLL.ProductReceiveMark(list[i].BorrowID, list[i].ProductID);
                        }
                    }
                    // Refresh redraws dataGrid2 so the new status strings appear in the rows.
                    dataGrid2.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// 弃拍
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Fail(object sender, RoutedEventArgs e)
        {

            // Needs both a loaded detail list and a selected detail row, because the selected
            // index picks the product.
            if (LSTBRWDetial == null || dataGrid2.SelectedIndex < 0)
            {
                MessageWindow msg = new MessageWindow("请选择借货商品", "操作提示");
                msg.Show();
                return;
            }
            MessageYesOrNoWindow mw = new MessageYesOrNoWindow("确定要弃拍吗？", "操作提示");
            if (mw.ShowDialog() == true)
            {
                // GiveUpPhoto is stored in CommonWayClass.giveUP before the modal window opens, so
                // a call to that delegate while QPMSWindow is shown reaches this page with the
                // reason.
                Windows.QPMSWindow qpms = new Windows.QPMSWindow(LSTBRWDetial[dataGrid2.SelectedIndex].ProductName);
                CommonWayClass.giveUP = GiveUpPhoto;
                qpms.ShowDialog();
            }
        }

        /// <summary>
        ///  拍摄失败
        /// </summary>
        /// <param name="giveUpReason">弃拍原因</param>
        private void GiveUpPhoto(string giveUpReason)
        {
            BorrowDetails BD = new BorrowDetails();
            // The row is located by dataGrid2.SelectedIndex at the moment of the call, and that
            // index is used directly on LSTBRWDetial.
            BD.BorrowID = LSTBRWDetial[dataGrid2.SelectedIndex].BorrowID;
            BD.ProductID = LSTBRWDetial[dataGrid2.SelectedIndex].ProductID;
            BD.GiveUpTakePhoto = giveUpReason;
            int recordFlag = BDBLL.GiveUpTakePhoto(BD); //弃拍
            // The local status and reason are updated only when GiveUpTakePhoto returns a count
            // above zero; otherwise the grid is left as it was.
            if (recordFlag > 0)
            {
                LSTBRWDetial[dataGrid2.SelectedIndex].BorrowStatues = "已弃拍";
                LSTBRWDetial[dataGrid2.SelectedIndex].GiveUpTakePhoto = giveUpReason;
                dataGrid2.Items.Refresh();
            }
        }

        /// <summary>
        /// 明细全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_checked_Click(object sender, RoutedEventArgs e)
        {
            if (LSTBRWDetial == null)
            {
                return;
            }
            // Every detail row's isChecked is set to the toggle's state, and that flag decides
            // what Button_Click_Mark acts on.
            if (btn_checked.IsChecked == true)
            {
                foreach (BorrowDetails t in LSTBRWDetial)
                {
                    t.isChecked = true;
                }
            }
            else
            {
                foreach (BorrowDetails t in LSTBRWDetial)
                {
                    t.isChecked = false;
                }
            }
            dataGrid2.Items.Refresh();
        }

        /// <summary>
        /// 借货群全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_checkedSpecial_Click_1(object sender, RoutedEventArgs e)
        {
            // Sets isChecked on every loaded plan to the toggle's state; those flags decide which
            // plans Button_Click_Print prints.
            if (btn_checkedSpecial.IsChecked == true)
            {
                foreach (Borrow t in listBorrow)
                {
                    t.isChecked = true;
                }
            }
            else
            {
                foreach (Borrow t in listBorrow)
                {
                    t.isChecked = false;
                }
            }
            dataGrid1.Items.Refresh();
        }

        /// <summary>
        /// 提货单预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Preview(object sender, RoutedEventArgs e)
        {
            // The selected plan supplies the document header, and LSTBRWDetial, already loaded for
            // that plan, supplies the lines.
            Borrow borrow = (Borrow)dataGrid1.SelectedItem;
            if (LSTBRWDetial != null)
            {
                // TransferName joins BorrowID and SpecialName with a dash; for example, ID "B01"
                // and name "Spring" give "B01-Spring".
                borrow.TransferName = borrow.BorrowID + "-" + borrow.SpecialName;
                PrintPreviewWindow window = new PrintPreviewWindow(
                    "Print/OrderDocument.xaml", borrow, LSTBRWDetial, new OrderDocumentRenderer());
                window.ShowInTaskbar = false;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 打印—批量打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Print(object sender, RoutedEventArgs e)
        {
            // Printing starts only if at least one plan in listBorrow is checked.
            int count = listBorrow.Where(t => t.isChecked == true).Count();
            if (count <= 0)
            {
                MessageWindow mw = new MessageWindow("没有需要打印的货物清单，请确认后重新打印！", "打印信息为空");
                mw.Show();
                return;
            }
            MainWindow.LoadingData((obj, args) =>
            {
                foreach (var item in listBorrow)
                {
                    if (item.isChecked)
                    {
                        Borrow borrow = new Borrow();

                        // Each checked plan gets its own detail list from BDBLL instead of
                        // LSTBRWDetial, which holds only the selected plan's goods; a null list
                        // skips that plan.
                        List<BorrowDetails> listBorroDetail = BDBLL.GetBorrowDetialInfo(item.BorrowID);

                        item.TransferName = item.BorrowID + "-" + item.SpecialName;
                        if (listBorroDetail == null)
                        {
                            continue;
                        }
                        // Rendering and printing are queued on the dispatcher at ApplicationIdle.
                        // listBorroDetail is declared inside the loop, so each queued delegate
                        // keeps its own list.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                        new System.Threading.ThreadStart(
                        delegate()
                        {
                            PrintDialog pdlg = new PrintDialog();

                            FlowDocument doc = PrintPreviewWindow.LoadDocumentAndRender(
                            "Print/OrderDocument.xaml", item, listBorroDetail, new OrderDocumentRenderer());

                            // Printing is queued as a second idle-priority item, so it runs only
                            // after this rendering delegate has returned; the paginator comes from
                            // the rendered FlowDocument.
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new DoPrintMethod(DoPrint),
                                                                               pdlg, ((IDocumentPaginatorSource)doc).DocumentPaginator);
                        }));
                    }
                }
            }, "正在打印,请稍候...");
        }

        private void DoPrint(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator)
        {
            // The dialog is never shown, so the job goes to the PrintDialog's default print queue
            // under the description "Order Document".
            pdlg.PrintDocument(paginator, "Order Document");
            
        }
        #endregion
        #endregion

        delegate void EnableButtonMethod();
        /// <summary>
        /// Matches DoPrint so that Dispatcher.BeginInvoke can pass the dialog and the paginator as
        /// arguments.
        /// </summary>
        delegate void DoPrintMethod(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
