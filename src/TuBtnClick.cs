/*
 * Runs a tutorial step that points an arrow at a button and finishes when it is clicked. StartEx
 * reads the arrow side and button name from the step's JSON Param, then places and rotates the
 * arrow next to the button the tutorial finds. It adds a one-shot click listener that hides the
 * arrow and calls Finish. If Param is not a JSON object or no button is found, the step finishes
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
using WelteDor;
using SimpleJSON;

public class TuBtnClick : TuTutorialAction
{
    public override void StartEx(SfQTutorial tutorial)
    {
        TuTutorial tu = transform.GetComponent<TuTutorial>();

        RDQTutorialElement current = tutorial.Current;
        JSONClass param = JSON.Parse(current.Param) as JSONClass;

        // Param 정보에서 적용할 매개변수를 가져온다.
        if ( param != null )
        {
            JSONData data = param["arrowloc"] as JSONData;
            // A missing arrowloc key places the arrow on the left; a missing arrowbtn key passes
            // an empty name to GetButton.
            string arrowloc = data != null ? data.Value : "left";
            data = param["arrowbtn"] as JSONData;
            string arrowbtn = data != null ? data.Value : string.Empty;

            Transform target = tu.GetButton(arrowbtn);
            if ( target != null )
            {
                // Half of the arrow's size plus half of the target's puts their edges together,
                // e.g. arrow width 40 and target width 100 give deltaX 70.
                float deltaX = ( tu.arrow.transform as RectTransform ).rect.width + ( target as RectTransform ).rect.width;
                deltaX *= 0.5f;

                float deltaY = ( tu.arrow.transform as RectTransform ).rect.height + ( target as RectTransform ).rect.height;
                deltaY *= 0.5f;

                Vector3 targetPos = target.localPosition;
                Vector3 setPos;
                Quaternion setAngle;

                if ( string.Compare(arrowloc, "left") == 0 )
                {
                    setPos = new Vector3(targetPos.x - deltaX, targetPos.y, targetPos.z);
                    setAngle = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                }
                else if ( string.Compare(arrowloc, "top") == 0 )
                {
                    setPos = new Vector3(targetPos.x, targetPos.y + deltaY, targetPos.z);
                    setAngle = Quaternion.Euler(0.0f, 0.0f, 270.0f);
                }
                else if ( string.Compare(arrowloc, "rigth") == 0 || string.Compare(arrowloc, "right") == 0 )
                {
                    setPos = new Vector3(targetPos.x + deltaX, targetPos.y, targetPos.z);
                    setAngle = Quaternion.Euler(0.0f, 0.0f, 180.0f);
                }
                else
                {
                    // Any arrowloc other than left, top or right puts the arrow below the target,
                    // rotated 90 degrees.
                    setPos = new Vector3(targetPos.x, targetPos.y - deltaY, targetPos.z);
                    setAngle = Quaternion.Euler(0.0f, 0.0f, 90.0f);
                }

                // The arrow is moved under the target's parent so its localPosition is in the same
                // space as the target's.
                tu.arrow.transform.SetParent(target.parent);
                tu.arrow.transform.localPosition = setPos;
                tu.arrow.transform.localRotation = setAngle;
                tu.arrow.SetActive(true);

                Button btn = target.GetComponent<Button>();

                if ( btn != null )
                {
                    UnityEngine.Events.UnityAction act = null;

                    act = () =>
                    {
                        var btnBtn = btn.GetComponent<BtnButton>();

                        // A click on a BtnButton that is not Enabled is ignored and the arrow
                        // stays; the listener removes itself, so Finish runs only once.
                        if (btnBtn == null || btnBtn.Enabled) { 
                            tu.arrow.SetActive(false);
                            // The arrow goes back under the tutorial, and its Image and Animator
                            // are switched back on.
                            tu.arrow.transform.SetParent(tu.transform);

                            tu.arrow.GetComponent<Image>().enabled = true;
                            tu.arrow.GetComponent<Animator>().enabled = true;

                            btn.onClick.RemoveListener(act);
                            Finish();
                        }
                    };

                    btn.onClick.AddListener(act);
                }
                else
                {
                    UIToggle tgl = target.GetComponent<UIToggle>();

                    if ( tgl != null )
                    {
                        UnityEngine.Events.UnityAction act = null;

                        act = () =>
                        {
                            // The toggle path only hides the arrow and leaves it under the
                            // target's parent.
                            tu.arrow.SetActive(false);

                            tgl.onClick.RemoveListener(act);
                            Finish();
                        };

                        tgl.onClick.AddListener(act);
                    }
                }

                // Returning here means the Finish below runs only when Param was not a JSON object
                // or no target was found.
                return;
            }
        }

        // 실수로 할당되지 않았거나 버튼을 찾지 못했다면 튜토리얼을 종료한다.
        Finish();
    }
}
