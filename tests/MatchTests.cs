/*
 * Plays matches frame by frame through Engine and checks the gameplay rules: spawning, stick
 * movement and cameras, gathering, ages and their unlocks, eating, building costs and limits,
 * blocked placement, and the bow and gun. Most tests start from Play.Match, which returns the
 * ControllerResourse holding the player's resources. They set wood, stone, food or age on it
 * directly and call the same handlers the buttons would. They then advance time with Engine.Frame
 * or Engine.Run and compare the resulting counts and active objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Counts the filled slots of a placement array; empty slots are null, so the array's length
    /// says nothing about how many items were placed.
    /// </summary>
    static int Count(GameObject[] placed) { return placed.Count(g => g != null); }

    // Runs frames and counts the objects with the tag that appear meanwhile (arrows live 1.5 s).
    static int Shots(string tag, float seconds)
    {
        // Objects already present go into the set first and are subtracted at the end, so only new
        // ones count; the set also counts an arrow once across all the frames it lives.
        HashSet<GameObject> seen = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag(tag));
        int before = seen.Count;
        // One frame per 0.02 s, rounded: 0.7 s gives 35 frames and 0.2 s gives 10.
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            Engine.Frame();
            seen.UnionWith(GameObject.FindGameObjectsWithTag(tag));
        }
        return seen.Count - before;
    }

    static void AgeUp(ControllerResourse res)
    {
        // 51 is enough to advance the age after one frame: the age test sets 50 and sees age stay
        // 0, then each AgeUp raises it by one.
        res.countAge = 51;
        Engine.Frame();
    }

    [Fact]
    public void EnteringAMatchSpawnsThePlayerWithBarBotsSavedSkinsAndALeaderboardRow()
    {
        // Skin12 and SkinWeapon2 mark skin 2 and weapon skin 2 as owned, so the two selections
        // choose them without buying, and the player later wears the Head12 and Axe2 sprites.
        Menu menu = Play.Menu().GetComponent<Menu>();
        ObscuredPrefs.SetInt("Skin12", 1);
        ObscuredPrefs.SetInt("SkinWeapon2", 1);
        menu.OnSelectSkin(2);
        menu.OnSelectSkinWeapon(2);
        menu.OnConnectNewRoom(Play.Field("Skins"));
        ControllerResourse res = Play.InScene();
        // Two seconds let the player, its health bar, the bots and the leaderboard row appear
        // before they are checked.
        Engine.Run(2);

        Vector3 at = Play.Player.transform.position;
        // Only the bounds of the spawn area are asserted, not a single point.
        Assert.InRange(at.x, -67, 37);
        Assert.InRange(at.y, -47, 13);
        HPBarPosition bar = Play.Hp.HpBarInst.GetComponent<HPBarPosition>();
        Assert.Equal("CanvasBarName", bar.transform.parent.gameObject.tag);
        Assert.Equal(PhotonNetwork.playerName, bar.TextNickName.text);
        // Two bots join a match besides the player; the tutorial below has none.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("PlayerBot").Length);
        Assert.Equal("Head12", Play.Hp.Head.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Axe2", Play.Hp.Axe1.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains(res.TextTable, t => t.text == PhotonNetwork.playerName);
        Play.NoErrors();
    }

    [Fact]
    public void TheTutorialSpawnsAtItsPointWithoutBotsAndNoConnectionGoesBackToTheMenu()
    {
        Play.Tutorial();
        // The tutorial spawns at a fixed point, unlike a match.
        Assert.Equal(new Vector3(-10, -10, 0), Play.Player.transform.position);
        Engine.Run(1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("PlayerBot"));
        Play.NoErrors();

        // Booting again and loading Mars straight away, without connecting, must send the game
        // back to MenuMoo within a second, with no PlayerGame object left.
        Game.Boot();
        SceneManager.LoadScene("Mars");
        Engine.Frame();
        Play.Until(() => Engine.ActiveScene == "MenuMoo", 1);
        Assert.Null(GameObject.FindWithTag("PlayerGame"));
    }

    [Fact]
    public void TheSticksMoveThePlayerAndTurnTheHeadTheCamerasFollowAndTheShopStopsMoving()
    {
        Play.Match();
        ControllerHero hero = Play.Hero;
        Vector3 from = Play.Player.transform.position;
        // The move stick is read from the handle's anchored position, here (30, 40), up and to the
        // right, so after one second the player must have gone over 1 unit in both x and y.
        hero.MoveImageJoy.rectTransform.anchoredPosition = new Vector2(30, 40);
        // A rotate stick along +x must turn the head so that its up axis points right, within one
        // degree.
        hero.rotateJoy.stick = new Vector2(1, 0);
        Engine.Run(1);
        Vector3 at = Play.Player.transform.position;
        Assert.True(at.x > from.x + 1 && at.y > from.y + 1, "moved to " + at);
        // Both cameras take the player's x and y and stay at z = -10.
        Assert.Equal(new Vector3(at.x, at.y, -10), Play.Cam.transform.position);
        Assert.Equal(new Vector3(at.x, at.y, -10), GameObject.Find("CameraMap").transform.position);
        Assert.True(Quaternion.Angle(hero.Head.rotation, Quaternion.LookRotation(Vector3.forward, new Vector3(1, 0, 0))) < 1);

        // With the shop open, the same move stick no longer moves the player.
        hero.OnMarket(0);
        Engine.Run(1);
        Assert.Equal(at, Play.Player.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void ASwingGathersOnceAndTheNextSwingAgain()
    {
        ControllerResourse res = Play.Match();
        Play.Hero.OnUse();
        GameObject tree = GameObject.FindWithTag("Wood");
        // The swing is held in the UdarYes state while the axe touches the tree twice; only one
        // wood is gained, and going back to UdarNo ends the swing with countAge raised by one.
        Play.Hero._Animator.Play("UdarYes");
        Engine.Frame();
        Game.Trigger(res.Axe1, tree, "OnTriggerStay2D");
        Game.Trigger(res.Axe1, tree, "OnTriggerStay2D");
        Assert.Equal(1, res.wood);
        Play.Hero._Animator.Play("UdarNo");
        Engine.Frame();
        Assert.Equal(1, res.countAge);
        // Axe2 gathers two per swing: wood goes from 1 to 3, and food and stone from 0 to 2. Each
        // of the three swings adds one to countAge, 1 + 3 = 4.
        res.OnSelectItem("Axe2");
        Play.Swing(tree);
        Play.Swing(GameObject.FindWithTag("Food"));
        Play.Swing(GameObject.FindWithTag("Stone"));
        Assert.Equal(new[] { 3, 2, 2 }, new[] { res.wood, res.food, res.stone });
        Assert.Equal(4, res.countAge);
        Play.NoErrors();
    }

    [Fact]
    public void Each51OfCountAgeIsAnAgeThatUnlocksItsItemAndTheChoicesPick()
    {
        ControllerResourse res = Play.Match();
        HP hp = Play.Hp;
        // Each even age from 2 to 22 opens one thing; the check below requires it closed before
        // its age and open from then on, so an unlock that comes early or late fails.
        var unlocks = new (int age, Func<bool> open)[]
        {
            (2, () => res.SelectPanel1.activeSelf), (4, () => res.SelectPanel2.activeSelf), (6, () => res.SelectPanel3.activeSelf),
            (8, () => res.SelectPanel4.activeSelf), (10, () => res.SelectPanel5.activeSelf), (12, () => res._petsIcon.activeSelf),
            (14, () => hp.Armor == 100 && hp.HpBarInst.GetComponent<HPBarPosition>().ImageBarArmorParent.activeSelf),
            (16, () => res.TypeBow == 1), (18, () => res.TypeMelnic == 1), (20, () => res._zaborIcon.activeSelf && res._doorIcon.activeSelf), (22, () => res.GunYes == 1),
        };
        // One short of 51: a frame leaves the age at 0.
        res.countAge = 50;
        Engine.Frame();
        Assert.Equal(0, res.age);
        for (int age = 1; age <= 22; age++)
        {
            AgeUp(res);
            Assert.Equal("AGE: " + age, res.TextAge.text);
            foreach (var u in unlocks) Assert.True(u.open() == (u.age <= age), "age " + age + ", unlock of age " + u.age);
        }

        // At age 22 the choices are made: picking Axe1 sets TypeAxe to 1 and shows the Axe2
        // object, Cookie swaps the apple icon for the cookie icon, StoneMine swaps the start icon
        // for the mine icon, and the first three choice panels close.
        res.OnSelectItem("Axe1");
        res.OnSelectItem("Cookie");
        res.OnSelectItem("StoneMine");
        Assert.Equal(1, res.TypeAxe);
        Assert.True(res.Axe2.activeSelf && !res.Axe1.activeSelf);
        Assert.True(res._cookieIcon.activeSelf && !res._appleIcon.activeSelf);
        Assert.True(res._mineIcon.activeSelf && !res._startIcon.activeSelf);
        Assert.False(res.SelectPanel1.activeSelf || res.SelectPanel2.activeSelf || res.SelectPanel3.activeSelf);
        res.OnSelectItem("Axe2");
        Assert.Equal(2, ObscuredPrefs.GetInt("CountItemsAdd"));
        Play.NoErrors();
    }

    [Fact]
    public void EatingAnAppleHealsTwentyAndACookieFortyUpToAHundred()
    {
        ControllerResourse res = Play.Match();
        HP hp = Play.Hp;
        // Apple: 50 + 20 = 70 health for 10 food, 25 → 15. Cookie: 70 + 40 = 110, held at 100, for
        // 15 food, 15 → 0. After each use the axe is back in hand.
        res.food = 25;
        hp._HP = 50;
        res.OnModeItem("Apple");
        Assert.True(res.BlockApple.activeSelf && !res.Axe1.activeSelf);
        res.OnUseItem();
        Assert.Equal(70, hp._HP);
        Assert.Equal(15, res.food);
        Assert.True(res.Axe1.activeSelf && !res.BlockApple.activeSelf);
        res.OnModeItem("Cookies");
        Assert.True(res.BlockPechenko.activeSelf);
        res.OnUseItem();
        Assert.Equal(100, hp._HP);
        Assert.Equal(0, res.food);
        Play.NoErrors();
    }

    [Fact]
    public void TooLittleFoodShowsTheInfoPanelForTwoAndAHalfSeconds()
    {
        ControllerResourse res = Play.Match();
        // Each amount is one short of the item's price, 10 for an apple and 15 for a cookie. So
        // the item is not taken into hand and ModeItem stays 0, and the info panel with that
        // item's hint shows instead.
        foreach (var (item, food, hint) in new[] { ("Apple", 9, res.Keks), ("Cookies", 14, res.Pirog) })
        {
            res.food = food;
            res.OnModeItem(item);
            Assert.True(res.PanelInformItem.activeSelf && hint.activeSelf, item);
            Assert.Equal(0, res.ModeItem);
            // The panel is still up at 2.4 s and gone by 2.6 s, so it closes within that window.
            Engine.Run(2.4f);
            Assert.True(res.PanelInformItem.activeSelf);
            Engine.Run(0.2f);
            Assert.False(res.PanelInformItem.activeSelf);
        }
        Play.NoErrors();
    }

    [Fact]
    public void BuildingPlacesTheItemForItsCostAndPressingItAgainPutsItAway()
    {
        ControllerResourse res = Play.Match();
        // 45 wood buys one block at 15, leaving 30; the counter reads placed/limit, 1 of 20.
        res.wood = 45;
        res.OnModeItem("Wood");
        Assert.True(res.BlockWood.activeSelf && !res.Axe1.activeSelf);
        res.OnUseItem();
        Engine.Frame();
        Assert.Equal(30, res.wood);
        GameObject block = Assert.Single(res.MyBlock, g => g != null);
        Assert.Equal("BlockItems", block.tag);
        Assert.Equal("1/20", res.TextCol.text);
        Assert.True(res.Axe1.activeSelf && !res.BlockWood.activeSelf);

        // Taking the block into hand and pressing it again puts it away without charging anything.
        res.OnModeItem("Wood");
        res.OnModeItem("Wood");
        Assert.True(res.Axe1.activeSelf && !res.BlockWood.activeSelf);
        Assert.Equal(0, res.ModeItem);
        Assert.Equal(30, res.wood);

        // Too little for a door: the info panel shows its cost.
        res.OnModeItem("Door");
        Assert.True(res.PanelInformItem.activeSelf && res.TextCol.gameObject.activeSelf);
        Assert.Equal("Door \n Wood x100 \n Stone x100", res.TextCol.text);
        Play.NoErrors();
    }

    [Fact]
    public void EachItemCostsItsPriceAndStopsAtItsLimit()
    {
        ControllerResourse res = Play.Match();
        var items = new (string name, int wood, int stone, int food, GameObject preview, Func<GameObject[]> placed)[]
        {
            ("Star", 30, 10, 0, res.BlockStar, () => res.MyStar), ("Wood", 15, 0, 0, res.BlockWood, () => res.MyBlock),
            ("Stone", 0, 15, 0, res.BlockStone, () => res.MyStone), ("StoneMine", 0, 30, 0, res.BlockStone, () => res.MyStoneMine),
            ("Melnic", 50, 10, 0, res.BlockMelnic, () => res.MyMelnic), ("Tower", 200, 200, 0, res.BlockTower, () => res.MyTower),
            ("Pets", 200, 200, 100, res.BlockFarm, () => res.MyPets), ("Zabor", 100, 100, 0, res.BlockZabor, () => res.MyZabor),
            ("Door", 100, 100, 0, res.BlockDoor, () => res.MyDoor), ("BonFire", 50, 50, 0, res.BlockBonFire, () => res.MyBonFire),
        };
        for (int k = 0; k < items.Length; k++)
        {
            var it = items[k];
            // BuildLimits is indexed in the same order as this table.
            int limit = Game.BuildLimits[k];
            // Resources are set for limit + 1 items, so once the limit is reached exactly one
            // price must remain, which shows that the last, refused attempt charged nothing. For
            // Wood, with its limit of 20: 315 wood, 20 placed, 15 left.
            res.wood = it.wood * (limit + 1);
            res.stone = it.stone * (limit + 1);
            res.food = it.food * (limit + 1);
            // Selecting shows the preview in place of the axe, and selecting again puts it away.
            res.OnModeItem(it.name);
            Assert.True(it.preview.activeSelf && !res.Axe1.activeSelf, it.name);
            res.OnModeItem(it.name);
            Assert.True(!it.preview.activeSelf && res.Axe1.activeSelf, it.name + " put away");
            // limit + 1 attempts: every attempt below the limit must place the item and drop the
            // preview, while the last may leave the preview shown.
            for (int n = 0; n <= limit; n++)
            {
                res.OnModeItem(it.name);
                res.OnUseItem();
                Engine.Frame();
                Assert.True(n == limit || !it.preview.activeSelf, it.name + " placed");
            }
            Assert.Equal(limit, Count(it.placed()));
            Assert.Equal(new[] { it.wood, it.stone, it.food }, new[] { res.wood, res.stone, res.food });
            Assert.Equal(limit + "/" + limit, res.TextCol.text);
            if (res.ModeItem == 1) res.OnModeItem(it.name); // at the limit it stays in hand (the tower does not)
        }
        Play.NoErrors();
    }

    [Fact]
    public void ABlockedSpotPlacesNothingUntilTheBlockingObjectLeaves()
    {
        ControllerResourse res = Play.Match();
        res.wood = 15;
        res.OnModeItem("Wood");
        GameObject tree = GameObject.FindWithTag("Wood");
        // Both the water object and the tree overlap the preview, and using it then places
        // nothing, charges nothing and keeps the preview in hand.
        Game.Trigger(res.BlockWood, GameObject.FindWithTag("WaterStopping"), "OnTriggerStay2D");
        Game.Trigger(res.BlockWood, tree, "OnTriggerStay2D");
        res.OnUseItem();
        Assert.Equal(0, Count(res.MyBlock));
        Assert.Equal(15, res.wood);
        Assert.True(res.BlockWood.activeSelf);
        // Only the tree is reported leaving, and the next use places the block.
        Game.Trigger(res.BlockWood, tree, "OnTriggerExit2D");
        res.OnUseItem();
        Assert.Equal(1, Count(res.MyBlock));
        Play.NoErrors();
    }

    [Fact]
    public void TheWeaponButtonCyclesAxeBowAndAfterAge22TheGunThatFiresEvery08sFor2Stone()
    {
        ControllerResourse res = Play.Match();
        ControllerHero hero = Play.Hero;
        // Before the gun is unlocked, the button switches between the axe and the bow only.
        hero.OnSmenWeapon();
        Assert.True(res.Bow.activeSelf && !res.Axe1.activeSelf);
        hero.OnSmenWeapon();
        Assert.True(res.Axe1.activeSelf && !res.Bow.activeSelf && !res.Gun.activeSelf);

        // Age 21 plus AgeUp reaches 22, which unlocks the gun, so two presses go axe, bow, gun.
        res.age = 21;
        AgeUp(res);
        hero.OnSmenWeapon();
        hero.OnSmenWeapon();
        Assert.True(res.Gun.activeSelf && !res.Bow.activeSelf && !res.Hands.activeSelf);
        // Two uses at once fire one bullet for 2 stone, 5 → 3, because the second use comes before
        // the wait between shots ends. After 0.9 s a third use fires again, 3 → 1. No SpawnBullet1
        // call is recorded in PhotonCloud.Sent.
        res.stone = 5;
        hero.OnUse();
        hero.OnUse();
        Assert.Single(GameObject.FindGameObjectsWithTag("bullet1"));
        Assert.DoesNotContain(PhotonCloud.Sent, r => r.Method == "SpawnBullet1");
        Assert.Equal(3, res.stone);
        Engine.Run(0.9f);
        hero.OnUse();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("bullet1").Length);
        Assert.Equal(1, res.stone);
        hero.OnSmenWeapon();
        // From the gun, the button goes back to the axe.
        Assert.True(res.Axe1.activeSelf && !res.Gun.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TheBowShootsEvery08sFor1WoodAnd1StoneTheCrossbowFor2And2UntilOut()
    {
        ControllerResourse res = Play.Match();
        ControllerHero hero = Play.Hero;
        // One press takes the bow; a single OnUse keeps it firing on its own while wood and stone
        // last.
        hero.OnSmenWeapon();
        res.wood = 2;
        res.stone = 3;
        hero.OnUse();
        // The first arrow leaves between 0.7 s and 0.9 s and costs 1 wood and 1 stone, 2/3 → 1/2.
        // The next 2.5 s give only one more arrow, 1/2 → 0/1, because wood runs out, and BowInt
        // falls to 0.
        Assert.Equal(0, Shots("Strela1", 0.7f));
        Assert.Equal(1, Shots("Strela1", 0.2f));
        Assert.Equal(new[] { 1, 2 }, new[] { res.wood, res.stone });
        Assert.Equal(1, Shots("Strela1", 2.5f));
        Assert.Equal(new[] { 0, 1 }, new[] { res.wood, res.stone });
        Assert.Equal(0, hero.BowInt);

        // Age 16 swaps the bow for the crossbow, Bow2, at 2 wood and 2 stone a shot: 5/4 → 3/2 →
        // 1/0, and then firing stops.
        res.age = 15;
        AgeUp(res);
        Assert.True(res.Bow2.activeSelf && !res.Bow.activeSelf);
        res.wood = 5;
        res.stone = 4;
        hero.OnUse();
        Assert.Equal(1, Shots("Strela2", 0.9f));
        Assert.Equal(new[] { 3, 2 }, new[] { res.wood, res.stone });
        Engine.Run(2.5f);
        Assert.Equal(new[] { 1, 0 }, new[] { res.wood, res.stone });
        Assert.Equal(0, hero.BowInt);
        Play.NoErrors();
    }
}
