/*
 * Starts a scripted scene with Scene.Start, replays text commands (click, press, frames, touch)
 * through Scene.Do, then checks object state, the shared singletonShare.share1 fields and the
 * GameManager objective count. Commands run strictly in order, so each line sees the effects of
 * the ones before it. Several tests call Scene.Start again partway through and then expect
 * different starting values, such as a dump count of 1 instead of 3.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level tasks: what the contacts at the dump spot, task point and light do, and the crane,
// pipe and destroy buttons.
public class TaskTests {

    static GameObject Find(string name) => Scene.Find(name);

    /// <summary>
    /// Each line finishes in Scene.Do before the next one starts, so a sequence like press, frames,
    /// touch behaves like one continuous run.
    /// </summary>
    static void Do(params string[] lines) {
        foreach (var line in lines) Scene.Do(line);
    }

    /// <summary>
    /// Objectives is read fresh on each access, so every assert sees the count at that exact step.
    /// </summary>
    static int Objectives => GameManager.Instance.Objectives;

    [Fact]
    public void SandIsDugAndDumpedIntoTheTruck() {
        Scene.Start(6, 2);
        Do("click enterVehicle", "click extracttriggerActivated Pile0");
        Assert.True(Find("Sand1").activeSelf);
        Assert.False(Find("Pile0").activeSelf);
        Assert.True(Find("DigDust1").GetComponent<ParticleSystem>().isPlaying);

        // The first dump must raise the truck sand by exactly 0.15, so a starting y of 1.0 becomes
        // 1.15.
        float truckSand = Find("Sand0").transform.position.y;
        Do("press 3 0", "frames 2", "touch DumpSpot0 Bucket1");
        Assert.False(Find("Sand1").activeSelf);
        Assert.True(Find("Sand0").activeSelf);
        Assert.Equal(truckSand + 0.15f, Find("Sand0").transform.position.y);
        Assert.Equal(1, Objectives);

        // The bucket is already empty here because Sand1 is inactive, so a repeated dump must
        // leave both the height and the objective count unchanged.
        Do("touch DumpSpot0 Bucket1");
        Assert.Equal(truckSand + 0.15f, Find("Sand0").transform.position.y);
        Assert.Equal(1, Objectives);

        // Digging Pile0 again and dumping clears the last objective, and the 50 frames give the
        // completion dialog time to become active.
        Do("click extracttriggerActivated Pile0", "touch DumpSpot0 Bucket1", "frames 50");
        Assert.Equal(0, Objectives);
        Assert.True(Find("Dialog").activeSelf);
        Assert.Equal("Great Work!", Find("DialogText").GetComponent<Text>().text);
    }

    [Fact]
    public void ClawDropsItsRocksAtTheDumpSpotAndTheThirdMovesTheFinishPoint() {
        Scene.Start(4, 5);
        // This scene needs three dumped objects at the spot, and the claw holds three rocks, so a
        // single touch reaches the count.
        Assert.Equal(3, Find("DumpSpot0").GetComponent<dumpMaterial>().objectDumpCount);
        Do("click enterVehicle", "press 3 1", "frames 4");
        var rocks = Enumerable.Range(0, 3).Select(r => Find("Rock3_" + r)).ToArray();

        // A drop unparents every rock, gives it a Rigidbody and retags it "lights", and the first
        // finish point gives way to the second.
        Do("touch DumpSpot0 Claw3");
        foreach (var rock in rocks) {
            Assert.NotNull(rock.GetComponent<Rigidbody>());
            Assert.Equal("lights", rock.tag);
            Assert.Null(rock.transform.parent);
        }
        Assert.False(Find("Finish0").activeSelf);
        Assert.True(Find("Finish0").GetComponent<bl_MiniMapItem>().hidden);
        Assert.True(Find("Finish1").activeSelf);
        Assert.Equal(1, singletonShare.share1.finPointCount);

        // In this scene a single dump is enough, and the test expects finPointCount 3, no active
        // finish point and an empty claw afterward.
        Scene.Start(6, 2);
        Assert.Equal(1, Find("DumpSpot0").GetComponent<dumpMaterial>().objectDumpCount);
        Do("press 3 1", "frames 4", "touch DumpSpot0 Claw0");
        Assert.Equal(3, singletonShare.share1.finPointCount);
        Assert.DoesNotContain(singletonShare.share1.finishPoints, f => f.activeSelf);
        Assert.Equal(0, Find("Claw0").transform.childCount);
    }

    [Fact]
    public void TruckArmFillsAtTheTaskPointUntilTheLoadIsUp() {
        Scene.Start(2, 2);
        var load = Find("Load0").transform;
        // The first touch shrinks the load by 0.00004, so a scale of 0.03 would become 0.02996.
        float scale = load.localScale.x;
        var parts = Find("Machine0").GetComponent<MachineControl>().parts;

        // The first contact freezes the machine: driving is turned off and both parts stop
        // rotating while the load fills.
        Do("press 3 0", "frames 2", "touch TaskPoint0 Arm0");
        Assert.False(Find("Machine0").GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(parts[0].rotMove || parts[1].rotMove);
        Assert.Equal(scale - 0.00004f, load.localScale.x);
        Assert.Equal(0.03f, Find("Fill0").transform.position.y);

        // The stay contact repeats 40 times. By then the load is under 0.024 and inactive, and
        // Fill0 has reached the first dumpObjectheight entry, which completes the task and gives
        // control back.
        Do("touch TaskPoint0 Arm0 stay 40");
        Assert.False(load.gameObject.activeSelf);
        Assert.True(load.localScale.x < 0.024f);
        Assert.True(Find("Fill0").transform.position.y >= singletonShare.share1.dumpObjectheight[0]);
        Assert.False(Find("TaskPoint0").activeSelf);
        Assert.True(Find("TaskPoint0").GetComponent<bl_MiniMapItem>().hidden);
        Assert.Equal(1, Objectives);
        Assert.True(Find("Machine0").GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(parts[0].rotMove && parts[1].rotMove);
    }

    [Fact]
    public void CraneReleasesTheLogOntoTheTaskPoint() {
        Scene.Start(1, 2);
        var log = Find("Log");
        var body = log.GetComponent<Rigidbody>();
        var icon = Find("LogIcon").GetComponent<bl_MiniMapItem>();
        // While the log is hooked, touching the task point only sets inTaskPoint and leaving
        // clears it. The log is not used up.
        Do("click craneHook");
        Assert.True(singletonShare.share1.craneHooked);
        Do("touch TaskPoint0 Log");
        Assert.True(singletonShare.share1.inTaskPoint);
        Assert.True(log.activeSelf);
        Do("touch TaskPoint0 Log exit");
        Assert.False(singletonShare.share1.inTaskPoint);

        // The log is tilted here so the test can check that the release resets its rotation to
        // identity.
        log.transform.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
        // The second click releases the log: it becomes non-kinematic, the hinge lets go,
        // taskPointDump is set and the hook button is disabled.
        Do("click craneHook");
        Assert.Equal(Quaternion.identity, log.transform.rotation);
        Assert.False(body.isKinematic);
        Assert.Null(Find("HookLower").GetComponent<HingeJoint>().connectedBody);
        Assert.True(singletonShare.share1.taskPointDump);
        Assert.False(singletonShare.share1.craneHookAct.interactable);

        // A touch after the release uses up both the log and the task point, hides both minimap
        // icons and shows the completion dialog.
        Do("touch TaskPoint0 Log");
        Assert.DoesNotContain(log, EngineLoop.objects);
        Assert.True(icon.hidden);
        Assert.False(Find("TaskPoint0").activeSelf);
        Assert.True(Find("TaskPoint0").GetComponent<bl_MiniMapItem>().hidden);
        Assert.Equal(1, Objectives);
        Assert.StartsWith("Great! Complete it", Find("DialogText").GetComponent<Text>().text);

        // Running the same hook, release and touch sequence in other scenes gives each scene its
        // own dialog and side effects, such as switching to the site camera.
        Scene.Start(1, 1);
        Do("click craneHook", "click craneHook", "touch TaskPoint0 Log");
        Assert.StartsWith("The site that you see", Find("DialogText").GetComponent<Text>().text);
        Assert.True(Find("Machine5").GetComponent<Rigidbody>().isKinematic);
        Assert.False(Find("Controls5").activeSelf || Find("Camera").activeSelf);
        Assert.True(Find("SiteCamera").activeSelf);

        Scene.Start(16, 3);
        Do("click craneHook", "click craneHook", "touch TaskPoint0 Log");
        Assert.Equal("Great! The tunnel is set!", Find("DialogText").GetComponent<Text>().text);
        Assert.False(Find("PipePos0").activeSelf);
        Assert.True(Find("Item12").activeSelf);
    }

    [Fact]
    public void ClawPlacesItsRocksAtTheTaskPoint() {
        Scene.Start(4, 2);
        Do("click enterVehicle", "press 3 1", "frames 4", "touch TaskPoint0 Claw3");

        var point = Find("TaskPoint0");
        foreach (var rock in Enumerable.Range(0, 3).Select(r => Find("Rock3_" + r))) {
            Assert.Same(point.transform, rock.transform.parent);
            Assert.Equal(Find("PipePos0").transform.position, rock.transform.position);
            Assert.False(rock.GetComponent<toolTrigger>().enabled);
        }
        Assert.False(point.GetComponent<BoxCollider>().enabled || point.GetComponent<MeshRenderer>().enabled);
        Assert.True(point.GetComponent<AudioSource>().isPlaying);
        // The expected count is written as the starting 2 minus the three rocks, so placing all
        // three leaves -1.
        Assert.Equal(2 - 3, Objectives);
        Assert.Equal(3, singletonShare.share1.finPointCount);
        Assert.True(Find("Finish1").activeSelf);
        Assert.False(Find("Finish2").activeSelf);
    }

    [Fact]
    public void LightTakesControlFromAVehicleOnce() {
        Scene.Start(2, 2);
        var light = Find("Light0");

        // A bucket contact hides the light but does not count. The repeated machine enter must
        // lower the count only once, from 2 to 1.
        Do("touch Light0 Bucket0 enter");
        Assert.False(light.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, Objectives);

        Do("touch Light0 Machine0 enter", "touch Light0 Machine0 enter");
        Assert.False(Find("Machine0").GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(light.GetComponent<MeshRenderer>().enabled);
        Assert.False(light.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, Objectives);
    }

    [Fact]
    public void DumpPipesDropsTheTrucksTwoPipes() {
        Scene.Start(2, 2);
        var pipes = new[] { Find("Pipe0_0"), Find("Pipe0_1") };

        // Both pipes become non-kinematic and are detached from the truck.
        Do("click dumpPipes");
        foreach (var pipe in pipes) {
            Assert.False(pipe.GetComponent<Rigidbody>().isKinematic);
            Assert.Null(pipe.transform.parent);
        }
    }

    [Fact]
    public void DestroyObjectTakesItOutOfTheScene() {
        Scene.Start(2, 2);
        var pile = Find("Pile0");

        // Destroying the object removes it from EngineLoop.objects and also deactivates it.
        Do("click destroyObject Pile0");
        Assert.DoesNotContain(pile, EngineLoop.objects);
        Assert.False(pile.activeInHierarchy);
    }
}
