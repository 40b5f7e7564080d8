/*
 * Plain data holders for borrow orders, their detail lines and the borrow information for the PAD;
 * they carry no logic. Dates and times are kept as strings, so any format checking is left to the
 * code that fills them.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 借货单
    /// </summary>
    public class Borrow
    {
        public string BorrowID { get; set; }
        public string StoreCode { get; set; }
        public string SpecialName { get; set; }
        public string TransferName { get; set; }
        public string PhotoDate { get; set; }
        public string DeliveRytime { get; set; }
        public string AlsoTime { get; set; }
        public string DetialRemark { get; set; }
        public string CreateUser { get; set; }
        public string CreateTime { get; set; }
        /// <summary>
        /// Holds the whole related plan object rather than only its id.
        /// </summary>
        public PhotoPlan MDPhotoPlan { get; set; }
        /// <summary>
        /// Keyed by Special objects. Special overrides neither Equals nor GetHashCode, so a lookup
        /// matches only the same instance, not another object with an equal name and level.
        /// </summary>
        public Dictionary<Special, string> speciaBrrorID { get; set; }
        public bool isChecked { get; set; }
    }

    /// <summary>
    /// 借货单明细
    /// </summary>
    public class BorrowDetails
    {
        public string BorrowID { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductColor { get; set; }
        public string ProductSku { get; set; }
        /// <summary>
        /// Brand holds only BrandName.
        /// </summary>
        public Brand MDBrand { get; set; }
        public string SpecMark { get; set; }
        public string BorrowStatues { get; set; }
        public string GiveUpTakePhoto { get; set; }
        public bool isChecked { get; set; }
    }

    /// <summary>
    /// PAD借货信息
    /// </summary>
    public class PadBorrowInfo
    {
        /// <summary>
        /// goodsID is the only numeric id here; the other codes are strings.
        /// </summary>
        public int goodsID { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string Mdoel { get; set; }
        public string ColorName { get; set; }
        public string BrandName { get; set; }
        public string SpeicalcounterCode { get; set; }
        public string SpeicalcounterName { get; set; }
        public string SizeInt { get; set; }
        public string StoreCode { get; set; }
        public string StoreName { get; set; }
        public string Operater { get; set; }
    }
}
