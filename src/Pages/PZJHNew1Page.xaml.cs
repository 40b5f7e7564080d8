/*
 * Lists photo plans for a chosen store and date range in a grid, and lets the user add, edit,
 * delete, clear out goods from and publish a plan. The constructor fills the store combo box and
 * sets the start date. Each query reads the selected store code and both dates, runs the lookup
 * inside MainWindow.LoadingData and binds the result to dataGrid1 through the dispatcher. Add,
 * edit, delete and publish reload the grid by calling Select_Click again after a success.
 * Publishing, and deleting a plan that has goods, first call a web service whose address comes
 * from the app settings, and only then change the local records.
 */
using photoModel;
using photoBLL;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using photoMan.Windows;
using DataHelper;


namespace photoMan.Pages
{
    /// <summary>
    /// PZJHNew1Page.xaml 的交互逻辑
    /// </summary>
    public partial class PZJHNew1Page : Page
    {
        public PZJHNew1Page()
        {
            InitializeComponent();
            GetStoreData();
            // Sets the start date to midnight today by formatting the current time with a zero
            // time part and parsing it back, so at 14:30 this yields today's date at 00:00:00; the
            // end date keeps the control's default.
            StartDate.Value = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
        }
        PhotoPlanBLL PPB = new PhotoPlanBLL();
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Last query result bound to the grid; it starts as an empty list and is replaced on each
        /// successful query.
        /// </summary>
        List<PhotoPlan> LstPP = new List<PhotoPlan>();
        GoodsBLL gBLL=new GoodsBLL();

        #region 私有方法

