using System.Web.Script.Serialization;

namespace ApiPub
{
    /// <summary>
    /// JSON转换（JavaScriptSerializer：公有字段和属性都参与，数字和文本可互转）
    /// </summary>
    public class JSONHelper
    {
        private static JavaScriptSerializer GetSerializer()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // This lifts the serializer's default length cap. Past that cap, long JSON throws
            // InvalidOperationException in either direction.
            js.MaxJsonLength = int.MaxValue;
            return js;
        }

        public static string Serialize(object obj)
        {
            return GetSerializer().Serialize(obj);
        }

        public static T Deserialize<T>(string json)
        {
            return GetSerializer().Deserialize<T>(json);
        }
    }
}
