/*
 * Builds process-wide name lookups for prefabs, animator controllers, sprites and sounds, and
 * exposes shared icon sprites. The first Awake fills static dictionaries from the Resources
 * folders in modelPath and modelPathAni and from the inspector lists spritePool and soundPool.
 * Later instances skip the filling but still become Instance, which the static sprite properties
 * read. Lookups return null for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

public class GARDETRAResources : MonoBehaviour
{
    static bool init = false;

    public string[]             modelPath;
    public string[]             modelPathAni;
    public string[]             soundPath;
    public string[] spritePath;

    static Dictionary<string, GameObject>   modelPrefabs    = new Dictionary<string, GameObject>();
    static Dictionary<string, RuntimeAnimatorController>   modelPrefabAnis    = new Dictionary<string, RuntimeAnimatorController>();
    public List<AudioClip>                  soundPool       = new List<AudioClip>();
    static Dictionary<string, AudioClip>    sounds          = new Dictionary<string, AudioClip>();
    public List<Sprite>                     spritePool = new List<Sprite>();
    static Dictionary<string, Sprite>       sprites    = new Dictionary<string, Sprite>();

    /// <summary>
    /// Set by every Awake, so the icon properties read whichever instance woke most recently; they
    /// require that some instance has already woken.
    /// </summary>
    static GARDETRAResources Instance = null;

    public Sprite _Cash;
    static public Sprite Cash { get { return Instance._Cash; } }
    public Sprite _Jewel;
    static public Sprite Jewel { get { return Instance._Jewel; } }
    public Sprite _Gold;
    static public Sprite Gold { get { return Instance._Gold; } }
    public Sprite _Lvup;
    static public Sprite Lock { get { return Instance._Lock; } }
    public Sprite _Lock;
    static public Sprite Lvup { get { return Instance._Lvup; } }
    public Sprite _Vitality;
    static public Sprite Vitality { get { return Instance._Vitality; } }
    public Sprite _ManualTap;
    static public Sprite ManualTap { get { return Instance._ManualTap; } }
    public Sprite _AutoTap;
    static public Sprite AutoTap { get { return Instance._AutoTap; } }
    public Sprite _ChkOn;
    static public Sprite ChkOn { get { return Instance._ChkOn; } }
    public Sprite _ChkOff;
    static public Sprite ChkOff { get { return Instance._ChkOff; } }

    void Awake()
    {
        Instance = this;

        // The static init flag stops another instance in a later scene from refilling the
        // dictionaries.
        if (!init)
        {
            int n;

            for (n = 0; n < modelPath.Length; n++)
            {
                GameObject[] prefabs = Resources.LoadAll<GameObject>(modelPath[n]);
                // Keys are asset names, so two assets with the same name across the listed paths
                // make Add throw.
                foreach (var p in prefabs) modelPrefabs.Add(p.name, p);
            }

            for (n = 0; n < modelPathAni.Length; n++)
            {
                RuntimeAnimatorController[] racs = Resources.LoadAll<RuntimeAnimatorController>(modelPathAni[n]);
                foreach (var p in racs) modelPrefabAnis.Add(p.name, p);
            }

            int count = spritePool.Count;
            // Sprites and sounds come only from the inspector lists of the instance that performs
            // the first fill.
            for (n = 0; n < count; n++) sprites.Add(spritePool[n].name, spritePool[n]);

            count = soundPool.Count;
            for (n = 0; n < count; n++) sounds.Add(soundPool[n].name, soundPool[n]);

            init = true;
        }
    }

    public static GameObject Instantiate(string name)
    {
        GameObject go;
        if (modelPrefabs.TryGetValue(name, out go))
            return UnityEngine.GameObject.Instantiate(go);

        return null;
    }

    public static GameObject Instantiate(string name, Vector3 position, Quaternion rotation)
    {
        GameObject go;
        if (modelPrefabs.TryGetValue(name, out go))
            return UnityEngine.GameObject.Instantiate(go, position, rotation) as GameObject;

        return null;
    }

    /// <summary>
    /// Returns a clone made by Object.Instantiate, not the shared controller asset.
    /// </summary>
    public static RuntimeAnimatorController InstantiateAni(string name)
    {
        RuntimeAnimatorController go;
        if (modelPrefabAnis.TryGetValue(name, out go))
            return UnityEngine.GameObject.Instantiate(go);

        return null;
    }

    public static AudioClip GetSound(string name)
    {
       AudioClip cs=null;
       // On a miss, TryGetValue leaves cs null, and the same holds in GetSprite.
       sounds.TryGetValue(name, out cs);

       return cs;
    }

    public static Sprite GetSprite(string name)
    {
        Sprite spr=null;
        sprites.TryGetValue(name, out spr);

        return spr;
    }
}
