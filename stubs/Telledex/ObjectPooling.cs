// Stand-in for the Telledex ObjectPooling asset: named pools of inactive copies of a template, handed out and
// taken back instead of being made and destroyed each time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telledex.ObjectPooling
{
    public interface IObjectPool { }

    public class ObjectPoolingManager
    {
        public static ObjectPoolingManager Instance { get; } = new ObjectPoolingManager();
        public readonly ObjectPools objectPools = new ObjectPools();
    }

    public class ObjectPools
    {
        readonly Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();

        /// <summary>The pool of that name, or null.</summary>
        public ObjectPool GetPool(string name) => pools.TryGetValue(name, out var p) ? p : null;

        /// <summary>The pool of that name; a new one holds initialSize inactive copies of template and grows up to
        /// maxSize (without limit when canGrow).</summary>
        public ObjectPool CreateOrGetPool(string name, GameObject template, int initialSize, int maxSize, bool canGrow)
        {
            if (!pools.TryGetValue(name, out var p))
            {
                pools[name] = p = new ObjectPool(template, maxSize, canGrow);
                for (int i = 0; i < initialSize; i++) p.Add();
            }
            return p;
        }

        /// <summary>A free object of the pool, still inactive; null when the pool is unknown or has none to give.</summary>
        public GameObject GetObject(string name) => GetPool(name)?.Free();

        public void RemovePool(string name, bool destroyObjects, bool destroyActiveObjects)
        {
            if (pools.TryGetValue(name, out var p)) p.Clear(destroyObjects, destroyActiveObjects);
            pools.Remove(name);
        }

        public void RemoveAllPools(bool destroyObjects)
        {
            foreach (var name in pools.Keys.ToList()) RemovePool(name, destroyObjects, destroyObjects);
        }
    }

    public class ObjectPool : IObjectPool
    {
        readonly GameObject template;
        readonly int maxSize;
        readonly bool canGrow;
        readonly List<GameObject> free = new List<GameObject>(), used = new List<GameObject>();

        public ObjectPool(GameObject template, int maxSize, bool canGrow)
        {
            this.template = template;
            this.maxSize = maxSize;
            this.canGrow = canGrow;
        }

        internal GameObject Add()
        {
            var obj = Object.Instantiate(template);
            obj.SetActive(false);
            free.Add(obj);
            return obj;
        }

        internal GameObject Free()
        {
            free.RemoveAll(o => o == null);
            if (free.Count > 0) return free[0];
            return canGrow || free.Count + used.Count < maxSize ? Add() : null;
        }

        public bool ContainsObjectCheck(GameObject obj) => free.Contains(obj) || used.Contains(obj);

        public void ActivateObject(GameObject obj, bool setActive)
        {
            free.Remove(obj);
            if (!used.Contains(obj)) used.Add(obj);
            if (setActive) obj.SetActive(true);
        }

        public void DeactivateObject(GameObject obj, bool setInactive)
        {
            used.Remove(obj);
            if (!free.Contains(obj)) free.Add(obj);
            if (setInactive) obj.SetActive(false);
        }

        internal void Clear(bool destroyFree, bool destroyUsed)
        {
            if (destroyFree) foreach (var o in free) Object.Destroy(o);
            if (destroyUsed) foreach (var o in used) Object.Destroy(o);
            free.Clear();
            used.Clear();
        }
    }
}
