using UnityEngine;

public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    // Set on the scene object, as in the Inspector.
    public int CurrentLevel;
    public int Objectives;

    void Awake () {
        Instance = this;
    }

    /// <summary>
    /// One task of the level is done: one objective fewer remains.
    /// </summary>
    public void TaskComplete () {
        Objectives--;
    }
}
