/*
 * On contact with a Vehicle-tagged collider, stops that vehicle's control, shows this mesh,
 * disables its collider so it fires once, and completes a task.
 */
using UnityEngine;

public class LightTrigger : MonoBehaviour {

	void Start () {
	
	}

    private void OnTriggerEnter(Collider col)
    {
        if(col.CompareTag("Vehicle"))
        {
            col.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
            gameObject.GetComponent<MeshRenderer>().enabled = true;
            gameObject.GetComponent<BoxCollider>().enabled = false;
            GameManager.Instance.TaskComplete();
        }
    }
}
