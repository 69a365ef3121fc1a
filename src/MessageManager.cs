/*
 * Manages pooled message popups. Awake spawns two UIMessage objects through SpawnManager, and
 * PopOn picks or spawns one and stacks it above every open popup by giving it the highest open
 * sort number plus one. PopOn then fills in the title and text and wires the OK button and the
 * optional Cancel button. Each button's click list ends with a delegate back to ClosePop, which
 * marks the popup closed, parents it back under this manager and despawns its box. IsOnMessagePop
 * and OnClosePopMaxDepth read the same open flags and sort numbers, and the latter closes only the
 * topmost popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 알림창 관련 메니져
/// </summary>
public class MessageManager : SingletonMonoBehaviour<MessageManager>
{
    public Transform m_MessageParentTr;  //메시지창의 부모 오브젝트

    public string m_MessagePrefabDirectory = "UI"; //메시지창의 디렉토리
    public string m_MessagePrefabFileName = "UIMessage";  //메시지창 파일명
    public string m_MessagePrefabSort = "Message";  //메시지의 대표 폴더

    /// <summary>
    /// Every popup this manager has spawned; open ones have m_IsPopOn set.
    /// </summary>
    List<UIMessage> m_MessageList = new List<UIMessage>();

    /// <summary>
    /// Base for panel depth and sort number; a popup opened with nothing else open gets one above
    /// these.
    /// </summary>
    public int m_DefaultPannelDepthNumber = 100;
    public int m_DefaultSortNumber = 100;

    /// <summary>
    /// Forgets the parent and all tracked popups without touching them; PopOn then parents popups
    /// to null until m_MessageParentTr is set again.
    /// </summary>
    public void Init()
    {
        m_MessageParentTr = null;
        m_MessageList = new List<UIMessage>();
    }

    void Awake()
    {
        //화면이 바뀌어도 오브젝트가 삭제되지 않는다
        DontDestroyOnLoad(gameObject);

        //바로 오브젝트를 만든다
        List<Transform> tr = SingletonMonoBehaviour<SpawnManager>.Instance.Create(2, m_MessagePrefabSort, m_MessagePrefabFileName, m_MessagePrefabDirectory, transform);
        // Only spawned objects that carry a UIMessage join the list; these form the initial pool.
        if (tr.Count > 0)
        {
            for (int i = 0; i < tr.Count; i++)
            {
                UIMessage m = tr[i].GetComponent<UIMessage>();
                if (m != null)
                {
                    m_MessageList.Add(m);
                }
            }
        }

    }

    /// <summary>
    /// 메시지창을 띄워준다
    /// </summary>
    /// <param name="titleMessage">제목</param>
    /// <param name="MessageText">메시지</param>
    public UIMessage PopOn(string titleMessage, string MessageText,List<EventDelegate> del = null,bool isOnCancel = false,List<EventDelegate> canceldel=null)
    {


        //타이틀이 없다면 기본 Message로 설정
        if (titleMessage == string.Empty)
        {
            // Only string.Empty is replaced with "Message"; a null title is passed through as
            // null.
            titleMessage = "Message";
        }

        //원하는 뎁스 숫자
        int sortnumber = m_DefaultSortNumber;

        //메시지의 팝이 켜져 있는지 체크
        bool isPopOn = false;

        //메시지 팝의 리스트에서 가장 높은 숫자의 depth를 추출한다
        if (m_MessageList.Count > 0)
        {
            // Finds the highest sort number among open popups, never below the default: with open
            // popups at 101 and 102, sortnumber becomes 102 and the new popup gets 103.
            for (int i = 0; i < m_MessageList.Count; i++)
            {
                if (m_MessageList[i].m_IsPopOn)
                {
                    if (sortnumber < m_MessageList[i].m_SortNumber)
                    {
                        sortnumber = m_MessageList[i].m_SortNumber;
                    }
                    isPopOn = true;
                }
            }
        }
        
        
        //메시지창이 하나도 없고 매니져에 아무것도 없다면 기본값으로 세팅
        if(!isPopOn&&m_MessageList.Count>0)
        {
            // When nothing is open, every tracked popup is reset to the default sort number and
            // depth, so the stack restarts at 101 instead of climbing further.
            for(int i = 0;i<m_MessageList.Count;i++)
            {
                m_MessageList[i].m_SortNumber = m_DefaultSortNumber;
                m_MessageList[i].m_UIPannel.depth = m_DefaultPannelDepthNumber;
            }
        }


        //뎁스값을 정했으니 가장 윗쪽의 팝을 골라온다


        //새로운 팝창을 불러온다
        UIMessage message = null;
        // Records whether a closed entry was found in the list, which decides below whether the
        // spawned popup is added as new.
        bool isOnItemPool = false;
        if (m_MessageList.Count > 0)
        {
            for (int i = 0; i < m_MessageList.Count; i++)
            {
                if (!m_MessageList[i].m_IsPopOn)//끄져잇는 경우 오브젝트를 불러온다
                {
                    message = m_MessageList[i];
                    isOnItemPool = true;
                    break;
                }
            }
        }
      
        // A popup is requested from SpawnManager, and its UIMessage is the one configured from
        // here on.
        Transform targetObject = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn(m_MessagePrefabSort, m_MessagePrefabFileName, m_MessagePrefabDirectory, transform);

        message = targetObject.GetComponent<UIMessage>();

        // Added only when no closed entry was found, so the list grows by one for each popup
        // opened while all tracked ones are open.
        if (!isOnItemPool)
        {
            m_MessageList.Add(message);
        }

        if (message != null)
        {
            //메시지팝이 켜진 상태로 바꾼다 (true)
            message.m_IsPopOn = true;
            //메시지창을 킨다
            message.m_UIMessageBox.SetActive(true);
            //확인버튼을 킨다
            message.m_UIButtonMessageOK.SetActive(true);
            //취소버튼을 킬건지
            message.m_UIButtonMessageCancel.SetActive(isOnCancel);

            //text를 저장한다
            if (message.m_UILabelMessageTitle)
                message.m_UILabelMessageTitle.text = titleMessage;
            if (message.m_UILabelMessage)
                message.m_UILabelMessage.text = MessageText;

            //세팅한 뎁스값을 넣어준다
            message.m_UIPannel.depth = sortnumber + 1;
            // Panel depth and sort number are kept equal, which lets OnClosePopMaxDepth find the
            // top popup by sort number alone.
            message.m_SortNumber = sortnumber + 1;

            //부모오브젝트를 지정한다
            message.transform.parent = m_MessageParentTr;

            message.transform.localScale = Vector3.one;

            message.transform.localPosition = new Vector3(0, 0, 500);

            //확인 버튼에 이벤트를 넣어준다
            if (del != null)
            {
                // The close delegate is appended to the caller's list in place, after the caller's
                // own delegates, and GetDistinctValues then drops repeated entries before the list
                // becomes the OK button's onClick.
                del.Add(GetClosePop(message));
                del = GetDistinctValues<EventDelegate>(del);
                message.m_UIButtonMessageOK.GetComponent<UIButton>().onClick = del;
            }
            else
            {
                // With no caller delegates, OK only closes the popup.
                List<EventDelegate> newdel = new List<EventDelegate>();
                newdel.Add(GetClosePop(message));
                newdel = GetDistinctValues<EventDelegate>(newdel);
                message.m_UIButtonMessageOK.GetComponent<UIButton>().onClick = newdel;
            }
            //취소 버튼에 이벤트를 넣어준다
            if (isOnCancel)
            {
                // Cancel is wired only when it is shown; otherwise its existing onClick list is
                // left as it was.
                if (canceldel != null)
                {
                    canceldel.Add(GetClosePop(message));
                    canceldel = GetDistinctValues<EventDelegate>(canceldel);
                    message.m_UIButtonMessageCancel.GetComponent<UIButton>().onClick = canceldel;
                }
                else
                {
                    List<EventDelegate> newcanceldel = new List<EventDelegate>();
                    newcanceldel.Add(GetClosePop(message));
                    newcanceldel = GetDistinctValues<EventDelegate>(newcanceldel);
                    message.m_UIButtonMessageCancel.GetComponent<UIButton>().onClick = newcanceldel;
                }
            }


           
            return message;
        }
        else
        {

            return null;
        }
    }

    /// <summary>
    /// Keeps the first occurrence of each item in the original order, using List.Contains equality;
    /// for example [a, b, a, c] becomes [a, b, c].
    /// </summary>
    public List<T> GetDistinctValues<T>(List<T> array)
    {
        List<T> newArray = new List<T>();
        for (int i = 0; i < array.Count; i++)
        {
            if (newArray.Contains(array[i]) == true)
            {
                continue;
            }
            newArray.Add(array[i]);
        }
        return newArray;
    }

    /// <summary>
    /// Builds an EventDelegate that calls ClosePop on this manager by name, with the given popup as
    /// its single parameter; renaming ClosePop or changing its parameter would break every button
    /// wired here.
    /// </summary>
    EventDelegate GetClosePop(UIMessage message)
    {
        EventDelegate.Parameter param = new EventDelegate.Parameter();
        param.value = message;
        param.expectedType = typeof(UIMessage);

        EventDelegate eventPopOn= new EventDelegate(this, "ClosePop");
        eventPopOn.parameters[0] = param;

        return eventPopOn;
    }


    /// <summary>
    /// 오브젝트풀로 내림
    /// </summary>
    public void ClosePop(UIMessage message)
    {
        // Resetting the sort number keeps a closed popup from counting as the top of the stack;
        // parenting it under this DontDestroyOnLoad object keeps it alive across scene loads.
        message.m_SortNumber = m_DefaultSortNumber;
        message.transform.parent = transform;
        message.m_IsPopOn = false;
        // Despawns the message box transform rather than the popup root.
        SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn(m_MessagePrefabSort, message.m_UIMessageBox.transform, false, null);
    }

    /// <summary>
    /// 메시지의 팝이 켜져있는지 (가장 마지막의 것도 포함함)
    /// </summary>
    public bool IsOnMessagePop()
    {
        // True as soon as any tracked popup is open.
        if (m_MessageList.Count > 0)
        {
            for (int i = 0; i < m_MessageList.Count; i++)
            {
                if (m_MessageList[i].m_IsPopOn)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 가장 마지막 depth팝 하나를 꺼준다
    /// </summary>
    public bool OnClosePopMaxDepth()
    {
        //원하는 뎁스 숫자
        int sortnumber = m_DefaultSortNumber;

        //메시지의 팝이 켜져 있는지 체크
        bool isPopOn = false;

        //메시지 팝의 리스트에서 가장 높은 숫자의 depth를 추출한다
        if (m_MessageList.Count > 0)
        {
            // The same scan as PopOn: the highest open sort number, never below the default.
            for (int i = 0; i < m_MessageList.Count; i++)
            {
                if (m_MessageList[i].m_IsPopOn)
                {
                    if (sortnumber < m_MessageList[i].m_SortNumber)
                    {
                        sortnumber = m_MessageList[i].m_SortNumber;
                    }
                    isPopOn = true;
                }
            }
        }
        
        if (isPopOn)
        {
            bool closed = false;
            if (m_MessageList.Count > 0)
            {
                for (int i = 0; i < m_MessageList.Count; i++)
                {
                    // Every open popup sharing the top sort number is closed, so two popups at the
                    // same number both go; the result is false when nothing was closed.
                    if (m_MessageList[i].m_SortNumber == sortnumber && m_MessageList[i].m_IsPopOn)
                    {
                        ClosePop(m_MessageList[i]);
                        closed = true;
                    }
                }
            }
            return closed;
        }
        else
          return false;
    }
}
