/*
 * Plays the example scene through Scene.Start and Scene.Do, the same commands a player types on
 * standard input, then reads the built objects back by name and checks their state. Each test
 * begins with Scene.Start, which empties EngineLoop's object list and runs frame 0, so no test
 * depends on another's scene. Frame counts in the commands are game time at 0.02 s a frame, so 50
 * frames are one second. Some scripts are called directly through singletonShare.share1 when no
 * button command reaches them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (the scene, singletonShare.share1, GameManager.Instance).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The level start, the buttons that switch machines, camera and brake, the dialogs and the sliders.
public class MachineTests {

    static GameObject Find(string name) => Scene.Find(name);

    static void Do(params string[] lines) {
        foreach (var line in lines) Scene.Do(line);
    }

    /// <summary>
    /// Both flags must be true: RCC's canControl and MachineControl's isControllable.
    /// </summary>
    static bool Drives(string machine) {
        return Find(machine).GetComponent<RCC_CarControllerV3>().canControl && Find(machine).GetComponent<MachineControl>().isControllable;
    }

    [Fact]
    public void LevelStartShowsItsMachinesItemsFinishPointAndText() {
        // Level 2 with two objectives makes Machine0 and Machine3 active, with only Machine0
        // driven, and only the first finish point on.
        Scene.Start(2, 2);

        Assert.True(Find("Machine0").activeSelf && Find("Machine3").activeSelf);
        Assert.False(Find("Machine1").activeSelf);
        Assert.True(Drives("Machine0"));
        Assert.False(Find("Machine3").GetComponent<RCC_CarControllerV3>().canControl || Find("Machine3").GetComponent<MachineControl>().isControllable);
        Assert.True(Find("Controls0").activeSelf);
        Assert.False(Find("Controls3").activeSelf);
        Assert.True(Find("Item0").activeSelf && Find("Item2").activeSelf);
        Assert.False(Find("Item1").activeSelf);
        Assert.Equal(new[] { true, false, false }, new[] { "Finish0", "Finish1", "Finish2" }.Select(f => Find(f).activeSelf));
        Assert.False(Find("Dialog").activeSelf);

        // Start ran frame 0, so 50 more frames reach 1.0 s, and the dialog then shows the level's
        // text.
        Do("frames 50");
        Assert.True(Find("Dialog").activeSelf);
        Assert.StartsWith("Level 2:", Find("DialogText").GetComponent<Text>().text);
    }

    [Fact]
    public void EnterVehicleHandsControlCameraAndMinimapToTheNextMachine() {
        Scene.Start(2, 2);
        // With the handbrake pressed first, each switch is expected to show the brake released and
        // leave the new machine's body not kinematic.
        Do("click fullBreaking", "click enterVehicle");

        // Level 2 switches from Machine0 to Machine3 and then wraps back to Machine0.
        foreach (var (n, l) in new[] { (3, 0), (0, 3) }) {
            string now = "Machine" + n, left = "Machine" + l;
            Assert.Same(Find(now), singletonShare.share1.currentMachine);
            Assert.True(Find("Controls" + n).activeSelf);
            Assert.False(Find("Controls" + l).activeSelf);
            Assert.Same(Find(now), Find("Camera").GetComponent<RCC_Camera>().target);
            Assert.Same(Find(now), Find("Minimap").GetComponent<bl_MiniMap>().target);
            Assert.True(Drives(now));
            Assert.False(Drives(left));
            Assert.False(Find(now).GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(RigidbodyInterpolation.Interpolate, Find(now).GetComponent<Rigidbody>().interpolation);
            Assert.True(Find(left).GetComponent<Rigidbody>().isKinematic);
            Assert.Equal("released", Find("HandBrake").GetComponent<Image>().sprite.name);
            Do("click enterVehicle");
        }

        // Level 3 is expected to hand control to Machine2.
        Scene.Start(3, 1);
        Do("click enterVehicle");
        Assert.Same(Find("Machine2"), singletonShare.share1.currentMachine);
        Assert.True(Drives("Machine2"));
        Assert.False(Find("Machine2").GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void CamSitchTogglesOrbitAndThirdPersonViews() {
        Scene.Start(2, 2);
        var camera = Find("Camera").GetComponent<RCC_Camera>();

        Do("click camSitch");
        Assert.Equal(RCC_Camera.CameraMode.ORBIT, camera.cameraMode);
        Assert.True(Find("OrbitTouch").activeSelf);

        Do("click camSitch");
        Assert.Equal(RCC_Camera.CameraMode.TPS, camera.cameraMode);
        Assert.False(Find("OrbitTouch").activeSelf);
    }

    [Fact]
    public void FullBreakingHoldsTheMachineAndReleasesIt() {
        Scene.Start(2, 2);
        var image = Find("HandBrake").GetComponent<Image>();
        var shown = image.sprite;
        var body = Find("Machine0").GetComponent<Rigidbody>();

        // Three clicks are expected to turn the brake on, off and on again.
        Do("click fullBreaking");
        Assert.Same(singletonShare.share1.pressedButton, image.sprite);
        Assert.True(body.isKinematic);

        Do("click fullBreaking");
        Assert.Same(shown, image.sprite);
        Assert.False(body.isKinematic);
        Assert.Equal(RigidbodyInterpolation.Interpolate, body.interpolation);

        Do("click fullBreaking");
        Assert.True(body.isKinematic);
    }

    [Fact]
    public void DialogsShowOnTimeAndTheMainTaskOnlyWhenNoneShows() {
        Scene.Start(2, 2);
        var dialog = Find("Dialog");
        var text = Find("DialogText").GetComponent<Text>();

        // With no other dialog showing, displayMainTask toggles the main dialog.
        Do("click displayMainTask");
        Assert.True(dialog.activeSelf);
        Assert.Equal(singletonShare.share1.mainDialog, text.text);
        Do("click displayMainTask");
        Assert.False(dialog.activeSelf);

        // Set at frame 0, the timed dialog is hidden after 49 frames (0.98 s) and shows at the
        // 50th (1 s); it then stays for 300 frames (6 s), and displayMainTask does not replace its
        // text.
        singletonShare.share1.setCoroutine("Timed");
        Do("frames 49");
        Assert.False(dialog.activeSelf);
        Do("frames 1");
        Assert.True(dialog.activeSelf);
        Assert.Equal("Timed", text.text);
        Assert.True(dialog.GetComponent<AudioSource>().isPlaying);

        Do("click displayMainTask");
        Assert.Equal("Timed", text.text);
        Assert.False(singletonShare.share1.isMainDialogOn);

        Do("frames 299");
        Assert.True(dialog.activeSelf);
        Do("frames 1");
        Assert.False(dialog.activeSelf);
    }

    [Fact]
    public void SlidersMovePartsWithinTheirLimitsAndTheToolSetsTheWindows() {
        Scene.Start(2, 2);
        var parts = Find("Machine0").GetComponent<MachineControl>().parts;

        Do("press 0 0", "frames 30");
        // -30 reads back as 330, because localEulerAngles wraps each axis into [0, 360).
        Assert.Equal(360 + parts[0].minAngle, parts[0].transform.localEulerAngles.x);
        Do("press 0 1", "frames 30");
        Assert.Equal(parts[0].maxAngle, parts[0].transform.localEulerAngles.x);

        // Part 2 slides along y between minTrans 0 and maxTrans 2.
        Do("press 2 1", "frames 10");
        Assert.Equal(parts[2].maxTrans, parts[2].transform.localPosition.y);
        Do("press 2 0", "frames 10");
        Assert.Equal(parts[2].minTrans, parts[2].transform.localPosition.y);

        // Four frames take part 3 to 40, its sliderUpMin, and only then does the dig trigger turn
        // on.
        Do("press 3 1", "frames 3");
        Assert.False(singletonShare.share1.activateDigTrigger);
        Do("frames 1");
        Assert.Equal(parts[3].sliderUpMin, parts[3].transform.localEulerAngles.x);
        Assert.True(singletonShare.share1.activateDigTrigger);

        // Six more frames take it from 40 to -20, which reads as 340, the sliderDownMax, and the
        // dump trigger turns on.
        Do("press 3 0", "frames 5");
        Assert.False(singletonShare.share1.activateDumpTrigger);
        Do("frames 1");
        Assert.Equal(parts[3].sliderDownMax, parts[3].transform.localEulerAngles.x);
        Assert.True(singletonShare.share1.activateDumpTrigger);

        // A release returns the slider to 0.5 and clears move and both triggers, and the next
        // frame leaves the part at 340.
        Do("release 3", "frames 1");
        Assert.Equal(0.5f, parts[3].control.value);
        Assert.False(parts[3].move);
        Assert.False(singletonShare.share1.activateDigTrigger || singletonShare.share1.activateDumpTrigger);
        Do("frames 1");
        Assert.Equal(parts[3].sliderDownMax, parts[3].transform.localEulerAngles.x);
    }

    [Fact]
    public void DrillBobsAndCutterSpinsTheToolUntilTurnedOff() {
        Scene.Start(3, 1);
        var tool = Find("Part2_3").transform;
        float maxTrans = Find("Machine2").GetComponent<MachineControl>().parts[3].maxTrans;

        Do("click drillDestroy true", "frames 3");
        Assert.True(singletonShare.share1.activateDrillTrigger);
        // The tool's height is expected to follow Sin(Time.time * 3), since part 3's maxTrans is
        // 3.
        Assert.Equal(Mathf.Sin(Time.time * maxTrans), tool.localPosition.y);
        Do("click drillDestroy false", "frames 1");
        var stopped = tool.localPosition;
        Do("frames 2");
        Assert.Equal(stopped, tool.localPosition);

        Do("click cutter true", "frames 3");
        Assert.True(singletonShare.share1.activateCutTrigger);
        // Three frames of cutting leave z at 90 degrees, and turning the cutter off holds it
        // there.
        Assert.Equal(3 * 30, tool.localEulerAngles.z);
        Do("click cutter false", "frames 2");
        Assert.Equal(3 * 30, tool.localEulerAngles.z);
    }
}
