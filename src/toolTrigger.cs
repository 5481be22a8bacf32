using UnityEngine;

/// <summary>
/// Marks an object that a claw carries; TaskPointCheck turns it off once the object is placed.
/// </summary>
public class toolTrigger : MonoBehaviour {
}
