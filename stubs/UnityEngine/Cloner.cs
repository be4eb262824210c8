// Plain stand-in for Unity: Instantiate as a deep copy of a GameObject tree, references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Any Object that is neither a GameObject nor a Component, a Material for example,
            // comes back as the same instance in this stub, unlike Unity, which returns a new
            // copy.
            if (srcGo == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(srcGo, map);
            // Fields after the whole tree exists, so references inside it can be remapped.
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays && !position.HasValue);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            copy.name = srcGo.name + "(Clone)";
            if (copy.InScene && copy.activeInHierarchy)
            {
                List<GameObject> tree = new List<GameObject>();
                copy.transform.CollectTree(tree);
                foreach (GameObject g in tree)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && !b.destroyed) { PlayerLoop.Wake(b); if (b.enabled && !b.destroyed) PlayerLoop.Call(b, "OnEnable"); }
                }
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform, true);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelfField;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentField = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Cloner).Assembly;

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool engine = EngineType(src.GetType());
            for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!engine && !EngineType(t) && !Serialized(f))) continue;
                    if (f.IsInitOnly && !engine) continue;
                    object v = CopyValue(f.GetValue(src), map, engine || EngineType(t));
                    if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
                }
            }
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t == typeof(Events.UnityEvent) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>))) return true;
            return false;
        }

        static object CopyEvent(object v, Dictionary<object, object> map)
        {
            object n = Activator.CreateInstance(v.GetType(), true);
            for (Type b = v.GetType(); b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(n, Keep(CopyValue(f.GetValue(v), map, true), f.GetValue(v)));
            return n;
        }

        static readonly object Skip = new object();
        static object Keep(object copied, object original) => ReferenceEquals(copied, Skip) ? original : copied;

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsLiteral) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
            Type t = v.GetType();
            // A struct value is copied whether or not its type is marked Serializable in this
            // stub, unlike Unity, which does not serialize fields of a struct type that lacks that
            // mark.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Keep(CopyValue(a.GetValue(i), map, engine), a.GetValue(i)), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(Keep(CopyValue(e, map, engine), e));
                return nl;
            }
            // A listener on a component inside the tree calls the copy, as a persistent listener does; each copy gets its own event.
            if (v is Delegate d) return d.Target is Object dt && d.GetInvocationList().Length == 1 && map.TryGetValue(dt, out object nt) ? Delegate.CreateDelegate(t, nt, d.Method) : v;
            if (IsEvent(t)) return CopyEvent(v, map);
            if (engine) return v;
            if (t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object n = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = CopyValue(f.GetValue(v), map, false);
                    if (!f.IsNotSerialized && !ReferenceEquals(fv, Skip)) f.SetValue(n, fv);
                }
                return n;
            }
            return Skip;
        }
    }
}
