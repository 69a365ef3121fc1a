using UnityEngine;
using System.Collections;

/// <summary>
/// Hands its object back to SpawnManager's pool once the reserved time has passed.
/// </summary>
public class DespawnReservation : MonoBehaviour
{
	public void Init(string sort, float time, Transform parent)
	{
		StartCoroutine(Despawn(sort, time, parent));
	}

	private IEnumerator Despawn(string sort, float time, Transform parent)
	{
		yield return new WaitForSeconds(time);
		SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn(sort, transform, false, parent);
	}
}
