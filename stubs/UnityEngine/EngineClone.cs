// Stand-in for Object.Instantiate: clones GameObject hierarchies and ScriptableObjects with Unity's serialized-field copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    internal static class EngineClone
    {
        private static readonly Dictionary<Type, List<FieldInfo>> engineFields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).go;
                if (srcGo == null)
                {
                    return original.CloneRaw();
                }
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var clone = CloneHierarchy(srcGo, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyComponent(c, (Component)pair.Value, map);
                    }
                }
                clone.name = srcGo.name + "(Clone)";
                clone.sceneHandle = Engine.active.handle;
                if (parent != null)
                {
                    if (worldPositionStays && !position.HasValue)
                    {
                        // Only the source's world position and rotation are restored after
                        // parenting, and the clone keeps the source's local scale. Unity, with
                        // worldPositionStays true, also keeps the source's world scale under a
                        // scaled parent.
                        var wp = srcGo.tr.position;
                        var wr = srcGo.tr.rotation;
                        Engine.SetParent(clone.tr, parent, false);
                        clone.tr.position = wp;
                        clone.tr.rotation = wr;
                    }
                    else
                    {
                        Engine.SetParent(clone.tr, parent, false);
                    }
                }
                else if (srcGo.tr.parentT != null)
                {
                    clone.tr.localRot = srcGo.tr.rotation;
                    clone.tr.SetLocalPosition(srcGo.tr.position);
                }
                if (position.HasValue)
                {
                    clone.tr.position = position.Value;
                    clone.tr.rotation = rotation.Value;
                }
                if (parent == null || parent.go == null || parent.go.live)
                {
                    Engine.MakeLive(clone);
                    Engine.Activate(clone);
                }
                else
                {
                    MarkAsset(clone);
                }
                return map[original];
            }
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)SerialRules.Create(so.GetType());
                CopySerialized(so, copy, null, 0);
                copy.name = so.name + "(Clone)";
                Engine.AwakeScriptable(copy);
                return copy;
            }
            var raw = original.CloneRaw();
            raw.name = original.name + "(Clone)";
            return raw;
        }

        private static void MarkAsset(GameObject go)
        {
            go.asset = true;
            foreach (var c in go.tr.children)
            {
                MarkAsset(c.go);
            }
        }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.tr is RectTransform);
            go.activeSelfField = src.activeSelfField;
            go.tagField = src.tagField;
            go.layerField = src.layerField;
            go.sceneHandle = src.sceneHandle;
            map[src] = go;
            map[src.tr] = go.tr;
            CopyTransform(src.tr, go.tr);
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = Engine.CreateComponent(go, c.GetType());
                if (copy == null)
                {
                    continue;
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledSelf = b.enabledSelf;
                }
                go.comps.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.tr.children)
            {
                if (child.go.destroyed)
                {
                    continue;
                }
                var cc = CloneHierarchy(child.go, map);
                cc.tr.parentT = go.tr;
                go.tr.children.Add(cc.tr);
            }
            return go;
        }

        private static void CopyTransform(Transform src, Transform dst)
        {
            dst.localRot = src.localRot;
            dst.localScl = src.localScl;
            if (src is RectTransform s && dst is RectTransform d)
            {
                d.anchored = s.anchored;
                d.localZ = s.localZ;
                d.size = s.size;
                d.aMin = s.aMin;
                d.aMax = s.aMax;
                d.pivotF = s.pivotF;
            }
            else
            {
                dst.localPos = src.localPos;
            }
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in EngineFields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (v is Delegate)
                {
                    continue;
                }
                if (v is Object o)
                {
                    f.SetValue(dst, map.TryGetValue(o, out var r) ? r : o);
                }
                else if (v == null || f.FieldType.IsPrimitive || f.FieldType.IsEnum || v is string || f.FieldType.IsValueType)
                {
                    f.SetValue(dst, v);
                }
                else if (SerialRules.IsSerializableType(f.FieldType))
                {
                    f.SetValue(dst, CopyValue(v, f.FieldType, map, 0));
                }
            }
            CopySerialized(src, dst, map, 0);
        }

        // Every instance field declared by an engine stand-in component (its state), below Component.
        private static List<FieldInfo> EngineFields(Type t)
        {
            lock (engineFields)
            {
                if (engineFields.TryGetValue(t, out var list))
                {
                    return list;
                }
                list = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                {
                    if (!SerialRules.IsEngineObjectType(k))
                    {
                        continue;
                    }
                    foreach (var f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!f.IsNotSerialized && !f.IsInitOnly)
                        {
                            list.Add(f);
                        }
                    }
                }
                engineFields[t] = list;
                return list;
            }
        }

        internal static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            if (src is ISerializationCallbackReceiver r)
            {
                r.OnBeforeSerialize();
            }
            foreach (var f in SerialRules.Fields(dst.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth + 1));
            }
            if (dst is ISerializationCallbackReceiver d)
            {
                d.OnAfterDeserialize();
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared))
            {
                var o = value as Object;
                if (o is null)
                {
                    return null;
                }
                return map != null && map.TryGetValue(o, out var r) ? r : o;
            }
            if (value == null)
            {
                if (declared == typeof(string))
                {
                    return "";
                }
                if (SerialRules.ElementType(declared) != null)
                {
                    return SerialRules.EmptyCollection(declared);
                }
                if (depth < 7 && !declared.IsAbstract)
                {
                    var fresh = SerialRules.Create(declared);
                    SerialRules.FillNulls(fresh, depth + 1);
                    return fresh;
                }
                return null;
            }
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(LayerMask))
            {
                return value;
            }
            var elem = SerialRules.ElementType(declared);
            if (elem != null)
            {
                var items = new List<object>();
                foreach (var item in (IEnumerable)value)
                {
                    items.Add(CopyValue(item, elem, map, depth + 1));
                }
                if (declared.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        arr.SetValue(items[i], i);
                    }
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(declared);
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (declared.IsValueType && declared.Assembly == SerialRules.EngineAssembly)
            {
                return value;
            }
            if (depth > 10)
            {
                return null;
            }
            var type = declared.IsAbstract ? value.GetType() : declared;
            var copy = SerialRules.Create(type);
            CopySerialized(value, copy, map, depth);
            return copy;
        }
    }
}
