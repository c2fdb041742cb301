// The start: plays the Unity player's part. It builds the scene, runs the frame loop, and turns
// typed lines into the taps and drags that NGUI's UICamera would send.
using System;
using System.Globalization;
using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
    const int FramesPerSecond = 30;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Type(line)) return;
        Type("quit");
    }

    public static void Start()
    {
        Scene.Build();
        Run();
    }

    static void Run()
    {
        for (int i = 0; i < FramesPerSecond; i++) EngineLoop.Frame(1f / FramesPerSecond);
    }

    // Carries out one typed line, then one second of frames; false once the player quits.
    public static bool Type(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        GameObject named = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words.FirstOrDefault())
        {
            case null:
                return true;
            case "click" when named != null:
                Tap(named);
                break;
            case "drag" when named != null && words.Length == 4 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                                          && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
                Drag(named, dx, dy);
                break;
            case "click":
            case "drag":
                Console.WriteLine(named == null ? "no active object named " + words.ElementAtOrDefault(1) : "drag NAME DX DY: DX and DY are numbers");
                return true;
            case "show":
                foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(t, "");
                break;
            case "type":
                foreach (MenuBase screen in Object.FindObjectsOfType<MenuBase>()) screen.typed = rest;
                break;
            case "press":
                foreach (MenuBase screen in Object.FindObjectsOfType<MenuBase>()) screen.pressed = rest;
                break;
            case "pause":
            case "resume":
                EngineLoop.Broadcast("OnApplicationPause", words[0] == "pause");
                break;
            case "quit":
                EngineLoop.Broadcast("OnApplicationQuit");
                return false;
            default:
                Console.WriteLine("unknown word: " + words[0]);
                return true;
        }
        Run();
        return true;
    }

    static bool Disabled(GameObject go)
    {
        bool disabled = go.GetComponent<UIButton>() != null && !go.GetComponent<UIButton>().isEnabled;
        if (disabled) Console.WriteLine(go.name + " is disabled");
        return disabled;
    }

    static void Touch(Vector3 at)
    {
        UICamera.currentTouchID = 0;
        UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2(at.x, at.y) };
        UICamera.lastWorldPosition = at;
    }

    static void Tap(GameObject go)
    {
        if (Disabled(go)) return;
        Touch(go.transform.position);
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
    }

    static void Drag(GameObject go, float dx, float dy)
    {
        if (Disabled(go)) return;
        Vector3 start = go.transform.position, at = start;
        Touch(start);
        go.SendMessage("OnPress", true);
        go.SendMessage("OnDrag", new Vector2(0, 0));
        for (int i = 1; i <= 10; i++)
        {
            at = start + new Vector3(dx, dy, 0) * (i / 10f);
            Touch(at);
            go.SendMessage("OnDrag", new Vector2(dx / 10, dy / 10));
            Under(at, go)?.SendMessage("OnDragOver", go);
            EngineLoop.Frame(1f / FramesPerSecond);
        }
        go.SendMessage("OnPress", false);
        Under(at, go)?.SendMessage("OnDrop", go);
    }

    // The button whose widget holds the touch, nearest its centre where widgets overlap.
    static GameObject Under(Vector3 at, GameObject dragged)
    {
        return Object.FindObjectsOfType<UIWidget>().Where(w => w.gameObject != dragged && w.GetComponent<UIButton>() != null)
            .Select(w => (widget: w, corners: w.worldCorners))
            .Where(w => at.x >= w.corners[0].x && at.x <= w.corners[2].x && at.y >= w.corners[0].y && at.y <= w.corners[2].y)
            .OrderBy(w => Vector3.Dot(w.widget.transform.position - at, w.widget.transform.position - at)).FirstOrDefault().widget?.gameObject;
    }

    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        string line = indent + go.name + " " + t.position;
        if (go.GetComponent<UILabel>() != null) line += " \"" + go.GetComponent<UILabel>().text + "\"";
        if (go.GetComponent<UISprite>() != null) line += " [" + go.GetComponent<UISprite>().spriteName + "]";
        if (go.GetComponent<UIButton>() != null && !go.GetComponent<UIButton>().isEnabled) line += " disabled";
        if (go.GetComponent<AudioSource>() != null)
            line += " music " + (go.GetComponent<AudioSource>().isPlaying ? "playing" : "paused") + " at volume " + go.GetComponent<AudioSource>().volume + ", sound at volume " + NGUITools.soundVolume;
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
