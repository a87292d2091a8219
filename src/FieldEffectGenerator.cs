/*
 * Ties items to named particle effects: an item whose base item names a UseEffect that matches an
 * entry in Effects gets handlers that activate and play that effect on use, and stop and hide it
 * on finish. Start hooks every existing item and subscribes to SfItemFactory.onCreate for items
 * created later.
 */
using UnityEngine;

public class FieldEffectGenerator : MonoBehaviour
{

    public Transform[] Effects;

    bool started = false;
    // Use this for initialization
    void Start()
    {
        if (!started)
        {
            SfItemFactory.onCreate += OnCreateItem;
            var items = SfItemFactory.GetEnumerator();
            while (items.MoveNext())
            {
                OnCreateItem(items.Current);
            }
            started = true;
        }
    }

    void OnDestroy()
    {
        // The factory's event is static and outlives this object, so its handler is taken off.
        SfItemFactory.onCreate -= OnCreateItem;
    }

    /// <summary>
    /// Clears the guard so Start hooks every current item again.
    /// </summary>
    void Reflesh()
    {
        started = false;
        Start();
    }

    void OnCreateItem(SfItem item)
    {
        if (!string.IsNullOrEmpty(item.Data.BaseItem.UseEffect))
        {
            for (int i = 0; i < Effects.Length; ++i)
            {
                // The first effect with a matching name is used, and the search stops there.
                if (Effects[i].name == item.Data.BaseItem.UseEffect)
                {
                    // Captured per match, so each handler drives the effect it was matched to.
                    Transform trans = Effects[i];
                    item.onUse += (SfItem temp) =>
                {
                    ParticleSystem ps = trans.GetComponent<ParticleSystem>();
                    if (ps != null)
                    {
                        // The object is activated before Play, because a particle system on an
                        // inactive object does not play.
                        if (!ps.transform.gameObject.activeSelf)
                        {
                            ps.transform.gameObject.SetActive(true);
                        }
                        ps.Play();
                    }
                };
                    item.onFinish += (SfItem temp) =>
                    {
                        ParticleSystem ps = trans.GetComponent<ParticleSystem>();
                        if (ps != null)
                        {
                            ps.Stop();
                            ps.transform.gameObject.SetActive(false);
                        }
                    };
                    break;
                }
            }
        }
    }
}
