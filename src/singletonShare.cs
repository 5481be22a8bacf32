/*
 * Holds one scene's gameplay state and UI references, and exposes the handlers that buttons and
 * triggers call. Start stores the instance in the static share1, calls LevelSettings for
 * GameManager's current level, then gives input, camera and minimap to the level's first machine.
 * LevelSettings picks which machines and items the level uses and sets its task text; enterVehicle
 * then cycles control through those machines. The dig, dump, drill, cutter, crane and brake
 * handlers act on the controlled machine through public flags such as handFul, dumpedSand,
 * matDumped and craneHooked. setCoroutine and the two coroutines show a dialog after one second
 * and hide it six seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RCC = RCC_CarControllerV3;

public class singletonShare : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run; each instance's Start
    /// overwrites it.
    /// </summary>
    public static singletonShare share1;
    /// <summary>
    /// Indexed by the numbers in indexesArray; dumptriggerActivated and dumpPipes also address
    /// machines[0] directly as the truck whose otherObjects hold the load.
    /// </summary>
    public GameObject[] machines;
    /// <summary>
    /// Parallel to machines; entries may be null, and each use checks for null before toggling.
    /// </summary>
    public GameObject[] machineControls; 
    public ItemVarStruct[] levelItems;
    /// <summary>
    /// Indexes into levelItems, set per level by LevelSettings.
    /// </summary>
    public int[] levelItemsIndex;
    public GameObject tempcraneBall;
    /// <summary>
    /// Machine indexes usable in the current level; the first entry is the starting machine, and
    /// enterVehicle cycles through them in order.
    /// </summary>
    public int[] indexesArray;
    public GameObject currentMachine;
    public GameObject carControls;
    public GameObject switchButton;
    public GameObject orbitTouch;
    public GameObject rccCam;
    public GameObject minimapObj;
    public GameObject sitecamerPoint;
    public Button craneHookAct; // Crane hook activation Button
    public Button handBrakeButton;
    public GameObject hook;
    public GameObject craneChain;
    public GameObject player;
    public bool inVehicle;
    /// <summary>
    /// Index into machines of the controlled machine, not a position in indexesArray.
    /// </summary>
    public int vehicleIncrement;
    /// <summary>
    /// Position within indexesArray; enterVehicle wraps it back to 0.
    /// </summary>
    public int counterIndex;

    public bool activateDigTrigger;
    public bool activateDumpTrigger;
    public bool activateDrillTrigger;
    public bool activateCutTrigger;
    public bool handFul;
    /// <summary>
    /// True while the bucket holds material; dumptriggerActivated acts only when it is set. Levels
    /// 6 and 12 start with it true, so the first dump works before any dig.
    /// </summary>
    public bool dumpedSand;
    public bool taskPointDump;
    public bool craneDestroyed;
    public bool craneHooked;
    public GameObject tempHooked;
    public GameObject hookLower;
    /// <summary>
    /// Toggled by fullBreaking; enterVehicle clears it and restores the normal sprite.
    /// </summary>
    public bool fullbreaked;
    public Sprite pressedButton;
    /// <summary>
    /// The unpressed handbrake sprite, captured in Start and again before each swap to
    /// pressedButton, so release and vehicle switching can restore it.
    /// </summary>
    public Sprite tempSprite;
    public GameObject handBreak;
    public bool inTaskPoint;
    public int dumpObjectCounter;
    public bool camSwitch;
    /// <summary>
    /// Parallel to dumpObjectheight: fillDumped raises dumpObjects[fillIncre] until its y reaches
    /// dumpObjectheight[fillIncre].
    /// </summary>
    public GameObject[] dumpObjects;
    public float[] dumpObjectheight;

    public bool matDumped;
    public int truckTrolleyCloseCount;
    public bool truckTrolleyCloseCheck;
    /// <summary>
    /// fillIncre and dumpIncre pick the entries fillDumped works on; nothing in this class changes
    /// them.
    /// </summary>
    public int fillIncre;
    public int dumpIncre;
    public GameObject dialog;
    public GameObject gsfGameControl;


	private singletonShare()
	{
	}

    /// <summary>
    /// The dialog coroutine now running, either the show or the hide stage, kept so setCoroutine
    /// can stop it.
    /// </summary>
    private IEnumerator coroutine;
    /// <summary>
    /// Task text shown by displayMainTask; it may contain rich-text color tags.
    /// </summary>
    public string mainDialog;
    public bool isMainDialogOn;

    public GameObject[] finishPoints;
    /// <summary>
    /// Index of the finish point setFinishPoint shows; nothing in this class changes it.
    /// </summary>
    public int finPointCount;

    public GameObject finCamera;
    public Material finSkybox;

    public GameObject lights;

    public int rmakerCounter;
    public int roadrollerCounter1;
    public int roadrollerCounter2;

    public Text countercuttertext;

    void Start() {
        craneHookAct.interactable = false;
        camSwitch = true;
        share1 = this;
        vehicleIncrement = 0;
        orbitTouch.SetActive(false);
        // LevelSettings overwrites vehicleIncrement with the level's first machine index, so the
        // lines below target that machine rather than machines[0]; for level 3 it becomes 2. A
        // level number outside 1 to 12 matches no case and leaves the arrays at their inspector
        // values.
        LevelSettings(GameManager.Instance.CurrentLevel);
        tempSprite = handBreak.GetComponent<Image>().sprite;
        currentMachine = machines[vehicleIncrement];
        machines[vehicleIncrement].GetComponent<MachineControl>().isControllable = true;
        rccCam.GetComponent<RCC_Camera>().SetPlayerCar(machines[vehicleIncrement]);
        minimapObj.GetComponent<bl_MiniMap>().SetTarget(machines[vehicleIncrement]);
        machines[vehicleIncrement].GetComponent<RCC>().canControl = true;
        dialog.SetActive(false);
    }

    /// <summary>
    /// Each case sets the machine indexes, item indexes and task text and queues the dialog. Levels
    /// with finish points call getFinishPoints before setFinishPoint, because setFinishPoint
    /// indexes the array getFinishPoints fills.
    /// </summary>
    public void LevelSettings(int levelNo) {
        switch(levelNo) {
            case 1:
                indexesArray = new int[] {5};
                levelItemsIndex = new int[] { 0, 2, 3 };
                mainDialog = "Level 1:   Drive the cutting machine towards the <color=#00ff00ff>green highlighted area</color>, on the minimap, and cut atleast 5 trees, from the <color=#ff0000ff>base higlighted in red</color>.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 2:
                indexesArray = new int[] { 0, 3 };
                levelItemsIndex = new int[] { 0, 2 };
                mainDialog = "Level 2:   Drive to the site indicated on the minimap and load the truck with logs for transportation.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 3:
                indexesArray = new int[] { 2 };
                levelItemsIndex = new int[] { 0, 2 };
                mainDialog = "Level 3:   Drive the drill machine to the site highlighted and break the rocks on the site.";
                setCoroutine(mainDialog);
                break;
            case 4:
                indexesArray = new int[] { 0, 3 };
                levelItemsIndex = new int[1];
                mainDialog = "Level 4:   Use the claw machine to pick up the rocks and dump them into the truck for transportation.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 5:
                indexesArray = new int[] { 4 };
                levelItemsIndex = new int[1];
                mainDialog = "Level 5:   Take the bulldozer and destroy the remaining rock debris from the site.";
                setCoroutine(mainDialog);
                break;
            case 6:
                indexesArray = new int[] { 0, 1 };
                levelItemsIndex = new int[1];
                mainDialog = "Level 6:   Take the sand excavator to the site and dig the dirt piles, and dump them into the truck.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                dumpedSand = true;
                break;
            case 7:
                indexesArray = new int[] { 5 };
                levelItemsIndex = new int[] { 1, 4, 5 };
                mainDialog = "Level 7:   Drive the cutting machine towards the <color=#00ff00ff>green highlighted area</color> and cut atleast 5 trees, from the <color=#ff0000ff>base higlighted in red</color>.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 8:
                indexesArray = new int[] { 0, 3 };
                levelItemsIndex = new int[] { 4, 5 };
                mainDialog = "Level 8:   Drive to the site indicated on the minimap and load the truck with logs for transportation.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 9:
                indexesArray = new int[] { 2 };
                levelItemsIndex = new int[] { 4, 5 };
                mainDialog = "Level 9:   Drive the drill machine to the site highlighted and break the rocks on the site.";
                setCoroutine(mainDialog);
                break;
            case 10:
                indexesArray = new int[] { 0, 3 };
                levelItemsIndex = new int[] { 5 };
                mainDialog = "Level 10:   Use the claw machine to pick up the rocks and dump them into the truck for transportation.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                break;
            case 11:
                indexesArray = new int[] { 4 };
                levelItemsIndex = new int[] { 5 };
                mainDialog = "Level 11:   Take the bulldozer and destroy the remaining rock debris from the site.";
                setCoroutine(mainDialog);
                break;
            case 12:
                indexesArray = new int[] { 0, 1 };
                levelItemsIndex = new int[] { 5 };
                mainDialog = "Level 12:   Take the sand excavator to the site and dig the dirt piles, and dump them into the truck.";
                setCoroutine(mainDialog);
                getFinishPoints();
                setFinishPoint();
                dumpedSand = true;
                break;
        } // Switch loop to set varibales based on levels   
        // Activates every machine of the level, but only the first gets its control panel and
        // becomes vehicleIncrement; level 2's {0, 3} activates machines 0 and 3 and selects 0.
        for (int m = 0; m < indexesArray.Length; m++)	{
             machines[indexesArray[m]].SetActive(true);
            if (m == 0) {
                vehicleIncrement = indexesArray[m];
                if (machineControls[indexesArray[m]] != null) {
                    machineControls[indexesArray[m]].SetActive(true);
                }
             }
		}

        // Enables each listed item; level 7 enables levelItems 1, 4 and 5. Levels 4 to 6 use new
        // int[1], which holds a single 0, so levelItems[0] is enabled.
        for (int m = 0; m < levelItemsIndex.Length; m++) {
            levelItems[levelItemsIndex[m]].item.SetActive(true);
        }

    }

    public void setSittingPrefab() {
    }

    void setVehiclePrefab() {
    }
    public void enterVehicle() {
        // Freezes the machine being left: input off and a kinematic rigidbody, so it stays where
        // it was parked.
        machines[vehicleIncrement].GetComponent<RCC>().canControl = false;
        machines[vehicleIncrement].GetComponent<MachineControl>().isControllable = false;
        machines[vehicleIncrement].GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;
        machines[vehicleIncrement].GetComponent<Rigidbody>().isKinematic = true;
        if(machineControls[vehicleIncrement] != null) {
            machineControls[vehicleIncrement].SetActive(false);
        }
        // Advances through indexesArray with wraparound; with {0, 3} and counterIndex 0 the next
        // machine is 3, then 0 again. In a one-machine level the same machine is frozen and then
        // reselected.
        counterIndex++;
        if(counterIndex >= indexesArray.Length) {
            counterIndex = 0;
        }
        vehicleIncrement = indexesArray[counterIndex];
        if(machineControls[vehicleIncrement] != null) {
            machineControls[vehicleIncrement].SetActive(true);
        }
        // Machine index 6 gets no handbrake button; every other machine shows it.
        if (vehicleIncrement == 6)
        {
            handBrakeButton.gameObject.SetActive(false);
        }
        else {
            handBrakeButton.gameObject.SetActive(true);
        }
        rccCam.GetComponent<RCC_Camera>().SetPlayerCar(machines[vehicleIncrement]);
        // Resets the view to TPS and the brake to released, matching camSwitch = true and the
        // unpressed sprite, so the new machine starts unbraked in third-person view.
        rccCam.GetComponent<RCC_Camera>().cameraMode = RCC_Camera.CameraMode.TPS;
        camSwitch = true;
        orbitTouch.SetActive(false);
        handBreak.GetComponent<Image>().sprite = tempSprite;
        fullbreaked = false;
        minimapObj.GetComponent<bl_MiniMap>().SetTarget(machines[vehicleIncrement]);

        // The new machine's physics are restored before input is enabled.
        machines[vehicleIncrement].GetComponent<Rigidbody>().isKinematic = false;
        machines[vehicleIncrement].GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        machines[vehicleIncrement].GetComponent<RCC>().canControl = true;
        machines[vehicleIncrement].GetComponent<MachineControl>().isControllable = true;
        currentMachine = machines[vehicleIncrement];
        activateDumpTrigger = false;
        activateDigTrigger = false;

        // inVehicle only ever changes here, from false to true.
        if (!inVehicle)
        {
            inVehicle = true;
            
        }
        else
        {
        }
    } // Entering a vehicle, atm only used for control switching
    /// <summary>
    /// camSwitch true means TPS with the orbit touch control hidden; each call flips to ORBIT with
    /// it shown, or back.
    /// </summary>
    public void camSitch() {
        if (camSwitch) {
            camSwitch = false;
            rccCam.GetComponent<RCC_Camera>().cameraMode = RCC_Camera.CameraMode.ORBIT;
            orbitTouch.SetActive(true);
        } else if (!camSwitch) {
            camSwitch = true;
            rccCam.GetComponent<RCC_Camera>().cameraMode = RCC_Camera.CameraMode.TPS;
            orbitTouch.SetActive(false);
        }
    }
    /// <summary>
    /// Called with the dug object: shows the bucket load, plays mechParts[1], hides the object and
    /// counts it. Setting dumpedSand lets the next dumptriggerActivated proceed.
    /// </summary>
    public void extracttriggerActivated(GameObject extracted) {
        dumpedSand = true;
        machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[0].SetActive(true); // Show sand bucket
        machines[vehicleIncrement].GetComponent<MachineControl>().mechParts[1].Play();  // Initiating animation on button click
        handFul = true;
        extracted.SetActive(false);  // disabling the dump object on trigger
        dumpObjectCounter++;
    }

    public void dumptriggerActivated() {
        if (dumpedSand) {
            dumpedSand = false;
            machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[0].SetActive(false); // hiding sand bucket
            machines[vehicleIncrement].GetComponent<MachineControl>().mechParts[0].Play(); // initiating dump animations on button click
            // Each dump lifts the truck load 0.15 units, so after four dumps it sits 0.6 above its
            // start.
            machines[0].GetComponent<MachineControl>().otherObjects[0].transform.position += new Vector3(0, 0.15f, 0);  // showing amount of sand present in truck while dumping
            machines[0].GetComponent<MachineControl>().otherObjects[0].SetActive(true);
            handFul = false;
            // GameManager's objective count decides when "Great Work!" replaces the usual dialog.
            GameManager.Instance.TaskComplete();
            if (GameManager.Instance.Objectives == 0)
            {
                setCoroutine("Great Work!");   // UI text
            }
        }
    }
    /// <summary>
    /// Sets the drill flag and runs or stops the translation cycle of parts[3] on the controlled
    /// machine; cutter does the same with rotCycle.
    /// </summary>
    public void drillDestroy(bool drill) {
        activateDrillTrigger = drill;
        machines[vehicleIncrement].GetComponent<MachineControl>().parts[3].transCycle = drill;   // starting hydraulic machine cycle movement
    } // Animating drill hydraulics
    public void cutter(bool cut) {
        activateCutTrigger = cut;
        machines[vehicleIncrement].GetComponent<MachineControl>().parts[3].rotCycle = cut;

    }
    /// <summary>
    /// Only clears the flag; it has no other effect.
    /// </summary>
    public void craneDestroy() {
        if (craneDestroyed) {
            craneDestroyed = false;
        }
    }
    public void craneHook() {    // Hooking

        // Toggles the hook. Releasing reads connectedBody from the HingeJoint several times and
        // sets it to null last, so the earlier lines still see the log.
        if (craneHooked)
        {
            craneHooked = false;

    
            hookLower.GetComponent<HingeJoint>().connectedBody.interpolation = RigidbodyInterpolation.None;  // settings the log interpolation for connection to hook
            hookLower.GetComponent<HingeJoint>().connectedBody.isKinematic = false;
            hookLower.GetComponent<HingeJoint>().connectedBody.gameObject.transform.rotation = Quaternion.identity;  //Setting the log rotation to default
            hookLower.GetComponent<HingeJoint>().connectedBody = null;  //Setting the log free from the hook 
            handFul = false;
            craneHookAct.interactable = false;  
            // After a release the drop point becomes active and tempHooked is shown again.
            taskPointDump = true;
            tempHooked.SetActive(true);
            
        }
        else if (!craneHooked)
        {
            // This branch only sets flags; it does not connect a body to the joint.
            craneHooked = true;

            taskPointDump = false;  // Taskpoint for crane
        }
    }
    public void truckDumping() {  // Dumping script
        if (matDumped) {

        }
    }
    public void dumpPipes() {  // Dumping pipes
        Debug.Log("in dumppipes");
        // Makes the first child of the truck's otherObjects[2] non-kinematic and unparents it so
        // physics takes over. Unparenting removes it from the children, so the repeated pair below
        // acts on the next child and each call releases two.
        machines[0].GetComponent<MachineControl>().otherObjects[2].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
        machines[0].GetComponent<MachineControl>().otherObjects[2].transform.GetChild(0).transform.parent = null;

        machines[0].GetComponent<MachineControl>().otherObjects[2].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
        machines[0].GetComponent<MachineControl>().otherObjects[2].transform.GetChild(0).transform.parent = null;
        matDumped = false;
    }
    public void fillDumped() { //Filling the dump object
        // Each call shrinks otherObjects[dumpIncre] of the controlled machine by 0.00004 per axis
        // while its x scale is above 0.024, then hides it; from 0.03 that takes 150 calls.
        if (machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[dumpIncre].transform.localScale.x > 0.024f)	{
             machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[dumpIncre].transform.localScale -= new Vector3(0.00004f, 0.00004f, 0.00004f);
		} else if (machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[dumpIncre].transform.localScale.x < 0.024f) {
            machines[vehicleIncrement].GetComponent<MachineControl>().otherObjects[dumpIncre].SetActive(false);
         }
        // Raises the target pile 0.03 per call until it reaches its set height; a gap of 0.3 takes
        // 10 calls. At that height the task completes, tempHooked is hidden and driving and arm
        // rotation on parts 0 and 1 are restored.
        if (dumpObjects[fillIncre].transform.position.y < dumpObjectheight[fillIncre]) {
            dumpObjects[fillIncre].transform.position += new Vector3( 0, 0.03f, 0);

        } else if (dumpObjects[fillIncre].transform.position.y >= dumpObjectheight[fillIncre]) {
            tempHooked.GetComponent<bl_MiniMapItem>().HideItem();
            tempHooked.SetActive(false);
            matDumped = false;
            GameManager.Instance.TaskComplete();
            currentMachine.GetComponent<RCC>().canControl = true;
            currentMachine.GetComponent<MachineControl>().parts[0].rotMove = true;
            currentMachine.GetComponent<MachineControl>().parts[1].rotMove = true;
        }

    }
    /// <summary>
    /// Ends a crane delivery: clears the drop flag, hides the minimap marker found on tempHooked or
    /// its children, and destroys tempHooked.
    /// </summary>
    public void taskPointTrigger() {  //Taskpoint trigger
        taskPointDump = false;
        tempHooked.GetComponentInChildren<bl_MiniMapItem>().HideItem();
        Destroy(tempHooked);
        inTaskPoint = false;

    }
    public void fullBreaking() {
        // Braking makes the rigidbody kinematic, which holds the machine in place; the current
        // sprite is saved first so release can restore it.
        if (!fullbreaked) {
            tempSprite = handBreak.GetComponent<Image>().sprite;
            fullbreaked = true;
            handBreak.GetComponent<Image>().sprite = pressedButton;   // Buttonsprite change on hold
            machines[vehicleIncrement].GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.None;
            machines[vehicleIncrement].GetComponent<Rigidbody>().isKinematic = true;   //fullbreak vehicle
        } else if (fullbreaked) {
            handBreak.GetComponent<Image>().sprite = tempSprite;
            fullbreaked = false;
            machines[vehicleIncrement].GetComponent<Rigidbody>().isKinematic = false;
            machines[vehicleIncrement].GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        }
    }
    public void destroyObject(GameObject obj) {   //Destroying object
        Destroy(obj);
    }
    public void setCoroutine(string dialogString) {
        // Any open dialog is hidden first, so the new text appears only after the delay.
        if (dialog.activeInHierarchy){
            dialog.SetActive(false);
        }
        dialog.GetComponentInChildren<Text>().text = dialogString;
        // A dialog still pending would show or hide over the new one.
        if (coroutine != null) {
            StopCoroutine(coroutine);
        }
        coroutine = timedDialog();
        StartCoroutine(coroutine);
    }
    /// <summary>
    /// Chains into timedDialogOut and stores it in coroutine, so a later setCoroutine also stops
    /// the hide stage; the dialog shows at 1 s and hides at 7 s.
    /// </summary>
    public IEnumerator timedDialog(){    //Timeddialog for showing dialog after a delay
        yield return new WaitForSeconds(1f);
        dialog.SetActive(true);
        dialog.GetComponent<AudioSource>().Play();
        coroutine = timedDialogOut();
        StartCoroutine(coroutine);
    }

    public IEnumerator timedDialogOut() {//Timeddialog for hiding dialog after a delay
        yield return new WaitForSeconds(6f);
        dialog.SetActive(false);
    }
    public void displayMainTask() {  // Dialog for maintask
        // Opens the main task only when no dialog is showing, and closes it only if it was opened
        // here; while a timed dialog is visible a press does nothing.
        if (!isMainDialogOn && !dialog.activeInHierarchy) {
            dialog.GetComponentInChildren<Text>().text = mainDialog;
            isMainDialogOn = true;
            dialog.SetActive(true);
        } else if (isMainDialogOn) {
            isMainDialogOn = false;
            dialog.SetActive(false);
        }
    }
    public void getFinishPoints() {   //finding the finish point gameobjects by tag and hiding them
        // FindGameObjectsWithTag returns only active objects, so a second call after the loop
        // hides them would find none and leave finishPoints empty.
        finishPoints = GameObject.FindGameObjectsWithTag("fin");
        for (int i = 0; i < finishPoints.Length; i++)
        {
            finishPoints[i].SetActive(false);
        }
    }
    public void setFinishPoint() {   //showing the current finish point
        Debug.Log("finish point: " + finPointCount);
        // An index past the end shows nothing.
        if(finPointCount < finishPoints.Length) {
            finishPoints[finPointCount].SetActive(true);
        }
    }
}
