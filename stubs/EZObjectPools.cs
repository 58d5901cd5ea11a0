// Small working replacement of EZ Object Pools: a pool of inactive copies of a template.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template;
        public int PoolSize = 5;
        public bool InstantiateOnAwake;
        readonly List<GameObject> objects = new List<GameObject>();

        void Awake() { if (InstantiateOnAwake) InstantiatePool(); }

        /// <summary>Makes PoolSize inactive copies of the template under the pool.</summary>
        public void InstantiatePool()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                GameObject copy = Instantiate(Template, transform.position, Quaternion.identity, transform);
                copy.SetActive(false);
                foreach (var pooled in copy.GetComponentsInChildren<PooledObject>(true)) pooled.ParentPool = this;
                objects.Add(copy);
            }
        }

        /// <summary>Places and activates a free copy; false when every copy is in use.</summary>
        public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
        {
            obj = objects.FirstOrDefault(o => o && !o.activeSelf);
            if (obj == null) return false;
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return true;
        }
    }

    public class PooledObject : MonoBehaviour
    {
        public EZObjectPool ParentPool;
    }
}
