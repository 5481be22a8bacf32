/*
 * Holds one level item's GameObject; Scene fills one per index of singletonShare.levelItems.
 */
using UnityEngine;

[System.Serializable]
public struct ItemVarStruct {

    public GameObject item;
}
