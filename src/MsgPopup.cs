using UnityEngine;
using System.Collections;
using System;
using WelteDor;
using UnityEngine.UI;

/// <summary>
/// 메시지를 표시하는 팝업 스크립트의 부모 클래스.
/// 상속을 위한 MsgPopup.Handler 하위 클래스들을 대상속단에 제한적으로 사용가능하다.<br />
/// <br />
/// <code>
/// [참고. 모든 팝업 창에 사용되는 공통 함수들]<br />
///   - control.isShow<br />
/// <br />
///   - control.Show(params object[] args)<br />
///   - control.Hide()<br />
/// </code>
/// </summary>
public class MsgPopup : MonoBehaviour
{
    #region 기본

    /// <summary>
    /// Only one popup exists; each Awake overwrites this, so the last one woken is the one all
    /// static calls use.
    /// </summary>
    static MsgPopup Instance = null;

    public RectTransform Panel;
    public RectTransform Caption;
    public RectTransform Contents;
    public RectTransform Buttons;
    public Image DownArrow;

    private void Awake()
    {
        // Must run before any static Show, onClick or IsShow call, otherwise those calls do
        // nothing.
        Instance = this;

        // 만일을 대비한 기본 설정
        transform.parent.gameObject.SetActive(false);
        // The parent is hidden at startup so the popup only appears through Show.
        transform.localPosition = new Vector3(0, 0);

        // 기본 버튼 리스너 설정
        Buttons.GetChild(1).GetComponent<UIButton>().onClick.AddListener(OnOk);
        // Child 1 is always Ok and child 0 is always Cancel; Handler.Show relies on the same
        // order.
        Buttons.GetChild(0).GetComponent<UIButton>().onClick.AddListener(OnCancel);

        if (DownArrow != null)
            DownArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Contents의 남은 공간을 계산한다.
    /// </summary>
    public void Resizing()
    {
        // Gives Contents whatever height the Panel has left after visible Caption and Buttons, so
        // it has to run after those are shown or hidden.
        float height = Panel.rect.height;

        if (Caption.gameObject.activeSelf)
            height -= Caption.rect.height;
        if (Buttons.gameObject.activeSelf)
            height -= Buttons.rect.height;

        Contents.sizeDelta = new Vector2(Contents.rect.width, height);
    }

    /// <summary>
    /// 현재 팝업창이 화면에 보여지는 지 알려주는 변수
    /// </summary>
    public static bool IsShow
    {
        get
        {
            if (Instance != null && Instance.transform.parent.gameObject.activeSelf)
                return true;
            return false;
        }
    }

    #endregion

    #region 리스너

    // 콜백 함수를 Win 창에 예약하는 이벤트
    public static event Action<bool> onClick
    {
        // Subscribing before the instance exists is silently dropped.
        add
        { if (Instance != null) Instance._onClick += value; }
        remove
        { if (Instance != null) Instance._onClick -= value; }
    }

    event Action<bool> _onClick;

    #endregion

    #region 주요 함수

    /// <summary>
    /// 창을 표시한다.<br />
    /// 아래는 args 설정의 규칙과 예시이다.<br />
    /// MsgPopup.Handler.Show에서는 args가 아래의 규칙대로 배열됨을 가정하고 진행한다.<br />
    /// <br />
    /// 규칙 1. 이 창을 제어할 클래스는 RDMsgPopupStyle 인수로 지정한다. 없으면 MpNormal이 사용된다.<br />
    /// 규칙 2. 첫 문자열은 Caption에, 이후의 문자열은 각 Contents에 할당된다. null은 해당 자리를 비워 둔다.<br />
    /// 규칙 3. 맨 마지막에 RDMsgPopupButtons 데이터를 명시한다.<br />
    /// 규칙 4. 옵션을 적용하려면 커스텀 클래스에서 인수&amp;리스너를 처리한다.<br />
    /// <br />
    /// <code>
    /// 예제
    /// 
    /// MsgPopup.onClick += (Boolean b) => { if (b) { Debug.Log("Ok"); } };
    /// MsgPopup.Show("타이틀", "콘텐츠1", "콘텐츠2", buttons);
    /// </code>
    /// </summary>
    /// <param name="args"></param>
    public static void Show(params object[] args)
    {
        // Before Awake has run, Show does nothing.
        if (Instance != null)
        {
            Instance.transform.parent.gameObject.SetActive(true);

            RDMsgPopupStyle customStyle = null;

            // The first RDMsgPopupStyle in args is used; later ones are ignored.
            for (int i = 0; i < args.Length; i++)
            {
                if ((customStyle = args[i] as RDMsgPopupStyle) != null)
                    break;
            }

            // 적용시킬 팝업창 타입을 얻는다
            Type type = null;

            // Script is looked up as a type name; an unknown name falls back to MpNormal.
            if (customStyle != null)
                type = Type.GetType(customStyle.Script);

            if (type == null)
                type = Type.GetType("MpNormal");

            // 팝업창을 초기화한다
            // A popup still open gives up its handler, so only the new one is left for Close.
            Handler handler = Instance.GetComponent<Handler>();
            if (handler != null)
                DestroyImmediate(handler);
            handler = Instance.gameObject.AddComponent(type) as Handler;
            if (handler != null)
            {
                handler.Show(args);

                Animator animator = Instance.Panel.GetComponent<Animator>();
                // Restarts the open animation from time 0 on every show.
                if ( animator != null )
                    animator.Play("MsgPopup", -1, 0);
            }
        }
    }

    /// <summary>
    /// 창을 닫는다.<br />
    /// </summary>
    static public void Hide()
    {
        // Only an open popup is closed; listeners are told false, the same as Cancel.
        if (IsShow)
            Instance.Close(true);
    }

    /// <summary>
    /// 일정 시간 대기 후 창을 닫는다.<br />
    /// </summary>
    public IEnumerator Close(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Closes without notifying listeners.
        Close(false);
    }

    /// <summary>
    /// 창을 닫는다.<br />
    /// 이 함수는 직접 호출하지 않고 Hide() 혹은 OnOk(), OnCancel()이 호출한다.<br />
    /// 팝업창을 닫을 때 함수 리스트 이벤트(_onClick)에 예약된 사항들을 정리할 때 Hide(), 팝업창 버튼을 누르면 OnOk(), OnCancel()이 호출한다.
    /// </summary>
    public void Close(bool alert)
    {
        // When alert is set, subscribers get false first; then every subscriber is removed, so
        // callbacks never outlive one popup.
        if (_onClick != null)
        {
            if (alert)
            {
                _onClick(false);
            }

            Delegate[] targets = _onClick.GetInvocationList();

            foreach (var target in targets)
            {
                _onClick -= (Action<bool>)target;
            }
        }

        Handler handler = transform.GetComponent<Handler>();
        if (handler != null)
            DestroyImmediate(handler);

        // Hidden last, after the handler has been destroyed.
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 버튼 중 Ok가 선택되어 스케쥴링된 게임 설정대로 처리할 때 쓰이는 함수
    /// </summary>
    public void OnOk()
    {
        // The listeners are taken before Close clears them and run after it, so a listener that
        // shows a new popup keeps that popup and its subscriptions.
        Action<bool> listeners = _onClick;
        Close(false);

        if (listeners != null)
        {
            listeners(true);
        }
    }

    /// <summary>
    /// 버튼 중 Cancel이 선택되어 스케쥴링된 게임 설정대로 처리할 때 쓰이는 함수
    /// </summary>
    public void OnCancel()
    {
        Action<bool> listeners = _onClick;
        Close(false);

        if (listeners != null)
        {
            listeners(false);
        }
    }

    #endregion

    #region 팝업 제어 핸들러
    public class Handler : MonoBehaviour
    {
        /// <summary>
        /// Walks args in order: the first string goes to Caption, each later string or null uses
        /// the next Contents slot, and a button spec sets up the buttons. Other types are skipped.
        /// </summary>
        public virtual void Show(object[] args)
        {
            var msgPopup = transform.GetComponent<MsgPopup>();

            int ci = -1;       // Contents 인덱스
            bool exist = false; // Caption, Contents의 존재 유무
            bool button = false; // Button의 사용 유무

            for (int i = 0; i < args.Length; i++)
            {
                object arg = args[i];

                // A null still takes a slot and leaves it empty; a null first in args takes slot 0
                // and means no caption.
                if (arg == null)
                {
                    if (ci >= 0)
                        msgPopup.Contents.GetChild(ci).gameObject.SetActive(false);
                    ci++;
                    continue;
                }

                string argS;

                if ((argS = arg as string) != null)
                {
                    if (ci == -1)
                    {
                        msgPopup.Caption.GetComponent<UILabel>().text.text = argS;
                        exist = true;
                    }
                    else
                    {
                        // Only Contents children 0 and 1 are expected; a third content string is
                        // out of range.
                        msgPopup.Contents.GetChild(ci).GetComponent<UIIconText>().childAlignment = TextAnchor.MiddleCenter;
                        msgPopup.Contents.GetChild(ci).GetComponent<UIIconText>().SetText(argS);
                        msgPopup.Contents.GetChild(ci).gameObject.SetActive(true);
                    }

                    ci++;
                    continue;
                }

                RDMsgPopupButtons argMpBtn;

                if ((argMpBtn = arg as RDMsgPopupButtons) != null)
                {
                    switch ((MsgPopupButtons)argMpBtn.Index)
                    {
                        case MsgPopupButtons.None:
                            break;
                        case MsgPopupButtons.Ok:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(false);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Ok).ToString();
                            break;
                        case MsgPopupButtons.OkCancel:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Cancel).ToString();
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Ok).ToString();
                            break;
                        case MsgPopupButtons.OkClose:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(false);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Ok).ToString();
                            break;
                        case MsgPopupButtons.LvupCancel:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Cancel).ToString();
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Lvup).ToString();
                            break;
                        case MsgPopupButtons.LvupClose:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(false);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Lvup).ToString();
                            break;
                        case MsgPopupButtons.Getting:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(false);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Getting).ToString();
                            break;
                        case MsgPopupButtons.GettingDoubleByAds:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Getting).ToString();
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.GettingDoubleByAds).ToString();
                            break;
                        case MsgPopupButtons.Seeing:
                            msgPopup.Buttons.GetChild(0).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(1).gameObject.SetActive(true);
                            msgPopup.Buttons.GetChild(0).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Cancel).ToString();
                            msgPopup.Buttons.GetChild(1).GetComponent<UIButton>().text.text =
                                RDStringWord.GetAt(StringWord.Seeing).ToString();
                            break;
                    }

                    // Index 0 hides the whole button bar.
                    if (argMpBtn.Index != (int)MsgPopupButtons.None)
                    {
                        button = true;
                    }
                    continue;
                }
            }

            msgPopup.Caption.gameObject.SetActive(exist);
            msgPopup.Buttons.gameObject.SetActive(button);

            // With no strings at all, both content slots get hidden.
            if (ci == -1)
                ci = 0;
            // Hides the slots that were not filled; for example caption plus one content leaves ci
            // at 1, so slot 1 is hidden.
            for (int i = ci; i < 2; i++)
            {
                msgPopup.Contents.GetChild(i).gameObject.SetActive(false);
            }

            msgPopup.Resizing();
        }
    }
    #endregion
}
