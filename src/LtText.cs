/*
 * Base for text panels; subclasses read the public Item, which must be assigned before their
 * Start.
 */
using WelteDor;
using UnityEngine;

public class LtText : MonoBehaviour
{
    public SfItem Item;
}
