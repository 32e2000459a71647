using UnityEngine;

/// <summary>
/// A MonoBehaviour that lives once: Instance makes its object on first use (and again if that
/// object was destroyed) and keeps it across scenes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject singletonObject = new GameObject(typeof(T).Name);
				_instance = singletonObject.AddComponent<T>();
				DontDestroyOnLoad(singletonObject);
			}

			return _instance;
		}
	}
}
