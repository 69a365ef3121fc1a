/*
 * Its Awake calls OnPluginInit on the GameManager singleton; its other members do nothing.
 */
using UnityEngine;

public class GameManagerTest : MonoBehaviour
{
	public GameManagerTest()
	{

	}

	private void Awake()
	{
		SingletonMonoBehaviour<GameManager>.Instance.OnPluginInit();
	}

	public void SetTestData()
	{
	}

	private void Start()
	{
	}
}
