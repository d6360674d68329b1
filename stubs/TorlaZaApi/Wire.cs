// Stand-in for the TorlaZa backend's wire layer: the decrypted request read by field name, error results, and response JSON that never carries null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace TorlaZaApi
{
    /// <summary>A failed transaction: result code and message, sent on the response type of the txid.</summary>
    sealed class ApiError : Exception
    {
        public readonly string Code;
        public ApiError(string code, string message) : base(message) { Code = code; }
    }

    /// <summary>The decrypted request payload. Field names match case-insensitively, as Newtonsoft does on the app side.</summary>
    sealed class Req
    {
        public readonly string Txid;
        public readonly JObject J;
        /// <summary>The member of the request's memberToken, or null.</summary>
        public Member Member;
        /// <summary>The member of the session cookie, for the transactions that carry no token (0305).</summary>
        public Member Session;

        public Req(string txid, JObject j) { Txid = txid; J = j; }

        JToken Get(string name) => J.GetValue(name, StringComparison.OrdinalIgnoreCase);

        public string this[string name]
        {
            get
            {
                var t = Get(name);
                return t == null || t.Type == JTokenType.Null ? "" : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            }
        }

        public int Int(string name, int fallback = 0) => int.TryParse(this[name], out int v) ? v : fallback;

        public List<string> List(string name) =>
            Get(name) is JArray a ? a.Where(t => t.Type != JTokenType.Null).Select(t => (string)t).ToList() : new List<string>();

        public List<Req> Items(string name) =>
            Get(name) is JArray a ? a.OfType<JObject>().Select(o => new Req(Txid, o)).ToList() : new List<Req>();
    }

    /// <summary>
    /// Serializes the app's own response models the way the app reads them back: only members the
    /// app can set (read-write properties and fields of data types), "X" sent with the value of a
    /// raw "_X" twin (the setter of X stores into _X), and "" / [] / {} in place of null.
    /// </summary>
    sealed class WireContract : DefaultContractResolver
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new WireContract() };

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var props = base.CreateProperties(type, memberSerialization)
                .Where(p => !p.Ignored && p.Readable && p.Writable && IsData(p.PropertyType))
                .ToList();
            foreach (var raw in props.Where(p => p.PropertyName.StartsWith("_")).ToList())
            {
                var twin = props.FirstOrDefault(p => p.PropertyName == raw.PropertyName.Substring(1));
                if (twin != null)
                {
                    twin.ValueProvider = raw.ValueProvider;
                    props.Remove(raw);
                }
            }
            foreach (var p in props)
            {
                p.ValueProvider = new NoNull(p.ValueProvider, p.PropertyType);
            }
            return props;
        }

        static bool IsData(Type t)
        {
            if (t == typeof(string) || t == typeof(bool) || t == typeof(int) || t == typeof(long) || t == typeof(double) || t == typeof(decimal))
                return true;
            if (t.IsArray)
                return IsData(t.GetElementType());
            if (t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t))
                return t.GetGenericArguments().All(IsData);
            return t.IsClass && (t.Namespace == "TorlaZa.Models" || t.Namespace == "TorlaZaApi");
        }

        sealed class NoNull : IValueProvider
        {
            readonly IValueProvider _inner;
            readonly Type _type;
            public NoNull(IValueProvider inner, Type type) { _inner = inner; _type = type; }

            public void SetValue(object target, object value) => _inner.SetValue(target, value);

            public object GetValue(object target)
            {
                var value = _inner.GetValue(target);
                if (value != null)
                    return value;
                if (_type == typeof(string))
                    return "";
                if (_type.IsArray)
                    return Array.CreateInstance(_type.GetElementType(), 0);
                return Activator.CreateInstance(_type);
            }
        }
    }
}
