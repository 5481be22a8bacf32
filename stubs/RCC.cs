// Stand-in for the Realistic Car Controller asset-store package (not on any registry): only the
// members that the game's scripts call. It drives and films nothing; it keeps what the scripts set
// so that it can be read.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {

    // Whether the player's input drives the machine.
    public bool canControl;
}

public class RCC_Camera : MonoBehaviour {

    public enum CameraMode { TPS, ORBIT }

    public CameraMode cameraMode;
    public GameObject target;

    // The camera follows that machine from now on.
    public void SetPlayerCar(GameObject car) {
        target = car;
    }
}
