/*
 * Object pool singleton. Each ObjectPrefabs entry pre-creates totalObject inactive copies of its
 * prefab under the pool's transform. GetPooledObject hands out the first inactive copy for an
 * index, or grows that list with a new instance. Objects go back to the pool simply by being
 * deactivated, and ResetObjectPools deactivates every active child at once.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPrefabs
{
    public GameObject objectPool;
    public int totalObject;
}
public class ObjectPools : Singleton<ObjectPools>
{
    [SerializeField]
    private ObjectPrefabs[] theObjectPrefabs;

    [SerializeField]
    private List<GameObject>[] listPool;
    private void Awake()
    {
        if (Singleton<ObjectPools>.instance == null)
        {
            Singleton<ObjectPools>.instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Singleton<ObjectPools>.instance != null)
        {
            Destroy(gameObject);
        }
        // Pool indices follow the order of theObjectPrefabs, so callers' fixed indices such as 3,
        // 9 and 10 depend on that order.
        listPool = new List<GameObject>[theObjectPrefabs.Length];

        for (int index = 0; index < theObjectPrefabs.Length; index++)
        {
            listPool[index] = new List<GameObject>();

            for (int i = 0; i < theObjectPrefabs[index].totalObject; i++)
            {
                var gameObject = Instantiate(theObjectPrefabs[index].objectPool, Vector3.zero, Quaternion.identity);
                gameObject.SetActive(false);
                gameObject.transform.parent = transform;
                listPool[index].Add(gameObject);
            }
        }
    }

    public GameObject GetPooledObject(int index, Vector3 position, Quaternion rotation)
    {
        // Returns the first inactive object in list index; the index must be in range of
        // theObjectPrefabs.
        for (int i = 0; i < listPool[index].Count; i++)
        {
            if (!listPool[index][i].activeInHierarchy)
            {
                var gameObject = listPool[index][i];
                // The object is enabled before it is moved, so enable-time code sees its previous
                // position.
                gameObject.SetActive(true);
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
                return gameObject;
            }
        }

        // With no free object the pool grows by one, so the list never shrinks.
        var newObject = Instantiate(theObjectPrefabs[index].objectPool, position, rotation);
       newObject.transform.parent = transform;
        listPool[index].Add(newObject);
        return newObject;
    }

    public void Deactivate(GameObject pooledObject)
    {
        pooledObject.SetActive(false);
    }

    public void ResetObjectPools()
    {
        // Only direct children are checked, which covers every pooled object because each is
        // parented to this transform.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                Deactivate(transform.GetChild(i).gameObject);
            }
        }
    }


}
