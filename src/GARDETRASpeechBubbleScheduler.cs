/*
 * Shows speech bubble records one after another at random intervals through a single
 * GARDETRASpeechBubble. Start resolves each record's ';'-separated target names into
 * "SpeechBubble" children of the matching targets and hides them. Run then loops forever, taking
 * records in random order and showing each on its first target whose parent is active.
 */
using System.Collections;
using UnityEngine;

public class GARDETRASpeechBubbleScheduler : MonoBehaviour {
    public Transform[] targets;
    private WelteDor.RDSpeechBubble[] speechDatas;
    private int currentSpeech;
    public GARDETRASpeechBubble speechBubble;

    // Use this for initialization
    private void Start () {
        int count = WelteDor.SfRsdData<WelteDor.RDSpeechBubble>.GetCount();
        if (count > 0) {
            speechDatas = new WelteDor.RDSpeechBubble[count];

            int i = 0;
            int pos = WelteDor.SfRsdData<WelteDor.RDSpeechBubble>.GetHeadPosition();
            while (pos > 0) {
                var data = WelteDor.SfRsdData<WelteDor.RDSpeechBubble>.GetNext(ref pos);

                // "a;b" yields two entries; names with no match stay null in TargetObj and Run
                // skips them.
                string[] tokens = data.Target.Split(';');
                data.TargetObj = new Transform[tokens.Length];
                for (int j = 0; j < tokens.Length; j++) {
                    Transform target = FindTarget(tokens[j]);
                    data.TargetObj[j] = target;
                    if (target != null) {
                        target.gameObject.SetActive(false);
                    }
                }
                speechDatas[i++] = data;
            }

            if (speechBubble != null) {
                StartCoroutine(Run());
            }
            else {
                Debug.LogWarning("Not found speech bubble");
            }
        }
    }

    private Transform FindTarget(string name) {
        for (int i = 0; i < targets.Length; i++) {
            if (targets[i].name.CompareTo(name) == 0) {
                // Returns the first entry whose name compares equal; also null when that entry has
                // no "SpeechBubble" child.
                return targets[i].Find("SpeechBubble");
            }
        }
        return null;
    }

    private IEnumerator Run() {
        currentSpeech = 0;
        
        // The first wait uses the first record's Interval, before any shuffling.
        yield return new WaitForSeconds(speechDatas[currentSpeech].Interval);

        while (true) {
            // Swaps a random record from currentSpeech onward into currentSpeech, so each pass
            // takes records in random order; the index then wraps to zero to start a new pass.
            int target = Random.Range(currentSpeech, speechDatas.Length);
            if (target != currentSpeech) {
                WelteDor.RDSpeechBubble temp = speechDatas[currentSpeech];
                speechDatas[currentSpeech] = speechDatas[target];
                speechDatas[target] = temp;
            }
            WelteDor.RDSpeechBubble speechData = speechDatas[currentSpeech];

            currentSpeech = (currentSpeech + 1) % speechDatas.Length;

            if (speechData.Enabled) {
                for (int j = 0; j < speechData.TargetObj.Length; j++) {
                    Transform t = speechData.TargetObj[j];
                    if (t != null && t.parent.gameObject.activeSelf) {
                        speechBubble.Show(t, speechData);
                        break;
                    }
                }
                if (speechBubble.gameObject.activeSelf) {
                    // The int Random.Range excludes its upper bound, hence the +1: Interval 10 and
                    // IntervalOffset 3 give a wait of 7 to 13 seconds. When nothing is showing, it
                    // retries after 1 second.
                    int interval = Random.Range(speechData.Interval - speechData.IntervalOffset, speechData.Interval + speechData.IntervalOffset + 1);
                    yield return new WaitForSeconds(interval);
                }
                else {
                    yield return new WaitForSeconds(1);
                }
            }
            else {
                // Disabled records move on after one frame.
                yield return null;
            }
        }
    }
}
