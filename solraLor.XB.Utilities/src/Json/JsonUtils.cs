/*
 * Extension methods that turn any object into a JSON string and back, both through
 * Newtonsoft.Json's JsonConvert with its default settings.
 */
using Newtonsoft.Json;

namespace solraLor.XB.Utilities.Json
{
    /// <summary>
    /// JSON 序列化工具
    /// </summary>
    public static class JsonUtils
    {
        /// <summary>
        /// 对象转JSON
        /// </summary>
        public static string ObjectToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// JSON转对象
        /// </summary>
        public static T JsonToObject<T>(this string json)
        {
            // The target type is given by the caller, as in "text".JsonToObject<Foo>().
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
