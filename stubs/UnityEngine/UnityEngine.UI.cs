// Stand-in for the Unity engine's UnityEngine.UI namespace: only the members that the game's
// scripts read and write; nothing is drawn.
namespace UnityEngine.UI {

    public class Slider : Component { public float value; }
    public class Button : Component { public bool interactable = true; }
    public class Image : Component { public Sprite sprite; }
    public class Text : Component { public string text; }
}
