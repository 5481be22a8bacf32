using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One moving part of a machine, driven by its slider (see MachineControl).
/// </summary>
[System.Serializable]
public class PartControl {

    public bool move;
    public bool rotMove;
    public bool transMove;
    public bool rotCycle;
    public bool transCycle;
    public bool checkRot;

    public Slider control;
    public Transform transform;

    // 0 x, 1 y, 2 z
    public int axis;
    public float inverse;
    public float minAngle;
    public float maxAngle;
    public float minTrans;
    public float maxTrans;
    public float sliderUpMin;
    public float sliderUpMax;
    public float sliderDownMin;
    public float sliderDownMax;

    public Vector3 localEuler;
    public Vector3 triggerAngle;
}
