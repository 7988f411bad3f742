// Stand-in for UnityEngine.JsonUtility and Unity's serialization field rules (shared by Instantiate and the scene loader).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var sb = new StringBuilder();
            JsonWrite.WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            var obj = SerialRules.Create(type);
            if (!string.IsNullOrEmpty(json))
            {
                FromJsonOverwrite(json, obj);
            }
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            using var doc = JsonDocument.Parse(json, SerialRules.ParseOptions);
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            JsonRead.ApplyFields(objectToOverwrite, doc.RootElement, InstanceIdResolver.Instance, 0, null);
        }
    }

    // Resolves an engine-object reference written in a JSON value.
    internal interface IRefResolver
    {
        Object Resolve(JsonElement v, Type type);
        bool TryReadEvent(JsonElement v, Type type, object existing, out object result);
    }

    internal sealed class InstanceIdResolver : IRefResolver
    {
        internal static readonly InstanceIdResolver Instance = new InstanceIdResolver();

        public Object Resolve(JsonElement v, Type type)
        {
            if (v.ValueKind != JsonValueKind.Object || !v.TryGetProperty("instanceID", out var idEl) || !idEl.TryGetInt32(out int id) || id == 0)
            {
                return null;
            }
            Object found = null;
            Engine.WalkAll(true, g =>
            {
                if (g.instanceId == id)
                {
                    found = g;
                }
                foreach (var c in g.comps)
                {
                    if (c.instanceId == id)
                    {
                        found = c;
                    }
                }
                return found != null;
            });
            return found != null && type.IsInstanceOfType(found) ? found : null;
        }

        public bool TryReadEvent(JsonElement v, Type type, object existing, out object result)
        {
            result = null;
            return false;
        }
    }

    internal static class SerialRules
    {
        internal static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();
        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, List<MemberInfo>> structMembers = new Dictionary<Type, List<MemberInfo>>();

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        internal static bool HasSerializable(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        // True for fields declared by the engine itself (not serialized by the script rules).
        internal static bool IsEngineObjectType(Type t) => t.Assembly == EngineAssembly && typeof(Object).IsAssignableFrom(t);

        internal static bool IsSerializableType(Type t)
        {
            lock (serializable)
            {
                if (serializable.TryGetValue(t, out var r))
                {
                    return r;
                }
                serializable[t] = false;
                r = Compute(t);
                serializable[t] = r;
                return r;
            }
        }

        private static bool Compute(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            var e = ElementType(t);
            if (e != null)
            {
                return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && IsSerializableType(e);
            }
            if (t.IsPointer || t.IsByRef || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (t.IsValueType && t.Assembly == EngineAssembly)
            {
                return true;
            }
            return HasSerializable(t);
        }

        // Public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; base classes first.
        internal static List<FieldInfo> Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var list))
                {
                    return list;
                }
                var chain = new List<Type>();
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                {
                    chain.Insert(0, k);
                }
                list = new List<FieldInfo>();
                foreach (var k in chain)
                {
                    if (k.Assembly == typeof(object).Assembly || IsEngineObjectType(k))
                    {
                        continue;
                    }
                    foreach (var f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        {
                            continue;
                        }
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        {
                            continue;
                        }
                        if (IsSerializableType(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                fieldCache[t] = list;
                return list;
            }
        }

        // Members of an engine struct (Vector3, Color, Rect, ...) in declaration order.
        internal static List<MemberInfo> StructMembers(Type t)
        {
            lock (structMembers)
            {
                if (structMembers.TryGetValue(t, out var list))
                {
                    return list;
                }
                list = new List<MemberInfo>();
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        list.Add(f);
                    }
                }
                if (list.Count == 0)
                {
                    foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                        {
                            list.Add(p);
                        }
                    }
                }
                structMembers[t] = list;
                return list;
            }
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static object EmptyCollection(Type t)
        {
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            return Activator.CreateInstance(t);
        }

        // Unity never leaves serialized strings, collections or [Serializable] classes null.
        internal static void FillNulls(object target, int depth)
        {
            if (target == null || depth > 7)
            {
                return;
            }
            foreach (var f in Fields(target.GetType()))
            {
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) || ft.IsPrimitive || ft.IsEnum)
                {
                    continue;
                }
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string))
                    {
                        v = "";
                    }
                    else if (ElementType(ft) != null)
                    {
                        v = EmptyCollection(ft);
                    }
                    else if (depth < 7 && !ft.IsValueType)
                    {
                        v = Create(ft);
                        FillNulls(v, depth + 1);
                    }
                    f.SetValue(target, v);
                }
                else if (ElementType(ft) is Type et)
                {
                    if (!et.IsValueType && et != typeof(string) && !typeof(Object).IsAssignableFrom(et))
                    {
                        foreach (var item in (IEnumerable)v)
                        {
                            FillNulls(item, depth + 1);
                        }
                    }
                }
                else if (!ft.IsValueType && ft != typeof(string))
                {
                    FillNulls(v, depth + 1);
                }
            }
        }
    }

    internal static class JsonRead
    {
        // Sets the members named in a JSON object; a set of the names found is filled when given.
        internal static void ApplyFields(object target, JsonElement obj, IRefResolver refs, int depth, HashSet<string> setNames)
        {
            var type = target.GetType();
            foreach (var p in obj.EnumerateObject())
            {
                if (!FindMember(type, p.Name, out var memberType, out var field, out var prop))
                {
                    // A JSON name with no matching serialized member is skipped with a logged
                    // warning in this stub, while Unity's JsonUtility skips such names silently
                    // without writing to the log.
                    Debug.LogWarning(type.Name + " has no serialized field '" + p.Name + "'");
                    continue;
                }
                try
                {
                    var existing = field != null ? field.GetValue(target) : prop.CanRead ? prop.GetValue(target) : null;
                    var value = ReadValue(p.Value, memberType, existing, refs, depth + 1);
                    if (field != null)
                    {
                        field.SetValue(target, value);
                    }
                    else
                    {
                        prop.SetValue(target, value);
                    }
                    setNames?.Add(p.Name);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(type.Name + "." + p.Name + ": " + e.Message);
                }
            }
            if (target is ISerializationCallbackReceiver r)
            {
                r.OnAfterDeserialize();
            }
        }

        internal static bool FindMember(Type type, string name, out Type memberType, out FieldInfo field, out PropertyInfo prop)
        {
            field = null;
            prop = null;
            memberType = null;
            foreach (var f in SerialRules.Fields(type))
            {
                if (f.Name == name)
                {
                    field = f;
                }
            }
            if (field == null)
            {
                for (var k = type; k != null && field == null && prop == null; k = k.BaseType)
                {
                    if (k.Assembly != SerialRules.EngineAssembly && !k.IsValueType)
                    {
                        continue;
                    }
                    var f = k.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly)
                    {
                        field = f;
                    }
                    var pr = k.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                    if (field == null && pr != null && pr.CanWrite && pr.GetIndexParameters().Length == 0)
                    {
                        prop = pr;
                    }
                }
            }
            memberType = field != null ? field.FieldType : prop?.PropertyType;
            return memberType != null;
        }

        internal static object ReadValue(JsonElement v, Type t, object existing, IRefResolver refs, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null || v.ValueKind == JsonValueKind.Undefined)
            {
                if (t == typeof(string))
                {
                    return null;
                }
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (t == typeof(bool))
            {
                switch (v.ValueKind)
                {
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    case JsonValueKind.Number: return v.GetDouble() != 0;
                    default: return string.Equals(v.GetString(), "true", StringComparison.OrdinalIgnoreCase);
                }
            }
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number)
                {
                    return Enum.ToObject(t, v.GetInt64());
                }
                var s = v.GetString();
                return long.TryParse(s, out var n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true);
            }
            if (t == typeof(char))
            {
                var s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                return s.Length > 0 ? s[0] : '\0';
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (v.ValueKind == JsonValueKind.String)
                {
                    return Convert.ChangeType(double.Parse(v.GetString(), CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                }
                if (t == typeof(long) && v.TryGetInt64(out var l))
                {
                    return l;
                }
                if (t == typeof(ulong) && v.TryGetUInt64(out var ul))
                {
                    return ul;
                }
                var d = v.GetDouble();
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                {
                    return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(Math.Round(d), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return refs.Resolve(v, t);
            }
            if (t == typeof(LayerMask))
            {
                return ReadLayerMask(v);
            }
            var elem = SerialRules.ElementType(t);
            if (elem != null)
            {
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                {
                    foreach (var item in v.EnumerateArray())
                    {
                        items.Add(ReadValue(item, elem, null, refs, depth + 1));
                    }
                }
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        arr.SetValue(items[i], i);
                    }
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && refs.TryReadEvent(v, t, existing, out var ev))
            {
                return ev;
            }
            if (t.IsValueType && t.Assembly == SerialRules.EngineAssembly)
            {
                return ReadEngineStruct(v, t, existing, refs, depth);
            }
            if (depth > 12)
            {
                return existing;
            }
            var target = existing != null && !t.IsValueType && t.IsInstanceOfType(existing) ? existing : SerialRules.Create(t.IsAbstract && existing != null ? existing.GetType() : t);
            if (v.ValueKind == JsonValueKind.Object)
            {
                ApplyFields(target, v, refs, depth, null);
            }
            return target;
        }

        private static object ReadLayerMask(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Number:
                    return (LayerMask)v.GetInt32();
                case JsonValueKind.String:
                    return (LayerMask)LayerMask.GetMask(v.GetString().Split(','));
                case JsonValueKind.Array:
                    var names = new List<string>();
                    foreach (var n in v.EnumerateArray())
                    {
                        names.Add(n.GetString());
                    }
                    return (LayerMask)LayerMask.GetMask(names.ToArray());
                case JsonValueKind.Object:
                    foreach (var p in v.EnumerateObject())
                    {
                        if (p.Value.ValueKind == JsonValueKind.Number)
                        {
                            return (LayerMask)p.Value.GetInt32();
                        }
                    }
                    break;
            }
            return default(LayerMask);
        }

        private static object ReadEngineStruct(JsonElement v, Type t, object existing, IRefResolver refs, int depth)
        {
            object box = existing != null && existing.GetType() == t ? existing : t == typeof(Color) ? new Color(0, 0, 0, 1) : Activator.CreateInstance(t);
            var members = SerialRules.StructMembers(t);
            if (v.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (var item in v.EnumerateArray())
                {
                    if (i >= members.Count)
                    {
                        break;
                    }
                    SetMember(box, members[i++], item, refs, depth);
                }
                return box;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                foreach (var p in v.EnumerateObject())
                {
                    var m = members.Find(x => x.Name == p.Name);
                    if (m != null)
                    {
                        SetMember(box, m, p.Value, refs, depth);
                    }
                }
            }
            return box;
        }

        private static void SetMember(object box, MemberInfo m, JsonElement v, IRefResolver refs, int depth)
        {
            if (m is FieldInfo f)
            {
                f.SetValue(box, ReadValue(v, f.FieldType, f.GetValue(box), refs, depth + 1));
            }
            else if (m is PropertyInfo p)
            {
                p.SetValue(box, ReadValue(v, p.PropertyType, p.GetValue(box), refs, depth + 1));
            }
        }
    }

    internal static class JsonWrite
    {
        internal static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent, int depth)
        {
            if (obj is ISerializationCallbackReceiver r)
            {
                r.OnBeforeSerialize();
            }
            var type = obj.GetType();
            IEnumerable<(string name, Type type, object value)> members;
            if (type.IsValueType && type.Assembly == SerialRules.EngineAssembly)
            {
                var list = new List<(string, Type, object)>();
                foreach (var m in SerialRules.StructMembers(type))
                {
                    if (m is FieldInfo f)
                    {
                        list.Add((f.Name, f.FieldType, f.GetValue(obj)));
                    }
                    else if (m is PropertyInfo p)
                    {
                        list.Add((p.Name, p.PropertyType, p.GetValue(obj)));
                    }
                }
                members = list;
            }
            else
            {
                var list = new List<(string, Type, object)>();
                foreach (var f in SerialRules.Fields(type))
                {
                    list.Add((f.Name, f.FieldType, f.GetValue(obj)));
                }
                members = list;
            }
            sb.Append('{');
            bool first = true;
            foreach (var (name, mt, value) in members)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, value, mt, pretty, indent + 1, depth + 1);
            }
            if (!first)
            {
                NewLine(sb, pretty, indent);
            }
            sb.Append('}');
        }

        private static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (pretty)
            {
                sb.Append('\n');
                sb.Append(' ', indent * 4);
            }
        }

        private static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                var o = v as Object;
                sb.Append("{\"instanceID\":").Append(Object.Alive(o) ? o.instanceId : 0).Append('}');
                return;
            }
            if (t == typeof(string))
            {
                WriteString(sb, (string)v ?? "");
                return;
            }
            if (t == typeof(bool))
            {
                sb.Append((bool)v ? "true" : "false");
                return;
            }
            if (t.IsEnum)
            {
                sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                return;
            }
            if (t == typeof(float))
            {
                var f = (float)v;
                sb.Append(float.IsFinite(f) ? f.ToString("R", CultureInfo.InvariantCulture) : "0");
                return;
            }
            if (t == typeof(double))
            {
                var d = (double)v;
                sb.Append(double.IsFinite(d) ? d.ToString("R", CultureInfo.InvariantCulture) : "0");
                return;
            }
            if (t == typeof(char))
            {
                sb.Append((int)(char)v);
                return;
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
                return;
            }
            if (t == typeof(LayerMask))
            {
                sb.Append(((LayerMask)v).value);
                return;
            }
            var elem = SerialRules.ElementType(t);
            if (elem != null)
            {
                sb.Append('[');
                bool first = true;
                if (v is IEnumerable items)
                {
                    foreach (var item in items)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }
                        first = false;
                        NewLine(sb, pretty, indent + 1);
                        WriteValue(sb, item, elem, pretty, indent + 1, depth + 1);
                    }
                }
                if (!first)
                {
                    NewLine(sb, pretty, indent);
                }
                sb.Append(']');
                return;
            }
            if (v == null)
            {
                if (depth > 7 || t.IsAbstract)
                {
                    sb.Append("{}");
                    return;
                }
                v = SerialRules.Create(t);
            }
            if (depth > 10)
            {
                sb.Append("{}");
                return;
            }
            WriteObject(sb, v, pretty, indent, depth);
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
