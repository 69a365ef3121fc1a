using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;

/// <summary>
/// Inspector-set renderer options, paired with a list of target objects.
/// </summary>
public class ChangeMeshSetting : MonoBehaviour
{
  public List<GameObject> TargetObjectList;

  public ShadowCastingMode m_ShadowCasting;
  public bool m_ReceiveShadows;
  public bool m_MotionVectors;
  public LightProbeUsage m_LightProbes;
  public ReflectionProbeUsage m_ReflectionProbes;
  public SkinQuality m_Quality;



	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
