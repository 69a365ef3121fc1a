using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Plain lazy singleton that creates the instance on first read of Instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
	protected static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T s_Instance;
	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				// Prefer an instance already in the scene and create a new object only when none
				// exists.
				s_Instance = (T)FindObjectOfType(typeof(T));
				if (s_Instance == null)
				{
					MUtil.Log("An instance of " + typeof(T) +
						" is needed in the scene, but there is none.");

					var go = new GameObject(typeof(T).ToString());
					s_Instance = (T)go.AddComponent(typeof(T));

					MUtil.Log("An instance of " + typeof(T)+ " singleton was created");
				}
				// Keep the instance across scene loads.
				DontDestroyOnLoad(s_Instance);
			}
			return s_Instance;
		}
	}

	public virtual void ForceDestroy()
	{
		if (s_Instance != null)
		{
			DestroyImmediate(s_Instance.gameObject);
			// Clearing the field makes the next Instance read search or create again.
			s_Instance = null;
		}
	}
}
