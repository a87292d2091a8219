/*
 * Plays one of the assigned clips through audioSource at volumnScale; each method first checks
 * that its clip index exists.
 */
using UnityEngine;
using System;
using WelteDor;

public class SoundEffect : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] audioClip;
    public bool isRandom = false;
    public float volumnScale = 1.0f;

    public void PlayOneShot0()
    {
        if ( audioSource != null && audioClip != null && audioClip.Length > 0 )
        {
            // Random.Range with ints excludes the maximum, so any index from 0 to Length - 1 can
            // be picked.
            if ( isRandom )
            {
                audioSource.PlayOneShot(audioClip[UnityEngine.Random.Range(0, audioClip.Length)], volumnScale);
            }
            else
            {
                audioSource.PlayOneShot(audioClip[0], volumnScale);
            }
        }
    }

    public void PlayOneShot1()
    {
        if ( audioSource != null && audioClip != null && audioClip.Length > 1 )
        {
            // Random mode still picks from the whole array, not only index 1; the length check
            // just requires at least two clips.
            if ( isRandom )
            {
                audioSource.PlayOneShot(audioClip[UnityEngine.Random.Range(0, audioClip.Length)], volumnScale);
            }
            else
            {
                audioSource.PlayOneShot(audioClip[1], volumnScale);
            }
        }
    }

    public void PlayOneShot2()
    {
        // This method ignores isRandom.
        if ( audioSource != null && audioClip != null && audioClip.Length > 2 )
        {
            audioSource.PlayOneShot(audioClip[2], volumnScale);
        }
    }
}
