/*
 * Mirrors this component's enabled state onto orignal, activating it on enable and deactivating it
 * on disable.
 */
using UnityEngine;

public class GroundDummy : MonoBehaviour
{

    public GameObject orignal;

    void OnEnable()
    {
        if (orignal != null)
        {
            orignal.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (orignal != null)
        {
            orignal.SetActive(false);
        }
    }
}
