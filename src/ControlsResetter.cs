/*
 * Resets a UI slider to its midpoint and switches the move flag on chosen parts of the machine
 * held in singletonShare.share1.currentMachine. ResetSlider clears the flags and SetTrigger sets
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlsResetter : MonoBehaviour
{
    public enum vehicleType { Excavator, Bulldozer, Tuck }

    public GameObject VehicleSFX;
    /// <summary>
    /// Positions into the current machine's MachineControl.parts array. Each must be in that
    /// array's range.
    /// </summary>
    public int[] indexes;
    public vehicleType v1 = vehicleType.Excavator;

    public void ResetSlider()
    {
        // Needs a Slider on this same GameObject.
        gameObject.GetComponent<Slider>().value = 0.5f;
        // With an empty indexes array only the slider changes.
        for (int i = 0; i < indexes.Length; i++)
        {
            singletonShare.share1.currentMachine.GetComponent<MachineControl>().parts[indexes[i]].move = false;
        }
        switch (v1)
        {
            case vehicleType.Excavator:
                break;
            case vehicleType.Bulldozer:
                break;
            case vehicleType.Tuck:
                break;
        }
    }
    public void SetTrigger()
    {
        for (int i = 0; i < indexes.Length; i++)
        {
            singletonShare.share1.currentMachine.GetComponent<MachineControl>().parts[indexes[i]].move = true;
        }
        switch (v1)
        {
            case vehicleType.Excavator:
                break;
            case vehicleType.Bulldozer:
                break;
            case vehicleType.Tuck:
                break;
        }
    }
}
