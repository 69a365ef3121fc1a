using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public Texture2D emptyProgressBar; // Set this in inspector.
	public Texture2D fullProgressBar; // Set this in inspector.
	AsyncOperation async;
	public Material m_Dialog;

	void Update()
	{
		// Sends the mouse x as a share of screen width, from 0 to 1, to the material's _Cuttoff
		// property.
		GetComponent<Renderer>().material.SetFloat("_Cuttoff", Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x));
	}
}
