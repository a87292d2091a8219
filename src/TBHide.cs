/*
 * Deactivates this object when HideCBT is called; the argument is ignored.
 */
using UnityEngine;

public class TBHide : MonoBehaviour
{
    public void HideCBT(Object obj)
    {
        gameObject.SetActive(false);
    }
}
