// Small helpers with which the example builds scenes and plays input, as the Unity editor and
// NGUI would.
using System.Reflection;
using UnityEngine;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
    {
        return Obj(name, parent, x, y, z).AddComponent<T>();
    }

    /// <summary>A box collider, trigger unless said otherwise, with a tag.</summary>
    public static BoxCollider Box(GameObject go, string tag, Vector3 size, bool trigger = true)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        go.tag = tag;
        return box;
    }

    public static GameObject Zone(GameObject parent, string tag, float z, float length = 2)
    {
        GameObject go = Obj(tag, parent, 0, 0, z);
        Box(go, tag, new Vector3(8, 4, length));
        return go;
    }

    public static Material Mat(string name)
    {
        return new Material { name = name };
    }

    /// <summary>A lamp with a mesh whose material is switched.</summary>
    public static VehicleLight Lamp(GameObject parent, string name, float x, float z)
    {
        VehicleLight l = Add<VehicleLight>(parent, name, x, 0.6f, z);
        l.gameObject.AddComponent<MeshRenderer>().material = Mat(name + "_off");
        l.matOn = Mat(name + "_on");
        l.matOff = Mat(name + "_off");
        return l;
    }

    /// <summary>Sets the named bool fields (an InputController's role) to true.</summary>
    public static T Flags<T>(T target, params string[] names)
    {
        foreach (string n in names) typeof(T).GetField(n).SetValue(target, true);
        return target;
    }

    // NGUI's part: the touch that is over the widget, then the event
    public static void Press(GameObject button, bool down, int touchId = 0)
    {
        UICamera.currentTouchID = touchId;
        button.SendMessage("OnPress", down);
    }

    /// <summary>A finger down for one frame, then up: NGUI's press and release.</summary>
    public static void Tap(GameObject button)
    {
        Press(button, true);
        Engine.Frame();
        Press(button, false);
    }

    public static void Click(GameObject button)
    {
        button.SendMessage("OnClick");
    }

    public static void Touch(int finger, TouchPhase phase, float x, float y, float dx = 0, float dy = 0)
    {
        Input.touches = new[] { new UnityEngine.Touch { fingerId = finger, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) } };
    }

    public static void NoTouch() { Input.touches = new UnityEngine.Touch[0]; }

    /// <summary>One finger put down, moved and lifted, a frame each, then gone.</summary>
    public static void Drag(float x, float y, float toX, float toY)
    {
        Touch(0, TouchPhase.Began, x, y);
        Engine.Frame();
        Touch(0, TouchPhase.Moved, toX, toY);
        Engine.Frame();
        Touch(0, TouchPhase.Ended, toX, toY);
        Engine.Frame();
        NoTouch();
    }
}
