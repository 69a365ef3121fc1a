/*
 * Letterboxes or pillarboxes this camera's viewport so the view keeps the m_Xratio:m_Yratio aspect
 * on any screen.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {
	
	public float m_Xratio;
	public float m_Yratio;
	
	void Start () {
		if(m_Xratio == 0 || m_Yratio == 0) return;
		
		float targetRatio = m_Xratio / m_Yratio;
		float deviceRatio = (float)Screen.width / (float)Screen.height;	
		// Example: target 16:9 (1.78) on a 4:3 screen (1.33) gives 0.75, so height becomes 0.75
		// and y becomes 0.125.
		float scaleRatio = deviceRatio / targetRatio;
		
		Camera nowCamera = GetComponent<Camera>();
		if(scaleRatio < 1f)
		{
			Rect cameraRect = nowCamera.rect;
			cameraRect.width = 1f;
			cameraRect.height = scaleRatio;
			cameraRect.x = 0f;
			cameraRect.y = (1f - scaleRatio) / 2f;
			nowCamera.rect = cameraRect;
		}
		else
		{
			float scale = 1f / scaleRatio;
			
			Rect cameraRect = nowCamera.rect;
			cameraRect.width =  scale;
			cameraRect.height = 1f;
			cameraRect.x = (1f - scale) / 2f;
			cameraRect.y = 0f;			
			nowCamera.rect = cameraRect;
		}

		
	}
}
