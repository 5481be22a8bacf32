/*
 * Reacts to objects staying inside this task point's trigger and advances the shared game state
 * held in singletonShare. A taskPointObj completes the point once taskPointDump is set, with
 * level-specific follow-ups for levels 16 and 1. A truckDump collider latches matDumped while the
 * dump window is active, then feeds fillDumped every frame it stays. A claw inside the dig window
 * hands its carried children to pipePos and re-parents them here.
 */
using UnityEngine;

public class TaskPointCheck : MonoBehaviour {

    public int truckfillIncre;
    public int truckdumpIncre;
    public Transform pipePos;

	void Start () {
	
	}
	
	void OnTriggerStay(Collider col)
    {
        if(col.CompareTag("taskPointObj"))
        {
            // This stays true until OnTriggerExit clears it.
            singletonShare.share1.inTaskPoint=true;
            // The point completes only after taskPointDump has been set elsewhere. That flag is
            // reset below, so the point completes once.
            if(singletonShare.share1.taskPointDump)
            {
                singletonShare.share1.taskPointTrigger();
                GetComponent<bl_MiniMapItem>().HideItem();
                gameObject.SetActive(false);
                singletonShare.share1.finPointCount++;
                singletonShare.share1.taskPointDump = false;
                singletonShare.share1.craneHookAct.interactable = false;                
                GameManager.Instance.TaskComplete();
                
                // Level 16 hides the pipe marker and reveals levelItems[12] in its place.
                if (GameManager.Instance.CurrentLevel == 16)
                {
                    singletonShare.share1.setCoroutine("Great! The tunnel is set!");
                    pipePos.gameObject.SetActive(false);
                    singletonShare.share1.levelItems[12].item.SetActive(true);
                }

                if (GameManager.Instance.Objectives > 0 && GameManager.Instance.CurrentLevel==1)
                {
                    singletonShare.share1.setCoroutine("Great! Complete it for the remaining weights so the soil can be tested.");
                }

                // On level 1 with no objectives left, the machine's body is frozen, its controls
                // are hidden, and the view switches from the vehicle camera to the site camera.
                if(GameManager.Instance.Objectives == 0 && GameManager.Instance.CurrentLevel == 1)
                {
                    singletonShare.share1.currentMachine.GetComponent<Rigidbody>().isKinematic = true;
                    singletonShare.share1.machineControls[singletonShare.share1.vehicleIncrement].SetActive(false);
                    singletonShare.share1.setCoroutine("The site that you see has been finalized for the runway!");
                    singletonShare.share1.rccCam.SetActive(false);
                    singletonShare.share1.sitecamerPoint.SetActive(true);
                }
            }
        }
        else if(col.CompareTag("truckDump"))
        {
            // The latch is set on the first frame the dump window is active. It locks driving and
            // the first two parts' rotation, and copies this trigger's fill and dump increments.
            if(singletonShare.share1.activateDumpTrigger && !singletonShare.share1.matDumped)
            {
                singletonShare.share1.matDumped = true;
                singletonShare.share1.fillIncre = truckfillIncre;
                singletonShare.share1.dumpIncre = truckdumpIncre;
                singletonShare.share1.currentMachine.GetComponent<RCC_CarControllerV3>().canControl = false;
                singletonShare.share1.currentMachine.GetComponent<MachineControl>().parts[0].rotMove = false;
                singletonShare.share1.currentMachine.GetComponent<MachineControl>().parts[1].rotMove =false;
            }
            // Once matDumped is latched, fillDumped runs on every stay frame even after
            // activateDumpTrigger drops. tempHooked tells it which trigger is active.
            if(singletonShare.share1.matDumped)
            {
                singletonShare.share1.tempHooked = gameObject;
                singletonShare.share1.fillDumped();
            }
        }
        else if(col.CompareTag("claw"))
        {
            if(singletonShare.share1.activateDigTrigger)
            {
                // Backwards, since each child leaves the claw as it is placed.
                for (int i = col.gameObject.transform.childCount - 1; i >= 0; i--)
                {
                    col.gameObject.transform.GetChild(i).transform.position = pipePos.position;
                    col.gameObject.transform.GetChild(i).transform.rotation = pipePos.rotation;
                    col.gameObject.transform.GetChild(i).gameObject.GetComponent<toolTrigger>().enabled = false;
                    // Re-parenting removes the child from the claw, which lowers childCount.
                    col.gameObject.transform.GetChild(i).parent = gameObject.transform;
                    GetComponent<AudioSource>().Play();
                    // These steps sit inside the loop, so each carried child plays the sound,
                    // completes a task and advances finPointCount. For example, two children
                    // complete two tasks.
                    GetComponent<BoxCollider>().enabled = false;
                    GetComponent<MeshRenderer>().enabled = false;
                    singletonShare.share1.handFul = false;
                    GameManager.Instance.TaskComplete();
                    singletonShare.share1.finPointCount++;
                    if(GameManager.Instance.Objectives > 0)
                    {
                        singletonShare.share1.setFinishPoint();
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if(col.CompareTag("taskPointObj"))
        {
            singletonShare.share1.inTaskPoint=false;
        }
    }
}
