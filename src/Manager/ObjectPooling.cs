/*
 * Keeps a list of copies for each prefab in pooledPrefabs, parented under this object, and fills
 * each list with amountToPool inactive copies in Awake. GetPooledObject hands out the first
 * inactive copy for a prefab index and adds a new copy when all are active. A copy counts as free
 * only while it is inactive, so DeactiveAll returns every copy at once.
 */
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Keeps inactive copies of each prefab (0: obstacle car, 1: coin) to reuse on the road.
    /// </summary>
    public class ObjectPooling : Singleton<ObjectPooling>
    {
        public GameObject[] pooledPrefabs;
        public int amountToPool = 5;

        private List<GameObject>[] pooledObjects;

        protected override void Awake()
        {
            base.Awake();

            pooledObjects = new List<GameObject>[pooledPrefabs.Length];
            for (int i = 0; i < pooledPrefabs.Length; i++)
            {
                pooledObjects[i] = new List<GameObject>();
                for (int n = 0; n < amountToPool; n++)
                {
                    AddPooledObject(i);
                }
            }
        }

        /// <summary>
        /// An inactive copy of the prefab at index; a new one when all are out.
        /// </summary>
        public GameObject GetPooledObject(int index)
        {
            foreach (GameObject obj in pooledObjects[index])
            {
                if (!obj.activeSelf)
                {
                    return obj;
                }
            }

            // The list grows here and never shrinks: with amountToPool 5 and all five coins
            // active, the next request adds a sixth.
            return AddPooledObject(index);
        }

        public void DeactiveAll()
        {
            foreach (List<GameObject> pool in pooledObjects)
            {
                foreach (GameObject obj in pool)
                {
                    obj.SetActive(false);
                }
            }
        }

        private GameObject AddPooledObject(int index)
        {
            GameObject obj = Instantiate(pooledPrefabs[index], transform);
            obj.SetActive(false);
            pooledObjects[index].Add(obj);
            return obj;
        }
    }
}
