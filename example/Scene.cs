// The engine's part of the start: the scene that the Unity editor would hold, built in code (the
// objects and their Inspector values; art is blank), the frames, and the player's commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {

    /// <summary>Builds the scene for the level and its objectives, and runs the first frame.</summary>
    public static void Start(int level, int objectives) {
        // A second Start, as the tests make, begins from an empty object list and frame -1, so
        // this scene's first Frame below is frame 0 at time 0.
        EngineLoop.Reset();
        // The values are set before any Awake runs, as the Inspector's would be; Awake and Start
        // run only in the Frame at the end of this method.
        var manager = New("GameManager").AddComponent<GameManager>();
        manager.CurrentLevel = level;
        manager.Objectives = objectives;

        // The arrays are sized before Machine runs, because Machine writes its own slot m of both.
        var share = New("Share").AddComponent<singletonShare>();
        share.machines = new GameObject[7];
        share.machineControls = new GameObject[7];
        for (int m = 0; m < 7; m++) Machine(m, share);
        share.levelItems = new ItemVarStruct[13];
        // The items are made inactive, and only items 0 and 5 get a site; behaviours on inactive
        // objects get no Awake or Start until something turns them on.
        for (int i = 0; i < 13; i++) {
            share.levelItems[i].item = New("Item" + i, null, null, false);
            if (i == 0 || i == 5) Site(i, share.levelItems[i].item);
        }
        // The three finish points are active and tagged "fin", so FindGameObjectsWithTag("fin")
        // finds all of them while they stay on.
        for (int f = 0; f < 3; f++) New("Finish" + f, null, "fin").AddComponent<bl_MiniMapItem>();
        share.finishPoints = new GameObject[0];
        // dumpObjects and dumpObjectheight are parallel arrays: entry i of the second goes with
        // object i of the first.
        share.dumpObjects = new[] { New("Fill0") };
        share.dumpObjectheight = new[] { 0.6f };

        var log = New("Log", null, "taskPointObj");
        log.AddComponent<BoxCollider>();
        New("LogIcon", log).AddComponent<bl_MiniMapItem>();
        share.tempHooked = log;
        share.hookLower = New("HookLower");
        // The log's Rigidbody is made before the hinge, which needs it as its connectedBody.
        var logBody = log.AddComponent<Rigidbody>();
        logBody.isKinematic = true;
        share.hookLower.AddComponent<HingeJoint>().connectedBody = logBody;

        share.rccCam = New("Camera");
        share.rccCam.AddComponent<RCC_Camera>();
        share.minimapObj = New("Minimap");
        share.minimapObj.AddComponent<bl_MiniMap>();
        share.orbitTouch = New("OrbitTouch");
        share.sitecamerPoint = New("SiteCamera", null, null, false);
        share.dialog = New("Dialog");
        share.dialog.AddComponent<AudioSource>();
        New("DialogText", share.dialog).AddComponent<Text>();
        share.handBreak = New("HandBrake");
        // The two sprites differ only by name, so the tests and the show command tell the brake's
        // pressed and released looks apart by that name.
        share.handBreak.AddComponent<Image>().sprite = new Sprite { name = "released" };
        share.pressedButton = new Sprite { name = "pressed" };
        share.craneHookAct = New("CraneHookButton").AddComponent<Button>();
        share.handBrakeButton = New("HandBrakeButton").AddComponent<Button>();
        share.indexesArray = new[] { 3, 6 };
        share.levelItemsIndex = new[] { 0 };
        // Runs Awake, then Start, then Update for the behaviours on active objects.
        EngineLoop.Frame();
    }

    // Machine m, with its four parts, and the panel Controls{m} with its four sliders.
    static void Machine(int m, singletonShare share) {
        // Every machine starts inactive and tagged "Vehicle"; its MachineControl gets Awake only
        // once something activates it.
        var machine = New("Machine" + m, null, "Vehicle", false);
        machine.AddComponent<BoxCollider>();
        machine.AddComponent<Rigidbody>();
        machine.AddComponent<RCC_CarControllerV3>();
        var control = machine.AddComponent<MachineControl>();
        var panel = New("Controls" + m, null, null, false);
        // Parts 0, 1 and 3 rotate and part 2 slides along y; part 3 alone has checkRot, with the
        // windows 40 to 60 and 320 to 340, and the drill test expects its maxTrans of 3 as the bob
        // speed in Sin(Time.time * 3).
        control.parts = new[] {
            new PartControl { rotMove = true, axis = 0, inverse = 1, minAngle = -30, maxAngle = 60, localEuler = new Vector3(5, 0, 0) },
            new PartControl { rotMove = true, axis = 1, inverse = 1, minAngle = -45, maxAngle = 45, localEuler = new Vector3(0, 5, 0) },
            new PartControl { transMove = true, axis = 1, minTrans = 0, maxTrans = 2, localEuler = new Vector3(0, 0.5f, 0) },
            new PartControl { rotMove = true, axis = 0, inverse = 1, minAngle = -40, maxAngle = 60, localEuler = new Vector3(10, 0, 0), checkRot = true,
                sliderUpMin = 40, sliderUpMax = 60, sliderDownMin = 320, sliderDownMax = 340, maxTrans = 3 },
        };
        for (int k = 0; k < 4; k++) {
            control.parts[k].transform = New($"Part{m}_{k}", machine).transform;
            var slider = New($"Slider{m}_{k}", panel);
            control.parts[k].control = slider.AddComponent<Slider>();
            // 0.5 is the slider's middle; after a release the tests expect the slider back at 0.5.
            control.parts[k].control.value = 0.5f;
            // Each slider's ControlsResetter gets the one index k of the part it drives.
            slider.AddComponent<ControlsResetter>().indexes = new[] { k };
        }
        var pipes = New("Pipes" + m, machine);
        for (int p = 0; p < 2; p++) New($"Pipe{m}_{p}", pipes).AddComponent<Rigidbody>().isKinematic = true;
        // The order fixes the indexes: 0 is the inactive sand, 1 the load and 2 the pipes.
        control.otherObjects = new[] { New("Sand" + m, machine, null, false), New("Load" + m, machine), pipes };
        control.otherObjects[1].transform.localScale = new Vector3(0.0245f, 0.0245f, 0.0245f);
        // Index 0 is the dump dust and index 1 the dig dust.
        control.mechParts = new[] { New("DumpDust" + m, machine).AddComponent<ParticleSystem>(), New("DigDust" + m, machine).AddComponent<ParticleSystem>() };
        New("Bucket" + m, machine, "handCol").AddComponent<BoxCollider>();
        New("Arm" + m, machine, "truckDump").AddComponent<BoxCollider>();
        var claw = New("Claw" + m, machine, "claw");
        claw.AddComponent<BoxCollider>();
        // Positions add only through the parents, so with the machine at the origin the claw's
        // world position is also (0, 3, 2).
        claw.transform.localPosition = new Vector3(0, 3, 2);
        // Each rock is made at the origin and then parented; because parenting keeps the world
        // position, each ends with local position (0, -3, -2) under the claw.
        for (int r = 0; r < 3; r++) New($"Rock{m}_{r}", claw).AddComponent<toolTrigger>();
        share.machines[m] = machine;
        share.machineControls[m] = panel;
    }

    // The site that a level item holds: the dump spot, the task point, the light and a sand pile.
    static void Site(int s, GameObject item) {
        var spot = New("DumpSpot" + s, item);
        // objectDumpCount is set to 1.
        spot.AddComponent<dumpMaterial>().objectDumpCount = 1;
        spot.AddComponent<BoxCollider>();
        var point = New("TaskPoint" + s, item);
        point.transform.localPosition = new Vector3(10, 0, 5);
        var check = point.AddComponent<TaskPointCheck>();
        check.truckdumpIncre = 1;
        check.pipePos = New("PipePos" + s, point).transform;
        // This replaces the local position that parenting gave, which was the negative of the
        // point's (-10, 0, -5).
        check.pipePos.localPosition = new Vector3(0, 1, 0);
        point.AddComponent<BoxCollider>();
        point.AddComponent<MeshRenderer>();
        point.AddComponent<AudioSource>();
        point.AddComponent<bl_MiniMapItem>();
        var light = New("Light" + s, item);
        light.AddComponent<LightTrigger>();
        light.AddComponent<BoxCollider>();
        // The light's collider stays enabled while its renderer is off.
        light.AddComponent<MeshRenderer>().enabled = false;
        New("Pile" + s, item);
    }

    /// <summary>
    /// A parent at world position P leaves the new object at world (0, 0, 0) with local position
    /// -P, because setting Transform.parent keeps the world position; a null tag, as passed for the
    /// items, matches no CompareTag call.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, string tag = "Untagged", bool active = true) {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>The scene's object of that name; a destroyed one is not found.</summary>
    public static GameObject Find(string name) {
        // Returns the first object made under that name, so a duplicate name finds the older one;
        // Destroy removes an object from EngineLoop.objects, so it is no longer found.
        return EngineLoop.objects.FirstOrDefault(g => g.name == name) ?? throw new Exception("no object named " + name);
    }

    /// <summary>Runs one typed command; an error is printed, as Unity logs an exception and goes on.</summary>
    public static void Do(string line) {
        // With empty entries removed, a blank or all-space line gives no first word and does
        // nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (words.FirstOrDefault()) {
                case null: break;
                // "frames N" runs N frames; a zero or negative N runs none.
                case "frames": for (int i = int.Parse(words[1]); i > 0; i--) EngineLoop.Frame(); break;
                case "click": Click(words[1], words.Skip(2).FirstOrDefault()); break;
                case "press":
                    var slider = Slider(words[1]);
                    // The trigger is set before the value changes, so the value below already
                    // counts as a press; a missing slider index or value throws and is printed.
                    slider.GetComponent<ControlsResetter>().SetTrigger();
                    // The invariant culture reads "0.5" the same in every locale.
                    slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "release": Slider(words[1]).GetComponent<ControlsResetter>().ResetSlider(); break;
                // The kind defaults to stay and the count to 1, so "touch A B" sends one
                // OnTriggerStay.
                case "touch": Touch(Find(words[1]), Find(words[2]), words.Length > 3 ? words[3] : "stay", words.Length > 4 ? int.Parse(words[4]) : 1); break;
                case "show": Show(Find(words[1])); break;
                default: throw new Exception("unknown command " + words[0] + " (frames, click, press, release, touch, show)");
            }
        } catch (Exception e) {
            // Reflection wraps a script's exception in a TargetInvocationException; unwrapping
            // prints the script's own message.
            Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    // A button's OnClick: singletonShare's public method, with a bool or an object's name.
    static void Click(string method, string arg) {
        // DeclaredOnly leaves out the members that singletonShare inherits, such as
        // StartCoroutine, so only its own public methods can be clicked.
        var call = typeof(singletonShare).GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            ?? throw new Exception("singletonShare has no public method " + method);
        // A bool parameter parses the argument, as in "click cutter true"; any other parameter
        // gets the object of that name. With no argument, bool.Parse(null) throws and Do prints
        // the error.
        var args = call.GetParameters().Select(p => p.ParameterType == typeof(bool) ? bool.Parse(arg) : (object)Find(arg)).ToArray();
        // The call goes to singletonShare.share1.
        call.Invoke(singletonShare.share1, args);
    }

    // The current machine's slider K.
    static Slider Slider(string k) {
        // K must be 0 to 3, the four parts that Machine builds; any other K throws.
        return singletonShare.share1.currentMachine.GetComponent<MachineControl>().parts[int.Parse(k)].control;
    }

    // The physics stand-in: other's collider meets the trigger's, times times with a frame between each.
    static void Touch(GameObject trigger, GameObject other, string kind, int times) {
        if (kind != "enter" && kind != "stay" && kind != "exit") throw new Exception("touch takes enter, stay or exit");
        for (int i = 0; i < times; i++) {
            // A frame runs only between touches, so one touch runs no frame.
            if (i > 0) EngineLoop.Frame();
            // The check is repeated each time, since a handler may deactivate or destroy either
            // object; the first object found without contact stops the run.
            var why = NoContact(trigger) ?? NoContact(other);
            if (why != null) {
                Console.WriteLine("no contact: " + why);
                return;
            }
            // For "enter" this sends OnTriggerEnter with the first Collider on the other object.
            trigger.SendMessage("OnTrigger" + char.ToUpper(kind[0]) + kind.Substring(1), other.GetComponent<Collider>());
        }
    }

    static string NoContact(GameObject go) {
        var collider = go.GetComponent<Collider>();
        // Inactivity is reported before a missing or disabled collider.
        return !go.activeInHierarchy ? go.name + " is inactive" : collider == null ? go.name + " has no collider"
            : !collider.enabled ? go.name + "'s collider is disabled" : null;
    }

    static void Show(GameObject go) {
        var t = go.transform;
        Console.WriteLine($"{go.name}: active {go.activeSelf} (in the scene {go.activeInHierarchy}), parent {NameOf(t.parent)}, position {t.position}, localEulerAngles {t.localEulerAngles}, localScale {t.localScale}");
        foreach (var c in go.GetComponents<Component>()) {
            Console.WriteLine("  " + c.GetType().Name);
            foreach (var member in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)) {
                // Name, gameObject, transform and tag come from Component or Object and are left
                // out.
                if (member.DeclaringType == typeof(Component) || member.DeclaringType == typeof(UnityEngine.Object)) continue;
                // Indexed properties and methods give no type and print nothing.
                var (type, value) = member is FieldInfo f ? (f.FieldType, f.GetValue(c))
                    : member is PropertyInfo p && p.GetIndexParameters().Length == 0 ? (p.PropertyType, p.GetValue(c)) : (null, null);
                // Unity objects print by name; primitives, enums and strings print by value, and
                // other types, such as Vector3 or arrays, are skipped.
                if (typeof(UnityEngine.Object).IsAssignableFrom(type)) Console.WriteLine($"    {member.Name}: {NameOf(value)}");
                else if (type != null && (type.IsPrimitive || type.IsEnum || type == typeof(string))) Console.WriteLine($"    {member.Name}: {value}");
            }
        }
    }

    static string NameOf(object obj) {
        // A component prints as its GameObject's name; null or a non-Unity value prints "none".
        return obj is Component c ? c.gameObject.name : (obj as UnityEngine.Object)?.name ?? "none";
    }
}
