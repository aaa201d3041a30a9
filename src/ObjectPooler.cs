/*
 * Keeps inactive, pre-instantiated copies of configured prefabs and hands them out by name. Awake
 * publishes the component as SharedInstance. Start swaps one shader on the prefabs' materials,
 * then creates amountToPool disabled children per item. An object counts as free only while
 * inactive, so callers activate what they take and deactivate it to return it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject objectToPool;
    public int amountToPool;
    public bool shouldExpand;
}
public class ObjectPooler : MonoBehaviour {

    public static ObjectPooler SharedInstance;
    public List<ObjectPoolItem> itemsToPool;
    [HideInInspector] public List<GameObject> pooledObjects;

    void Awake()
    {
        // Set in Awake so other components can reach the pool from their own Start; pooledObjects
        // is only filled in this object's Start.
        SharedInstance = this;
    }
    // Use this for initialization
    void Start () {

        pooledObjects = new List<GameObject>();
		ChangeShaderTypeOnSpineAnim();
		foreach (ObjectPoolItem item in itemsToPool)
        {
            for (int i = 0; i < item.amountToPool; i++)
            {
                GameObject obj = Instantiate(item.objectToPool, transform);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }
    }

	//dung hinh thuong thay tat ca hinh trong 1 prefab de toi uu perfomance
	private void ChangeShaderTypeOnSpineAnim()
    {
		var shaderDefault = Shader.Find("Sprites/Default");
		if (itemsToPool.Count > 0)
		{
			foreach (ObjectPoolItem item in itemsToPool)
			{
				MeshRenderer[] spineAnims = item.objectToPool.GetComponentsInChildren<MeshRenderer>(true);
				if (spineAnims != null && spineAnims.Length != 0)
				{
					foreach (MeshRenderer spineAnim in spineAnims)
					{
                        // This edits the shared material that every instance of the prefab uses,
                        // so the swap is done before anything is instantiated.
                        if (spineAnim.sharedMaterial.shader.name.Equals("Spine/Skeleton"))
                        {
                            spineAnim.sharedMaterial.shader = shaderDefault;
                        }
					}
				}
			}
		}
	}

	public GameObject GetPooledObject(string name)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                // Instantiate appends "(Clone)" to names, so a prefab named Ball matches a request
                // for either Ball or Ball(Clone).
                if (pooledObjects[i].name == name || pooledObjects[i].name == name + "(Clone)")
                {
                    return pooledObjects[i];
                }
            }
        }
        foreach (ObjectPoolItem item in itemsToPool)
        {
            if (item.objectToPool.name == name || item.objectToPool.name + "(Clone)" == name)
            {
                if (item.shouldExpand)
                {
                    // Expanded objects are created without a parent, unlike those made in Start.
                    GameObject obj = Instantiate(item.objectToPool);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                    return obj;
                }
            }
        }

        // Null when every match is active and no matching item may expand.
        return null;
    }
}
