using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace solraLor.XB.DB
{
    /// <summary>
    /// Revit的XYZ属性只读，无法按属性反序列化，故按 {"X":..,"Y":..,"Z":..} 读写
    /// </summary>
    public class XyzJsonConverter : JsonConverter
    {
        /// <summary>
        /// Exact type match only, so types derived from XYZ are not handled here.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(XYZ);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            XYZ xyz = value as XYZ;
            // A null point is written as JSON null, and ReadJson turns that back into null.
            if (xyz == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            writer.WriteValue(xyz.X);
            writer.WritePropertyName("Y");
            writer.WriteValue(xyz.Y);
            writer.WritePropertyName("Z");
            writer.WriteValue(xyz.Z);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is returned as null without loading a token.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // JObject.Load takes the whole object, so property order and extra properties do not
            // matter. A token that is not an object throws.
            return ToXyz(JObject.Load(reader));
        }

        /// <summary>
        /// 缺少的分量按0处理
        /// </summary>
        internal static XYZ ToXyz(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            // A missing or null component reads as 0. For example, {"X":1.5} becomes (1.5, 0, 0).
            return new XYZ(token.Value<double?>("X") ?? 0, token.Value<double?>("Y") ?? 0, token.Value<double?>("Z") ?? 0);
        }
    }

    /// <summary>
    /// Revit的Line只能由端点创建，按 {"Start":{X,Y,Z},"End":{X,Y,Z}} 读写，读回时用Line.CreateBound重建
    /// </summary>
    public class LineJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Line);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Line line = value as Line;
            if (line == null)
            {
                writer.WriteNull();
                return;
            }
            // Endpoints reuse the XYZ writer, so each one has the same {"X","Y","Z"} shape that
            // ToXyz reads back.
            XyzJsonConverter xyzConverter = new XyzJsonConverter();
            writer.WriteStartObject();
            writer.WritePropertyName("Start");
            // GetEndPoint(0) is the start and GetEndPoint(1) is the end. The read side relies on
            // this order.
            xyzConverter.WriteJson(writer, line.GetEndPoint(0), serializer);
            writer.WritePropertyName("End");
            xyzConverter.WriteJson(writer, line.GetEndPoint(1), serializer);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JObject obj = JObject.Load(reader);
            XYZ start = XyzJsonConverter.ToXyz(obj["Start"]);
            XYZ end = XyzJsonConverter.ToXyz(obj["End"]);
            // Unlike a missing XYZ component, a missing endpoint is an error, because a bound line
            // needs both points.
            if (start == null || end == null)
            {
                throw new JsonSerializationException("Line needs both Start and End.");
            }
            // Line.CreateBound also throws when the two points are closer than Revit's short-curve
            // tolerance.
            return Line.CreateBound(start, end);
        }
    }
}
