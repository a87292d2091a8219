using System.Reflection;
using UnityEngine;

/// <summary>
/// The frame of the main screen. ResetText re-texts the views shown under it (their RefleshText),
/// for example after a language change. Hidden views are skipped: they cannot find their hidden
/// parts, and a tab's ItemView texts itself again when shown.
/// </summary>
public class MainFrame : MonoBehaviour
{
    public void ResetText()
    {
        foreach (var view in GetComponentsInChildren<MonoBehaviour>())
        {
            MethodInfo reflesh = view.GetType().GetMethod("RefleshText", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (reflesh != null)
                reflesh.Invoke(view, null);
        }
    }
}
