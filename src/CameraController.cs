/*
 * Moves the camera between preset points in m_CameraMovePoint, which are chosen by a one-based
 * number. On wide screens, Awake widens each point's x scale. SetTarget picks a point.
 * SetCameraPos then jumps to it, or MoveCameraPos tweens there with iTween. Both read m_Target, so
 * a successful SetTarget must come first. After a move, EndCameraEvent informs the game controller
 * and vehicle manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
    public float m_CameraMoveSpeed;
    public float m_CameraRotSpeed;

    GameObject m_Go;
    Transform m_Tr;

    Transform m_Target;
    Transform m_LastTarget;
    public Camera m_Camera;

    public List<Transform> m_CameraMovePoint = null;

    void Awake()
    {
        // Registers itself with the GameManager so other scripts reach the camera through it.
        SingletonMonoBehaviour<GameManager>.Instance.CameraController = this;
        m_Go = m_Camera.gameObject;
        m_Tr = m_Camera.transform;

        SetScreen();
    }

    void SetScreen()
    {
        int screenWidth = Screen.width;
        int screenHeigth = Screen.height;

        // Example: 1080x1920 gives 0.5625 and stays unchanged, while 1536x2048 gives 0.75 and is
        // widened.
        if ((float)screenWidth / (float)screenHeigth > 0.65f)
        {
            if(m_CameraMovePoint != null && m_CameraMovePoint.Count > 0)
            {
                for (int i = 0; i < m_CameraMovePoint.Count; i++)
                {
                    if(m_CameraMovePoint[i] != null)
                    {
                        Vector3 vecScale = m_CameraMovePoint[i].localScale;
                        vecScale.x *= 1.4f;
                        m_CameraMovePoint[i].localScale = vecScale;
                    }
                }
            }
        }
    }

    public bool SetTarget(int targetNumber)
    {
        m_Target = null;
        // One-based: targetNumber 1 selects index 0; out of range or an empty slot returns false
        // with m_Target left null.
        targetNumber -= 1;

        if (m_CameraMovePoint != null && m_CameraMovePoint.Count > 0)
        {
            for (int i = 0; i < m_CameraMovePoint.Count; i++)
            {
                if(i == targetNumber)
                {
                    if(m_CameraMovePoint[i] != null)
                    {
                        m_Target = m_CameraMovePoint[i];
                        return true;
                    }
                }
            }
        }

		return false;
	}

    public void SetCameraPos()
    {
        m_Tr.position = m_Target.position;
        m_Tr.rotation = m_Target.rotation;

        // Remembered so a later MoveCameraPos to this same point skips the tween.
        m_LastTarget = m_Target;
    }

    public void MoveCameraPos()
    {
        // An unchanged target runs EndCameraEvent at once, so callers still get the end event
        // without a tween.
        if(m_LastTarget != m_Target)
        {
            Hashtable _htPos = new Hashtable();
            _htPos.Add("position", m_Target.position);
            _htPos.Add("time", m_CameraMoveSpeed);
            _htPos.Add("easetype", iTween.EaseType.easeInOutExpo);
            // Only the move tween calls back, so the end event follows the position timing, not
            // the rotation's.
            _htPos.Add("oncomplete", "EndCameraEvent");
            _htPos.Add("oncompletetarget", gameObject);
            _htPos.Add("name", "CameraMove");
            iTween.MoveTo(m_Go, _htPos);

            Hashtable _htRot = new Hashtable();
            _htRot.Add("rotation", m_Target.eulerAngles);
            _htRot.Add("time", m_CameraRotSpeed);
            _htRot.Add("easetype", iTween.EaseType.easeInOutExpo);
            _htRot.Add("name", "CameraRot");
            iTween.RotateTo(m_Go, _htRot);
        }
        else
        {
            EndCameraEvent();
        }

        m_LastTarget = m_Target;
    }

    void EndCameraEvent()
    {
        SingletonMonoBehaviour<GameManager>.Instance.GameController.BuildingUp(false);
        SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.CameraMoveEvent();
    }
}
