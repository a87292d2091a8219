/*
 * On Start, enables each assigned audio source only if its PlayerPrefs key ("Sound" or
 * "SoundEffect") is above zero. A missing key counts as 1, so sound is on.
 */
using UnityEngine;

public class GARDETRAAudioSystem : MonoBehaviour
{
    public AudioSource bgm;
    public AudioSource soundEffect;

    void Start()
    {
        if (bgm != null)
        {
            int sound = (PlayerPrefs.HasKey("Sound")) ? PlayerPrefs.GetInt("Sound") : 1;
            bgm.enabled = sound > 0 ? true : false;
        }

        if (soundEffect != null)
        {
            int sound = (PlayerPrefs.HasKey("SoundEffect")) ? PlayerPrefs.GetInt("SoundEffect") : 1;
            soundEffect.enabled = sound > 0 ? true : false;
        }
    }
}
