/*
 * Shows the attendance reward panel. On each opening it lays out one slot per configured reward,
 * cloning slots as needed, and ticks off the slots already earned in the current cycle. The reward
 * button asks the SfICheckAttendance model for the reward, animates the tick for the slot just
 * earned, and hides the panel after a short delay. Start subscribes to the model's reward notice
 * to show or hide a separate notify button, and OnDestroy removes that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using WelteDor;

public class CheckAttendance : MonoBehaviour
{
    public UILabel caption;
    public Transform contents;
    public UIButton btnOk;
    public GameObject notifyButton;

    /// <summary>
    /// Seconds between rewards, converted to ticks in Start: e.g. 86400 × 10,000,000 ticks per
    /// second = 864,000,000,000 ticks.
    /// </summary>
    public long rewardDistance = 86400;

    void Start()
    {

        caption.SetText(() => { return RDStringWord.GetAt(StringWord.AttendanceEvent); });
        btnOk.SetText(() => { return RDStringWord.GetAt(StringWord.Getting); });

        transform.gameObject.SetActive(false);
        transform.localPosition = new Vector3(0, 0);

        if (notifyButton != null)
            notifyButton.SetActive(false);


        if (SfICheckAttendance.Instance != null)
        {
            SfICheckAttendance.Instance.onNotifyRewarded += OnNotifyRewarded;
            SfICheckAttendance.Instance.rewardDistance = rewardDistance * System.TimeSpan.TicksPerSecond;
        }
    }
    void OnDestroy()
    {
        if (SfICheckAttendance.Instance != null)
            SfICheckAttendance.Instance.onNotifyRewarded -= OnNotifyRewarded;
    }
    void OnEnable()
    {
        if (notifyButton != null)
        {
            Animator ani = notifyButton.GetComponent<Animator>();
            if (ani != null)
                ani.SetBool("Trigger", false);
        }

        SfICheckAttendance model = SfICheckAttendance.Instance;

        if (model != null)
        {
            RDICheckAttendance rd = model.Data as RDICheckAttendance;
            int rewardCount = rd.Reward.Count;

            if (rewardCount > 0)
            {
                // Slots below the remainder show as completed. For example, 7 rewards and an
                // attendance count of 9 give a remainder of 2, so slots 0 and 1 are ticked. A
                // count of 7 gives 0 and clears every tick.
                int remainder = model.AttendanceCount % rewardCount;

                for (int i = 0; i < rewardCount; i++)
                {
                    Transform listItem;

                    // Existing children are reused. Missing slots are cloned from the previous
                    // child and appended under the same parent, which keeps each child index equal
                    // to its reward index. Contents needs at least one child to act as the first
                    // template, and children past the reward count are left as they are.
                    if (i < contents.childCount)
                    {
                        listItem = contents.GetChild(i);
                        listItem.localScale = Vector3.one;
                    }
                    else
                    {
                        Transform clone = contents.GetChild(i - 1);
                        listItem = Object.Instantiate(clone.gameObject).transform;
                        listItem.localScale = Vector3.one;
                        listItem.name = clone.name;
                        listItem.SetParent(clone.parent);
                    }

                    RDItem rItem = rd.Reward[i];
                    RDICoupon rCoupon = rItem as RDICoupon;

                    listItem.Find("Image").GetComponent<Image>().sprite = GARDETRAResources.GetSprite(rItem.Icon);
                    // Coupons show their value; any other reward shows 1.
                    listItem.Find("Text").GetComponent<Text>().text = rCoupon != null ? rCoupon.Value.ToString() : "1";
                    listItem.Find("Completed").gameObject.SetActive(i < remainder);
                }
            }
        }

        Animator panelAnim = transform.Find("Panel").GetComponent<Animator>();
        if (panelAnim != null)
            panelAnim.Play("MsgPopup", -1, 0);

        btnOk.interactable = true;
    }
    /// <summary>
    /// Shows the notify button and sets its Trigger parameter when IsRewarded is true on the
    /// notified item, and clears Trigger and hides the button otherwise.
    /// </summary>
    void OnNotifyRewarded(SfItem rewardedItem)
    {
        if (notifyButton != null)
        {
            SfICheckAttendance item = rewardedItem as SfICheckAttendance;
            if (item.IsRewarded == true)
            {
                notifyButton.SetActive(true);
                Animator ani = notifyButton.GetComponent<Animator>();
                if (ani != null)
                    ani.SetBool("Trigger", true);
            }
            else
            {
                Animator ani = notifyButton.GetComponent<Animator>();
                if (ani != null)
                    ani.SetBool("Trigger", false);
                notifyButton.SetActive(false);
            }
        }
    }

    public void OnClickReward()
    {
        // Stays disabled until OnEnable runs again, which blocks repeat taps while the tick
        // animates.
        btnOk.interactable = false;

        int checkIndex = -1;
        float delay = 0.0F;

        SfICheckAttendance model = SfICheckAttendance.Instance;
        if (model != null)
        {
            RDICheckAttendance rd = model.Data as RDICheckAttendance;
            int rewardCount = rd.Reward.Count;
            if (rewardCount > 0)
            {
                if (model.Reward() == RetCode.Success)
                {
                    int remainder = model.AttendanceCount % rewardCount;
                    // The slot to animate is remainder − 1, taken from AttendanceCount after
                    // Reward returns, and a remainder of 0 maps to the last slot. With 7 rewards,
                    // a count of 7 gives index 6 and a count of 9 gives index 1.
                    int childRewardCheckIndex = (remainder != 0 ? remainder - 1 : rd.Reward.Count - 1);

                    Transform slot = contents.GetChild(childRewardCheckIndex);
                    Transform check = slot.Find("Completed");

                    // The tick is moved out of its slot onto this panel while its animator plays.
                    // Hide finds it again by the name Completed and returns it to the same slot.
                    check.SetParent(this.transform);
                    check.gameObject.SetActive(true);

                    Animator ani = check.GetComponent<Animator>();
                    if (ani != null)
                        ani.enabled = true;

                    checkIndex = childRewardCheckIndex;
                    delay = 1f;
                }
            }
        }

        StartCoroutine(Hide(checkIndex, delay));
    }

    /// <summary>
    /// Waits 1 second after a successful reward, or 0 otherwise, then deactivates the panel. A
    /// rewardindex of -1 means no tick was moved out, so nothing is reparented.
    /// </summary>
    IEnumerator Hide(int rewardindex, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (rewardindex != -1)
            transform.Find("Completed").SetParent(contents.GetChild(rewardindex));

        transform.gameObject.SetActive(false);
    }
}
