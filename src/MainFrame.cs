using System.Reflection;
using UnityEngine;

/// <summary>
/// The frame of the main screen. ResetText re-texts every view under it (their RefleshText), for
/// example after a language change.
/// </summary>
public class MainFrame : MonoBehaviour
{
    public void ResetText()
    {
        foreach (var view in GetComponentsInChildren<MonoBehaviour>(true))
        {
            MethodInfo reflesh = view.GetType().GetMethod("RefleshText", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (reflesh != null)
                reflesh.Invoke(view, null);
        }
    }
}
