/*
 * Fires the Animator triggers named in Idles one after another, in order or at random, each after
 * a randomised delay, for as long as the component is enabled.
 */
using UnityEngine;
using System.Collections;
public class AnimationController : MonoBehaviour {

	[System.Serializable]
	public struct IdleTrigger{
		public string name;
		public float interval;
	}
	

	public IdleTrigger[] Idles; 	//Trigger name
	public bool isRandomIdle = false;

	void OnEnable () {
		StartCoroutine("RunIdle");
	}

	void OnDisable () {
		StopCoroutine("RunIdle");
	}
	
	IEnumerator RunIdle() {
		Animator anim = GetComponent<Animator>();
		if (Idles.Length > 0 && anim != null)
		{
			// Starting at the last index makes the first in-order step wrap round to entry 0.
			int current = Idles.Length - 1;
			while (true)
			{
				current = isRandomIdle ? Random.Range(0, Idles.Length) : (current + 1) % Idles.Length;

				if (!string.IsNullOrEmpty(Idles[current].name) && Idles[current].interval > 0)
				{
					string trigger = Idles[current].name;
					// Intervals under 10 count as 10, then the delay varies by up to 10 either
					// way: interval 4 gives 0 to 20 seconds, interval 30 gives 20 to 40.
					float delay = Idles[current].interval > 10F ? Idles[current].interval : 10F;
					delay = Random.Range(delay - 10F, delay + 10F);

					yield return new WaitForSeconds(delay);
					anim.SetTrigger(trigger);
				}
				else
				{
					// A skipped entry waits one frame, so a list with no usable entry loops every
					// frame without ever firing.
					yield return null;
				}
			}
		}
	}
}
