// Stand-in for PlayFab's client SDK (PlayFab.Json): its JSON tree and serializer, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using NJ = Newtonsoft.Json;

namespace PlayFab.Json
{
    /// <summary>A parsed JSON object: nested objects are JsonObject, arrays JsonArray, numbers long or double.</summary>
    [NJ.JsonConverter(typeof(JsonTreeConverter))]
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return JsonWrapper.SerializeObject(this);
        }
    }

    /// <summary>A parsed JSON array.</summary>
    [NJ.JsonConverter(typeof(JsonTreeConverter))]
    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return JsonWrapper.SerializeObject(this);
        }
    }

    public enum NullValueHandling
    {
        Include,
        Ignore
    }

    /// <summary>Per-member serializer options.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonProperty : Attribute
    {
        public NullValueHandling NullValueHandling { get; set; }
    }

    public static class PlayFabSimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonWrapper.SerializeObject(json);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonWrapper.DeserializeObject<T>(json);
        }

        public static object DeserializeObject(string json, Type type)
        {
            return NJ.JsonConvert.DeserializeObject(json, type, JsonWrapper.Settings);
        }
    }

    public static class JsonWrapper
    {
        internal static readonly NJ.JsonSerializerSettings Settings = new NJ.JsonSerializerSettings
        {
            // Strings stay strings in the tree, as the service sent them.
            DateParseHandling = NJ.DateParseHandling.None,
            ContractResolver = new Resolver(),
            Converters = { new JsonTreeConverter() }
        };

        public static string SerializeObject(object json)
        {
            return NJ.JsonConvert.SerializeObject(json, Settings);
        }

        public static T DeserializeObject<T>(string json)
        {
            return NJ.JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>Honours <see cref="JsonProperty"/> on the members of the game's classes.</summary>
        private sealed class Resolver : DefaultContractResolver
        {
            protected override NJ.Serialization.JsonProperty CreateProperty(MemberInfo member, NJ.MemberSerialization memberSerialization)
            {
                NJ.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
                JsonProperty options = member.GetCustomAttribute<JsonProperty>();
                if (options != null && options.NullValueHandling == NullValueHandling.Ignore)
                {
                    property.NullValueHandling = NJ.NullValueHandling.Ignore;
                }
                return property;
            }
        }
    }

    /// <summary>Reads any JSON value declared as object, JsonObject or JsonArray into the JsonObject/JsonArray tree.</summary>
    internal sealed class JsonTreeConverter : NJ.JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object) || objectType == typeof(JsonObject) || objectType == typeof(JsonArray);
        }

        public override object ReadJson(NJ.JsonReader reader, Type objectType, object existingValue, NJ.JsonSerializer serializer)
        {
            object tree = ToTree(JToken.ReadFrom(reader));
            if (tree != null && !objectType.IsInstanceOfType(tree))
            {
                throw new NJ.JsonSerializationException($"Expected a {objectType.Name}, found {tree}");
            }
            return tree;
        }

        public override void WriteJson(NJ.JsonWriter writer, object value, NJ.JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static object ToTree(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = new JsonObject();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        obj[property.Name] = ToTree(property.Value);
                    }
                    return obj;
                case JTokenType.Array:
                    var array = new JsonArray();
                    foreach (JToken item in (JArray)token)
                    {
                        array.Add(ToTree(item));
                    }
                    return array;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
