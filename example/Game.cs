// The engine's part, as the Unity editor and player would do it: starts the back end stand-in and points WWW at
// it, registers the scenes in build order with their builders, the prefabs and the script execution order.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    public static GameServer.Server Server { get; private set; }

    // Build order: the offline branches load scenes by index.
    public static readonly string[] SceneNames = { "Logo", "MenuMoo", "Tutorial", "Mars", "Moon", "Neptun" };

    public static void Boot()
    {
        Engine.Reset();
        if (Server == null)
        {
            Server = GameServer.Server.Start();
            Environment.SetEnvironmentVariable("WWW_SERVER", Server.Url);
        }
        // The local player's SaveVariables and HP start before the camera's ControllerResourse.
        Engine.SetOrder(typeof(SaveVariables), -2);
        Engine.SetOrder(typeof(HP), -1);
        Prefabs();
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("MenuMoo", Menu);
        Engine.RegisterScene("Tutorial", () => Match(true));
        Engine.RegisterScene("Mars", () => Match(false));
        Engine.RegisterScene("Moon", () => Match(false));
        Engine.RegisterScene("Neptun", () => Match(false));
    }

    // ---- building blocks ----

    public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        if (tag != null) g.tag = tag;
        g.SetActive(active);
        return g;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position, string tag = null)
    {
        GameObject g = Obj(name, parent, tag);
        g.transform.position = position;
        return g;
    }

    static T Ui<T>(string name, Transform parent) where T : Component, new() { return Obj(name, parent).AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Sprite Art(string name) { return new Sprite { name = name }; }

    static T[] Many<T>(int count, Func<int, T> make)
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++) items[i] = make(i);
        return items;
    }

    // Gives every unassigned field of a scene component that the scene would wire a blank placeholder: an
    // inactive object, or an object with the component asked for, or blank art. Fields the scripts fill in at
    // run time are named and left empty; script references and arrays are wired by the builders.
    static void Fill(Component c, params string[] runtime)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (Array.IndexOf(runtime, f.Name) >= 0 || !(f.GetValue(c) is null)) continue;
            string name = c.GetType().Name + "." + f.Name;
            Type t = f.FieldType;
            if (t == typeof(GameObject)) f.SetValue(c, Obj(name, c.transform, active: false));
            else if (t == typeof(Transform)) f.SetValue(c, Obj(name, c.transform).transform);
            else if (t == typeof(Sprite)) f.SetValue(c, Art(name));
            else if (t == typeof(GUISkin)) f.SetValue(c, new GUISkin());
            else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly)
                f.SetValue(c, Obj(name, c.transform).AddComponent(t));
        }
    }

    // ---- what the physics engine would report ----

    public static void Trigger(GameObject receiver, GameObject other, string message = "OnTriggerEnter2D")
    {
        receiver.SendMessage(message, other.GetComponent<Collider2D>());
    }

    public static void Collide(GameObject receiver, GameObject other, string message = "OnCollisionEnter2D")
    {
        receiver.SendMessage(message, new Collision2D(other));
    }
}
