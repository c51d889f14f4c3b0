/*
 * Keeps one object pool per exact runtime type and hands out and takes back poolable objects
 * through those pools. Get uses the pool for T, or creates one of capacity 1 when none exists and
 * AllowPoolAutoCreate is true, or else builds a plain new T outside any pool. Return sends an
 * object back by its GetType(), so it only reaches a pool registered for that exact type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace ObdaRix.Resource
{
    public class PoolManager
    {
        private Dictionary<Type, Pool> pools = new Dictionary<Type, Pool>();

        public int Pools
        {
            get { return pools.Count; }
        }

        public bool AllowPoolAutoCreate
        {
            get;
            set;
        }

        public PoolManager()
        {
            AllowPoolAutoCreate = true;
        }

        public void Reset()
        {
            pools.Clear();
        }

        public void Update()
        {
        }

        /// <summary>
        /// Returns false and leaves the existing pool and its capacity unchanged when T already has
        /// a pool.
        /// </summary>
        public bool AddPool<T>(int capacity) where T: IPoolable, new()
        {
            if (!pools.ContainsKey(typeof(T)))
            {
                pools[typeof(T)] = new Pool(typeof(T), capacity);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void RemovePool<T>() where T: IPoolable, new()
        {
            if (pools.ContainsKey(typeof(T)))
            {
                pools.Remove(typeof(T));
            }
        }

        public Pool GetPool<T>() where T: IPoolable, new()
        {
            if (pools.ContainsKey(typeof(T)))
            {
                return pools[typeof(T)];
            }
            return null;
        }

        public T Get<T>() where T: IPoolable, new()
        {
            if (pools.ContainsKey(typeof(T)))
            {
                return (T)pools[typeof(T)].Get();
            }
            else if (AllowPoolAutoCreate)
            {
                // The pool is created on first request with capacity 1.
                AddPool<T>(1);
                return (T)pools[typeof(T)].Get();
            }
            // Reached only when no pool exists and auto-creation is off. The object belongs to no
            // pool.
            return new T();
        }

        public void Return(object obj)
        {
            Type type = obj.GetType();
            // Objects whose exact type has no pool, or that are not IPoolable, are ignored.
            if (pools.ContainsKey(type) && obj is IPoolable)
            {
                pools[type].Return((IPoolable)obj);
            }
        }

        /// <summary>
        /// Calls to this method are compiled out unless TRACE_POOL_USAGE is defined. It writes one
        /// line per pool, starting at (50,100) and 25 pixels apart.
        /// </summary>
        [Conditional("TRACE_POOL_USAGE")]
        private void TracePoolUsage()
        {
            Vector2 textPos = new Vector2(50, 100);
            foreach (Pool pool in pools.Values)
            {
                GameCore.Debugging.DrawString(string.Format("{0}: {1}/{2}", pool.Type, pool.Active, pool.Capacity), textPos);
                textPos.Y += 25;
            }
        }
    }
}
