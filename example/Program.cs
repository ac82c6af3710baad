// The start: boots the game as a device would on its first start and plays it from the logo, through the menu,
// into the tutorial match, printing what the player sees.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Game.Boot();
        Engine.LoadFirstScene();
        string scene = "";
        for (int frame = 0; frame < 1000 && GameObject.FindWithTag("PlayerGame") == null; frame++)
        {
            Engine.Frame();
            if (scene == Engine.ActiveScene) continue;
            scene = Engine.ActiveScene;
            Console.WriteLine("Scene loaded: " + scene);
            if (scene == "MenuMoo") Engine.Frame();
            if (scene == "MenuMoo") Console.WriteLine("  " + GameObject.Find("TextInfo").GetComponent<Text>().text + " (nickname " + PhotonNetwork.playerName + ")");
        }
        Engine.Run(1);
        GameObject cam = GameObject.FindWithTag("NewCam");
        ControllerHero hero = cam.GetComponent<ControllerHero>();
        ControllerResourse res = cam.GetComponent<ControllerResourse>();
        HP hp = hero.Player.GetComponent<HP>();
        Console.WriteLine("  player " + hp.HpBarInst.GetComponent<HPBarPosition>().TextNickName.text + " spawned at " + hero.Player.transform.position
            + ", HP " + Mathf.FloorToInt(hp._HP) + ", " + Resources(res));

        // The tutorial's first hint: touch a resource.
        GameObject tree = GameObject.FindWithTag("Wood");
        Game.Collide(hero.Player, tree);
        Console.WriteLine("  touched " + tree.name + ": next hint shown " + cam.GetComponent<SavTutVar>().Tut4.activeSelf);

        // Swing the axe at the tree.
        hero.OnUse();
        hero._Animator.Play("UdarYes");
        Engine.Frame();
        Game.Trigger(res.Axe1, tree, "OnTriggerStay2D");
        Engine.Frame();
        Console.WriteLine("  swung the axe at " + tree.name + ": " + Resources(res));

        Console.WriteLine(Engine.Errors.Count == 0 ? "No exceptions." : Engine.Errors.Count + " exception(s); the first: " + Engine.Errors[0]);
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    static string Resources(ControllerResourse res)
    {
        return "food " + res.TextFood.text + ", wood " + res.TextWood.text + ", stone " + res.TextStone.text + ", " + res.TextAge.text;
    }
}
