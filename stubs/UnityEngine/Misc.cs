// Stand-in for the rest of Unity the scripts use: Time, Debug, Application, SystemInfo, PlayerPrefs (in memory),
// AudioListener, sprites, the Animator (its state is the one the host plays), Animation, 2D colliders and
// collisions, and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
    }

    public enum SystemLanguage { English, Polish, Portuguese, Russian, Spanish, Ukrainian }

    public static class Application
    {
        // The host sets the device's language.
        public static SystemLanguage systemLanguage { get; set; }

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Engine.Write("OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        // The host may set another device.
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        internal static void SetString(string key, string value) { values[key] = value; }
        internal static bool HasKey(string key) { return values.ContainsKey(key); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class ScriptableObject : Object { }

    public sealed class GUISkin : ScriptableObject { }

    public sealed class Sprite : Object { }

    public class Renderer : Component { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        string state = "";

        public void SetInteger(string name, int value) { ints[name] = value; }

        // Host: the state the controller asset would be in; its tag is its name.
        public void Play(string stateName) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
    }

    public struct AnimatorStateInfo
    {
        readonly string tag;

        internal AnimatorStateInfo(string tag) { this.tag = tag; }

        public bool IsTag(string tag) { return this.tag == tag; }
    }

    public sealed class AnimationClip : Object
    {
        // Host: how long the clip plays.
        public float length;
    }

    public sealed class Animation : Behaviour
    {
        float end = -1;

        public AnimationClip clip { get; set; }

        public bool isPlaying { get { return Time.time < end; } }

        public bool Play()
        {
            if (clip == null) return false;
            end = Time.time + clip.length;
            return true;
        }

        // Plays its clip when it comes to life, as "Play Automatically" does.
        internal override void EngineAwake() { Play(); }
    }

    public class Collider2D : Behaviour { }

    public sealed class CircleCollider2D : Collider2D { }

    public sealed class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        // Host: a contact with that object, as the physics engine would report it.
        public Collision2D(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; }
    }

    public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height) { }
    }
}

// Nothing from UnityEngine.Networking is used; a type must stand in it for `using UnityEngine.Networking;`.
namespace UnityEngine.Networking
{
    static class NamespaceMarker { }
}
