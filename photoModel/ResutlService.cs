/*
 * Result envelopes returned by services. Most pair a string success flag with a typed data
 * payload. The payload carries an error message or the requested values, such as packaging texts,
 * a status code, or photo code to sid pairs.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 服务返回的错误信息
    /// </summary>
    public class ResultErrorData
    {
        public string errorMsg { get; set; }
    }

    /// <summary>
    /// 服务返回结果
    /// </summary>
    public class ResutlService
    {
        public string success { get; set; }
        public ResultErrorData data { get; set; }
    }

    public class FtpConfigResult
    {
        /// <summary>
        /// Unlike the other envelopes, success is a bool and the message sits directly on the
        /// object, so the same check cannot serve both kinds.
        /// </summary>
        public bool success { get; set; }
        public string errMsg { get; set; }
    }

    public class ShevelsOutput
    {
        public List<string> data { get; set; }
    }

    public class SelectStateModelData
    {
        public int photoStatus { get; set; }
    }

    public class SelectStateModelOutput
    {
        public SelectStateModelData data { get; set; }
    }

    public class PackDescData
    {
        public string packDesc { get; set; }
        public string shortDesc { get; set; }
        public string longDesc { get; set; }
    }

    public class ReturnData
    {
        public string success { get; set; }
        public PackDescData data { get; set; }
    }

    public class SpuClass
    {
        public string success { get; set; }
        /// <summary>
        /// The payload is a single string rather than an object.
        /// </summary>
        public string data { get; set; }
    }

    public class SizeImgResult
    {
        public string success { get; set; }
        public ResultErrorData data { get; set; }
    }

    public class PcmSidItem
    {
        public string photoCode { get; set; }
        public string pcmSid { get; set; }
    }

    public class PictrueReturnData
    {
        public string errorMsg { get; set; }
        /// <summary>
        /// sidList maps each photoCode to its pcmSid; errorMsg sits beside it in the same payload.
        /// </summary>
        public List<PcmSidItem> sidList { get; set; }
    }

    public class PictrueReturn
    {
        public string success { get; set; }
        public PictrueReturnData data { get; set; }
    }
}
