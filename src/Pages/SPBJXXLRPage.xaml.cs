/*
 * Lets a user enter listing details for goods in photo plans and send them to remote services.
 * Plans for the logged-in photo center fill dataGrid1, the status "3" goods of the selected plan
 * fill dataGrid2, and a channel combo drives a category tree whose chosen category loads an
 * attribute tree of checkboxes and radio buttons. Clicking those controls records choices in
 * listChannel, keyed by the category code held in TabAttribute.Tag. Saving posts the edit, changes
 * the remote status to 4, optionally shelves the goods, then marks the local record "4" and
 * reloads. Each load runs through MainWindow.LoadingData and hands its result to controls through
 * Dispatcher.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using photoModel;
using photoBLL;
using photoMan.Common;
using DataHelper;
using System.Configuration;
using System.Windows.Media.Imaging;

namespace photoMan.Pages
{
    /// <summary>
    /// SPBJXXLRPage.xaml 的交互逻辑
    /// </summary>
    public partial class SPBJXXLRPage : Page
    {
        #region 变量区
        //定义信息层全局变量
        ProductInfoBll.ProductBLL PPB = new ProductInfoBll.ProductBLL();
        GoodsBLL GB = new GoodsBLL();
        /// <summary>
        /// Photo plans for the logged-in photo center, replaced as a whole by GetPhotoPlan and
        /// bound to dataGrid1.
        /// </summary>
        List<PhotoPlan> lstPP = new List<PhotoPlan>();
        /// <summary>
        /// Goods of the selected plan shown in dataGrid2; AddArticleDetil clears this list and then
        /// replaces the reference with the service result.
        /// </summary>
        List<ModGoods> LstGoods = new List<ModGoods>();
        /// <summary>
        /// Flat list of display classes for the chosen channel; GetProCataGory turns it into a tree
        /// by matching each parentCode to a code.
        /// </summary>
        List<ShowClassServiceModel> listshowClassModel = new List<ShowClassServiceModel>();
        /// <summary>
        /// Root node whose children are bound to tree_productCatagory; the root itself is not shown
        /// and is rebuilt in place for each channel.
        /// </summary>
        TreeItemQX tree_cataGory = new TreeItemQX();
        List<ShowClassAtrributeModel> listAtrribute = new List<ShowClassAtrributeModel>();
        /// <summary>
        /// Root node for the attribute tree of the current category; LoadingGoodsAtrribute turns
        /// its children into checkbox and radio nodes.
        /// </summary>
        TreeItemQX tree_cataGoryAtrrbutie = new TreeItemQX();
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// The user's choices, one ChannelCategory per category code, each holding at most one
        /// value per property as kept by radiobutton_Click; CheckText requires it to be non-empty
        /// and saving sends it.
        /// </summary>
        List<ChannelCategory> listChannel = new List<ChannelCategory>();
        /// <summary>
        /// Host part of picture URLs, set once in the constructor from the FTP info table.
        /// </summary>
        string ftpUrl = string.Empty;
        /// <summary>
        /// Images already built for a product and colour, so a second double-click reuses them.
        /// </summary>
        Dictionary<ProIDAndColorCode, List<BitmapImage>> dicbtmap = new Dictionary<ProIDAndColorCode, List<BitmapImage>>();
        #endregion

        #region 构造函数
        public SPBJXXLRPage()
        {
            InitializeComponent();
            // Runs first so ftpUrl is set before any picture can be opened; the two loads after it
            // return their results through the Dispatcher.
            GetFtpInfo();
            GetPhotoPlan();
            LoadingResourcesName();
        }
        #endregion

        #region 私有方法和事件都区

        private void GetFtpInfo()
        {
            PhotoCenterBLL PC = new PhotoCenterBLL();
            DataTable dltFTP = PC.GetFtpInfo();
            // Only the first row is read; the table must have at least one row, since Rows[0] on
            // an empty table throws.
            ftpUrl = dltFTP.Rows[0]["FTP_ADDRESS"].ToString();
        }



        /// <summary>
        /// 加载刊期排期详细信息
        /// </summary>
        private void GetPhotoPlan()
        {
            // The delegate only calls the business layer; controls are touched inside
            // Dispatcher.BeginInvoke, which runs on the UI thread that owns dataGrid1.
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                lstPP = PPB.GetPhotoPlan(CommonWayClass.modLoginInfor.LoginPhotoCenterID);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    dataGrid1.ItemsSource = lstPP;
                    if (dataGrid1.Items.Count > 0)
                    {
                        // Selecting the first plan gives AddArticleDetil a SelectedItem to load
                        // goods for.
                        dataGrid1.SelectedIndex = 0;
                    }
                }));
            }, "正在查询,请稍候...");
            // Reads whatever plan dataGrid1 has selected at the moment it is called.
            AddArticleDetil();
        }

        /// <summary>
        /// 窗体加载后信息加载
        /// </summary>
        private void AddArticleDetil()
        {
            // Clears the list object dataGrid2 may still be bound to; the new result arrives as a
            // different list assigned below.
            LstGoods.Clear();
            dataGrid1.Items.Refresh();
            if (dataGrid1.SelectedItems.Count > 0)
            {
                // The plan is read here on the UI thread so the background delegate never touches
                // the grid.
                PhotoPlan photoPlan = (PhotoPlan)dataGrid1.SelectedItem;
                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    // Only goods with status "3" are listed; a successful save marks goods "4", so
                    // they are not returned on the next load.
                    LstGoods = GB.SelectGoodsByPlanIDAndSatus(photoPlan.PhotoPlanID, "3");
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        dataGrid2.ItemsSource = LstGoods;
                        if (dataGrid2.Items.Count > 0)
                        {
                            dataGrid2.SelectedIndex = 0;
                        }
                    }));

                }, "正在查询,请稍候...");
            }
        }
        /// <summary>
        /// 设置文本框的值
        /// </summary>
        private void SetTextValue()
        {
            if (dataGrid2.SelectedItems.Count > 0)
            {
            }

        }
        /// <summary>
        /// 检查文本框的值是否为空值
        /// </summary>
        /// <returns></returns>
        private bool CheckText()
        {
            // An empty listChannel means no attribute value was picked in any category, so saving
            // is refused.
            if (listChannel.Count <= 0)
            {
                return false;
            }
            else if (txt_ProDes.Text.Trim() == "")
            {
                txt_ProDes.Focus();
                return false;
            }
            return true;

        }

        /// <summary>
        /// 加载渠道类型
        /// </summary>
        private void LoadingResourcesName()
        {
            // Clears the attribute tree because the channel, and so the category it belongs to, is
            // about to change.
            treeViewQQFP.Items.Clear();
            ChannelRecevieServiceModel ChannelRecevieModel = new ChannelRecevieServiceModel();
            // The service address comes from app settings; an empty string is sent as the request
            // body.
            string postIp = ConfigurationManager.AppSettings["GetChannel"];
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                ChannelRecevieModel = wsbll.GetChannelInfo(postIp, "");
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        // Items show by name and select by sid; cmbChannel_SelectionChanged reads
                        // SelectedValue as the channel sid.
                        cmbChannel.ItemsSource = ChannelRecevieModel.data;
                        cmbChannel.DisplayMemberPath = "name";
                        cmbChannel.SelectedValuePath = "sid";
                        // Selecting the first channel changes the combo's selection, and
                        // cmbChannel_SelectionChanged reacts to such a change by loading that
                        // channel's category tree.
                        cmbChannel.SelectedIndex = 0;
                    }));
            }, "正在查询,请稍候...");

        }

        /// <summary>
        /// 获取品类信息
        /// </summary>
        /// <param name="treeItem">树</param>
        /// <param name="parentCode">父级编号</param>
        private void GetProCataGory(TreeItemQX treeItem, string parentCode)
        {
            // Clearing first lets the same root node be rebuilt when another channel is chosen.
            treeItem.children.Clear();
            // Each level scans the whole flat list for children of parentCode and recurses on each
            // child's code. Example: items (code 10, parent 0) and (code 11, parent 10) give the
            // root one child 10, whose single child is 11.
            List<ShowClassServiceModel> treeItemList = listshowClassModel.Where(t => t.parentCode == parentCode).ToList();
            foreach (ShowClassServiceModel item in treeItemList)
            {
                TreeItemQX child = new TreeItemQX();
                child.Id = item.code;
                child.Label = item.name;
                child.itemIcon = "/photoMan;component/Images/Ico/角色权限设置.png";
                child.parent = treeItem;
                treeItem.children.Add(child);
                GetProCataGory(child, item.code);
            }
        }

        /// <summary>
        /// 获取品类属性
        /// </summary>
        /// <param name="treeItem">树</param>
        private void GetgGoodsAtrribute(TreeItemQX treeItem)
        {
            // Rebuilt from scratch each time so attributes of a previous category do not remain.
            treeItem.children.Clear();
            foreach (ShowClassAtrributeModel show in listAtrribute)
            {
                TreeItemQX child = new TreeItemQX();
                child.Id = show.propsSid;
                child.Label = show.propsName;
                // Only properties whose isEnumProp is "0" get value nodes; any other property
                // becomes a childless node, which LoadingGoodsAtrribute shows as a checkbox with
                // no radio buttons.
                if (show.isEnumProp == "0")
                {
                    foreach (ReserviceAtrributeValueModel item in show.listAtrributeValues)
                    {
                        TreeItemQX sec = new TreeItemQX();
                        sec.Id = item.valuesSid;
                        sec.Label = item.valuesName;
                        child.children.Add(sec);
                    }
                }
                treeItem.children.Add(child);
            }

        }

        /// <summary>
        /// 加载品类属性树信息
        /// </summary>
        private void LoadingGoodsAtrribute(int categorySid)
        {
            MainWindow.LoadingData(delegate(object obj, EventArgs args)
            {
                string postIp = ConfigurationManager.AppSettings["GetGoodsAtrribute"];
                // The request body is built by hand without braces; for category 25 it reads
                // "categorySid":25,"categoryType":3.
                listAtrribute = wsbll.GetGoodsArributeInfo(postIp, "\"categorySid\":" + categorySid + ",\"categoryType\":3");
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    // Rebuilt on the UI thread from listAtrribute, which the delegate has just
                    // replaced.
                    GetgGoodsAtrribute(tree_cataGoryAtrrbutie);
                    // Records the category being edited; box_Click and radiobutton_Click use it to
                    // find the matching ChannelCategory in listChannel.
                    TabAttribute.Tag = categorySid;
                    //清除已有的数据
                    treeViewQQFP.Items.Clear();
                    //得到当前的属性
                    ChannelCategory channel = listChannel.Where(t => t.categoryCode == categorySid.ToString()).FirstOrDefault();
                    // One checkbox per property heads a tree node and one radio button per value
                    // sits under it; box_Click and radiobutton_Click depend on this exact nesting
                    // to move between the two controls.
                    foreach (TreeItemQX item in tree_cataGoryAtrrbutie.children)
                    {
                        CheckBox checkbox = new CheckBox();
                        checkbox.Click += new RoutedEventHandler(box_Click);
                        checkbox.DataContext = item;
                        checkbox.Content = item.Label;
                        // The Tag holds the property id as a string; the click handlers convert it
                        // to int to compare with propSid.
                        checkbox.Tag = item.Id;

                        TreeViewItem firstitem = new TreeViewItem();
                        firstitem.Header = checkbox;
                        foreach (TreeItemQX itemsec in item.children)
                        {
                            RadioButton radiobutton = new RadioButton();
                            // A group name per property makes values of one property exclusive,
                            // while values of different properties can be chosen together.
                            radiobutton.GroupName = "MyGroup" + item.Id;
                            radiobutton.DataContext = itemsec;
                            radiobutton.Content = itemsec.Label;
                            radiobutton.Tag = itemsec.Id;
                            radiobutton.Click += new RoutedEventHandler(radiobutton_Click);
                            // Restores earlier choices: if listChannel already holds this value
                            // for the category, the radio and its property's checkbox start
                            // checked, so returning to a category shows what was picked.
                            if (channel != null && (channel.attributeList.Where(t => t.valueSid.ToString() == itemsec.Id).Count() > 0))
                            {
                                radiobutton.IsChecked = true;
                                checkbox.IsChecked = true;
                            }
                            TreeViewItem seconditem = new TreeViewItem();
                            seconditem.Header = radiobutton;
                            firstitem.Items.Add(seconditem);
                        }
                        treeViewQQFP.Items.Add(firstitem);
                    }
                }));

            }, "正在查询,请稍候...");
        }


        /// <summary>
        /// 复选框点击后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void box_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = (CheckBox)sender;
            // Checking the box stores nothing; a value is stored only when one of its radio
            // buttons is clicked, so only unchecking needs handling.
            if (ck.IsChecked == false)
            {
                // The checkbox is the Header of its property node, so its Parent is that node, and
                // the node's Items are the value nodes with radio buttons as headers.
                foreach (TreeViewItem item in ((TreeViewItem)ck.Parent).Items)
                {
                    ((RadioButton)item.Header).IsChecked = false;
                    //若以前选中了id后缀为之前id的radio按钮，将其id从对象中移除
                }
                foreach (ChannelCategory channelitem in listChannel)
                {
                    // Matches the category in TabAttribute.Tag and the property id in the checkbox
                    // Tag.
                    if (channelitem.categoryCode == TabAttribute.Tag.ToString() && channelitem.attributeList.Where(t => t.propSid == Convert.ToInt32(ck.Tag.ToString())).Count() > 0)
                    {
                        channelitem.attributeList.RemoveAll(t => t.propSid == Convert.ToInt32(ck.Tag.ToString()));
                        if (channelitem.attributeList.Count <= 0)
                        {
                            // A category left without attributes is dropped so CheckText no longer
                            // counts it.
                            listChannel.Remove(channelitem);
                        }
                        // Returning right away is required after Remove, since continuing a
                        // foreach over a changed List throws; only the first matching category is
                        // handled.
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Radiobutton被修改后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radiobutton_Click(object sender, RoutedEventArgs e)
        {
            // The radio's Parent is its value node, whose Parent is the property node carrying the
            // checkbox as Header.
            RadioButton radio = (RadioButton)sender;
            //选中父控件默认为选中
            CheckBox ch = (CheckBox)((TreeViewItem)((TreeViewItem)radio.Parent).Parent).Header;
            // Picking a value marks its property as chosen.
            ch.IsChecked = true;
            //当前父节点已有选中值时先移除旧值

            foreach (ChannelCategory channelitem in listChannel)
            {
                // Removes any earlier value of this property in the current category so each
                // property keeps one value; this loop changes only inner lists, so iterating
                // listChannel can go on.
                if (channelitem.categoryCode == TabAttribute.Tag.ToString() && channelitem.attributeList.Where(t => t.propSid == Convert.ToInt32(ch.Tag.ToString())).Count() > 0)
                {
                    channelitem.attributeList.RemoveAll(t => t.propSid == Convert.ToInt32(ch.Tag.ToString()));
                }
            }
            // Example: with no entry for category "25" yet, a new ChannelCategory "25" holding
            // this attribute is appended; a later click on another property of 25 adds a second
            // attribute to that same entry.
            ChannelCategory channel = listChannel.Where(t => t.categoryCode == TabAttribute.Tag.ToString()).FirstOrDefault();
            if (channel != null)
            {
                AtrributeModel attributeModel = new AtrributeModel();
                attributeModel.propSid = Convert.ToInt32(ch.Tag.ToString());
                attributeModel.propName = ch.Content.ToString();
                attributeModel.valueSid = radio.Tag.ToString();
                attributeModel.valueName = radio.Content.ToString();
                channel.attributeList.Add(attributeModel);
            }
            else
            {
                AtrributeModel attributeModel = new AtrributeModel();
                attributeModel.propSid = Convert.ToInt32(ch.Tag.ToString());
                attributeModel.propName = ch.Content.ToString();
                attributeModel.valueSid = radio.Tag.ToString();
                attributeModel.valueName = radio.Content.ToString();
                ChannelCategory channelNew = new ChannelCategory();
                channelNew.categoryCode = TabAttribute.Tag.ToString();
                channelNew.attributeList.Add(attributeModel);
                listChannel.Add(channelNew);
            }
        }


        /// <summary>
        /// 加载属性树信息
        /// </summary>
        private void cmbChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the attribute tree since its category belonged to the previous channel.
            treeViewQQFP.Items.Clear();
            if (cmbChannel.SelectedIndex > -1)
            {
                string postIp = ConfigurationManager.AppSettings["GetShowClass"];
                // Read on the UI thread before the delegate; for sid 7 the body is "channelSid":7.
                string sid = cmbChannel.SelectedValue.ToString();
                MainWindow.LoadingData(delegate(object obj, EventArgs args)
                {
                    listshowClassModel = wsbll.GetShowClassInfo(postIp, "\"channelSid\":" + sid);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                    {
                        // The tab header takes the channel name, and the category tree is rebuilt
                        // from root code "0" and rebound.
                        tabChannel.Header = cmbChannel.Text;//TreeView绑定数据
                        GetProCataGory(tree_cataGory, "0");//加载最顶层树分类
                        tree_productCatagory.ItemsSource = tree_cataGory.children;

                    }));
                }, "正在查询,请稍候...");

            }
        }

        /// <summary>
        /// 加载商品属性树信息
        /// </summary>
        private void btn_check_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only clicks whose source is a TextBlock count; its DataContext is expected to be
                // a category node whose Id converts to an int.
                TextBlock btn = e.Source as TextBlock;
                if (btn != null)
                {
                    TreeItemQX item = btn.DataContext as TreeItemQX;
                    LoadingGoodsAtrribute(Convert.ToInt32(item.Id));
                }
            }
            catch (Exception exp)
            {
                // A null node or an Id that is not a number lands here, with a warning window and
                // a log entry.
                MessageWindow mww = new MessageWindow("加载属性失败！", "警告！");
                mww.Show();
                LogHelper.WriteLog(typeof(SPBJXXLRPage), exp.Message);
            }

        }

        /// <summary>
        /// 刷新操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Refresh(object sender, RoutedEventArgs e)
        {
            // GetPhotoPlan already ends in AddArticleDetil; the handler call repeats it, and nulls
            // are passed because it ignores its arguments.
            GetPhotoPlan();
            dataGrid1_SelectionChanged(null, null);
        }


        /// <summary>
        /// 商品列表加载后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AddArticleDetil();
        }
        /// <summary>
        /// 商品列表修改之后操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetTextValue();
        }

        /// <summary>
        /// 点击放弃操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Giveup(object sender, RoutedEventArgs e)
        {
            // Resets the form: clears both descriptions, reloads channels, which rebuilds the
            // combo and clears the attribute tree, and forgets every attribute choice. It is also
            // reused after a successful save.
            txt_ProDes.Text = "";
            txtProductDescribe.Text = "";
            LoadingResourcesName();
            listChannel.Clear();
        }



        /// <summary>
        /// 点击保存操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_SaveInfo(object sender, RoutedEventArgs e)
        {
            // Nothing can be saved without a selected goods row.
            if (dataGrid2.SelectedItems.Count < 1)
            {
                MessageWindow mw = new MessageWindow("暂无编辑商品可以保存!", "提示");
                mw.Show();
                return;
            }
            if (CheckText())
            {
                MessageYesOrNoWindow messageYon = new MessageYesOrNoWindow("确定要保存这条商品信息么？", "操作确认");
                if (messageYon.ShowDialog() == true)
                {
                    #region 对接信息化信息
                    //新增商品入库
                    GoodsAtrributeServiceModle goodAtt=new GoodsAtrributeServiceModle();
                    // Product id, name and colour come from the selected goods row; the
                    // descriptions are trimmed.
                    goodAtt.product_sid=((ModGoods)dataGrid2.SelectedItem).ProductSid;
                    goodAtt.product_name=((ModGoods)dataGrid2.SelectedItem).ProductName;
                    goodAtt.colorCode = ((ModGoods)dataGrid2.SelectedItem).colorCode;
                    goodAtt.longDescription = txtProductDescribe.Text.Trim();//商品长描述
                    goodAtt.shortDescription = txt_ProDes.Text.Trim();//商品短描述;
                    goodAtt.channelCategory = listChannel; //商品售卖渠道信息（包含属性及回收信息）
                    // The whole payload, including every channel choice, is serialized into one
                    // JSON string.
                    var postString = Json.JsonSerializerBySingleData(goodAtt);
                    //去掉一些没有的信息
                    postString = postString.Replace(@"""operaterNum"":null,""operaterTime"":null,","");
                    // The two null fields are removed by exact text, so this only takes effect
                    // when the serializer writes them next to each other, in this order and with
                    // this spacing.
                    string postIp = ConfigurationManager.AppSettings["GeProductEdit"];
                    ResutlService dataResult =null;
                    try
                    {
                        dataResult = wsbll.SendGoodsInfo(postIp, postString);
                    }
                    catch (Exception exptionSend)
                    {
                        MessageWindow mww = new MessageWindow("保存失败！", "警告！");
                        mww.Show();
                        LogHelper.WriteLog(typeof(SPBJXXLRPage), "本地数据保存失败:" + exptionSend.Message);
                        // Returning here leaves local data untouched when the edit cannot be sent.
                        return;
                    }

                    int count = 0;
                    // success is compared as the string "true".
                    if (dataResult.success == "true")
                    {

                        //信息录入完成之后，点击保存操作后要把平台的数据移动至已入库的流程中
                        List<DeletGoodsService> listGoods = new List<DeletGoodsService>();
                        DeletGoodsService deleteGoods = new DeletGoodsService();
                        deleteGoods.productCode = goodAtt.product_sid;
                        deleteGoods.color = goodAtt.colorCode;
                        // Status 4 matches the status the local record gets below; the request is
                        // sent as a one-element list.
                        deleteGoods.status = 4;
                        listGoods.Add(deleteGoods);
                        string deletestr= Json.JsonSerializerBySingleData(listGoods);
                        string postIpde = ConfigurationManager.AppSettings["DeleteGoods"];
                        ResutlService deleteResult=null;
                        try
                        {
                            deleteResult = wsbll.DeleteGoodsInfo(postIpde, deletestr);
                        }
                        catch (Exception)
                        {
                            MessageWindow mww = new MessageWindow("保存失败！", "警告！");
                            mww.Show();
                            LogHelper.WriteLog(typeof(SPBJXXLRPage), "数据保存失败!");
                            return;
                        }
                        if (deleteResult.success == "true")
                        {
                            #region  调用状态和上下架
                            try
                            {
                            // Shelving runs only when CheckSJ is ticked; a non-empty data list
                            // from the service is treated as error messages, each put on its own
                            // line.
                            if (CheckSJ.IsChecked == true)
                            {

                                ShelvesModel smodel = new ShelvesModel();
                                smodel.product_sid = goodAtt.product_sid;
                                smodel.colorCode = goodAtt.colorCode;
                                smodel.shelvesState = 1;
                                var smodelstr = Json.JsonSerializerBySingleData(smodel);

                                string postUrl = ConfigurationManager.AppSettings["Shelves"];
                                ShevelsOutput shelvesout = wsbll.Shelves(postUrl, smodelstr);
                                if (shelvesout.data.Count > 0)
                                {
                                    string mgr = "";
                                    foreach (string msg in shelvesout.data)
                                    {
                                        mgr = mgr + msg + "\r\n";
                                    }
                                    MessageWindow mww = new MessageWindow(mgr, "提示！");
                                    mww.Show();
                                    LogHelper.WriteLog(typeof(SPBJXXLRPage), "调用上架接口失败!");
                                }
                                else
                                {
                                    // The tick is cleared only after a successful shelving, so
                                    // after a failure it stays set.
                                    CheckSJ.IsChecked = false;
                                    MessageWindow mww = new MessageWindow("上架成功", "提示！");
                                    mww.Show();
                                }


                            }

                                //修改本地数据
                                ModGoods modGoods = (ModGoods)dataGrid2.SelectedItem;
                                // The local record is updated whether or not shelving succeeded;
                                // by this point the remote edit and status change have already
                                // been sent.
                                modGoods.ShortDescription = txt_ProDes.Text.Trim();
                                modGoods.LongDescription = txtProductDescribe.Text.Trim();
                                modGoods.userCode = CommonWayClass.modLoginInfor.LoginName;
                                // Channel choices are kept on the local record as a JSON array.
                                modGoods.SellChannelCategory = Json.JsonSerializerByArrayData(listChannel.ToArray()); //商品售卖渠道信息（无属性及回收信息）
                                // count is what marking the goods "4" returns; only a value above
                                // 0 counts as a saved record.
                                count = GB.MarkProductStatus(modGoods, "4", 1);
                                // Reloads plans and, through AddArticleDetil, the goods, so the
                                // saved goods leave dataGrid2.
                                GetPhotoPlan();
                            }
                            catch (Exception exp)
                            {
                                MessageWindow mww = new MessageWindow("保存失败！", "警告！");
                                mww.Show();
                                LogHelper.WriteLog(typeof(SPBJXXLRPage), exp.Message);
                            }
                            finally
                            {
                                // count is still 0 if anything before MarkProductStatus threw, so
                                // the failure branch then runs as well, after the catch has shown
                                // its own message.
                                if (count > 0)
                                {
                                    MessageWindow mw = new MessageWindow("保存成功！", "提示！");
                                    mw.Show();
                                    LogHelper.WriteLog(typeof(SPBJXXLRPage), "本地数据保存成功!");
                                    // On success the form is reset and the goods list is loaded
                                    // once more.
                                    Button_Click_Giveup(null, null);
                                    AddArticleDetil();
                                }
                                else
                                {
                                    MessageWindow mww = new MessageWindow("保存失败！", "提示！");
                                    mww.Show();
                                    LogHelper.WriteLog(typeof(SPBJXXLRPage), "保存失败!");
                                }

                            }
                            #endregion


                        }
                        else
                        {
                            // The status change was refused; its errorMsg is shown and logged, and
                            // local data stays untouched.
                            MessageWindow mww = new MessageWindow("保存失败,错误原因：" + deleteResult.data.errorMsg, "提示！");
                            mww.Show();
                            LogHelper.WriteLog(typeof(SPBJXXLRPage), deleteResult.data.errorMsg);
                        }
                    }
                    else
                    {
                        //入库出现问题
                        MessageWindow mww = new MessageWindow("保存失败,错误原因：" + dataResult.data.errorMsg, "提示！");
                        // The edit was refused; nothing else is sent and local data stays
                        // untouched.
                        mww.Show();
                        LogHelper.WriteLog(typeof(SPBJXXLRPage), dataResult.data.errorMsg);
                        return;
                    }
                    #endregion

                }


            }
            else
            {
                MessageWindow mw = new MessageWindow("请填写完整信息", "提示！");
                mw.Show();
            }
        }

        /// <summary>
        /// 双击查看图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid2_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            if (dataGrid2.SelectedItems.Count > 0)
            {
                ProductInfoBll.PicturesBLL pb = new ProductInfoBll.PicturesBLL();
                ModGoods goods = (ModGoods)dataGrid2.SelectedItem;
                // Picture addresses come from the local database for this product and colour; with
                // none, no viewer opens.
                DataTable dtl = pb.GetLocalAddress(goods.ProductSid, goods.colorCode);
                if (dtl != null && dtl.Rows.Count > 0)
                {
                    List<BitmapImage> btmap = new List<BitmapImage>();
                    BitmapImage btMap = new BitmapImage();
                    ProIDAndColorCode item = new ProIDAndColorCode();
                    item.productCode = goods.ProductSid;
                    item.colorCode = goods.colorCode;
                    // A freshly built key finds an earlier entry only if ProIDAndColorCode
                    // compares by value; on a hit the stored images are reused and the addresses
                    // just read are ignored.
                    if (dicbtmap.Keys.Contains(item))
                    {
                        btmap = dicbtmap[item]; btMap = btmap[0];
                    }
                    else
                    {
                        // Each URL is http, the FTP host, a slash and the row's LOGICALADDRESS.
                        string url = "http://" + ftpUrl + "/";
                        for (int i = 0; i < dtl.Rows.Count; i++)
                        {
                            BitmapImage btItem = new BitmapImage(new Uri(url + dtl.Rows[i]["LOGICALADDRESS"]));
                            if (i == 0)
                            {
                                // The first row's image is the one the viewer opens on.
                                btMap = btItem;
                            }
                            btmap.Add(btItem);
                        }
                        dicbtmap.Add(item, btmap);
                    }
                    PictureViewWindow wt = new PictureViewWindow(btmap, btMap);
                    // Shown modally, so the page waits until the viewer closes.
                    wt.ShowDialog();
                }
            }
        }

        /// <summary>
        /// dataGrid 列表顺序号码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based with a leading space, so index 0 shows " 1"; LoadingRow also
            // fires when a row container is reused, so the number follows the row's current index.
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }

        #endregion
    }
}