        private void GetStoreData()
        {

            // The store list is read from CommonWayClass.listModOrgStruct inside the loading
            // handler, and the combo settings are posted to the dispatcher so they run on the UI
            // thread.
            MainWindow.LoadingData((obj, args) =>
            {this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                 {
                                     comb_storeList.ItemsSource = CommonWayClass.listModOrgStruct;
                                     // Items show their name and yield their code as
                                     // SelectedValue, which the query, add and delete paths read
                                     // as the store code.
                                     comb_storeList.DisplayMemberPath = "name";
                                     comb_storeList.SelectedValuePath = "code";
                                     // Selecting the first store puts a value in SelectedValue
                                     // before a query or an add reads it.
                                     comb_storeList.SelectedIndex = 0;
                                 }));
                }, "正在查询,请稍候...");   
        }

     
        #endregion


        #region 事件

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }



        //查询
        private void Select_Click(object sender, RoutedEventArgs e)
        {
            if (LstPP == null)
            {
                return;
            }
            // The store code and both dates are read here on the UI thread before the loading
            // handler runs; Value.Value needs both date pickers to hold a date.
            string OrgID = comb_storeList.SelectedValue.ToString();
            // Dates go to GetPhotoPlanInfo as strings in year/month/day order with a 24-hour time.
            string startTime = StartDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            string endTime = FinalDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            MainWindow.LoadingData((obj, args) =>
            {
                try
                {
                    // LstPP is replaced with the query result; on an exception a warning is shown
                    // and the grid keeps its previous items.
                    LstPP = PPB.GetPhotoPlanInfo(OrgID, startTime, endTime);
                }
                catch (Exception)
                {
                    MessageWindow messageWin = new MessageWindow("查询失败！", "警告");
                    messageWin.Show();
                    return;
                }
                // The grid binding is posted to the dispatcher because the result is produced
                // inside the loading handler.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                 {
                                     dataGrid1.ItemsSource = LstPP;
                                 }));
                
            }, "正在查询,请稍候...");
        }

        //添加
        private void Button_Click_Add(object sender, RoutedEventArgs e)
        {
            string orgCode = comb_storeList.SelectedValue.ToString();
            // Opens the plan dialog for a new plan under the selected store code; the dialog's
            // IsSrue flag decides whether the grid is reloaded.
            PZJHWindow pzjhNewWin = new PZJHWindow(orgCode);
            pzjhNewWin.ShowDialog();
            if (pzjhNewWin.IsSrue)
            {
                Select_Click(null, null);
            }
        }

        //修改
        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageWindow messageWin = new MessageWindow("请选择要修改的拍照计划！", "提示");
                messageWin.Show();
                return;
            }
            // Builds a separate PhotoPlan from the selected row, so the dialog edits a copy and
            // the row object bound to the grid is not touched.
            PhotoPlan modPP = new PhotoPlan();
            // ModStore is a new Shop that carries only the shop ID and name copied below.
            modPP.ModStore = new Shop();
            modPP.PhotoPlanID = ((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID;
            modPP.PhotoDate = ((PhotoPlan)dataGrid1.SelectedItem).PhotoDate;
            modPP.CreateTime = ((PhotoPlan)dataGrid1.SelectedItem).CreateTime;
            modPP.CreateUser = ((PhotoPlan)dataGrid1.SelectedItem).CreateUser;
            modPP.ModStore.ShopID = ((PhotoPlan)dataGrid1.SelectedItem).ModStore.ShopID;
            modPP.ModStore.ShopName = ((PhotoPlan)dataGrid1.SelectedItem).ModStore.ShopName;
            modPP.PhotoPlanTheme = ((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanTheme;
            modPP.ReMarks = ((PhotoPlan)dataGrid1.SelectedItem).ReMarks;

            modPP.DeliveryDate = ((PhotoPlan)dataGrid1.SelectedItem).DeliveryDate;
            modPP.ReturnDate = ((PhotoPlan)dataGrid1.SelectedItem).ReturnDate;
            modPP.WaterMark = ((PhotoPlan)dataGrid1.SelectedItem).WaterMark;
            PZJHWindow pzjhNewWin = new PZJHWindow(modPP);
            pzjhNewWin.ShowDialog();
            if (pzjhNewWin.IsSrue)
            {
                Select_Click(null, null);
            }
        }

        //删除
        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageWindow messageWin = new MessageWindow("请选择要删除的拍照计划！", "提示");
                messageWin.Show();
                return;
            }
            MessageYesOrNoWindow ynowin = new MessageYesOrNoWindow("是否要删除该计划", "提示");
            // Only a true result from the confirmation dialog continues; any other answer leaves
            // the plan in place.
            if (ynowin.ShowDialog()==true)
            {
                List<DeletGoodsService> listDeletGoods= new List<DeletGoodsService>();
                // Looks up the plan's goods by plan ID with an empty second argument; whether any
                // come back decides if the remote delete runs first.
                listDeletGoods = gBLL.SelectGoodsSidAndColorCodeByPhotoPlanID(((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID, string.Empty);
                if (listDeletGoods.Count > 0)
                {
                    MainWindow.LoadingData((obj, args) =>
                    {
                         // The goods are serialized to JSON and sent to the address under the
                         // DeleteGoods app setting.
                         string strData = Json.JsonSerializerBySingleData(listDeletGoods);
                         string url = ConfigurationManager.AppSettings["DeleteGoods"];

                         ResutlService result = wsbll.DeleteGoodsInfo(url, strData);
                         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                         {
                             // The local plan is deleted only when the service returns success
                             // equal to the string true; otherwise the service's errorMsg is shown
                             // and the plan stays.
                             if (result.success == "true")
                             {
                                 // A DeletePhotoPlan result above zero counts as success, after
                                 // which the grid is reloaded.
                                 if (PPB.DeletePhotoPlan(((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID) > 0)
                                 {
                                     MessageWindow messageWin = new MessageWindow("删除成功", "提示");
                                     messageWin.Show();
                                     Select_Click(null, null);
                                 }
                                 else
                                 {
                                     MessageWindow messageWin = new MessageWindow("删除失败", "警告");
                                     messageWin.Show();
                                 }

                             }
                             else
                             {
                                 MessageWindow messageWin = new MessageWindow("删除失败，错误原因："+result.data.errorMsg, "提示");
                                 messageWin.Show();
                             }

                         }));
                         
                    }, "正在删除,请稍候...");
                    
                }
                else
                {
                    // With no goods linked, no service call is made and the plan is deleted
                    // directly on the UI thread.
                    if (PPB.DeletePhotoPlan(((PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID) > 0)
                    {
                        MessageWindow messageWin = new MessageWindow("删除成功", "提示");
                        messageWin.Show();
                        Select_Click(null, null);
                    }
                    else
                    {
                        MessageWindow messageWin = new MessageWindow("删除失败", "警告");
                        messageWin.Show();
                    }
                }
            } 
        }
        
        #endregion

        //商品清场
        private void btnEdite_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageWindow messageWin = new MessageWindow("请选择要清场的拍照计划！", "提示");
                messageWin.Show();
                return;
            }
            // Opens the goods clearing dialog with the plan ID, theme and the plan's shop ID and
            // name; the grid is not reloaded afterwards.
            PhotoPlan photoPlan = (PhotoPlan)dataGrid1.SelectedItem;
            SPPZQQWindow sppzClean = new SPPZQQWindow(photoPlan.PhotoPlanID,photoPlan.PhotoPlanTheme,photoPlan.ModStore.ShopID,photoPlan.ModStore.ShopName);
            sppzClean.ShowDialog();
        }



        //发布
        private void Button_Click_ReleasePhoto(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count > 0)
            {
                PhotoPlan photoPlan = dataGrid1.SelectedItem as PhotoPlan;
                // Publishing needs at least one goods item under the plan, counted by plan ID;
                // with none, a message says the plan has no goods.
                int GoodsCount = gBLL.SelectGoodsCountByPlanID(photoPlan.PhotoPlanID);
                if (GoodsCount > 0)
                {
                    // The borrow header takes its return, delivery and photo dates and its remarks
                    // from the plan, and the current login name and time as creator.
                    Borrow borrowOne = new photoModel.Borrow();
                    borrowOne.AlsoTime = photoPlan.ReturnDate;
                    borrowOne.DeliveRytime = photoPlan.DeliveryDate;
                    borrowOne.DetialRemark = photoPlan.ReMarks;
                    borrowOne.PhotoDate = photoPlan.PhotoDate;
                    borrowOne.CreateUser = CommonWayClass.modLoginInfor.LoginName;//创建人
                    borrowOne.CreateTime = DateTime.Now.ToString();//创建时间
                    borrowOne.MDPhotoPlan = photoPlan;
                    // Passed to PubPhotoPlan as its third argument.
                    string patten = "1";
                    #region 新逻辑 ，按照专柜分组
                    List<BorrowDetails> listDetail = new List<BorrowDetails>();
                    
                    List<StoreModel> listStore = new List<StoreModel>();


                    // Maps each distinct counter name to one borrow ID, so all goods of a counter
                    // share an ID; lookups compare SpecialName rather than the key object because
                    // each goods item builds a new Special.
                    Dictionary<Special, string> dictSB=new Dictionary<Special ,string>();

                    int num = 0;
                    List<ModGoods> listGoods = new List<ModGoods>();
                    List<PadBorrowInfo> ls_PP = new List<PadBorrowInfo>();
                    listGoods = gBLL.SelectGoodsByPlanID(photoPlan.PhotoPlanID);
                    // Each goods item yields three records: a StoreModel sent to the web service,
                    // a BorrowDetails row linked to its counter's borrow ID, and a PadBorrowInfo
                    // row.
                    foreach (ModGoods goods in listGoods)
                    {
                        StoreModel sm = new StoreModel();
                        sm.brandName = goods.brandName;
                        sm.colorName = goods.colorCodeName;
                        sm.storeCode = goods.storeCode;
                        sm.storeName = goods.storeName;
                        sm.specialCounterName = goods.specialCounterName;
                        sm.productName = goods.ProductName;
                        sm.productSku = goods.modelCode;
                        sm.sizeInit = goods.size;
                        sm.operater = CommonWayClass.modLoginInfor.LoginName;
                        listStore.Add(sm);


                        Special sp = new Special();
                        sp.SpecialName = goods.specialCounterName;
                        sp.Level = goods.level;
                        // A new ID is made only the first time a counter name appears: BN, the
                        // current time as yyMMddHHmmss, then the running count. For goods on
                        // counters A, A, B, both A items get the ID ending in 1 and B gets one
                        // ending in 2; each ID uses the clock at the moment its counter is first
                        // seen.
                        if(dictSB.Where(t=>t.Key.SpecialName==sp.SpecialName).Count()==0)
                        {
                            num++;
                            dictSB.Add(sp,"BN" + DateTime.Now.ToString("yyMMddHHmmss")+num);
                        }
                        BorrowDetails bd = new BorrowDetails();
                        bd.ProductID = goods.id;
                        // Reads back the ID for this item's counter, which the step above has just
                        // made sure exists.
                        bd.BorrowID = dictSB.Where(t => t.Key.SpecialName == sp.SpecialName).Select(t => t.Value).FirstOrDefault();
                        bd.BorrowStatues = "1";
                        listDetail.Add(bd);

                        PadBorrowInfo pp = new PadBorrowInfo();
                        // goods.id must convert to an int here.
                        pp.goodsID = Convert.ToInt32(goods.id);
                        pp.ProductID = goods.ProductSid;
                        pp.ProductName = goods.ProductName;
                        pp.Mdoel = goods.modelCode;
                        pp.ColorName = goods.colorCodeName;
                        pp.BrandName = goods.brandName;
                        pp.SpeicalcounterCode = goods.specialCounterCode;
                        pp.SpeicalcounterName = goods.specialCounterName;
                        pp.SizeInt = goods.size;
                        pp.StoreCode = goods.storeCode;
                        pp.StoreName = goods.storeName;
                        pp.Operater = CommonWayClass.modLoginInfor.LoginName;
                        ls_PP.Add(pp);
                    }
                    // The header carries the whole counter-to-ID map.
                    borrowOne.speciaBrrorID = dictSB;
                    #endregion

                    string url = ConfigurationManager.AppSettings["FbBorrow"];
                    string strData = DataHelper.Json.JsonSerializerByArrayData(listStore.ToArray());
                    // Only the StoreModel list goes to the service at the FbBorrow app setting.
                    string flag = wsbll.FbBorrow(url, strData);
                    // Any response text containing true counts as success; otherwise nothing local
                    // is written and a message reports that sending to the PAD failed.
                    if (flag.Contains("true"))
                    {
                        try
                        {
                            // Marks the plan published, passing the goods count as a string; the
                            // borrow header, PAD rows and detail rows are written only if this
                            // returns above zero.
                            int count = PPB.PubPhotoPlan(photoPlan.PhotoPlanID, listGoods.Count.ToString(), patten);
                            if (count > 0)
                            {
                                BorrowBLL bBLL = new BorrowBLL();
                                BorrowDetialsBLL borrowDetialsBLL = new BorrowDetialsBLL();
                                int flagBorrow = bBLL.CreateByOrder(borrowOne);
                                // The PAD rows are inserted whatever CreateByOrder returns; the
                                // detail rows, success message and reload depend on a header
                                // result above zero.
                                bBLL.InsertPadBorrow(ls_PP);
                                if (flagBorrow > 0)
                                {
                                    borrowDetialsBLL.CreateBorrowDetial(listDetail);
                                    MessageWindow messageWin = new MessageWindow("发布成功！", "提示");
                                    messageWin.Show();
                                    Select_Click(null, null);
                                }
                                else
                                {
                                    MessageWindow messageWin = new MessageWindow("发布失败！", "提示");
                                    messageWin.Show();
                                }
                            }
                            else
                            {
                                MessageWindow messageWin = new MessageWindow("发布失败！", "警告");
                                messageWin.Show();

                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the local writes shows a failure warning; the web
                            // service call has already completed by this point.
                            MessageWindow messageWin = new MessageWindow("发布失败！", "警告");
                            messageWin.Show();

                        }
                    }
                    else
                    {
                        MessageWindow messageWin = new MessageWindow("发布到PAD失败！", "提示");
                        messageWin.Show();

                    }
                    

                }
                else
                {
                    MessageWindow messageWin = new MessageWindow("该计划下没有添加商品！", "提示");
                    messageWin.Show();
                }
            }
            else
            {
                MessageWindow messageWin = new MessageWindow("请选择要发布的计划！", "提示");
                messageWin.Show();
            }
        }




    }
}
