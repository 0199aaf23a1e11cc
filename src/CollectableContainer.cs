/*
 * Holds collectable GameObjects and activates each one through the Collectable component on it or
 * a child.
 */
using UnityEngine;

public class CollectableContainer : MonoBehaviour {
    public GameObject[] collectablesArray;

    public virtual void activateCollectableItems()
    {
        for (int lc = 0; lc < collectablesArray.Length; lc++)
        {
            collectablesArray[lc].GetComponentInChildren<Collectable>().activateCollectable();
        }
    }
}
