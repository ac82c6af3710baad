// Plays the game through the example's scenes: boots it, runs frames until something holds, and reaches into the
// scene the way a player's presses and the engine's contacts would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static void Until(Func<bool> done, float seconds = 10, float dt = 0.02f)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i * dt < seconds, "timed out in scene " + Engine.ActiveScene + ": " + string.Join(" | ", Engine.Log.Skip(Math.Max(0, Engine.Log.Count - 5))));
            Engine.Frame(dt);
        }
    }

    // A device that has done the tutorial, at the connected menu.
    public static WorkerMenu Menu(bool tutorialDone = true)
    {
        Game.Boot();
        if (tutorialDone) PlayerPrefs.SetInt("Tutorials", 1);
        Engine.LoadFirstScene();
        Until(() => Engine.ActiveScene == "MenuMoo");
        Until(() => PhotonNetwork.connected);
        Engine.Frame();
        return GameObject.Find("Menu").GetComponent<WorkerMenu>();
    }

    public static InputField Field(string text)
    {
        InputField field = Game.Obj("Field").AddComponent<InputField>();
        field.text = text;
        return field;
    }

    // The local player in a new room of a map, as master client, with the bots spawned.
    public static ControllerResourse Match()
    {
        Menu().GetComponent<Menu>().OnConnectNewRoom(Field("Room" + Engine.FrameCount));
        return InScene();
    }

    // The first start: the menu makes the tutorial's room and loads it.
    public static ControllerResourse Tutorial()
    {
        Menu(false);
        return InScene();
    }

    public static ControllerResourse InScene()
    {
        Until(() => GameObject.FindWithTag("NewCam") != null && Hero.Player != null && Res.Axe2 != null);
        return Res;
    }

    public static GameObject Cam { get { return GameObject.FindWithTag("NewCam"); } }
    public static ControllerResourse Res { get { return Cam.GetComponent<ControllerResourse>(); } }
    public static ControllerHero Hero { get { return Cam.GetComponent<ControllerHero>(); } }
    public static GameObject Player { get { return Hero.Player; } }
    public static HP Hp { get { return Player.GetComponent<HP>(); } }
    public static string Device { get { return SystemInfo.deviceUniqueIdentifier; } }

    // Another client's player in the room, as this client holds it.
    public static GameObject Other(string nickName, Vector3 position)
    {
        PhotonPlayer other = PhotonCloud.JoinRoom(nickName);
        return PhotonCloud.InstantiateAs(other, "Player", position, Quaternion.Euler(-90, 0, 0));
    }

    // One swing of the axe that touches `target`.
    public static void Swing(GameObject target)
    {
        GameObject axe = Res.TypeAxe == 0 ? Res.Axe1 : Res.Axe2;
        Hero._Animator.Play("UdarYes");
        Engine.Frame();
        Game.Trigger(axe, target, "OnTriggerStay2D");
        Hero._Animator.Play("UdarNo");
        Engine.Frame();
    }

    // What a device asks of the back end, as another client would.
    public static string Post(string op, string device, string team = "")
    {
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", op);
        form.AddField("IdDevice", device);
        form.AddField("TeamName", team);
        return new WWW("https://www.game-backend.example/setget.php", form).text;
    }

    // Runs `play` with the back end out of reach: every request fails, as WWW reports it.
    public static void WithoutBackEnd(Action play)
    {
        Environment.SetEnvironmentVariable("WWW_SERVER", null);
        try { play(); }
        finally { Environment.SetEnvironmentVariable("WWW_SERVER", Game.Server.Url); }
    }

    // No script threw, and no request to the back end went out in plain HTTP.
    public static void NoErrors()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        Assert.DoesNotContain(Engine.Log, line => line.StartsWith("WWW http:"));
    }
}
