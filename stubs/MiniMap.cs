// Stand-in for the minimap asset-store package (not on any registry): only the members that the
// game's scripts call. It draws nothing; it keeps what the scripts set so that it can be read.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour {

    // The object that the minimap follows.
    public GameObject target;

    public void SetTarget(GameObject newTarget) {
        target = newTarget;
    }
}

public class bl_MiniMapItem : MonoBehaviour {

    // Whether the item's icon no longer shows on the minimap.
    public bool hidden;

    public void HideItem() {
        hidden = true;
    }
}
