/*
 * Turns a value or an array into JSON text with the default Newtonsoft.Json settings. Both methods
 * make the same SerializeObject call, so null members are written as null.
 */
using Newtonsoft.Json;

namespace DataHelper
{
    /// <summary>
    /// Json序列化
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// 序列化单个对象（或列表），空值写为null
        /// </summary>
        public static string JsonSerializerBySingleData<T>(T data)
        {
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// 序列化数组
        /// </summary>
        public static string JsonSerializerByArrayData<T>(T[] data)
        {
            return JsonConvert.SerializeObject(data);
        }
    }
}
