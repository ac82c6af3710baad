// The match's world: fights, video rewards, blocks and towers, production, day and night, bots, leaderboard.
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts from Play.Match and ends with Play.NoErrors; the static helpers below drive
/// the local hero's swing, other players' RPCs, item placement, trigger stays and counts of spawned
/// objects.
/// </summary>
public class WorldTests
{
    // One axe swing that enters `target` (players and bots are hit on entry).
    static void Hit(GameObject target)
    {
        // Setting UdarYes and running a frame before the trigger puts the hero in its swing state
        // when the axe enters; UdarNo plus a frame closes the swing, so two Hit calls in a row
        // count as two separate blows, as the first test relies on.
        Play.Hero._Animator.Play("UdarYes");
        Engine.Frame();
        Game.Trigger(Play.Res.Axe1, target);
        Play.Hero._Animator.Play("UdarNo");
        Engine.Frame();
    }

    // Another player's axe blow on the local player, as his client sends it.
    static void Blow(GameObject by, int damage)
    {
        PhotonView v = by.GetComponent<PhotonView>();
        // The argument order matches what the local client sends (see the first test): damage, the
        // hit player's ID, the striker's ID, the striker's name, 1f, the striker's position. Here
        // the local player is the one hit and `by` is the striker.
        PhotonCloud.Deliver(v.owner, Play.Player.GetComponent<PhotonView>(), "OnDamageMe", damage, PhotonCloud.Local.ID, v.ownerId,
            v.owner.NickName, 1f, by.transform.position);
    }

    // Picks the item and places it; returns what was placed.
    static GameObject Place(string item, string tag = "BlockItems")
    {
        ControllerResourse res = Play.Res;
        // Setting all three stocks to 1000 keeps the cost of any placed item from blocking
        // placement.
        res.food = res.wood = res.stone = 1000;
        res.OnModeItem(item);
        // OnModeItem must come first so that OnUseItem places the item just picked.
        res.OnUseItem();
        // The newest object with the tag is taken as the one just placed. Towers and bonfires pass
        // their own tag instead of BlockItems.
        return GameObject.FindGameObjectsWithTag(tag).Last();
    }

