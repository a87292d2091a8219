/*
 * Handles animation event callbacks; only the finished event acts, by deactivating this
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationEventLisener : MonoBehaviour {
	public void OnAnimationStarted(int value)
	{
	}
	
	public void OnAnimationPassed(int value)
	{
	}
	
	public void OnAnimationFinished (int value)
	{
		gameObject.SetActive (false);
	}
}
