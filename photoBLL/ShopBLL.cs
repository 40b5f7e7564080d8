/*
 * Loads the id and name of every shop from the shop table, ordered by shopid, into Shop objects;
 * isChecked is left false.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 门店
    /// </summary>
    public class ShopBLL
    {
        public List<Shop> GetShop()
        {
            DataTable dt = PgHelper.ExecuteDataTable("select shopid, shopname from shop order by shopid");
            List<Shop> list = new List<Shop>();
            foreach (DataRow dr in dt.Rows)
            {
                // Null columns become empty strings through ToString.
                list.Add(new Shop() { ShopID = dr["shopid"].ToString(), ShopName = dr["shopname"].ToString() });
            }
            return list;
        }
    }
}
