using UnityEngine;

/// <summary>
/// A scene singleton: the enabled instance registers itself as Instance. Derived classes keep
/// their own Awake.
/// </summary>
public class GARDETRASingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    void OnEnable()
    {
        Instance = this as T;
    }
}