    // Reports `other` staying in `receiver`'s trigger for that long.
    static void Stay(GameObject receiver, GameObject other, float seconds)
    {
        // One stay report per 0.02 s frame: 2.4 s gives 120 reports, 0.2 s gives 10 and 2.6 s
        // gives 130.
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            Game.Trigger(receiver, other, "OnTriggerStay2D");
            Engine.Frame();
        }
    }

    static int Arrows() { return GameObject.FindGameObjectsWithTag("Strela1").Length; }

    // The effects spawned since the last count.
    static int Effects()
    {
        int n = 0;
        // Each found effect is renamed to Seen so the next Find moves on. A call therefore counts
        // only effects created since the previous call, and calling it once clears the count.
        for (GameObject effect; (effect = GameObject.Find("Effect")) != null; n++) effect.name = "Seen";
        return n;
    }

    static int Zombies() { return GameObject.FindGameObjectsWithTag("Zombie").Length; }

    [Fact]
    public void AxeKillScoresFifteenAndAKillOnMePaysOnlyTheKillerPostsTheFeedAndHidesMe()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", Play.Player.transform.position + new Vector3(1, 0, 0));
        GameObject carl = Play.Other("Carl", new Vector3(5, 5, 0));
        Engine.Run(0.5f);
        PhotonPlayer b = bob.GetComponent<PhotonView>().owner;

        // At 20 HP a 10-damage blow is not fatal, so no score follows. The next blow starts from
        // 10 HP, kills and scores 15.
        bob.GetComponent<HP>()._HP = 20;
        Hit(bob);
        Assert.Equal(0, PlayerPrefs.GetInt("ScoreP"));
        bob.GetComponent<HP>()._HP = 10;
        Hit(bob);
        Assert.Equal(15, PlayerPrefs.GetInt("ScoreP"));
        // Both blows on Bob travel as OnDamageMe RPCs addressed only to Bob's owner.
        PhotonCloud.Rpc[] blows = PhotonCloud.Sent.Where(r => r.Method == "OnDamageMe").ToArray();
        Assert.Equal(2, blows.Length);
        Assert.All(blows, r => Assert.Same(b, r.Target));
        Assert.Equal(new object[] { 10, b.ID, PhotonCloud.Local.ID, PhotonNetwork.playerName, 1f, Play.Player.transform.position }, blows[1].Args);

        // Bob's blow kills me: the kill gold (2 to 4) goes to Bob alone.
        PhotonCloud.Sent.Clear();
        // At 10 HP, Bob's 10-damage blow is exactly fatal.
        Play.Hp._HP = 10;
        Blow(bob, 10);
        Engine.Run(0.5f);
        string line = "'Bob' KILL '" + PhotonNetwork.playerName + "'";
        Assert.Equal(line, res._TextsKill[3].text);
        // Filtering on amounts under 5 picks out the kill gold among any other OnRPCGold messages,
        // and exactly one such payment is expected.
        PhotonCloud.Rpc paid = Assert.Single(PhotonCloud.Sent, r => r.Method == "OnRPCGold" && (int)r.Args[0] < 5);
        Assert.Same(b, paid.Target);
        Assert.InRange((int)paid.Args[0], 2, 4);
        // After death the player's body, collider and HP bar are hidden and the leave menu is
        // shown.
        Assert.False(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.False(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.False(Play.Hp.HpBarInst.activeSelf);
        Assert.True(res.MenuLeave.activeSelf);

        // One feed line per 5 s; the line hides after a while.
        Blow(carl, 10);
        Assert.Equal(line, res._TextsKill[3].text);
        // After 0.5 s plus 2.5 s the feed line has hidden.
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
        // Each tuple gives the damage range of its kind. The axe always deals 10.
        foreach ((string kind, int min, int max) in new[] { ("Axe", 10, 10), ("Strela", 5, 8), ("Strela2", 9, 14), ("Bullet", 14, 17) })
        {
            Action strike = () =>
            {
                // The axe blow comes as Bob's RPC. Projectiles are spawned as owned by Bob and
                // made to enter the local player.
                if (kind == "Axe") Blow(bob, 10);
                else Game.Trigger(PhotonCloud.InstantiateAs(b, kind, new Vector3(0, 0, 0), Quaternion.identity), Play.Player);
            };
            hp._HP = 100;
            // Armour of 3 takes a whole blow even when the damage is larger. An axe blow leaves
            // armour at 3 - 10 = -7, and HP stays at 100.
            hp.Armor = 3;
            strike();
            Assert.Equal(100f, hp._HP);
            Assert.InRange(hp.Armor, 3 - max, 3 - min);
            // The second strike finds armour at or below zero, so HP takes the rolled damage and
            // armour reads 0 afterwards.
            strike();
            Assert.Equal(0, hp.Armor);
            Assert.InRange(hp._HP, 100 - max, 100 - min);
        }
        // A blow that armour takes is no kill, however little HP is left.
        PhotonCloud.Sent.Clear();
        // With armour 5 a 10-damage blow is absorbed, so 9.33 HP survives and no gold or kill
        // message goes out.
        hp._HP = 9.33f;
        hp.Armor = 5;
        Blow(bob, 10);
        Assert.Equal(9.33f, hp._HP);
        Assert.DoesNotContain(PhotonCloud.Sent, r => r.Method == "OnRPCGold" || r.Method == "OnKill");
        // The shooter's own arrow passes him by.
        GameObject own = PhotonNetwork.Instantiate("Strela", new Vector3(0, 0, 0), Quaternion.identity, 0);
        // An arrow whose IDowner is the local player's ID does not hurt him.
        own.GetComponent<Strela>().IDowner = PhotonCloud.Local.ID;
        float left = hp._HP;
        Game.Trigger(own, Play.Player);
        Assert.Equal(left, hp._HP);
        // Bob's own client rolls and applies what my arrow does to him; his sync brings it here.
        HP his = bob.GetComponent<HP>();
        (float, int) before = (his._HP, his.Armor);
        // My arrow entering Bob leaves his HP and armour unchanged on this client.
        Game.Trigger(PhotonNetwork.Instantiate("Strela2", new Vector3(0, 0, 0), Quaternion.identity, 0), bob);
        Assert.Equal(before, (his._HP, his.Armor));
        // Only the owner of an arrow that has flown its 1.5 s spawns its effect, once.
        Effects();
        Engine.Run(2);
        Assert.Equal(1, Effects());
        Play.NoErrors();
    }

    [Fact]
    public void RewardedVideosGiveAHundredOfEachReviveAtFullHpAndPayFiveGold()
    {
        ControllerResourse res = Play.Match();
        AddResCall video = Play.Cam.GetComponent<AddResCall>();
        int food = res.food, wood = res.wood, stone = res.stone;
        // Video 0 adds 100 each to food, wood and stone.
        video.OnShowVideo(0);
        Assert.Equal((food + 100, wood + 100, stone + 100), (res.food, res.wood, res.stone));

        Play.Hp._HP = 0;
        // A frame at 0 HP carries out the death, which shows the leave menu.
        Engine.Frame();
        Assert.True(res.MenuLeave.activeSelf);
        // Video 1 revives the player: 100 HP, body, collider and HP bar back, leave menu hidden.
        video.OnShowVideo(1);
        Assert.Equal(100f, Play.Hp._HP);
        Assert.True(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.True(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Play.Hp.HpBarInst.activeSelf);
        Assert.False(res.MenuLeave.activeSelf);
        Vector3 at = Play.Player.transform.position;
        // The revived player lands inside x from -67 to 37 and y from -47 to 13.
        Assert.True(at.x >= -67 && at.x <= 37 && at.y >= -47 && at.y <= 13, at.ToString());
        // One more frame checks that the revival is not undone by the next update.
        Engine.Frame();
        Assert.True(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);

        int gold = Game.Server.Gold(Play.Device);
        video.OnShowVideo(2);
        // The gold comes back asynchronously, so the test polls until the local Gold pref shows
        // the extra 5 and then checks the server's balance.
        Play.Until(() => PlayerPrefs.GetInt("Gold") == gold + 5);
        Assert.Equal(gold + 5, Game.Server.Gold(Play.Device));
        // The three video calls so far each showed one rewarded video.
        Assert.Equal(3, Appodeal.Shown.Count(t => t == Appodeal.REWARDED_VIDEO));

        // With the back end down the 5 gold fail quietly and the balance is asked for anew.
        int asked = Engine.Log.Count(l => l.Contains("TypeOper=GetGold"));
        // With no back end, the reward request fails. The only trace left is one more GetGold
        // request in the log.
        Play.WithoutBackEnd(() =>
        {
            video.OnShowVideo(2);
            Engine.Run(0.1f);
        });
        Assert.Equal(asked + 1, Engine.Log.Count(l => l.Contains("TypeOper=GetGold")));
        Play.NoErrors();
    }

    [Fact]
    public void BlocksWearDownAndGoSpikesHurtOthersNotClanTowersShootIntrudersWallsJoin()
    {
        Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Engine.Run(0.5f);
        PhotonPlayer b = bob.GetComponent<PhotonView>().owner;

        // A block loses 1 to a blow, 2 to an arrow, 40 to a zombie's bite, and goes at 0 with an effect.
        GameObject block = Place("Wood");
        HPAndDamage hp = block.GetComponent<HPAndDamage>();
        // The block starts at 15, so one swing leaves 14.
        Play.Hero.OnUse();
        Play.Swing(block);
        Assert.Equal(14, hp.Hp);
        // The arrow is spawned far off at (50, 50) and made to enter the block directly. It takes
        // 2.
        Game.Trigger(PhotonNetwork.Instantiate("Strela", new Vector3(50, 50, 0), Quaternion.identity, 0), block);
        Assert.Equal(12, hp.Hp);
        // Setting TimeNight to RandomNight turns the next frame to night, which spawns the zombies
        // used here.
        Play.Hero.TimeNight = Play.Hero.RandomNight;
        Engine.Frame();
        // The position is kept before the block is destroyed, so its effect can be found there
        // afterwards.
        Vector3 at = block.transform.position;
        Game.Collide(Play.Hero.Zombie1, block);
        // The bite lands after 4 s: at 3.9 s the block still has 12. By 4.1 s, 40 damage has
        // destroyed it.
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
        // The spikes deal 2 per contact: Bob drops from 100 to 98, while their owner, the local
        // player, loses nothing.
        Game.Collide(star, bob, "OnCollisionStay2D");
        Game.Collide(star, Play.Player, "OnCollisionStay2D");
        Assert.Equal(98f, bob.GetComponent<HP>()._HP);
        Assert.Equal(mine, Play.Hp._HP);
        ObscuredPrefs.SetString("MyNameClan", "Wolves");
        GameObject spikes = PhotonCloud.InstantiateAs(b, "StoneMine", new Vector3(0, 0, 0), Quaternion.identity);
        foreach (string clan in new[] { "Wolves", "Bears" })
        {
            // First Bob's spikes get the local player's clan, Wolves, and their contact does
            // nothing. Then they get Bears and their contact takes 2.
            PhotonCloud.Deliver(b, spikes.GetComponent<PhotonView>(), "OnRPCNameClan", clan, b.ID);
            Game.Collide(spikes, Play.Player, "OnCollisionStay2D");
        }
        Assert.Equal(mine - 2, Play.Hp._HP);
        ObscuredPrefs.SetString("MyNameClan", "");
        Game.Collide(spikes, Play.Player, "OnCollisionStay2D");
        // With the local clan setting cleared, a further contact takes another 2, so 4 in all
        // since `mine`.
        Assert.Equal(mine - 4, Play.Hp._HP);

        // A tower shoots four arrows each 2.5 s at bots and other players in range, never at its owner; only its owner's
        // client shoots, and its arrows pass him by.
        GameObject top = Place("Tower", "Tower").transform.GetChild(0).gameObject;
        Assert.Equal(PhotonCloud.Local.ID, top.GetComponent<Tower>().IDowner);
        // Three seconds in range of its own owner fire nothing.
        Stay(top, Play.Player, 3);
        Assert.Equal(0, Arrows());
        GameObject bot = GameObject.FindWithTag("PlayerBot");
        // Stay time adds up across calls. The bot's 2.4 s fire nothing, and 0.2 s more, passing
        // 2.5 s, fire a volley of 4.
        Stay(top, bot, 2.4f);
        Assert.Equal(0, Arrows());
        Stay(top, bot, 0.2f);
        Assert.Equal(4, Arrows());
        (float, int) me = (Play.Hp._HP, Play.Hp.Armor);
        // Each of the tower's arrows entering its owner leaves his HP and armour unchanged.
        foreach (GameObject arrow in GameObject.FindGameObjectsWithTag("Strela1")) Game.Trigger(arrow, Play.Player);
        Assert.Equal(me, (Play.Hp._HP, Play.Hp.Armor));
        // Two seconds let the first volley clear, so the 4 counted after Bob's 2.6 s are a new
        // volley.
        Engine.Run(2);
        Stay(top, bob, 2.6f);
        Assert.Equal(4, Arrows());
        Engine.Run(2);
        GameObject his = PhotonCloud.InstantiateAs(b, "TowerBlock", new Vector3(0, 0, 0), Quaternion.identity).transform.GetChild(0).gameObject;
        // Deserializing Bob's ID makes the tower Bob's. This client then fires at no one, neither
        // the local player nor the bot.
        PhotonCloud.Deserialize(his.GetComponent<PhotonView>(), new object[] { b.ID });
        Stay(his, Play.Player, 2.6f);
        Stay(his, bot, 2.6f);
        Assert.Equal(0, Arrows());

        // A wall piece stands as its preview is turned, and joins a neighbouring block, not its own, turning about Z.
        Play.Hero.rotateJoy.stick = new Vector2(1, 0);
        Engine.Run(1);
        GameObject fence = Place("Zabor");
        Assert.True(Quaternion.Angle(Play.Res.BlockZabor.transform.rotation, Quaternion.identity) > 45);
        Assert.True(Quaternion.Angle(Play.Res.BlockZabor.transform.rotation, fence.transform.rotation) < 1);
        GameObject joint = fence.transform.GetChild(0).gameObject;
        Zabor wall = joint.GetComponent<Zabor>();
        // Touching its own parent block does not enable the piece.
        Game.Trigger(joint, wall.MyParentBlock, "OnTriggerStay2D");
        Assert.False(wall.EnableBlock.activeSelf);
        Game.Trigger(joint, star, "OnTriggerStay2D");
        Engine.Frame();
        // Joining the star enables the block and removes the Zabor component from the joint. The
        // joint's up axis then points at the star about Z.
        Assert.True(wall.EnableBlock.activeSelf);
        Assert.True(joint.GetComponent<Zabor>() == null);
        Assert.True(Quaternion.Angle(joint.transform.rotation, Quaternion.LookRotation(Vector3.forward, star.transform.position - joint.transform.position)) < 1);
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
        // The mill adds 3 points in 3.1 s. With age 17 and countAge 51 it adds 6 in the same time.
        Assert.Equal(points + 3, res.points);
        res.age = 17;
        res.countAge = 51;
        Engine.Frame();
        points = res.points;
        Engine.Run(3.1f);
        Assert.Equal(points + 6, res.points);

        GameObject farm = Place("Pets");
        Engine.Frame();
        // A farm shows exactly one of its first three children.
        Assert.Equal(1, Enumerable.Range(0, 3).Count(i => farm.transform.GetChild(i).gameObject.activeSelf));
        int food = res.food;
        Engine.Run(10.05f);
        // A farm yields 2 food in a little over 10 s.
        Assert.Equal(food + 2, res.food);

        hp._HP = 50;
        // In 15 s HP drains by 1, so 1/15 HP per second.
        Engine.Run(15, 0.1f);
        Assert.Equal(49f, hp._HP, 2);
        GameObject fire = Place("BonFire", "BonFire");
        Game.Trigger(Play.Player, fire);
        Engine.Run(10, 0.1f);
        // At the bonfire, 10 s gain 15 while the drain goes on: 49 + 15 - 10/15 ≈ 63.33.
        Assert.Equal(49 + 15 - 10 / 15f, hp._HP, 2);
        Game.Trigger(Play.Player, fire, "OnTriggerExit2D");
        // The bonfire still stands 174 s after placement and is gone by 180.1 s.
        Engine.Run(164, 0.1f);
        Assert.False(fire == null);
        Engine.Run(6.1f, 0.1f);
        Assert.True(fire == null);

        GameObject water = GameObject.FindWithTag("WaterStopping");
        Game.Trigger(Play.Player, water);
        // Water slows the hero from 0.001 to 0.00055, and leaving it restores 0.001.
        Assert.Equal(0.00055f, Play.Hero.speed);
        Game.Trigger(Play.Player, water, "OnTriggerExit2D");
        Assert.Equal(0.001f, Play.Hero.speed);

        res.age = 13;
        res.countAge = 51;
        Engine.Frame();
        // With age 13 and countAge 51 armour is 100. From 50 it regrows 5 in about 10 s.
        Assert.Equal(100, hp.Armor);
        hp.Armor = 50;
        Engine.Run(10.05f);
        Assert.Equal(55, hp.Armor);
        Play.NoErrors();
    }

    [Fact]
    public void NightBringsThreeZombiesThatPatrolChaseHurtChewAndPayWhenKilledAndDayTakesThemAway()
    {
        ControllerResourse res = Play.Match();
        ControllerHero hero = Play.Hero;
        hero.TimeNight = hero.RandomNight;
        Engine.Frame();
        // ModeTime is 1 at night and 0 by day.
        Assert.Equal(1, hero.ModeTime);
        Assert.True(hero.ImageNight.activeSelf);
        Assert.Equal(3, Zombies());

        // Patrol, then chase the player who comes near and hurt him on touch.
        GameObject z = hero.Zombie1;
        Vector3 start = z.transform.position;
        Engine.Run(1);
        // A patrolling zombie moves within a second.
        Assert.NotEqual(start, z.transform.position);
        Play.Player.transform.position = z.transform.position + new Vector3(5, 0, 0);
        // The player, 5 units off, enters the zombie's trigger. Two seconds later the zombie has
        // closed to under 4.5.
        Game.Trigger(z, Play.Player);
        Engine.Run(2);
        Assert.True(Vector2.Distance(z.transform.position, Play.Player.transform.position) < 4.5f);
        float hp = Play.Hp._HP;
        // Touching the zombie's first child costs 2 HP.
        Game.Collide(z.transform.GetChild(0).gameObject, Play.Player, "OnCollisionStay2D");
        Assert.Equal(hp - 2, Play.Hp._HP);

        // A zombie chews a block away.
        GameObject block = Place("Wood");
        Game.Collide(hero.Zombie2, block);
        // A zombie's chewing removes a block within 4.1 s.
        Engine.Run(4.1f);
        Assert.True(block == null);

        // The axe's killing swing pays 2 gold and scores 10.
        int gold = Game.Server.Gold(Play.Device);
        GameObject body = hero.Zombie3.transform.GetChild(0).gameObject;
        body.GetComponent<HPAndDamageZOMBIE>().Hp = 1;
        hero.OnUse();
        hero._Animator.Play("UdarYes");
        Engine.Frame();
        // The enter and the stay both land in the same swing, and the zombie at 1 HP dies. The
        // kill scores 10 and pays 2 gold, which the test polls for.
        Game.Trigger(res.Axe1, body);
        Engine.Frame();
        Game.Trigger(res.Axe1, body, "OnTriggerStay2D");
        Engine.Frame();
        Assert.True(hero.Zombie3 == null);
        Assert.Equal(10, PlayerPrefs.GetInt("ScoreP"));
        Play.Until(() => Game.Server.Gold(Play.Device) == gold + 2);

        // A player joining at night is told; day takes the zombies away.
        GameObject bob = Play.Other("Bob", new Vector3(0, 0, 0));
        Engine.Frame();
        // A player who joins at night is sent checkN with 1.
        Assert.Contains(PhotonCloud.Sent, r => r.Method == "checkN" && r.Target.NickName == "Bob" && (int)r.Args[0] == 1);

        // Only the shooter's client hurts a zombie with an arrow, and a bot's arrow pays no one; a swing that stays in
        // a zombie killed in the same frame scores once.
        hero._Animator.Play("UdarNo");
        Engine.Frame();
        hero._Animator.Play("UdarYes");
        Engine.Frame();
        PhotonCloud.Sent.Clear();
        body = hero.Zombie2.transform.GetChild(0).gameObject;
        HPAndDamageZOMBIE zombie = body.GetComponent<HPAndDamageZOMBIE>();
        zombie.Hp = 2;
        // Bob's arrow does not hurt the zombie on this client.
        Game.Trigger(PhotonCloud.InstantiateAs(bob.GetComponent<PhotonView>().owner, "Strela", new Vector3(50, 50, 0), Quaternion.identity), body);
        Assert.Equal(2, zombie.Hp);
        GameObject botArrow = PhotonNetwork.Instantiate("Strela", new Vector3(50, 50, 0), Quaternion.identity, 0);
        botArrow.GetComponent<Strela>().IsBotStrela = true;
        // A bot's arrow takes the zombie from 2 to 0 but sends no gold.
        Game.Trigger(botArrow, body);
        Assert.Equal(0, zombie.Hp);
        Assert.DoesNotContain(PhotonCloud.Sent, r => r.Method == "OnRPCGold");
        Game.Trigger(res.Axe1, body);
        // The axe's enter and two stays on the zombie killed at 0 score 10 only once, 20 in all,
        // with a single gold message.
        Game.Trigger(res.Axe1, body, "OnTriggerStay2D");
        Game.Trigger(res.Axe1, body, "OnTriggerStay2D");
        Assert.Equal(20, PlayerPrefs.GetInt("ScoreP"));
        Assert.Single(PhotonCloud.Sent, r => r.Method == "OnRPCGold");
        // A TimeNight of 150 ends the night on the next frame and removes all zombies.
        hero.TimeNight = 150;
        Engine.Frame();
        Assert.Equal(0, hero.ModeTime);
        Assert.Equal(0, Zombies());

        // Joining at night myself: warned, and going on spawns my zombies.
        PhotonCloud.Deliver(bob.GetComponent<PhotonView>().owner, Play.Player.GetComponent<PhotonView>(), "checkN", 1);
        // checkN with 1 shows the warning and spawns nothing until CheckGo, which hides it and
        // spawns three zombies.
        Assert.True(hero.ObjectPredupred.activeSelf);
        Assert.Equal(0, Zombies());
        hero.CheckGo();
        Assert.False(hero.ObjectPredupred.activeSelf);
        Assert.Equal(3, Zombies());
        Play.NoErrors();
    }

    [Fact]
    public void DayLastsItsDrawnHundredToTwoHundredTwentyNineSecondsAndNightAHundredFifty()
    {
        Play.Match();
        ControllerHero hero = Play.Hero;
        Assert.InRange(hero.RandomNight, 100, 229);
        // Fixing RandomNight to 100 and TimeNight to 0 makes the day 100 s long.
        hero.RandomNight = 100;
        hero.TimeNight = 0;
        Engine.Run(99.8f, 0.1f);
        Assert.Equal(0, hero.ModeTime);
        PhotonCloud.Rpc left = PhotonCloud.Sent.Last(r => r.Method == "OnGetTimeNight");
        // The two arguments of the last OnGetTimeNight add up to the day length, and the label
        // shows the first one rounded down.
        Assert.Equal(100f, (float)left.Args[0] + (float)left.Args[1], 3);
        Assert.Equal("" + Mathf.FloorToInt((float)left.Args[0]), hero.TextTimeDN.text);
        // By 100.2 s it is night. The night lasts 150 s: at 249.8 s it is still night, and by
        // 250.2 s it is day.
        Engine.Run(0.4f, 0.1f);
        Assert.Equal(1, hero.ModeTime);
        Engine.Run(149.6f, 0.1f);
        Assert.Equal(1, hero.ModeTime);
        left = PhotonCloud.Sent.Last(r => r.Method == "OnGetTimeDay");
        Assert.Equal(150f, (float)left.Args[0] + (float)left.Args[1], 3);
        Engine.Run(0.4f, 0.1f);
        Assert.Equal(0, hero.ModeTime);
        // The next day again lasts RandomNight, 100 s.
        Engine.Run(99.6f, 0.1f);
        Assert.Equal(0, hero.ModeTime);
        Engine.Run(0.4f, 0.1f);
        Assert.Equal(1, hero.ModeTime);
        Play.NoErrors();
    }

    [Fact]
    public void BotsGatherBuildChaseTakeTenPerHitAndComeBackAfterDyingWhichPaysFiveGold()
    {
        ControllerResourse res = Play.Match();
        BotScript[] bots = GameObject.FindGameObjectsWithTag("PlayerBot").Select(g => g.GetComponent<BotScript>()).ToArray();
        // The match has two bots.
        Assert.Equal(2, bots.Length);
        BotScript bot = bots[0];
        // Bot names alternate consonant and vowel, starting with an upper-case consonant, and are
        // 5 to 10 letters long.
        Assert.Matches("^[BCDFGHJKLMNPQRSTVXYZ]([aeiou][bcdfghjklmnpqrstvxyz])*[aeiou]?$", bot.NickName);
        Assert.InRange(bot.NickName.Length, 5, 10);

        // Walks to the nearest resource of the kind it chose, and gathers when it gets there.
        Assert.Equal(BotScript.Mode.GoResWalk, bot.mode);
        GameObject res0 = bot.TargetRes;
        // The chosen target is no farther than any other resource with the bot's LastTag.
        Assert.All(GameObject.FindGameObjectsWithTag(bot.LastTag), r => Assert.True(Vector2.Distance(bot.transform.position, r.transform.position)
            >= Vector2.Distance(bot.transform.position, res0.transform.position)));
        // Placed 10 below its target and facing up, the bot walks about 1 closer in 0.3 s, ending
        // 8.9 to 9.3 away.
        bot.transform.position = res0.transform.position + new Vector3(0, -10, 0);
        bot.transform.rotation = Quaternion.identity;
        Engine.Run(0.3f);
        Assert.InRange(Vector2.Distance(bot.transform.position, res0.transform.position), 8.9f, 9.3f);
        // Touching the resource switches the bot to gathering with Use 1.
        Game.Collide(bot.gameObject, res0, "OnCollisionStay2D");
        Engine.Frame();
        Assert.Equal(BotScript.Mode.GoResGet, bot.mode);
        Assert.Equal(1, bot.Use);

        // Builds stones, and windmills after 10 s that score for it.
        Engine.Run(10);
        // Within 10 s at least one bot has built a stone.
        Assert.Contains(bots, x => x.Stones[0] != null);
        // SetBuilds is forced up to 30 times from walking mode until this bot has a mill.
        for (int i = 0; i < 30 && bot.Melnics[0] == null; i++)
        {
            bot.mode = BotScript.Mode.GoResWalk;
            bot.SetBuilds();
            Engine.Run(1.6f);
        }
        // Stopping the building keeps the mill count fixed while scores are measured: each mill
        // adds 2 in 2.04 s.
        bot.IsBuild = false;
        int mills = bot.Melnics.Count(m => m != null), scores = bot.Scores;
        Engine.Run(2.04f);
        Assert.Equal(scores + 2 * mills, bot.Scores);

        // Chases a player who comes near: the axe close by, arrows farther off.
        Play.Player.transform.position = bot.transform.position + new Vector3(5.5f, 0, 0);
        GameObject see = Enumerable.Range(0, bot.transform.childCount).Select(i => bot.transform.GetChild(i).gameObject).First(c => c.name == "SeeCircle");
        Game.Trigger(see, Play.Player);
        Engine.Frame();
        Assert.Equal(BotScript.Mode.GoChase, bot.mode);
        Assert.True(bot.OB_Bow.activeSelf);
        Assert.Equal(1, bot.Bow);
        Engine.Run(1);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Strela1"), a => a.GetComponent<Strela>().IsBotStrela);
        // At 1 away the bot switches to the axe and Bow reads 0.
        Play.Player.transform.position = bot.transform.position + new Vector3(1, 0, 0);
        Engine.Frame();
        Assert.True(bot.Axe1.activeSelf);
        Assert.Equal(0, bot.Bow);
        // With armour 0, the bot's axe takes 10 straight off HP.
        Play.Hp.Armor = 0;
        float hp = Play.Hp._HP;
        Game.Trigger(bot.Axe1, Play.Player);
        Assert.Equal(hp - 10, Play.Hp._HP);

        // Takes 10 per hit, dies at 0 (5 gold and a feed line for the killer) and is back after 15 s.
        Play.Player.transform.position = new Vector3(-60, 10, 0);
        Hit(bot.gameObject);
        Assert.Equal(90f, bot._HP);
        int gold = Game.Server.Gold(Play.Device);
        // At 10 HP the next hit kills: head hidden, hand collider off, a feed line naming the
        // killer and 5 gold for him.
        bot._HP = 10;
        Hit(bot.gameObject);
        Assert.False(bot.TwoParentHead.activeSelf);
        Assert.False(bot.circleCollider2DHand.enabled);
        Assert.Equal("'" + PhotonNetwork.playerName + "' KILL '" + bot.NickName + "'", res._TextsKill[3].text);
        Play.Until(() => Game.Server.Gold(Play.Device) == gold + 5);
        // At 14.5 s the bot is still down. By 15.1 s it is back at 100 HP.
        Engine.Run(14.5f);
        Assert.False(bot.TwoParentHead.activeSelf);
        Engine.Run(0.6f);
        Assert.Equal(100f, bot._HP);
        Assert.True(bot.TwoParentHead.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void LeaderboardRanksPlayersAndBotsInTwelveRowsThousandsAsKOwnRowGreen()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        BotScript[] bots = GameObject.FindGameObjectsWithTag("PlayerBot").Select(g => g.GetComponent<BotScript>()).ToArray();
        res.points = 1234;
        bob.GetComponent<HP>().Scores = 999;
        bots[0].Scores = 1000;
        bots[1].Scores = 5;
        // A 1.6 s run gives the table time to refresh.
        Engine.Run(1.6f);
        // Rows are sorted by score, highest first. Scores of 1000 and above show as k with up to
        // two decimals (1234 gives 1.23k, 1000 gives 1k), and unused rows of the twelve show "-".
        string[] names = { PhotonNetwork.playerName, bots[0].NickName, "Bob", bots[1].NickName, "-", "-", "-", "-", "-", "-", "-", "-" };
        string[] scores = { "1.23k", "1k", "999", "5", "-", "-", "-", "-", "-", "-", "-", "-" };
        Assert.Equal(names, res.TextTable.Select(t => t.text));
        Assert.Equal(scores, res.TextTableScores.Select(t => t.text));
        // Only the local player's row is green.
        Assert.Equal(new[] { true, false, false, false }, res.TextTable.Take(4).Select(t => t.color.Equals(Color.green)));
        // The end counter shows the local points out of 10000.
        Assert.Equal("1234/10000", res.TextEndCounts.text);
        Play.NoErrors();
    }
}
