using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazy singleton keeping pools of reusable objects by type. Objects enter a pool free (hidden);
/// getObject hands out a free one, shown and marked used, or null when all are in use.
/// </summary>
public class ObjectPoolManager
{
	public enum OBJECT_TYPE
	{
		RAIL = 0,
		COIN,
		TILE,
		TRAIN_DUST,
		TRAIN_EFFECT,
		PVP_TICKET
	}

	private static ObjectPoolManager _objectPoolManager = null;

	public static ObjectPoolManager getInstance()
	{
		if (_objectPoolManager == null)
		{
			_objectPoolManager = new ObjectPoolManager();
		}

		return _objectPoolManager;
	}

	private Dictionary<OBJECT_TYPE, List<GameObject>> _objectDic = new Dictionary<OBJECT_TYPE, List<GameObject>>();

	#region public methods.
	//objects of a pool; objects destroyed with their scene are dropped first
	public List<GameObject> getObjectList(OBJECT_TYPE type)
	{
		if (!_objectDic.ContainsKey(type))
		{
			_objectDic.Add(type, new List<GameObject>());
		}

		List<GameObject> objectList = _objectDic[type];
		objectList.RemoveAll((GameObject obj) => obj == null);
		return objectList;
	}

	//adds an object to a pool as a free object
	public void setObject(OBJECT_TYPE type, GameObject obj)
	{
		getObjectList(type).Add(obj);
		obj.GetComponent<MemoryPoolObject>().setUse(false);
	}

	//a free object of the pool, shown and marked used; null when every object is in use
	public GameObject getObject(OBJECT_TYPE type)
	{
		List<GameObject> objectList = getObjectList(type);
		for (int i = 0; i < objectList.Count; i++)
		{
			MemoryPoolObject poolObject = objectList[i].GetComponent<MemoryPoolObject>();
			if (!poolObject.isUse)
			{
				poolObject.setUse(true);
				return objectList[i];
			}
		}

		return null;
	}

	//destroys the last count objects of a pool
	public void removeObject(OBJECT_TYPE type, int count)
	{
		List<GameObject> objectList = getObjectList(type);
		for (int i = 0; i < count && objectList.Count > 0; i++)
		{
			Object.Destroy(objectList[objectList.Count - 1]);
			objectList.RemoveAt(objectList.Count - 1);
		}
	}

	//frees (hides) every object of a pool
	public void resetObjectList(OBJECT_TYPE type)
	{
		List<GameObject> objectList = getObjectList(type);
		for (int i = 0; i < objectList.Count; i++)
		{
			objectList[i].GetComponent<MemoryPoolObject>().setUse(false);
		}
	}
	#endregion
}
