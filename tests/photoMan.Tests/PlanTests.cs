/*
 * Drives the photo-plan workflow against the business layer, the database and the configured web
 * services, with private helpers that replay the page steps. Most tests start from NewPlan, which
 * creates a plan with a unique theme and reads it back to learn its generated PhotoPlanID.
 * OnlinePlan and OnlineGoods seed a fresh online plan straight into the database. AddToPlan moves
 * one online goods into a plan with the first counter and size the services offer, and Publish
 * turns a plan's goods into borrow orders. GUID-based names keep each test's rows apart from rows
 * made by other tests and runs, and the static borrowSeq is the one value shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DataHelper;
using photoBLL;
using photoModel;
using Xunit;

namespace photoMan.Tests
{
    /// <summary>
    /// 拍照计划定制、商品清场、专柜尺码、借货还货确认、拍照计划查询、拍照状态查询
    /// </summary>
    public class PlanTests
    {
        const string Store = "1002";
        const string StoreName = "北京王府井店";
        /// <summary>
        /// Static, so it is shared by every test in the class even though xUnit builds a new
        /// instance per test; Publish increments it once for each new borrow order number.
        /// </summary>
        static int borrowSeq;
        // data.json 中的商品（在线商品由另一系统写入，这里照它写）：sid, colorCode, 名称, 品牌, 颜色, 款号
        static readonly (string sid, string color, string name, string brand, string colorName, string model) Dress = ("100001", "01", "印花雪纺连衣裙", "Vero Moda", "红色", "VM2401");
        static readonly (string sid, string color, string name, string brand, string colorName, string model) Shirt = ("100002", "01", "修身免烫衬衫", "杰克琼斯 JACK&JONES", "白色", "JJ2402");
        /// <summary>
        /// Tee has the same brand as Dress; the received/given-up test expects both to land on one
        /// counter, so each Publish of that plan yields a single order.
        /// </summary>
        static readonly (string sid, string color, string name, string brand, string colorName, string model) Tee = ("100006", "01", "纯棉短袖T恤", "Vero Moda", "白色", "VM2406");
        /// <summary>
        /// WebServiceBLL calls go to URLs read from the AppSettings keys SpecialList, GetSize,
        /// DeleteGoods and FbBorrow, so those keys must be configured for the tests that use them.
        /// </summary>
        readonly WebServiceBLL wsbll = new WebServiceBLL();
        readonly PhotoPlanBLL planBll = new PhotoPlanBLL();
        readonly GoodsBLL goodsBll = new GoodsBLL();
        readonly OnLinePlanBll onLineBll = new OnLinePlanBll();

        [Fact]
        public void PlansAreListedByStoreAndPhotoDateRange()
        {
            // The photo time is 10:00; NewPlan sets delivery one day earlier at the same hour,
            // which the DeliveryDate assertion checks.
            PhotoPlan plan = NewPlan("2031/03/15 10:00:00");

            // Each query tests one filter: same store and day finds the plan, another store code
            // misses it, and a later date range misses it even for the right store.
            Assert.Contains(planBll.GetPhotoPlanInfo(Store, "2031/03/15 00:00:00", "2031/03/15 23:59:59"), t => t.PhotoPlanID == plan.PhotoPlanID);
            Assert.DoesNotContain(planBll.GetPhotoPlanInfo("1003", "2031/03/15 00:00:00", "2031/03/15 23:59:59"), t => t.PhotoPlanID == plan.PhotoPlanID);
            Assert.DoesNotContain(planBll.GetPhotoPlanInfo(Store, "2031/03/16 00:00:00", "2031/03/31 00:00:00"), t => t.PhotoPlanID == plan.PhotoPlanID);
            Assert.Equal("2031/03/14 10:00:00", plan.DeliveryDate);
            // The plan that is read back must carry the store name as well as the store id.
            Assert.Equal(StoreName, plan.ModStore.ShopName);
        }

        [Fact]
        public void ModifiedPlanReadsBackWithItsNewDatesAndRemarks()
        {
            PhotoPlan plan = NewPlan("2031/04/10 10:00:00");
            // The edit is a fresh object that takes only the id and theme from the created plan,
            // so every other column is supplied as the page would send it; UpdatePhotoPlan is
            // expected to change exactly one row.
            PhotoPlan edit = new PhotoPlan
            {
                PhotoPlanID = plan.PhotoPlanID, PhotoPlanTheme = plan.PhotoPlanTheme, ReMarks = "改期",
                ModStore = new Shop { ShopID = Store, ShopName = StoreName }, MDPhotoCenter = new PhotoCenter(), IsEffective = "1",
                PhotoDate = "2031/04/20 09:30:00", DeliveryDate = "2031/04/19 09:30:00", ReturnDate = "2031/04/22 18:00:00",
                UpDateTime = DateTime.Now.ToShortDateString(), UpdateUser = "admin"
            };
            Assert.Equal(1, planBll.UpdatePhotoPlan(edit));

            // The plan is read back by its new photo day, not the old one, so finding it also
            // proves that PhotoDate moved.
            PhotoPlan read = planBll.GetPhotoPlanInfo(Store, "2031/04/20 00:00:00", "2031/04/20 23:59:59").Single(t => t.PhotoPlanID == plan.PhotoPlanID);
            Assert.Equal("改期", read.ReMarks);
            Assert.Equal("2031/04/22 18:00:00", read.ReturnDate);
            // PhotoDate is compared after parsing, so only the instant has to match, while
            // ReturnDate must come back as the exact string that was written.
            Assert.Equal(new DateTime(2031, 4, 20, 9, 30, 0), Convert.ToDateTime(read.PhotoDate));
            Assert.Equal("admin", read.UpdateUser);
        }

        [Fact]
        public void OnlineGoodsAreFilteredAndHiddenOnceJoined()
        {
            // Unique("pc") has 34 characters; the first 12 ("pc" plus 10 hex digits) form a new
            // photo-center id, so SelectOnLinePlan sees only this online plan.
            string pc = Unique("pc").Substring(0, 12);
            int onLineId = OnlinePlan(pc, Dress, Shirt);

            Assert.Contains(onLineBll.SelectOnLinePlan(pc), t => t.ON_LINE_ID == onLineId);
            // Empty brand, color and model strings apply no filter, so both seeded goods come
            // back.
            Assert.Equal(2, onLineBll.SelectOnLineGoods(onLineId.ToString(), "", "", "").Count);
            // Partial fragments of the Shirt tuple's brand, color name and model together select
            // only its sid.
            Assert.Equal("100002", onLineBll.SelectOnLineGoods(onLineId.ToString(), "JACK", "白", "JJ24").Single().ProductSid);
            // A brand fragment of one goods combined with a model fragment of the other matches
            // nothing, so the filters are applied together rather than as alternatives.
            Assert.Empty(onLineBll.SelectOnLineGoods(onLineId.ToString(), "Vero", "", "JJ"));

            ModGoods goods = onLineBll.SelectOnLineGoods(onLineId.ToString(), "Vero", "", "").Single();
            // Once the Dress is inserted into a plan, the online list is expected to drop it.
            AddToPlan(NewPlan("2031/05/01 10:00:00"), goods);
            Assert.DoesNotContain(onLineBll.SelectOnLineGoods(onLineId.ToString(), "", "", ""), t => t.ProductSid == "100001");
        }

        [Fact]
        public void GoodsJoinThePlanWithTheCounterAndSizeChosen()
        {
            PhotoPlan plan = NewPlan("2031/05/02 10:00:00");
            // OnlineGoods seeds a fresh online plan that holds only the Dress, so Single matches
            // exactly.
            ModGoods goods = OnlineGoods(Dress).Single();

            // AddToPlan fills goods.listSpcial from the counter service, and the next line
            // inspects it.
            List<string> sizes = AddToPlan(plan, goods);

            SpecialCounterRecevieModel counter = goods.listSpcial.Single();
            Assert.Equal(("1002001", "Vero Moda专柜", "A"), (counter.specialCounterCode, counter.specialCounterName, counter.levelss));
            Assert.Equal(new[] { "S", "M", "L" }, sizes);
            // Reading with state "1" returns the goods just inserted; its stored id, counter,
            // level and first size must equal what AddToPlan chose, and its product fields come
            // from the seeded online row.
            ModGoods read = goodsBll.SelectGoodsByPhotoPlanIDS(plan.PhotoPlanID, "1").Single();
            Assert.Equal(goods.id, read.id);
            Assert.Equal(("Vero Moda专柜", "1002001", "A", "S"), (read.specialCounterName, read.specialCounterCode, read.level, read.size));
            Assert.Equal((Store, StoreName, Dress.name, Dress.brand, Dress.colorName, Dress.model), (read.storeCode, read.storeName, read.ProductName, read.brandName, read.colorCodeName, read.modelCode));
        }

        [Fact]
        public void GoodsRemovedFromThePlanGoBackToTheOnlinePlan()
        {
            PhotoPlan plan = NewPlan("2031/05/03 10:00:00");
            ModGoods goods = OnlineGoods(Dress).Single();
            // The online goods id is captured before joining, because the local row is deleted
            // below and this id is how the goods is found again.
            string onLineId = goods.onLineGoods.GoodsID;
            AddToPlan(plan, goods);
            List<ModGoods> listGoodsAdd = goodsBll.SelectGoodsByPhotoPlanIDS(plan.PhotoPlanID, "1");

            // Removal follows the page order: first the goods service is told, with status 0 for
            // each product and color, and then the local rows are deleted.
            ResutlService result = wsbll.DeleteGoodsInfo(ConfigurationManager.AppSettings["DeleteGoods"], Json.JsonSerializerBySingleData(
                listGoodsAdd.Select(t => new DeletGoodsService { productCode = t.ProductSid, color = t.colorCode, status = 0 }).ToList()));
            Assert.Equal("true", result.success);
            // The two lists differ in form: local ids are single-quoted and online goods ids are
            // bare, so local ids 12 and 13 with online ids 5 and 6 give '12','13' and 5,6.
            string ids = string.Join(",", listGoodsAdd.Select(t => "'" + t.id + "'"));
            string onLineIds = string.Join(",", listGoodsAdd.Select(t => t.onLineGoods.GoodsID));
            Assert.True(goodsBll.DeteteGoodsByListID(ids, onLineIds) > 0);

            Assert.Empty(goodsBll.SelectGoodsByPhotoPlanIDS(plan.PhotoPlanID, "1"));
            // OnLinePlanOf recovers the online plan from the goods id, and the goods must be
            // listed there again.
            Assert.Contains(onLineBll.SelectOnLineGoods(OnLinePlanOf(onLineId), "", "", ""), t => t.onLineGoods.GoodsID == onLineId);
        }

        [Fact]
        public void RemarkIsShownOnThePlanGoods()
        {
            PhotoPlan plan = NewPlan("2031/05/04 10:00:00");
            // A new 12-character sid ("R" plus 11 hex digits) keeps MarkProductRemark, which
            // selects by sid and color, away from other tests' rows.
            string sid = Unique("R").Substring(0, 12);
            // The goods is inserted directly, without the counter and size steps, because only the
            // remark is under test.
            goodsBll.InsertGoods(new ModGoods { PhotoPlanID = plan.PhotoPlanID, ProductSid = sid, colorCode = "01", storeCode = Store, storeName = StoreName });

            Assert.True(goodsBll.MarkProductRemark(sid, "01", "缺L码") > 0);
            Assert.Equal("缺L码", goodsBll.SelectGoodsByPhotoPlanIDS(plan.PhotoPlanID, "1").Single().GoodsRemark);
        }

        [Fact]
        public void DeletedPlanTakesItsGoodsAndFreesTheOnlineGoods()
        {
            PhotoPlan plan = NewPlan("2031/05/05 10:00:00");
            ModGoods goods = OnlineGoods(Tee).Single();
            string onLineId = goods.onLineGoods.GoodsID;
            AddToPlan(plan, goods);

            // An empty second argument asks for every goods of the plan, each returned as the
            // delete payload with status 0.
            List<DeletGoodsService> listDeletGoods = goodsBll.SelectGoodsSidAndColorCodeByPhotoPlanID(plan.PhotoPlanID, string.Empty);
            Assert.Equal(("100006", "01", 0), (listDeletGoods.Single().productCode, listDeletGoods.Single().color, listDeletGoods.Single().status));
            // The service is told before the plan is deleted; the plan delete is then expected to
            // remove the plan's goods along with the plan, which the count check below confirms.
            Assert.Equal("true", wsbll.DeleteGoodsInfo(ConfigurationManager.AppSettings["DeleteGoods"], Json.JsonSerializerBySingleData(listDeletGoods)).success);
            Assert.True(planBll.DeletePhotoPlan(plan.PhotoPlanID) > 0);

            Assert.DoesNotContain(planBll.GetPhotoPlanListByShopID(Store), t => t.PhotoPlanID == plan.PhotoPlanID);
            Assert.Equal(0, goodsBll.SelectGoodsCountByPlanID(plan.PhotoPlanID));
            Assert.Contains(onLineBll.SelectOnLineGoods(OnLinePlanOf(onLineId), "", "", ""), t => t.onLineGoods.GoodsID == onLineId);
        }

        [Fact]
        public void PublishedPlanHasOneBorrowOrderPerCounterWithTheGoodsDetails()
        {
            PhotoPlan plan = NewPlan("2031/06/01 10:00:00");
            // Dress and Shirt resolve to different counters, so publishing must create two borrow
            // orders.
            foreach (ModGoods goods in OnlineGoods(Dress, Shirt))
            {
                AddToPlan(plan, goods);
            }

            Dictionary<Special, string> orders = Publish(plan);

            // Borrow orders are found by store and plan theme, and the unique theme limits them to
            // this plan.
            List<Borrow> borrows = new BorrowBLL().GetBorrowInfo(Store, "", plan.PhotoPlanTheme);
            Assert.Equal(new[] { "Vero Moda专柜", "杰克琼斯专柜" }, borrows.Select(t => t.SpecialName).OrderBy(t => t));
            // The order numbers Publish generated for each counter must be the BorrowIDs that were
            // stored.
            Assert.Equal(orders.Values.OrderBy(t => t), borrows.Select(t => t.BorrowID).OrderBy(t => t));
            Borrow vm = borrows.Single(t => t.SpecialName == "Vero Moda专柜");
            // The order's dates are copied verbatim from the plan.
            Assert.Equal((Store, plan.PhotoDate, plan.DeliveryDate, plan.ReturnDate, "admin"), (vm.StoreCode, vm.PhotoDate, vm.DeliveRytime, vm.AlsoTime, vm.CreateUser));

            // This counter's order holds only the Dress, so its single detail must point at the
            // Dress's local goods id and carry the first size S and the status "1" that Publish
            // set.
            BorrowDetails detail = new BorrowDetialsBLL().GetBorrowDetialInfo(vm.BorrowID).Single();
            Assert.Equal(goodsBll.SelectGoodsByPlanID(plan.PhotoPlanID).Single(t => t.ProductSid == "100001").id, detail.ProductID);
            Assert.Equal((Dress.name, Dress.colorName, Dress.brand, Dress.model, "S", "1"),
                (detail.ProductName, detail.ProductColor, detail.MDBrand.BrandName, detail.ProductSku, detail.SpecMark, detail.BorrowStatues));
        }

        [Fact]
        public void ReceivedAndGivenUpGoodsReadBackWithTheirStatesOnTheirOwnBorrowOrderOnly()
        {
            PhotoPlan plan = NewPlan("2031/06/02 10:00:00");
            foreach (ModGoods goods in OnlineGoods(Dress, Tee))
            {
                AddToPlan(plan, goods);
            }
            // Each Publish returns one order; the second call creates a separate order for the
            // same goods, because borrowSeq changes its number, and that order is the control for
            // the last assertion.
            string borrowId = Publish(plan).Values.Single();
            string otherBorrowId = Publish(plan).Values.Single();
            BorrowDetialsBLL detailBll = new BorrowDetialsBLL();
            List<BorrowDetails> details = detailBll.GetBorrowDetialInfo(borrowId);

            // details[0] is marked received and details[1] given up; the test expects the details
            // to come back in the same order on both reads.
            Assert.True(detailBll.ProductReceiveMark(borrowId, details[0].ProductID) > 0);
            Assert.True(detailBll.GiveUpTakePhoto(new BorrowDetails { BorrowID = borrowId, ProductID = details[1].ProductID, GiveUpTakePhoto = "样衣破损" }) > 0);

            List<BorrowDetails> read = detailBll.GetBorrowDetialInfo(borrowId);
            Assert.Equal(("已收货", ""), (read[0].BorrowStatues, read[0].GiveUpTakePhoto));
            Assert.Equal(("已弃拍", "样衣破损"), (read[1].BorrowStatues, read[1].GiveUpTakePhoto));
            // The other order's details keep status "1" and an empty reason, so both updates are
            // scoped by BorrowID and not only by ProductID.
            Assert.Equal(new[] { ("1", ""), ("1", "") }, detailBll.GetBorrowDetialInfo(otherBorrowId).Select(t => (t.BorrowStatues, t.GiveUpTakePhoto)));
        }

        [Fact]
        public void PlanQueryListsThePlanGoodsOfEveryState()
        {
            PhotoPlan plan = NewPlan("2031/07/01 10:00:00");
            // One sid with two colors: the status update below selects by sid and color, so only
            // the row with color 02 changes.
            string sid = Unique("Q").Substring(0, 12);
            goodsBll.InsertGoods(new ModGoods { PhotoPlanID = plan.PhotoPlanID, ProductSid = sid, colorCode = "01", size = "M", specialCounterName = "Vero Moda专柜" });
            goodsBll.InsertGoods(new ModGoods { PhotoPlanID = plan.PhotoPlanID, ProductSid = sid, colorCode = "02", size = "L", specialCounterName = "Vero Moda专柜" });
            goodsBll.MarkProductStatus(sid, "3", "02");

            Assert.Contains(planBll.GetPhotoPlan(Store, "2031/07/01 00:00:00", "2031/07/01 23:59:59"), t => t.PhotoPlanID == plan.PhotoPlanID);
            // An empty state argument returns both rows in insert order, whatever their status.
            Assert.Equal(new[] { "M", "L" }, goodsBll.SelectGoodsByPhotoPlanID(plan.PhotoPlanID, string.Empty).Select(t => t.size));
            // State "1" leaves out the row that was moved to status 3.
            Assert.Equal("01", goodsBll.SelectGoodsByPhotoPlanIDS(plan.PhotoPlanID, "1").Single().colorCode);
        }

        [Fact]
        public void PhotoStatusQueryFiltersByShootingState()
        {
            PhotoPlan plan = NewPlan("2031/07/02 10:00:00");
            // A fresh brand name narrows GetProductPhotoedInfo to this test's three goods; it is
            // used at full length, not cut to 12 characters.
            string brand = Unique("品牌");
            string[] sids = { Unique("S1").Substring(0, 12), Unique("S3").Substring(0, 12), Unique("S4").Substring(0, 12) };
            foreach (string sid in sids)
            {
                goodsBll.InsertGoods(new ModGoods { PhotoPlanID = plan.PhotoPlanID, ProductSid = sid, colorCode = "01", brandName = brand, modelCode = "M" + sid });
            }
            // sids[1] changes status by sid and color; sids[2] goes through the ModGoods overload,
            // given the stored row (so its id is set) with a short description added.
            goodsBll.MarkProductStatus(sids[1], "3", "01");
            ModGoods edited = goodsBll.SelectGoodsByPlanID(plan.PhotoPlanID).Single(t => t.ProductSid == sids[2]);
            edited.ShortDescription = "短描述";
            goodsBll.MarkProductStatus(edited, "4", 1);

            Assert.Contains(planBll.GetPhotoPlanListByShopID(Store), t => t.PhotoPlanID == plan.PhotoPlanID);
            // byState varies only the state argument; the other text filters are left empty.
            Func<string, IEnumerable<string>> byState = state =>
                goodsBll.GetProductPhotoedInfo(Store, plan.PhotoPlanID, brand, "", "", "", state).Select(t => t.ProductSid);
            // "-1" returns all three in insert order; every other state returns only the goods put
            // into it, and state "2" is empty because nothing was moved there.
            Assert.Equal(sids, byState("-1"));
            Assert.Equal(new[] { sids[0] }, byState("1"));
            Assert.Empty(byState("2"));
            Assert.Equal(new[] { sids[1] }, byState("3"));
            Assert.Equal(new[] { sids[2] }, byState("4"));
            // The same plan and brand under store 1003 return nothing, so store is a filter too.
            Assert.Empty(goodsBll.GetProductPhotoedInfo("1003", plan.PhotoPlanID, brand, "", "", "", "-1"));
        }

        // ---- what the pages do, step by step ----

        static string Unique(string prefix)
        {
            // Returns the prefix plus 32 lowercase hex digits; callers that cut to 12 characters
            // keep the prefix and the first hex digits, so "pc" keeps 10 of them.
            return prefix + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// PZJHWindow 确定（新增），再按门店、拍照日期查出
        /// </summary>
        PhotoPlan NewPlan(string photoDate)
        {
            // The photo time is parsed so that the other times can be derived: delivery one day
            // earlier and return two days later, so a 10:00 photo on day D gives delivery at 10:00
            // on D-1 and return at 10:00 on D+2.
            DateTime day = Convert.ToDateTime(photoDate);
            PhotoPlan plan = new PhotoPlan
            {
                ModStore = new Shop { ShopID = Store, ShopName = StoreName },
                MDPhotoCenter = new PhotoCenter { PhotoCenterID = "1007", PhotoCenterName = "王府井拍照室" },
                IsEffective = "1", PhotoPlanTheme = Unique("计划"), ReMarks = "备注",
                PhotoDate = day.ToString("yyyy/MM/dd HH:mm:ss"), DeliveryDate = day.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss"),
                ReturnDate = day.AddDays(2).ToString("yyyy/MM/dd HH:mm:ss"), CreateUser = "admin", CreateTime = DateTime.Now.Date.ToShortDateString()
            };
            // CreatPhotoPlan returns 1, not the new id, so the plan is read back from midnight of
            // the photo day to the next midnight and picked out by its unique theme to learn
            // PhotoPlanID.
            Assert.Equal(1, planBll.CreatPhotoPlan(plan));
            return planBll.GetPhotoPlanInfo(Store, day.Date.ToString("yyyy/MM/dd HH:mm:ss"), day.Date.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss"))
                .Single(t => t.PhotoPlanTheme == plan.PhotoPlanTheme);
        }

        /// <summary>
        /// 另一系统写入的在线计划及其商品，返回计划id
        /// </summary>
        int OnlinePlan(string photoCenterId, params (string sid, string color, string name, string brand, string colorName, string model)[] goods)
        {
            string name = Unique("在线");
            // Rows go straight into the database with positional @p parameters; the new plan id is
            // then found through SelectOnLinePlan by the plan's unique name.
            PgHelper.ExecuteNonQuery("insert into online_plan (on_line_name, photocenterid) values (@p0, @p1)", name, photoCenterId);
            int id = onLineBll.SelectOnLinePlan(photoCenterId).Single(t => t.ON_LINE_NAME == name).ON_LINE_ID;
            foreach (var g in goods)
            {
                // Each tuple becomes one online_goods row under that plan, with sid, name, color
                // code, color name, brand and model bound in column order.
                PgHelper.ExecuteNonQuery("insert into online_goods (on_line_id, productsid, productname, colorcode, colorcodename, brandname, modelcode)"
                    + " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", id, g.sid, g.name, g.color, g.colorName, g.brand, g.model);
            }
            return id;
        }

        /// <summary>
        /// SPPZQQWindow 查询：新在线计划的商品
        /// </summary>
        List<ModGoods> OnlineGoods(params (string sid, string color, string name, string brand, string colorName, string model)[] goods)
        {
            // Every call creates its own online plan under a new 12-character photo-center id, so
            // the returned list holds only the goods passed in.
            string pc = Unique("pc").Substring(0, 12);
            return onLineBll.SelectOnLineGoods(OnlinePlan(pc, goods).ToString(), "", "", "");
        }

        string OnLinePlanOf(string onLineGoodsId)
        {
            // The goods id arrives as text and is cast to int in SQL; the result goes back to a
            // string because SelectOnLineGoods takes the plan id as a string.
            return PgHelper.ExecuteScalar("select on_line_id from online_goods where goodsid = @p0::int", onLineGoodsId).ToString();
        }

        /// <summary>
        /// SPPZQQWindow 加入计划 → PhotoPlanProductInfoWindow 选第一个专柜、第一个尺码 → AddPlan；返回该专柜的尺码
        /// </summary>
        List<string> AddToPlan(PhotoPlan plan, ModGoods mod)
        {
            // The goods is stamped with store and plan first; the same object then carries the
            // counter and size choices into InsertGoods.
            mod.storeCode = Store;
            mod.storeName = StoreName;
            mod.PhotoPlanID = plan.PhotoPlanID;
            mod.listSpcial = wsbll.GetSpecial(ConfigurationManager.AppSettings["SpecialList"],
                Json.JsonSerializerBySingleData(new GetSpecial { colorCode = mod.colorCode, product_sid = mod.ProductSid, storeCode = Store })).data;
            // The first counter is taken, as the page preselects it; First throws if the service
            // returns no counters.
            SpecialCounterRecevieModel counter = mod.listSpcial.First();
            // Sizes are asked for that one counter, so the list returned depends on the counter
            // chosen.
            SizeServiceReturnModel sizes = wsbll.GetModSize(ConfigurationManager.AppSettings["GetSize"], Json.JsonSerializerBySingleData(new List<SendproSidAndColorCoModel>
                { new SendproSidAndColorCoModel { product_sid = mod.ProductSid, colorCode = mod.colorCode, shoppeCode = counter.specialCounterCode, storeCode = Store } }));
            mod.specialCounterName = counter.specialCounterName;
            mod.specialCounterCode = counter.specialCounterCode;
            mod.level = counter.levelss;
            // The first size of the first data entry is stored, so a size list S, M, L stores S.
            mod.size = sizes.data[0].size[0].size;
            mod.onLineGoods.JoinMen = "admin";
            // InsertGoods returns the new row id, which is kept as a string to match the
            // ModGoods.id that is read back later.
            mod.id = goodsBll.InsertGoods(mod).ToString();
            // All sizes of the counter are returned, so tests can check the full list while the
            // row holds only the first.
            return sizes.data[0].size.Select(t => t.size).ToList();
        }

        /// <summary>
        /// PZJHNew1Page 发布：发到PAD，记发布，按专柜建借货单和明细；返回专柜→借货单号
        /// </summary>
        Dictionary<Special, string> Publish(PhotoPlan photoPlan)
        {
            // Goods are read fresh from the plan, so the names, counter and size saved by
            // AddToPlan are what gets published.
            List<ModGoods> listGoods = goodsBll.SelectGoodsByPlanID(photoPlan.PhotoPlanID);
            // One Borrow template carries the plan's dates; CreateByOrder is expected to write one
            // order per entry of speciaBrrorID.
            Borrow borrow = new Borrow
            {
                AlsoTime = photoPlan.ReturnDate, DeliveRytime = photoPlan.DeliveryDate, DetialRemark = photoPlan.ReMarks, PhotoDate = photoPlan.PhotoDate,
                CreateUser = "admin", CreateTime = DateTime.Now.ToString(), MDPhotoPlan = photoPlan
            };
            List<StoreModel> listStore = new List<StoreModel>();
            List<BorrowDetails> listDetail = new List<BorrowDetails>();
            List<PadBorrowInfo> listPad = new List<PadBorrowInfo>();
            Dictionary<Special, string> dictSB = new Dictionary<Special, string>();
            // One pass builds three parallel lists with one entry per goods, plus one order number
            // per counter; Dress and Shirt on two counters give 2 entries in each.
            foreach (ModGoods goods in listGoods)
            {
                listStore.Add(new StoreModel
                {
                    brandName = goods.brandName, colorName = goods.colorCodeName, storeCode = goods.storeCode, storeName = goods.storeName,
                    specialCounterName = goods.specialCounterName, productName = goods.ProductName, productSku = goods.modelCode, sizeInit = goods.size, operater = "admin"
                });
                // Counters are matched by SpecialName, so later goods of a counter reuse the
                // number made for the first one, and the Level kept is that first goods' level.
                if (dictSB.All(t => t.Key.SpecialName != goods.specialCounterName))
                {
                    // 页面用 "BN"+yyMMddHHmmss+序号；测试在同一秒内多次发布，序号跨测试递增以免重号
                    dictSB.Add(new Special { SpecialName = goods.specialCounterName, Level = goods.level }, "BN" + DateTime.Now.ToString("yyMMddHHmmss") + (++borrowSeq));
                }
                // Each detail is linked to the order of its counter and starts at status "1".
                listDetail.Add(new BorrowDetails { ProductID = goods.id, BorrowID = dictSB.First(t => t.Key.SpecialName == goods.specialCounterName).Value, BorrowStatues = "1" });
                listPad.Add(new PadBorrowInfo
                {
                    goodsID = Convert.ToInt32(goods.id), ProductID = goods.ProductSid, ProductName = goods.ProductName, Mdoel = goods.modelCode,
                    ColorName = goods.colorCodeName, BrandName = goods.brandName, SpeicalcounterCode = goods.specialCounterCode,
                    SpeicalcounterName = goods.specialCounterName, SizeInt = goods.size, StoreCode = goods.storeCode, StoreName = goods.storeName, Operater = "admin"
                });
            }
            borrow.speciaBrrorID = dictSB;

            // The steps follow the page order: send to the PAD service (its reply only has to
            // contain "true"), mark the plan published with its goods count, then write orders,
            // PAD rows and details, each checked against the expected row count.
            Assert.Contains("true", wsbll.FbBorrow(ConfigurationManager.AppSettings["FbBorrow"], Json.JsonSerializerByArrayData(listStore.ToArray())));
            Assert.Equal(1, planBll.PubPhotoPlan(photoPlan.PhotoPlanID, listGoods.Count.ToString(), "1"));
            BorrowBLL borrowBll = new BorrowBLL();
            Assert.Equal(dictSB.Count, borrowBll.CreateByOrder(borrow));
            Assert.Equal(listGoods.Count, borrowBll.InsertPadBorrow(listPad));
            Assert.Equal(listGoods.Count, new BorrowDetialsBLL().CreateBorrowDetial(listDetail));
            return dictSB;
        }
    }
}
