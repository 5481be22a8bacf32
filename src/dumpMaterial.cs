/*
 * Counts objects released from the claw over this drop zone and advances the shared finish point
 * once enough have been dropped. A hand collider in the dump window triggers the shared dump
 * handler. Each released object gets physics, is retagged and is detached so it falls.
 */
using UnityEngine;

public class dumpMaterial : MonoBehaviour {

    public int objectDumpCount;
    
	void Start () {
	    // Levels 2 and 4 require 3 drops. Any other level keeps the count set in the inspector.
	    switch (GameManager.Instance.CurrentLevel)
        {
            case 2:
            case 4:
                objectDumpCount = 3;
                break;
            default:
                break;

        }
	}

    void OnTriggerStay(Collider col)
    {
        if(col.CompareTag("handCol"))
        {
            if(singletonShare.share1.activateDumpTrigger)
            {
                singletonShare.share1.dumptriggerActivated();
            }
        }
        else if(col.CompareTag("claw"))
        {
            if(singletonShare.share1.activateDigTrigger)
            {
                // Backwards, since each child leaves the claw as it falls.
                for (int i=col.gameObject.transform.childCount-1;i>=0;i--)
                {
                    // Each released child counts as one drop.
                    objectDumpCount--;
                    
                    // The check runs for every child, so once the count reaches zero every further
                    // drop advances again. For example, with a count of 3 and 4 children, the
                    // counts run 2, 1, 0, -1, and the point advances twice.
                    if(objectDumpCount <= 0)
                    {
                        // The current finish point is hidden on the minimap and deactivated before
                        // finPointCount moves to the next one.
                        singletonShare.share1.finishPoints[singletonShare.share1.finPointCount].GetComponent<bl_MiniMapItem>().HideItem();
                        singletonShare.share1.finishPoints[singletonShare.share1.finPointCount]
                        .SetActive(false);
                        singletonShare.share1.finPointCount++;
                        singletonShare.share1.setFinishPoint();
                    }
                    // A heavy, high-drag Rigidbody makes the detached object fall and settle
                    // instead of spinning.
                    col.gameObject.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                    col.gameObject.transform.GetChild(i).gameObject.GetComponent<Rigidbody>().angularDrag = 10;
                    col.gameObject.transform.GetChild(i).gameObject.GetComponent<Rigidbody>().mass = 40;
                    col.gameObject.transform.GetChild(i).gameObject.tag = "lights";
                    col.gameObject.transform.GetChild(i).parent = null;
                }
                singletonShare.share1.handFul = false;
            }
        }
        else if(col.gameObject.CompareTag("truckDump"))
        {
        }
    }
}
