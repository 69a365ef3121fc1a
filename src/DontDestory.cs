/*
 * Marks its GameObject to survive scene loads, from Awake.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour {
	
	void Awake () 
	{
		DontDestroyOnLoad(gameObject);
	}
	
}
