using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Keeps copies of prefabs for reuse.
    /// </summary>
    public static class PoolManager
    {
        static readonly Dictionary<GameObject, Stack<GameObject>> s_pools = new Dictionary<GameObject, Stack<GameObject>>();
        static readonly Dictionary<GameObject, GameObject> s_prefabOf = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// A pooled copy of the prefab, or a new one; active, with IPoolable.prefab set and, when
        /// reused, OnSpawn called.
        /// </summary>
        public static GameObject GetInstance(GameObject prefab)
        {
            Stack<GameObject> pool;
            GameObject instance = null;
            if (s_pools.TryGetValue(prefab, out pool))
            {
                while (pool.Count > 0 && instance == null)
                {
                    instance = pool.Pop();
                }
            }
            bool reused = instance != null;
            if (!reused)
            {
                instance = Object.Instantiate(prefab);
            }
            s_prefabOf[instance] = prefab;
            instance.SetActive(true);
            foreach (IPoolable poolable in instance.GetComponents<IPoolable>())
            {
                poolable.prefab = prefab;
                if (reused)
                {
                    poolable.OnSpawn();
                }
            }
            return instance;
        }

        public static void PoolObject(IPoolable poolable)
        {
            PoolObject(poolable.gameObject);
        }

        /// <summary>
        /// Calls OnDespawn and deactivates the object until it is reused; an object that came from
        /// no prefab is destroyed.
        /// </summary>
        public static void PoolObject(GameObject instance)
        {
            if (instance == null || !instance.activeSelf)
            {
                return;
            }
            foreach (IPoolable poolable in instance.GetComponents<IPoolable>())
            {
                poolable.OnDespawn();
            }
            instance.SetActive(false);
            GameObject prefab;
            if (!s_prefabOf.TryGetValue(instance, out prefab))
            {
                Object.Destroy(instance);
                return;
            }
            Stack<GameObject> pool;
            if (!s_pools.TryGetValue(prefab, out pool))
            {
                pool = new Stack<GameObject>();
                s_pools[prefab] = pool;
            }
            pool.Push(instance);
        }
    }
}
