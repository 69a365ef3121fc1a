/*
 * Shows a modal text message with an animated NPC, and optionally OK and Cancel buttons carrying
 * caller-supplied delegates. Init hides the four labels, stores the three animation trigger hashes
 * and then hides the object. Each PopMessage moves the UI manager's shared NPC under m_NPCPos,
 * fires a random trigger, chooses between the plain layout and the sub-text layout, and rebuilds
 * the button handlers. CloseMessage and Popup(false) deactivate the object.
 */
using System;
using UnityEngine;

public class UITextMessage : UIMenu
{
    public UIButton m_OKButton;
    public UIButton m_CancelButton;
    public UILabel m_UILabelTitle;
    public UILabel m_UILabelText;
    public UILabel m_UILabelSubTitle;
    public UILabel m_UILabelSubText;
    public Transform m_NPCPos;
    public GameObject m_Go;

    /// <summary>
    /// Holds the Idle, Idle2 and Talk trigger hashes that Init fills. PopMessage picks one of them
    /// at random for each message.
    /// </summary>
    private int[] m_AnimsArray = new int[3];

    private static readonly int m_Idle = Animator.StringToHash("Idle");
    private static readonly int m_Idle2 = Animator.StringToHash("Idle2");
    private static readonly int m_Talk = Animator.StringToHash("Talk");
    
    /// <summary>
    /// This empty override keeps the UIMenu Awake body from running here, since base.Awake is not
    /// called.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Init()
    {
        m_Go = gameObject;

        if (m_UILabelText.gameObject.activeSelf) { m_UILabelText.gameObject.SetActive(false); }
        if (m_UILabelTitle.gameObject.activeSelf) { m_UILabelTitle.gameObject.SetActive(false); }
        if (m_UILabelSubText.gameObject.activeSelf) { m_UILabelSubText.gameObject.SetActive(false); }
        if (m_UILabelSubTitle.gameObject.activeSelf) { m_UILabelSubTitle.gameObject.SetActive(false); }

        m_AnimsArray[0] = m_Idle;
        m_AnimsArray[1] = m_Idle2;
        m_AnimsArray[2] = m_Talk;

        m_Go.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
    }

    public void PopMessage(string text, string title = "Message", string subText = "", string subTitle = "", string anim = "idle", EventDelegate okEvent = null, bool select = false, EventDelegate cancelEvent = null)
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC != null)
        {
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.gameObject.SetActive(true);

            // The NPC is reparented under m_NPCPos and its local transform is reset, so it sits at
            // that anchor at unit scale whatever its earlier parent was.
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.parent = m_NPCPos;
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localScale = Vector3.one;
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localPosition = Vector3.zero;
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localRotation = Quaternion.identity;
            // Random.value can return exactly 1, which would give index 3, so the next line clamps
            // it to 2. For example, 0.5 gives 1 (Idle2), and 0.9 gives 2 (Talk).
            int index = (int)(m_AnimsArray.Length * UnityEngine.Random.value);
            if (index == m_AnimsArray.Length) { index--; }
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPCAnim.SetTrigger(m_AnimsArray[index]);
        }

        // The OK handlers are cleared on every call, so delegates from an earlier message do not
        // carry over. The Cancel handlers are cleared only when select is true.
        m_OKButton.onClick.Clear();

        // A non-empty subText selects the title, sub-title and sub-text layout and leaves text
        // unshown. With the default empty subText, the title and text are shown.
        if (subText != string.Empty)
        {
            if (m_UILabelText.gameObject.activeSelf) { m_UILabelText.gameObject.SetActive(false); }
            if (!m_UILabelTitle.gameObject.activeSelf) { m_UILabelTitle.gameObject.SetActive(true); }
            if (!m_UILabelSubText.gameObject.activeSelf) { m_UILabelSubText.gameObject.SetActive(true); }
            if (!m_UILabelSubTitle.gameObject.activeSelf) { m_UILabelSubTitle.gameObject.SetActive(true); }

            m_UILabelTitle.text = title;
            m_UILabelSubText.text = subText;
            m_UILabelSubTitle.text = subTitle;
        }
        else
        {
            if (m_UILabelSubText.gameObject.activeSelf) { m_UILabelSubText.gameObject.SetActive(false); }
            if (m_UILabelSubTitle.gameObject.activeSelf) { m_UILabelSubTitle.gameObject.SetActive(false); }

            if (!m_UILabelText.gameObject.activeSelf) { m_UILabelText.gameObject.SetActive(true); }
            if (!m_UILabelTitle.gameObject.activeSelf) { m_UILabelTitle.gameObject.SetActive(true); }

            m_UILabelTitle.text = title;
            m_UILabelText.text = text;
        }

        EventDelegate initEvent = null;
        
        // Without a caller okEvent, CloseTextMessage is the OK action. With one, CloseTextMessage
        // is added ahead of it, so OK closes the message and then runs the caller's event.
        if (okEvent == null)
        {
            okEvent = new EventDelegate(SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");
        }
        else
        {
            initEvent = new EventDelegate(SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");
        }

        if (initEvent != null)
        {
            EventDelegate.Add(m_OKButton.onClick, initEvent);
        }
        EventDelegate.Add(m_OKButton.onClick, okEvent);

        m_CancelButton.gameObject.SetActive(select);

        if (select)
        {
            m_CancelButton.onClick.Clear();
            if (cancelEvent != null)
            {
                EventDelegate.Add(m_CancelButton.onClick, cancelEvent);
            }
            // Cancel runs cancelEvent, if given, and then CloseTextMessage. When no okEvent was
            // passed, okEvent already is CloseTextMessage, so either path closes the message.
            EventDelegate.Add(m_CancelButton.onClick, initEvent != null ? initEvent : okEvent);
        }
    }

    public void CloseMessage()
    {
        m_Go.SetActive(false);
    }

    /// <summary>
    /// The base Popup is not called, and showing does nothing here. Content and visibility come
    /// from PopMessage and its callers.
    /// </summary>
    public override void Popup(bool on)
    {
        if (on)
        {
        }
        else
        {
            m_Go.SetActive(false);
        }
    }
}
