/*
 * Base toast component with empty StartEx overloads; subclasses override the forms they support.
 */
using UnityEngine;

public class NvItem : MonoBehaviour
{
	public virtual void StartEx(string text, float timeout) {}
	public virtual void StartEx(string img, string text, float timeout) {}
	public virtual void StartEx(SfItem item) {}
}
