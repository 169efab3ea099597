/*
 * Keeps prebuilt, inactive coin objects grouped by a text key, hands one out at a position and
 * takes it back later. Start fills each pool under its own child object, so activatePoolObject can
 * only be called after Start has run. Each pool is used as a stack: retrieveIndex points at its
 * last list entry, and activating and deactivating move it down and up in step with the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolHandler : MonoBehaviour
{
    public static ObjectPoolHandler instance;

    [System.Serializable]
    public class poolObject
    {
        public GameObject prefab;

        [Min(0)]
        public int poolSize;

        [Tooltip("This Key is Used to Instantiate this Object when Needed.")]
        public string KEY;

        [HideInInspector]
        public GameObject parent;

        [HideInInspector]
        public int retrieveIndex;

        /// <summary>
        /// Holds the CoinScript of each object not currently handed out.
        /// </summary>
        [HideInInspector]
        public List<CoinScript> objectPool;
    }

    public poolObject[] poolObjects;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < poolObjects.Length; i++)
        {
            poolObjects[i].parent = new GameObject();
            poolObjects[i].parent.transform.SetParent(this.transform, false);
            poolObjects[i].parent.name = poolObjects[i].prefab.name + " Parent";
            // Starts at the last slot, so objects are taken from the end of the list.
            poolObjects[i].retrieveIndex = poolObjects[i].poolSize - 1;
            for (int j = 0; j < poolObjects[i].poolSize; j++)
            {
                GameObject instantiatedObj = Instantiate(poolObjects[i].prefab, poolObjects[i].parent.transform);
                instantiatedObj.SetActive(false);

                // Only the prefab's CoinScript is stored, so every pooled prefab needs that
                // component.
                poolObjects[i].objectPool.Add(instantiatedObj.GetComponent<CoinScript>());
            }
        }
    }

    public CoinScript activatePoolObject(string key, Vector3 toPosition)
    {
        int index = -1;
        for (int i = 0; i < poolObjects.Length; i++)
        {
            // Matches when the requested key contains the pool's KEY, and if several pools match,
            // the last one wins.
            if (key.Contains(poolObjects[i].KEY))
            {
                index = i;
            }
        }

        if (index == -1)
        {
            Debug.Log("Key does not match with any Pool-KEY");
            return null;
        }

        if (poolObjects[index].retrieveIndex < 0)
        {
            // retrieveIndex drops below zero once every pooled object is out, and the caller then
            // receives null.
            Debug.Log("All objects in Pool have been utilized");
            return null;
        }

        CoinScript instantiatedPoolObject = poolObjects[index].objectPool[poolObjects[index].retrieveIndex];
        instantiatedPoolObject.transform.position = toPosition;
        instantiatedPoolObject.gameObject.SetActive(true);
        // The object is removed so it cannot be handed out twice; retrieveIndex is lowered along
        // with the list, keeping it equal to Count - 1.
        poolObjects[index].objectPool.RemoveAt(poolObjects[index].retrieveIndex);
        poolObjects[index].retrieveIndex -= 1;

        return instantiatedPoolObject;
    }

    public void deactivatePoolObject(string key, CoinScript poolObject)
    {
        int index = -1;
        for (int i = 0; i < poolObjects.Length; i++)
        {
            if (key.Contains(poolObjects[i].KEY))
            {
                index = i;
            }
        }

        if (index == -1)
        {
            Debug.Log("Key does not match with any Pool-KEY");
            return;
        }

        poolObject.gameObject.SetActive(false);

        // The object is parented back under its pool in case the caller moved it elsewhere.
        poolObject.transform.parent = poolObjects[index].parent.transform;

        poolObjects[index].retrieveIndex += 1;

        // Appended to the end, where the raised retrieveIndex now points, so it is the next object
        // handed out.
        poolObjects[index].objectPool.Add(poolObject);
    }
}
