/*
 * Component with a destroyOnStart flag and a static IsLoaded flag; both serialization callbacks
 * have empty bodies.
 */
using UnityEngine;

public class GARDETRAResourcesLoader:MonoBehaviour, ISerializationCallbackReceiver
{
    public bool destroyOnStart = true;

    public static bool IsLoaded=false;

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
