/*
 * Button with cooldown and duration gauges that plays its click clip only when Enabled and
 * interactable are true and both the audio source and the clip are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemButton : Button {
    public Image cooldownGage = null;
    public Image durationGage = null;
    public UIMultiText multiText = null;
    public AudioSource audioSource = null;
    public AudioClip audioClip = null;
    public bool Enabled = true;

    public void OnClick() {
        if (Enabled && interactable && audioSource != null && audioClip != null) {
            audioSource.PlayOneShot(audioClip);
        }
    }
}
