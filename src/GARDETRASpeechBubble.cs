/*
 * Drives one reusable speech bubble that follows a target Transform on screen. Show stores the
 * message, shows a " ! " placeholder sized to fit, and starts a coroutine. Each frame the
 * coroutine moves the bubble, and its icon or arrow, over the target until the duration runs out
 * or the target's parent is hidden. OnClick then reveals the stored text. For a record with
 * rewards it also builds the items and passes them to onRewardEvent. speechData, target,
 * elapsedTime and realText are shared by Show, the coroutine and OnClick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GARDETRASpeechBubble : MonoBehaviour {
    [SerializeField] private float duration = 0f;
    
    public Transform arrow;
    public Transform icon;
    public Image backgroud;
    [SerializeField] private Text text = null;
    private string realText;

    /// <summary>
    /// Set only by the record overload of Show, so OnClick grants rewards just for bubbles shown
    /// from a record.
    /// </summary>
    private WelteDor.RDSpeechBubble speechData = null;
    [System.Serializable] public class RewardEvent : UnityEngine.Events.UnityEvent<Transform, SfItem[]> { }
    [SerializeField] public RewardEvent onRewardEvent = null;

    private Transform target;
    private float elapsedTime;
    private LayoutElement layout = null;

	private void Start () {
        // Calls Init on every speech bubble record, walking from the head position while GetNext
        // leaves pos above zero.
        int pos = WelteDor.SfRsdData<WelteDor.RDSpeechBubble>.GetHeadPosition();
        while (pos > 0) {
            var data = WelteDor.SfRsdData<WelteDor.RDSpeechBubble>.GetNext(ref pos);
            data.Init();
        }
        text.text = "Speech Bubble";
        layout = GetComponent<LayoutElement>();
        gameObject.SetActive(false);

        if (arrow != null) {
            arrow.gameObject.SetActive(false);
        }
        if (icon != null) {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every call updates target, duration, timer and text. If the bubble is already visible it
    /// returns before starting a coroutine, so the running one keeps going with the new target and
    /// a reset timer.
    /// </summary>
    public void Show(Transform target, WelteDor.RDSpeechBubble data) {
        speechData = data;

        Vector3 v1 = Camera.main.ScreenToWorldPoint(new Vector3(360f, 640f, 0));
        this.target = target;
        this.duration = data.Duration;
        elapsedTime = 0;
        target.gameObject.SetActive(true);
        realText = data.Desc;
        // The placeholder is shown first and the layout is sized to it plus 20 units on each axis;
        // OnClick later swaps in realText and resizes.
        text.text = " ! ";
        layout.preferredWidth = (text.preferredWidth + 20);
        layout.preferredHeight = (text.preferredHeight + 20);
        
        if (gameObject.activeSelf) {
            return;
        }

        gameObject.SetActive(true);

        // With an icon, the background and text stay hidden until a click; without one, only the
        // arrow is shown.
        if (icon != null) {
            icon.gameObject.SetActive(true);
            backgroud.enabled = false;
            text.gameObject.SetActive(false);
        }
        else if (arrow != null) {
            arrow.gameObject.SetActive(true);
        }

        StartCoroutine(Show());
    }

    /// <summary>
    /// Same steps as the record overload but with plain text and no record, so a click reveals the
    /// text without rewards.
    /// </summary>
    public void Show(Transform target, string text, float duration) {
        speechData = null;

        Vector3 v1 = Camera.main.ScreenToWorldPoint(new Vector3(360f, 640f, 0));
        this.target = target;
        this.duration = duration;
        elapsedTime = 0;
        target.gameObject.SetActive(true);
        realText = text;
        this.text.text = " ! ";
        layout.preferredWidth = (this.text.preferredWidth + 20);
        layout.preferredHeight = (this.text.preferredHeight + 20);

        if (gameObject.activeSelf) {
            return;
        }

        gameObject.SetActive(true);

        if (icon != null) {
            icon.gameObject.SetActive(true);
            backgroud.enabled = false;
            this.text.gameObject.SetActive(false);
        }
        else if (arrow != null) {
            arrow.gameObject.SetActive(true);
        }

        StartCoroutine(Show());
    }

    private IEnumerator Show() {
        var t = transform as RectTransform;
        var p = t.parent.transform as RectTransform;
        while (elapsedTime < duration && target.parent.gameObject.activeSelf) {
            var v1 = Camera.main.WorldToScreenPoint(target.position);
            // Converts screen pixels to the parent's units: with Screen.width 1080 and a parent
            // 720 wide, x 540 becomes 360.
            v1.x = (v1.x * p.rect.width / Screen.width);
            v1.y = (v1.y * p.rect.height / Screen.height);
            v1.z = 0;

            if (icon != null) {
                icon.localPosition = v1;
            }
            if (arrow != null) {
                arrow.localPosition = v1;
            }

            // Shifts the bubble left of the target point and clamps it so its right edge stays
            // inside the parent: parent width 720, preferred width 100 and x 650 give 620.
            v1.x -= 26.5f;
            if ((v1.x + layout.preferredWidth) > p.rect.width) {
                v1.x = p.rect.width - layout.preferredWidth;
            }

            t.localPosition = v1;
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        speechData = null;
        gameObject.SetActive(false);
        if (arrow != null) {
            arrow.gameObject.SetActive(false);
        }
        if (icon != null) {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reward items are created, unlocked and used before onRewardEvent receives them with the
    /// target; resetting elapsedTime gives the revealed text the full duration again.
    /// </summary>
    public void OnClick(GameObject obj) {
        if (speechData != null) {
            WelteDor.RDRandomBoxItem item = speechData.Rewards;
            if (item != null && item.Item.Count > 0) {
                SfItem[] items = new SfItem[item.Item.Count];
                for (int i = 0; i < items.Length; i++) {
                    SfItem one = SfItemFactory.Create(item.Item[i]);
                    one.Unlock();
                    one.Use();
                    items[i] = one;
                }
                
                if (onRewardEvent != null) {
                    onRewardEvent.Invoke(target, items);
                }
            }
            elapsedTime = 0;
            speechData = null;
            if (icon != null) {
                icon.gameObject.SetActive(false);
                backgroud.enabled = true;
                text.gameObject.SetActive(true);
                if (arrow != null) {
                    arrow.gameObject.SetActive(true);
                }
            }
        }
        text.text = realText;
        layout.preferredWidth = (text.preferredWidth + 20);
        layout.preferredHeight = (text.preferredHeight + 20);
        obj.SetActive(false);
    }
}
