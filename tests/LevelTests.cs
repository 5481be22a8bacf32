using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (the scene, singletonShare.share1, GameManager.Instance).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests {

    static GameObject Find(string name) => Scene.Find(name);

    static void Do(params string[] lines) {
        foreach (var line in lines) Scene.Do(line);
    }

    [Fact]
    public void LevelStartShowsItsMachinesItemsFinishPointAndText() {
        Scene.Start(2, 2);

        Assert.True(Find("Machine0").activeSelf);
        Assert.True(Find("Machine3").activeSelf);
        Assert.False(Find("Machine1").activeSelf);
        Assert.True(Find("Machine0").GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(Find("Machine0").GetComponent<MachineControl>().isControllable);
        Assert.False(Find("Machine3").GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(Find("Machine3").GetComponent<MachineControl>().isControllable);
        Assert.True(Find("Controls0").activeSelf);
        Assert.False(Find("Controls3").activeSelf);
        Assert.Equal(Find("Machine0"), Find("Camera").GetComponent<RCC_Camera>().target);
        Assert.True(Find("Item0").activeSelf && Find("Item2").activeSelf);
        Assert.False(Find("Item1").activeSelf);
        Assert.Equal(new[] { true, false, false }, new[] { "Finish0", "Finish1", "Finish2" }.Select(f => Find(f).activeSelf));
        Assert.False(Find("Dialog").activeSelf);

        Do("frames 50");
        Assert.True(Find("Dialog").activeSelf);
        Assert.StartsWith("Level 2:", Find("DialogText").GetComponent<Text>().text);
    }
}
