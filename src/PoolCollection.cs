using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Holds a prefab per pool number (EPools) and makes each pool when it is first asked for.
    /// </summary>
    public class PoolCollection : MonoSingleton<PoolCollection>
    {
        [SerializeField] private Transform[] _prefabs;

        private Pool[] _pools;

        public static Pool GetPool(EPools pool)
        {
            int number = (int)pool;
            var collection = Instance;
            if (collection._pools == null)
            {
                collection._pools = new Pool[collection._prefabs.Length];
            }

            if (collection._pools[number] == null)
            {
                var parent = new GameObject("Pool " + pool).transform;
                parent.parent = collection.transform;
                collection._pools[number] = new Pool(collection._prefabs[number], parent);
            }
            return collection._pools[number];
        }
    }
}
