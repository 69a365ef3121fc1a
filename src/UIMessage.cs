/*
 * Holds inspector references for one message popup: its box, OK and Cancel buttons, title and
 * message labels, and panel.
 */
using UnityEngine;

public class UIMessage : MonoBehaviour{
	public bool m_IsPopOn;
	public int m_SortNumber;

	public GameObject m_UIMessageBox;
	public GameObject m_UIButtonMessageOK;
	public GameObject m_UIButtonMessageCancel;

	public UILabel m_UILabelMessageTitle;
	public UILabel m_UILabelMessage;
	public UIPanel m_UIPannel;
}
