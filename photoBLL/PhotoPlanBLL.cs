/*
 * Reads and writes photo plans in photo_plan. Every read goes through SelectPlan, which shows only
 * plans with iseffective '1', formats the three plan dates as yyyy/MM/dd HH:mm:ss text and sorts
 * by newest photo date first. Writes take the dates back as text cast to timestamp. Deleting a
 * plan also releases its online goods and removes its photo goods and borrow details.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 拍照计划；日期按 yyyy/MM/dd HH:mm:ss 读写
    /// </summary>
    public class PhotoPlanBLL
    {
        /// <summary>
        /// 按条件查询有效的拍照计划
        /// </summary>
        private List<PhotoPlan> SelectPlan(string where, params object[] args)
        {
            // where is inserted after the iseffective test, and its @pN values come from args.
            // When two plans share a photodate, the larger plan id comes first.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select photoplanid, photoplantheme, shopid, shopname, photocenterid, photocentername,"
                + " to_char(photodate, 'YYYY/MM/DD HH24:MI:SS') as photodate, to_char(deliverydate, 'YYYY/MM/DD HH24:MI:SS') as deliverydate,"
                + " to_char(returndate, 'YYYY/MM/DD HH24:MI:SS') as returndate, remarks, iseffective, watermark, createuser, createtime, updateuser, updatetime"
                + " from photo_plan where iseffective = '1' and " + where + " order by photodate desc, photoplanid desc", args);
            List<PhotoPlan> list = new List<PhotoPlan>();
            foreach (DataRow dr in dt.Rows)
            {
                PhotoPlan plan = new PhotoPlan();
                plan.PhotoPlanID = dr["photoplanid"].ToString();
                plan.PhotoPlanTheme = dr["photoplantheme"].ToString();
                // Shop and photo center are rebuilt from the names stored on the plan row, not
                // read from their own tables.
                plan.ModStore = new Shop() { ShopID = dr["shopid"].ToString(), ShopName = dr["shopname"].ToString() };
                plan.MDPhotoCenter = new PhotoCenter() { PhotoCenterID = dr["photocenterid"].ToString(), PhotoCenterName = dr["photocentername"].ToString() };
                plan.PhotoDate = dr["photodate"].ToString();
                plan.DeliveryDate = dr["deliverydate"].ToString();
                plan.ReturnDate = dr["returndate"].ToString();
                plan.ReMarks = dr["remarks"].ToString();
                plan.IsEffective = dr["iseffective"].ToString();
                plan.WaterMark = dr["watermark"].ToString();
                plan.CreateUser = dr["createuser"].ToString();
                plan.CreateTime = dr["createtime"].ToString();
                plan.UpdateUser = dr["updateuser"].ToString();
                plan.UpDateTime = dr["updatetime"].ToString();
                list.Add(plan);
            }
            return list;
        }

        /// <summary>
        /// 拍照室在拍照日期范围内的计划（拍照计划查询）
        /// </summary>
        public List<PhotoPlan> GetPhotoPlan(string photoCenterId, string startTime, string endTime)
        {
            // The id is passed on unchanged, so it is matched against the shopid column, not
            // photocenterid.
            return GetPhotoPlanInfo(photoCenterId, startTime, endTime);
        }

        /// <summary>
        /// 门店（拍照室）在拍照日期范围内的计划
        /// </summary>
        public List<PhotoPlan> GetPhotoPlanInfo(string orgCode, string startTime, string endTime)
        {
            // between includes both ends. startTime and endTime must be text that PostgreSQL can
            // cast to timestamp, such as the yyyy/MM/dd HH:mm:ss form the reads produce.
            return SelectPlan("shopid = @p0 and photodate between @p1::timestamp and @p2::timestamp", orgCode, startTime, endTime);
        }

        public List<PhotoPlan> GetPhotoPlanListByShopID(string shopId)
        {
            return SelectPlan("shopid = @p0", shopId);
        }

        /// <summary>
        /// 拍照中心的计划
        /// </summary>
        public List<PhotoPlan> GetlistPhotoPlanByStoreCode(string photoCenterId)
        {
            return SelectPlan("photocenterid = @p0", photoCenterId);
        }

        public int CreatPhotoPlan(PhotoPlan plan)
        {
            // photoplanid is not supplied, so the database assigns it. A null IsEffective is
            // stored as "1", so the new plan is visible to SelectPlan.
            return PgHelper.ExecuteNonQuery(
                "insert into photo_plan (photoplantheme, shopid, shopname, photocenterid, photocentername, photodate, deliverydate, returndate, remarks, iseffective, watermark, createuser, createtime)"
                + " values (@p0, @p1, @p2, @p3, @p4, @p5::timestamp, @p6::timestamp, @p7::timestamp, @p8, @p9, @p10, @p11, @p12)",
                plan.PhotoPlanTheme, plan.ModStore.ShopID, plan.ModStore.ShopName, plan.MDPhotoCenter.PhotoCenterID, plan.MDPhotoCenter.PhotoCenterName,
                plan.PhotoDate, plan.DeliveryDate, plan.ReturnDate, plan.ReMarks, plan.IsEffective ?? "1", plan.WaterMark, plan.CreateUser, plan.CreateTime);
        }

        public int UpdatePhotoPlan(PhotoPlan plan)
        {
            // The plan is found by photoplanid. Photo center, effectiveness and the create fields
            // are left as they were.
            return PgHelper.ExecuteNonQuery(
                "update photo_plan set photoplantheme = @p1, shopid = @p2, shopname = @p3, photodate = @p4::timestamp, deliverydate = @p5::timestamp, returndate = @p6::timestamp,"
                + " remarks = @p7, updateuser = @p8, updatetime = @p9 where photoplanid = @p0::int",
                plan.PhotoPlanID, plan.PhotoPlanTheme, plan.ModStore.ShopID, plan.ModStore.ShopName, plan.PhotoDate, plan.DeliveryDate, plan.ReturnDate,
                plan.ReMarks, plan.UpdateUser, plan.UpDateTime);
        }

        /// <summary>
        /// 删除计划及其拍照商品、借货明细，商品退回在线计划
        /// </summary>
        public int DeletePhotoPlan(string photoPlanId)
        {
            // The order matters: the first two statements find rows through photo_goods, so they
            // must run before the goods are deleted, and the plan row goes last. All four share
            // one transaction, and the result sums their counts: 1 online release, 2 details, 3
            // goods and the plan give 7.
            object[] args = new object[] { photoPlanId };
            return PgHelper.ExecuteSqlTran(
                new List<string>()
                {
                    "update online_goods set joinmen = null where goodsid in (select onlinegoodsid from photo_goods where photoplanid = @p0::int)",
                    "delete from borrow_details where productid in (select id from photo_goods where photoplanid = @p0::int)",
                    "delete from photo_goods where photoplanid = @p0::int",
                    "delete from photo_plan where photoplanid = @p0::int"
                },
                new List<object[]>() { args, args, args, args });
        }

        /// <summary>
        /// 发布计划：记下发布方式和商品数
        /// </summary>
        public int PubPhotoPlan(string photoPlanId, string goodsCount, string pattern)
        {
            // goodsCount arrives as text and is cast to int in SQL, so it must be castable. The
            // result is 0 when no plan has that id.
            return PgHelper.ExecuteNonQuery("update photo_plan set goodscount = @p1::int, pubpattern = @p2 where photoplanid = @p0::int", photoPlanId, goodsCount, pattern);
        }
    }
}
