// The match's world: fights, video rewards, blocks and towers, production, day and night, bots, leaderboard.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AppodealAds.Unity.Api;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class WorldTests
{
    // One axe swing that enters `target` (players and bots are hit on entry).
    static void Hit(GameObject target)
    {
        Play.Hero._Animator.Play("UdarYes");
        Engine.Frame();
        Game.Trigger(Play.Res.TypeAxe == 0 ? Play.Res.Axe1 : Play.Res.Axe2, target);
        Play.Hero._Animator.Play("UdarNo");
        Engine.Frame();
    }

    // Another player's axe blow on the local player, as his client sends it.
    static void Blow(GameObject by, int damage)
    {
        PhotonView v = by.GetComponent<PhotonView>();
        PhotonCloud.Deliver(v.owner, Play.Player.GetComponent<PhotonView>(), "OnDamageMe", damage, PhotonCloud.Local.ID, v.ownerId,
            v.owner.NickName, 1f, by.transform.position);
    }

    // Picks the item and places it; returns what was placed.
    static GameObject Place(string item, string tag = "BlockItems")
    {
        ControllerResourse res = Play.Res;
        res.food = res.wood = res.stone = 1000;
        res.OnModeItem(item);
        res.OnUseItem();
        return GameObject.FindGameObjectsWithTag(tag).Last();
    }

    // Reports `other` staying in `receiver`'s trigger for that long.
    static void Stay(GameObject receiver, GameObject other, float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            Game.Trigger(receiver, other, "OnTriggerStay2D");
            Engine.Frame();
        }
    }

    static int Arrows() { return GameObject.FindGameObjectsWithTag("Strela1").Length; }

    static int Zombies() { return GameObject.FindGameObjectsWithTag("Zombie").Length; }

    [Fact]
    public void AxeKillScoresFifteenAndAKillOnMePaysOnlyTheKillerPostsTheFeedAndHidesMe()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", Play.Player.transform.position + Vector3.right);
        GameObject carl = Play.Other("Carl", new Vector3(5, 5, 0));
        Engine.Run(0.5f);
        PhotonPlayer b = bob.GetComponent<PhotonView>().owner;

        bob.GetComponent<HP>()._HP = 20;
        Hit(bob);
        Assert.Equal(0, PlayerPrefs.GetInt("ScoreP"));
        bob.GetComponent<HP>()._HP = 10;
        Hit(bob);
        Assert.Equal(15, PlayerPrefs.GetInt("ScoreP"));
        PhotonCloud.Rpc[] blows = PhotonCloud.Sent.Where(r => r.Method == "OnDamageMe").ToArray();
        Assert.Equal(2, blows.Length);
        Assert.All(blows, r => Assert.Same(b, r.Target));
        Assert.Equal(new object[] { 10, b.ID, PhotonCloud.Local.ID, PhotonNetwork.playerName, 1f, Play.Player.transform.position }, blows[1].Args);

        // Bob's blow kills me: only Bob is sent gold, none reaches my balance or Carl.
        int gold = Game.Server.Gold(Play.Device);
        PhotonCloud.Sent.Clear();
        Play.Hp._HP = 10;
        Blow(bob, 10);
        Engine.Run(0.5f);
        string line = "'Bob' KILL '" + PhotonNetwork.playerName + "'";
        Assert.Equal(line, res._TextsKill[3].text);
        PhotonCloud.Rpc[] paid = PhotonCloud.Sent.Where(r => r.Method == "OnRPCGold").ToArray();
        Assert.NotEmpty(paid);
        Assert.All(paid, r => Assert.Same(b, r.Target));
        Assert.InRange((int)paid[0].Args[0], 2, 4);
        Assert.Equal(gold, Game.Server.Gold(Play.Device));
        Assert.False(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.False(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.False(Play.Hp.HpBarInst.activeSelf);
        Assert.True(res.MenuLeave.activeSelf);

        // One feed line per 5 s; the line hides after a while.
        Blow(carl, 10);
        Assert.Equal(line, res._TextsKill[3].text);
        Engine.Run(2.5f);
        Assert.False(res._TextsKill[3].gameObject.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ArmourTakesWholeBlowsArrowsAndBulletsBeforeHpLosesWhatTheirKindDeals()
    {
        Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Engine.Run(0.5f);
        PhotonPlayer b = bob.GetComponent<PhotonView>().owner;
        HP hp = Play.Hp;
        foreach ((string kind, int min, int max) in new[] { ("Axe", 10, 10), ("Strela", 5, 8), ("Strela2", 9, 14), ("Bullet", 14, 17) })
        {
            Action strike = () =>
            {
                if (kind == "Axe") Blow(bob, 10);
                else Game.Trigger(PhotonCloud.InstantiateAs(b, kind, Vector3.zero, Quaternion.identity), Play.Player);
            };
            hp._HP = 100;
            hp.Armor = 3;
            strike();
            Assert.Equal(100f, hp._HP);
            Assert.InRange(hp.Armor, 3 - max, 3 - min);
            strike();
            Assert.Equal(0, hp.Armor);
            Assert.InRange(hp._HP, 100 - max, 100 - min);
        }
        // The shooter's own arrow passes him by.
        GameObject own = PhotonNetwork.Instantiate("Strela", Vector3.zero, Quaternion.identity, 0);
        own.GetComponent<Strela>().IDowner = PhotonCloud.Local.ID;
        float left = hp._HP;
        Game.Trigger(own, Play.Player);
        Assert.Equal(left, hp._HP);
        Play.NoErrors();
    }

    [Fact]
    public void RewardedVideosGiveAHundredOfEachReviveAtFullHpAndPayFiveGold()
    {
        ControllerResourse res = Play.Match();
        AddResCall video = Play.Cam.GetComponent<AddResCall>();
        int food = res.food, wood = res.wood, stone = res.stone;
        video.OnShowVideo(0);
        Assert.Equal((food + 100, wood + 100, stone + 100), (res.food, res.wood, res.stone));

        Play.Hp._HP = 0;
        Engine.Frame();
        Assert.True(res.MenuLeave.activeSelf);
        video.OnShowVideo(1);
        Assert.Equal(100f, Play.Hp._HP);
        Assert.True(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.True(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Play.Hp.HpBarInst.activeSelf);
        Assert.False(res.MenuLeave.activeSelf);
        Vector3 at = Play.Player.transform.position;
        Assert.True(at.x >= -67 && at.x <= 37 && at.y >= -47 && at.y <= 13, at.ToString());
        Engine.Frame();
        Assert.True(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);

        int gold = Game.Server.Gold(Play.Device);
        video.OnShowVideo(2);
        Play.Until(() => PlayerPrefs.GetInt("Gold") == gold + 5);
        Assert.Equal(gold + 5, Game.Server.Gold(Play.Device));
        Assert.Equal(3, Appodeal.Shown.Count(t => t == Appodeal.REWARDED_VIDEO));
        Play.NoErrors();
    }

    [Fact]
    public void BlocksWearDownAndGoSpikesHurtOthersNotClanTowersShootIntrudersWallsJoin()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Engine.Run(0.5f);
        PhotonPlayer b = bob.GetComponent<PhotonView>().owner;

        // A block loses 1 to a blow, 2 to an arrow, 40 to a zombie's bite, and goes at 0 with an effect.
        GameObject block = Place("Wood");
        HPAndDamage hp = block.GetComponent<HPAndDamage>();
        Play.Hero.OnUse();
        Play.Swing(block);
        Assert.Equal(14, hp.Hp);
        Game.Trigger(PhotonNetwork.Instantiate("Strela", new Vector3(50, 50, 0), Quaternion.identity, 0), block);
        Assert.Equal(12, hp.Hp);
        Play.Hero.TimeNight = Play.Hero.RandomNight;
        Engine.Frame();
        Vector3 at = block.transform.position;
        Game.Collide(Play.Hero.Zombie1, block);
        Engine.Run(3.9f);
        Assert.Equal(12, hp.Hp);
        Engine.Run(0.2f);
        Assert.True(block == null);
        GameObject effect;
        while ((effect = GameObject.Find("Effect")) != null && effect.transform.position != at) effect.name = "Seen";
        Assert.NotNull(effect);

        // Spikes hurt other players, not their owner, nor the local player's clan.
        GameObject star = Place("Star");
        float mine = Play.Hp._HP;
        Game.Collide(star, bob, "OnCollisionStay2D");
        Game.Collide(star, Play.Player, "OnCollisionStay2D");
        Assert.Equal(98f, bob.GetComponent<HP>()._HP);
        Assert.Equal(mine, Play.Hp._HP);
        ObscuredPrefs.SetString("MyNameClan", "Wolves");
        GameObject spikes = PhotonCloud.InstantiateAs(b, "StoneMine", Vector3.zero, Quaternion.identity);
        foreach (string clan in new[] { "Wolves", "Bears" })
        {
            PhotonCloud.Deliver(b, spikes.GetComponent<PhotonView>(), "OnRPCNameClan", clan, b.ID);
            Game.Collide(spikes, Play.Player, "OnCollisionStay2D");
        }
        Assert.Equal(mine - 2, Play.Hp._HP);

        // A tower shoots four arrows each 2.5 s at bots and other players in range, never at its owner.
        GameObject top = Place("Tower", "Tower").transform.GetChild(0).gameObject;
        Assert.Equal(PhotonCloud.Local.ID, top.GetComponent<Tower>().IDowner);
        Stay(top, Play.Player, 3);
        Assert.Equal(0, Arrows());
        GameObject bot = GameObject.FindWithTag("PlayerBot");
        Stay(top, bot, 2.4f);
        Assert.Equal(0, Arrows());
        Stay(top, bot, 0.2f);
        Assert.Equal(4, Arrows());
        Engine.Run(2);
        GameObject his = PhotonCloud.InstantiateAs(b, "TowerBlock", Vector3.zero, Quaternion.identity).transform.GetChild(0).gameObject;
        PhotonCloud.Deserialize(his.GetComponent<PhotonView>(), new object[] { b.ID });
        Stay(his, Play.Player, 2.6f);
        Assert.Equal(4, Arrows());

        // A wall piece joins a neighbouring block, not its own.
        GameObject joint = Place("Zabor").transform.GetChild(0).gameObject;
        Zabor wall = joint.GetComponent<Zabor>();
        Game.Trigger(joint, wall.MyParentBlock, "OnTriggerStay2D");
        Assert.False(wall.EnableBlock.activeSelf);
        Game.Trigger(joint, star, "OnTriggerStay2D");
        Engine.Frame();
        Assert.True(wall.EnableBlock.activeSelf);
        Assert.True(joint.GetComponent<Zabor>() == null);
        Play.NoErrors();
    }

    [Fact]
    public void MillsFarmsAndBonfiresProduceHpDrainsWaterSlowsArmourRegrows()
    {
        ControllerResourse res = Play.Match();
        HP hp = Play.Hp;
        Place("Melnic");
        int points = res.points;
        Engine.Run(3.1f);
        Assert.Equal(points + 3, res.points);
        res.age = 17;
        res.countAge = 51;
        Engine.Frame();
        points = res.points;
        Engine.Run(3.1f);
        Assert.Equal(points + 6, res.points);

        GameObject farm = Place("Pets");
        Engine.Frame();
        Assert.Equal(1, Enumerable.Range(0, 3).Count(i => farm.transform.GetChild(i).gameObject.activeSelf));
        int food = res.food;
        Engine.Run(10.05f);
        Assert.Equal(food + 2, res.food);

        hp._HP = 50;
        Engine.Run(15, 0.1f);
        Assert.Equal(49f, hp._HP, 2);
        GameObject fire = Place("BonFire", "BonFire");
        Game.Trigger(Play.Player, fire);
        Engine.Run(10, 0.1f);
        Assert.Equal(49 + 15 - 10 / 15f, hp._HP, 2);
        Game.Trigger(Play.Player, fire, "OnTriggerExit2D");
        Engine.Run(164, 0.1f);
        Assert.False(fire == null);
        Engine.Run(6.1f, 0.1f);
        Assert.True(fire == null);

        GameObject water = GameObject.FindWithTag("WaterStopping");
        Game.Trigger(Play.Player, water);
        Assert.Equal(0.00055f, Play.Hero.speed);
        Game.Trigger(Play.Player, water, "OnTriggerExit2D");
        Assert.Equal(0.001f, Play.Hero.speed);

        res.age = 13;
        res.countAge = 51;
        Engine.Frame();
        Assert.Equal(100, hp.Armor);
        hp.Armor = 50;
        Engine.Run(10.05f);
        Assert.Equal(55, hp.Armor);
        Play.NoErrors();
    }
}
