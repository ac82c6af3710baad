// Chat, teams, skins, the shop, the end of a match, pause and leave, join notices, the tutorial and state sync.
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh match or menu through Play and drives the controllers' handlers
/// directly. It then checks UI objects, the RPCs recorded in PhotonCloud.Sent and the back end's
/// records through Game.Server. Every test ends with Play.NoErrors, so a script exception fails the
/// test even when all its asserts pass.
/// </summary>
public class SocialTests
{
    /// <summary>
    /// Returns the newest recorded RPC with this method name, or null if none was sent. Tests use
    /// it both to read the latest arguments and target, and to assert that a call never happened.
    /// </summary>
    static PhotonCloud.Rpc Last(string method) { return PhotonCloud.Sent.LastOrDefault(r => r.Method == method); }

    /// <summary>
    /// The owning PhotonPlayer of a networked object. Its ID is what the RPCs below carry to name a
    /// player.
    /// </summary>
    static PhotonPlayer Owner(GameObject g) { return g.GetComponent<PhotonView>().owner; }

    /// <summary>
    /// The local player's Photon ID, as it appears in arguments such as OnClanNewUser, SmenSkin and
    /// OnDeleteMyClan.
    /// </summary>
    static int MyId { get { return Owner(Play.Player).ID; } }

    // The team rows listed now (rows being replaced go at the end of the frame).
    static PanelInfoPlayer Row(string nick)
    {
        // The frame runs first so rows replaced during a rebuild are destroyed before the search.
        // Without it, the old and new row for the same nick would both match and Single would
        // throw.
        Engine.Frame();
        // Single fails on zero or on several matching rows, so a missing row and a duplicated row
        // both fail the test.
        return GameObject.FindGameObjectsWithTag("PanelPlayer").Select(g => g.GetComponent<PanelInfoPlayer>()).Single(r => r.TextName.text == nick);
    }

    static string[] Rows()
    {
        // Same end-of-frame reason as Row. The array keeps the scene's find order, which the
        // asserts on joins and leaves compare exactly.
        Engine.Frame();
        return GameObject.FindGameObjectsWithTag("PanelPlayer").Select(g => g.GetComponent<PanelInfoPlayer>().TextName.text).ToArray();
    }

    static ControllerResourse FreshDevice()
    {
        // A new random id, formatted as 32 hex digits without hyphens, is unknown to the back end.
        // The device therefore starts outside any team and is not affected by earlier tests.
        SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
        return Play.Match();
    }

    [Fact]
    public void ChatPostsNameAndTextToAllWithABubbleForThreeAndAHalfSeconds()
    {
        ControllerResourse res = Play.Match();
        InputField field = Play.Field("hi all");
        res.OnMessageSend(field);
        string line = PhotonNetwork.playerName + ": hi all";
        // The newest line goes in the last of the chat rows (index 4). When a second line arrives
        // further down, this one moves up to index 3.
        Assert.Equal(line, res._TextChat[4].text);
        Assert.Equal(new object[] { line }, Last("OnTextChat").Args);
        // A null target on this recorded call is how the test tells that the chat line went to the
        // whole room and not to a single player.
        Assert.Null(Last("OnTextChat").Target);
        Assert.Equal("", field.text);
        Assert.True(res.MesObject.activeSelf);
        HPBarPosition bar = res.hPBarPosition;
        Assert.Equal("hi all", bar.TextMessage.text);
        // 3.4 s in, the bubble is still up; at 3.6 s it is gone. Together the two checks bracket a
        // 3.5 s lifetime.
        Engine.Run(3.4f);
        Assert.True(bar.ImageBubble.activeSelf);
        Engine.Run(0.2f);
        Assert.False(bar.ImageBubble.activeSelf);

        // With chat mode on, an incoming line is appended below the local one, and MesObject ends
        // up hidden.
        res.OnModeChat(true);
        PhotonCloud.Deliver(PhotonCloud.JoinRoom("Bob"), res.photonView, "OnTextChat", "Bob: yo");
        Assert.Equal(new[] { line, "Bob: yo" }, res._TextChat.Skip(3).Select(t => t.text));
        Assert.False(res.MesObject.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void EmptyChatTextSendsNothing()
    {
        ControllerResourse res = Play.Match();
        // An empty text sends no RPC, fills no chat row and shows no bubble.
        res.OnMessageSend(Play.Field(""));
        Assert.Null(Last("OnTextChat"));
        Assert.All(res._TextChat, t => Assert.Equal("", t.text));
        Assert.False(res.hPBarPosition.ImageBubble.activeSelf);
        Assert.False(res.MesObject.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ATeamsAdminCreatesItInvitesRemovesAMemberAndRemovesTheTeam()
    {
        ControllerResourse res = FreshDevice();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Engine.Frame();
        // The OnTeam argument picks a panel: 2 opens the team parent, 0 the search panel, 1 the
        // create panel. Opening search or create hides the other one.
        res.OnTeam(2);
        Assert.True(res.TEAM_PARENT.activeSelf);
        res.OnTeam(0);
        Assert.True(res.PanelSearchTeam.activeSelf && !res.PanelCreateTeam.activeSelf);
        res.OnTeam(1);
        Assert.True(res.PanelCreateTeam.activeSelf && !res.PanelSearchTeam.activeSelf);

        res.OnCreateClan(Play.Field("Ursa"));
        // Creating a team is a back-end request answered over later frames, so the test waits
        // until the info text is no longer empty.
        Play.Until(() => res.TextInfoCreateTeam.text != "");
        Assert.Equal("The team created!", res.TextInfoCreateTeam.text);
        Assert.Equal("Ursa", Game.Server.TeamOf(Play.Device));
        Assert.Equal("Admin", ObscuredPrefs.GetString("I_Admin_Clane"));
        // Sets wood and stone so that OnUseItem can place the Star. The star must carry the clan
        // name just created.
        res.wood = res.stone = 30;
        res.OnModeItem("Star");
        res.OnUseItem();
        // Only the non-null entries of MyStar count here, so exactly one star must have been
        // placed.
        Assert.Equal("Ursa", Assert.Single(res.MyStar, g => g != null).GetComponent<HPAndDamage>().ClanName);
        // The clan tag on the hero's HP bar shows only after a frame has run.
        Engine.Frame();
        Assert.Equal("[Ursa]", Play.Hp.HpBarInst.GetComponent<HPBarPosition>().TextClan.text);
        res.OnUpdateTeam();
        Assert.Equal("MY TEAM: Ursa", res.TextPanelkaMyTeam.text);
        res.OnTapToClose();
        Assert.False(res.PanelFoneTeamInfo.activeSelf);

        PanelInfoPlayer me = Row(PhotonNetwork.playerName), row = Row("Bob");
        // The local row has neither an add nor a delete button. Bob, who is not in the team, gets
        // an add button.
        Assert.False(me.AddPlayerBut.activeSelf || me.DeletePlayerBut.activeSelf);
        Assert.True(row.AddPlayerBut.activeSelf);
        res.OnNoticeClan(row);
        // The invitation carries the team name and the ID of the invited player.
        Assert.Equal(new object[] { "Ursa", Owner(bob).ID }, Last("OnClanNewUser").Args);

        // Bob accepts on his client: he joins on the server and his clan comes with his state.
        Assert.Equal("You joined the team [Ursa]!", Play.Post("NUC", "bob-device", "Ursa"));
        // Bob's state is set directly, as it would arrive from his client. After that, the rebuilt
        // list treats him as a member.
        bob.GetComponent<HP>().ClanName = "Ursa";
        bob.GetComponent<HP>().DeviceId = "bob-device";
        res.OnUpdateListPlayers();
        row = Row("Bob");
        // Once Bob is a member, his row swaps the add button for delete.
        Assert.True(row.DeletePlayerBut.activeSelf && !row.AddPlayerBut.activeSelf);
        res.OnDeleteUser(row);
        // The removal goes through the back end first; the OnDeleteMyClan RPC is sent only after
        // the reply. So the test waits for the RPC and then checks that the server no longer lists
        // Bob's device.
        Play.Until(() => Last("OnDeleteMyClan") != null);
        Assert.Equal(new object[] { Owner(bob).ID }, Last("OnDeleteMyClan").Args);
        Assert.Equal("", Game.Server.TeamOf("bob-device"));

        res.OnTapToClose();
        // Used by the team's admin, leave removes the whole team: RemovedTeam is broadcast and the
        // local clan is cleared. When a member leaves later in this file, the team stays.
        res.OnLeaveJoinTeam(0);
        // The tap-to-close text is turned on when the back end's reply is shown, so waiting on it
        // waits for the request to finish.
        Play.Until(() => res.TextTapToClose.enabled);
        Assert.Equal("The team removed!", res.TextInfoCreateTeam.text);
        Assert.Equal(new object[] { "Ursa" }, Last("RemovedTeam").Args);
        Assert.Equal("", Play.Hp.ClanName);
        Assert.Equal("", Game.Server.TeamOf(Play.Device));
        Play.NoErrors();
    }

    [Fact]
    public void FiveThousandPointsOpenTheCreateTeamPanelOnce()
    {
        ControllerResourse res = Play.Match();
        // 4999 points do not open the panel and 5000 do, so the threshold includes 5000.
        res.points = 4999;
        Engine.Frame();
        Assert.False(res.ParentCreateClan.activeSelf);
        res.points = 5000;
        Engine.Frame();
        Assert.True(res.ParentCreateClan.activeSelf);
        // The stored flag records that the panel has been shown. After the panel is closed, a
        // further frame at 5000 points does not reopen it.
        Assert.Equal(1, ObscuredPrefs.GetInt("ParentCreateClan"));
        res.ParentCreateClan.SetActive(false);
        Engine.Frame();
        Assert.False(res.ParentCreateClan.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TheServersTeamRulesAsAMemberMeetsThem()
    {
        ControllerResourse res = FreshDevice();
        PhotonPlayer ann = PhotonCloud.JoinRoom("Ann");
        // Ann's device creates Lupus directly on the back end, so the name is already taken when
        // this client tries it.
        Assert.Equal("The team created!", Play.Post("CreateTeam", "ann-device", "Lupus"));

        // The name is taken: nothing made, no admin.
        res.OnCreateClan(Play.Field("Lupus"));
        Play.Until(() => res.TextTapToClose.enabled);
        Assert.Equal("The team name is taken!", res.TextInfoCreateTeam.text);
        Assert.Equal("", Play.Hp.ClanName);
        // Only checks that the admin mark was not set, since the stored value may be empty or
        // anything else.
        Assert.NotEqual("Admin", ObscuredPrefs.GetString("I_Admin_Clane"));
        res.OnTapToClose();

        // An offer declined, then one taken.
        PhotonCloud.Deliver(ann, res.photonView, "OnClanNewUser", "Lupus", MyId);
        Assert.True(res.PanelAcceptTeam.activeSelf);
        Assert.Equal("\"[Lupus]\" invite you to team", res.TextNameTeamIvite.text);
        // Argument 1 declines the invitation: the panel closes and the back end records no team.
        // Argument 0, used next, accepts.
        res.OnClanNewUserNew(1);
        Assert.False(res.PanelAcceptTeam.activeSelf);
        Assert.Equal("", Game.Server.TeamOf(Play.Device));
        PhotonCloud.Deliver(ann, res.photonView, "OnClanNewUser", "Lupus", MyId);
        res.OnClanNewUserNew(0);
        Play.Until(() => res.TextTapToClose.enabled);
        Assert.Equal("You joined the team [Lupus]!", res.TextInfoCreateTeam.text);
        Assert.Equal("Lupus", Game.Server.TeamOf(Play.Device));
        Assert.Equal("Lupus", Play.Hp.ClanName);
        res.OnTapToClose();

        // Already in a team: no other.
        res.OnCreateClan(Play.Field("Foxes"));
        Play.Until(() => res.TextTapToClose.enabled);
        Assert.Equal("You are already in a team!", res.TextInfoCreateTeam.text);
        Assert.Equal("Lupus", Play.Hp.ClanName);
        res.OnTapToClose();

        // A member who leaves goes alone; the team stays.
        res.OnLeaveJoinTeam(0);
        Play.Until(() => res.TextTapToClose.enabled);
        Assert.Equal("You left the team!", res.TextInfoCreateTeam.text);
        Assert.Equal("", Play.Hp.ClanName);
        // A member leaving sends no RemovedTeam, and Ann's device stays in Lupus on the server.
        Assert.Null(Last("RemovedTeam"));
        Assert.Equal("Lupus", Game.Server.TeamOf("ann-device"));
        res.OnTapToClose();

        // Back in, the admin removes this member, then the creator removes the team for all.
        PhotonCloud.Deliver(ann, res.photonView, "OnClanNewUser", "Lupus", MyId);
        res.OnClanNewUserNew(0);
        Play.Until(() => Play.Hp.ClanName == "Lupus");
        // The admin's removal is done on the back end as Ann's client would do it. The
        // OnDeleteMyClan RPC that follows only updates this client's view.
        Assert.Equal("The player removed from the team!", Play.Post("DeleteUser", Play.Device, " "));
        PhotonCloud.Deliver(ann, res.photonView, "OnDeleteMyClan", MyId);
        // The removal message names the team, and the local clan is cleared without any request
        // from this client.
        Assert.Equal("You were removed from team [\"Lupus\"]", res.TextInfoCreateTeam.text);
        Assert.Equal("", Play.Hp.ClanName);
        PhotonCloud.Deliver(ann, res.photonView, "OnClanNewUser", "Lupus", MyId);
        res.OnClanNewUserNew(0);
        Play.Until(() => Play.Hp.ClanName == "Lupus");
        // The creator's leave deletes the team on the server, so this device's team is gone there
        // before any RPC arrives.
        Assert.Equal("The team removed!", Play.Post("LeaveTeam", "ann-device", "Lupus"));
        Assert.Equal("", Game.Server.TeamOf(Play.Device));
        PhotonCloud.Deliver(ann, res.photonView, "RemovedTeam", "Lupus");
        Assert.Equal("", Play.Hp.ClanName);
        // The RemovedTeam RPC clears both the hero's clan and the stored team name.
        Assert.Equal("", ObscuredPrefs.GetString("MyNameClan"));
        Play.NoErrors();
    }

    [Fact]
    public void SkinsBoughtInAMatchShowOnEveryClientAndHatsGoOn()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Game.Server.SetGold(Play.Device, 120);
        res.OnSelectSkin(12);
        // Skin 12 moves gold from 120 to 70 and weapon skin 3 from 70 to 20, so each purchase here
        // takes 50.
        Play.Until(() => Game.Server.Gold(Play.Device) == 70);
        Assert.Same(res.SpritesSkin[12], Play.Hp.Head.GetComponent<SpriteRenderer>().sprite);
        // Skin 12 turns on mark 2, and skin 13 is checked against mark 3 below, so in these cases
        // the mark index is ten below the skin number.
        Assert.True(res.OpenSkinsHead[2].activeSelf);
        Assert.Equal(new object[] { MyId, 12 }, Last("SmenSkin").Args);
        res.OnSelectSkinWeapon(3);
        Play.Until(() => Game.Server.Gold(Play.Device) == 20);
        Assert.Same(res.SpriteWeaponSkin[3], Play.Hp.Axe1.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new object[] { MyId, 3 }, Last("SmenSkinWeapon").Args);
        Assert.Null(Last("SmenSkin").Target);

        // With 20 gold left, skin 13 is not bought: gold stays at 20 and its mark stays off, even
        // after 0.1 s for a request to land.
        res.OnSelectSkin(13);
        Engine.Run(0.1f);
        Assert.Equal(20, Game.Server.Gold(Play.Device));
        Assert.False(res.OpenSkinsHead[3].activeSelf);

        // The player ID in the RPC picks whose sprites change. Bob's head and axe take skins 15
        // and 4, while the local head keeps skin 12.
        PhotonCloud.Deliver(Owner(bob), res.photonView, "SmenSkin", Owner(bob).ID, 15);
        PhotonCloud.Deliver(Owner(bob), res.photonView, "SmenSkinWeapon", Owner(bob).ID, 4);
        Assert.Same(res.SpritesSkin[15], bob.GetComponent<HP>().Head.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(res.SpriteWeaponSkin[4], bob.GetComponent<HP>().Axe1.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(res.SpritesSkin[12], Play.Hp.Head.GetComponent<SpriteRenderer>().sprite);

        res.OnSelectHat(3);
        Assert.True(Play.Player.GetComponent<SyncActive>().Heats3.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TheMarketOpensTheShopWithTheGoldAndHidesTheHeroUntilClosed()
    {
        Play.Match();
        ControllerHero hero = Play.Hero;
        // Touching the object tagged Market shows the market button.
        Game.Trigger(Play.Player, GameObject.FindWithTag("Market"));
        Assert.True(hero.MarketButton.activeSelf);
        Game.Server.SetGold(Play.Device, 77);
        // Argument 0 opens the shop. It hides the hero's body, its collider and its HP bar, and
        // argument 1 at the end restores all three.
        hero.OnMarket(0);
        Assert.True(hero.ShopMarket.activeSelf);
        Assert.False(hero.MarketButton.activeSelf);
        Assert.False(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.False(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.False(Play.Hp.HpBarInst.activeSelf);
        // The shop's gold comes from the back end over later frames, so the test waits on the
        // stored value. It then gives one more frame so the text shows it.
        Play.Until(() => ObscuredPrefs.GetInt("Gold") == 77);
        Engine.Frame();
        Assert.Equal("77", Play.Res.TextGoldShop.text);

        GameObject[] tabs = { hero.ParentSkins, hero.ParentMarket, hero.ParentChoose, hero.ParentChooseWeapon };
        for (int tab = 0; tab < 4; tab++)
        {
            hero.OnSelectStore(tab);
            // Each tab index turns on exactly its own panel, in the order of the array.
            Assert.Equal(new[] { 0, 1, 2, 3 }.Select(i => i == tab), tabs.Select(t => t.activeSelf));
        }

        hero.OnMarket(1);
        Assert.False(hero.ShopMarket.activeSelf);
        Assert.True(Play.Player.GetComponent<SyncPlayerRestart>().Player.activeSelf);
        Assert.True(Play.Player.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Play.Hp.HpBarInst.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TenThousandPointsEndTheMatchForAllAndTheMenuComesTenSecondsLater()
    {
        ControllerResourse res = Play.Match();
        Game.Server.SetGold(Play.Device, 0);
        // One frame at 9999 and then 10000 makes the threshold crossing happen between frames.
        res.points = 9999;
        Engine.Frame();
        res.points = 10000;
        Play.Until(() => res.ObjectEndFinished.activeSelf);
        // The end of the match goes to the whole room.
        Assert.Null(Last("OnEndGame").Target);
        string[] bots = GameObject.FindGameObjectsWithTag("PlayerBot").Select(b => b.GetComponent<BotScript>().NickName).ToArray();
        Assert.Equal(PhotonNetwork.playerName, res.TextNickName[0].text);
        // 10000 points are shown as "10k".
        Assert.Equal("10k", res.TextPoint[0].text);
        Assert.Equal(Color.green, res.TextNickName[0].color);
        // The two bots fill rows 1 and 2 in some order, so both sides are sorted before comparing.
        Assert.Equal(bots.OrderBy(n => n), res.TextNickName.Skip(1).Take(2).Select(t => t.text).OrderBy(n => n));
        // First place pays 50 gold, the same as place 0 in the theory below.
        Play.Until(() => Game.Server.Gold(Play.Device) == 50);

        PhotonPlayer late = PhotonCloud.JoinRoom("Late");
        Engine.Run(0.1f);
        // A player who joins after the end gets OnEndGame sent to them alone.
        Assert.Same(late, Last("OnEndGame").Target);
        // 9.6 s after the end the menu has not loaded yet, and it loads within one more second.
        // Together this brackets a delay of about ten seconds.
        Engine.Run(9.5f);
        Assert.NotEqual("MenuMoo", Engine.ActiveScene);
        Play.Until(() => Engine.ActiveScene == "MenuMoo", 1);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(0, 50)]
    [InlineData(1, 25)]
    [InlineData(2, 15)]
    [InlineData(3, 5)]
    public void TheEndPaysByPlaceAndGreensOnlyTheLocalRowBehindBotsAndPlayers(int place, int gold)
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Game.Server.SetGold(Play.Device, 0);
        res.points = 600;
        Engine.Frame();
        BotScript[] bots = GameObject.FindGameObjectsWithTag("PlayerBot").Select(b => b.GetComponent<BotScript>()).ToArray();
        // The scores make exactly `place` rivals outrank the local 600. For example, with place 2
        // the bots have 900 and 800 and Bob has 300, so the local row is 2 and it pays 15.
        bots[0].Scores = place > 0 ? 900 : 100;
        bots[1].Scores = place > 1 ? 800 : 200;
        bob.GetComponent<SyncHP>().Points = place > 2 ? 700 : 300;
        // The end is started by Bob's RPC, not by reaching a point threshold.
        PhotonCloud.Deliver(Owner(bob), res.photonView, "OnEndGame");
        Assert.Equal(PhotonNetwork.playerName, res.TextNickName[place].text);
        Assert.Equal("600", res.TextPoint[place].text);
        // Only the local player's row is green.
        for (int row = 0; row < 4; row++) Assert.Equal(row == place, res.TextNickName[row].color.Equals(Color.green));
        Play.Until(() => Game.Server.Gold(Play.Device) != 0);
        // After the payout arrives, another 0.1 s passes, so a second payment would change the
        // checked total.
        Engine.Run(0.1f);
        Assert.Equal(gold, Game.Server.Gold(Play.Device));
        Play.NoErrors();
    }

    [Fact]
    public void InAFullRoomTheBotsTakeNoRowAndTheEndStillPaysAndGoesBackToTheMenu()
    {
        ControllerResourse res = Play.Match();
        Game.Server.SetGold(Play.Device, 0);
        res.points = 600;
        // Eleven remote players plus the local one make twelve players in the room.
        GameObject[] others = Enumerable.Range(1, 11).Select(i => Play.Other("P" + i, new Vector3(5, 5, 0))).ToArray();
        Engine.Frame();
        foreach (GameObject other in others) other.GetComponent<SyncHP>().Points = 700;
        PhotonCloud.Deliver(Owner(others[0]), res.photonView, "OnEndGame");
        // All eleven outrank 600, so the local player lands on row 11, and none of the first
        // eleven rows goes to a bot.
        Assert.Equal(PhotonNetwork.playerName, res.TextNickName[11].text);
        Assert.Equal(Color.green, res.TextNickName[11].color);
        Assert.Equal(others.Select(o => Owner(o).NickName).OrderBy(n => n), res.TextNickName.Take(11).Select(t => t.text).OrderBy(n => n));
        // Row 11 pays 5, the same as row 3 in the theory above.
        Play.Until(() => Game.Server.Gold(Play.Device) == 5);
        Play.Until(() => Engine.ActiveScene == "MenuMoo", 11);
        Play.NoErrors();
    }

    [Fact]
    public void ThePauseMenuShowsVideosAndLeavingOrALostConnectionGoesToTheMenu()
    {
        ControllerResourse res = Play.Match();
        // OnSelectMenuOver(3) opens the pause menu and 2 closes it. 0 and 1 each record one show
        // call with the values asserted.
        res.OnSelectMenuOver(3);
        Assert.True(res.MenuPause.activeSelf);
        res.OnSelectMenuOver(2);
        Assert.False(res.MenuPause.activeSelf);
        res.OnSelectMenuOver(0);
        Assert.Equal(new[] { 128 }, AppodealAds.Unity.Api.Appodeal.Shown);
        // Choice 1 also leaves the match: the object tagged AudioFone is gone after one frame, and
        // the menu scene follows.
        res.OnSelectMenuOver(1);
        Assert.Equal(new[] { 128, 3 }, AppodealAds.Unity.Api.Appodeal.Shown);
        Engine.Frame();
        Assert.Null(GameObject.FindWithTag("AudioFone"));
        Play.Until(() => Engine.ActiveScene == "MenuMoo");

        Play.Match();
        // A dropped connection also returns to the menu.
        PhotonCloud.Drop();
        Play.Until(() => Engine.ActiveScene == "MenuMoo");
        Play.NoErrors();
    }

    [Fact]
    public void JoinsAndLeavesArePostedTheJoinerGetsNightAndSkinsAndANewMasterIsAnnounced()
    {
        WorkerMenu menu = Play.Menu();
        // The seeded room already has Ann in it, so this client joins an existing room instead of
        // creating one.
        PhotonCloud.SeedRoom("Camp", 12, "Mars", true, "Ann");
        Text name = Game.Obj("RoomName").AddComponent<Text>();
        name.text = "Camp";
        menu.GetComponent<Menu>().OnConnectRoom(name);
        ControllerResourse res = Play.InScene();
        PhotonPlayer ann = PhotonNetwork.playerList.Single(p => !p.IsLocal);
        PhotonCloud.InstantiateAs(ann, "Player", new Vector3(3, 3, 0), Quaternion.Euler(-90, 0, 0));
        // The joiner is expected to receive this time mode as the checkN argument.
        Play.Hero.ModeTime = 1;
        res.OnSelectSkin(4);
        res.OnTeam(2);

        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        Engine.Run(0.1f);
        // Join and leave notices fill the kill-text rows, with the newest at index 3. When Ann
        // leaves, Bob's notice moves to index 2.
        Assert.Equal("Bob connected!", res._TextsKill[3].text);
        Assert.True(res._TextsKill[3].gameObject.activeSelf);
        Assert.Same(Owner(bob), Last("checkN").Target);
        Assert.Equal(new object[] { 1 }, Last("checkN").Args);
        // Two SmenSkin calls carry skin 4: one from the selection, and one more by the time Bob
        // has joined.
        Assert.Equal(2, PhotonCloud.Sent.Count(r => r.Method == "SmenSkin" && r.Args[1].Equals(4)));
        Assert.Contains(res.TextTable, t => t.text == "Bob");
        Assert.Equal(new[] { "Ann", PhotonNetwork.playerName, "Bob" }, Rows());

        // With the system language set to Russian, the leave notice uses the Russian text asserted
        // next, while the earlier English join notice keeps its text.
        Application.systemLanguage = SystemLanguage.Russian;
        PhotonCloud.LeaveRoom(ann);
        Engine.Run(0.1f);
        Assert.Equal(new[] { "Bob connected!", "Ann отключился!" }, res._TextsKill.Skip(2).Select(t => t.text));
        Assert.DoesNotContain(res.TextTable, t => t.text == "Ann");
        Assert.Equal(new[] { PhotonNetwork.playerName, "Bob" }, Rows());
        // Ann held the room first. After she leaves, the in-room chat holds exactly one message
        // announcing that this client is master.
        Assert.Equal(new[] { "You are Master Client now." }, GameObject.Find("WorkerInGame").GetComponent<InRoomChat>().messages);
        Play.NoErrors();
    }

    [Fact]
    public void TheTutorialStepsThroughItsHintsToTheAlienAndPaysThirtyGold()
    {
        ControllerResourse res = Play.Tutorial();
        ControllerHero hero = Play.Hero;
        SavTutVar hints = hero.GetComponent<SavTutVar>();
        // Stands in for a hint's own button: it hides one hint and shows the next.
        Action<GameObject, GameObject> next = (from, to) => { from.SetActive(false); to.SetActive(true); };
        // Asserts that exactly one of hints Tut3 to Tut16 is active, and that it is the given one.
        Action<GameObject> shows = hint => Assert.Equal(new[] { hint }, new[] { hints.Tut3, hints.Tut4, hints.Tut5, hints.Tut6, hints.Tut7, hints.Tut8, hints.Tut9,
            hints.Tut10, hints.Tut11, hints.Tut12, hints.Tut13, hints.Tut14, hints.Tut15, hints.Tut16 }.Where(h => h.activeSelf));

        shows(hints.Tut3);
        // Touching wood moves the tutorial from hint 3 to hint 4. The ControlHeroTutorial calls
        // then step through the later hints.
        Game.Collide(Play.Player, GameObject.FindWithTag("Wood"));
        shows(hints.Tut4);
        hero.ControlHeroTutorial(1);
        shows(hints.Tut5);
        next(hints.Tut5, hints.Tut6);
        hero.ControlHeroTutorial(2);
        shows(hints.Tut7);
        Assert.False(hero.ParentDisableAllTrees.activeSelf);
        hero.ControlHeroTutorial(3);
        shows(hints.Tut8);
        hero.ControlHeroTutorial(4);
        shows(hints.Tut9);
        next(hints.Tut9, hints.Tut10);
        hero.ControlHeroTutorial(1);
        shows(hints.Tut11);
        Engine.Frame();
        GameObject alien = GameObject.FindGameObjectWithTag("Zombie");
        // The alien starts with 4 HP, and the four swings that follow remove it.
        Assert.Equal(4, alien.GetComponent<HPAndDamageZOMBIE>().Hp);
        next(hints.Tut11, hints.Tut12);
        hero.OnUse();
        for (int i = 0; i < 4; i++) Play.Swing(alien);
        Engine.Frame();
        shows(hints.Tut13);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the alien was destroyed.
        Assert.True(alien == null);
        next(hints.Tut13, hints.Tut14);
        hero.ControlHeroTutorial(6);
        shows(hints.Tut15);
        Assert.True(hints.Leader.activeSelf);

        int gold = Game.Server.Gold(Play.Device);
        hero.ControlHeroTutorial(10);
        Play.Until(() => Engine.ActiveScene == "MenuMoo");
        // Finishing the tutorial adds 30 to whatever gold the device had and stores Tutorials as
        // 1.
        Assert.Equal(gold + 30, Game.Server.Gold(Play.Device));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorials"));
        Play.NoErrors();
    }

    [Fact]
    public void WithTheBackEndDownTheTutorialsEndStillGoesBackToTheMenu()
    {
        Play.Tutorial();
        Play.WithoutBackEnd(() =>
        {
            // Even though every back-end request fails, the tutorial's ending still loads the menu
            // scene.
            Play.Hero.ControlHeroTutorial(10);
            Play.Until(() => Engine.ActiveScene == "MenuMoo");
        });
        Play.NoErrors();
    }

    [Fact]
    public void EachScriptSendsItsStateInItsOrderAndARemoteCopyReadsBackTheSame()
    {
        ControllerResourse res = Play.Match();
        GameObject bob = Play.Other("Bob", new Vector3(5, 5, 0));
        // `mine` creates objects owned by this client and `theirs` creates the same prefabs as
        // Bob's. This pairs each sender with a remote copy.
        Func<string, GameObject> mine = n => PhotonNetwork.Instantiate(n, new Vector3(0, 0, 0), Quaternion.identity, 0);
        Func<string, GameObject> theirs = n => PhotonCloud.InstantiateAs(Owner(bob), n, new Vector3(0, 0, 0), Quaternion.identity);
        GameObject bot = GameObject.FindWithTag("PlayerBot"), farm = mine("Farm"), mill = mine("Melnic"), tower = mine("TowerBlock"), zombie = mine("Zombie1");
        GameObject bot2 = theirs("Bot"), farm2 = theirs("Farm"), mill2 = theirs("Melnic"), tower2 = theirs("TowerBlock"), zombie2 = theirs("Zombie1");
        // Child 1 of a zombie is the object whose stream is checked as the `bar` case.
        GameObject bar = zombie.transform.GetChild(1).gameObject, bar2 = zombie2.transform.GetChild(1).gameObject;
        Engine.Frame();
        res.OnMessageSend(Play.Field("hey"));
        res.OnSelectHat(2);
        res.points = 321;
        Play.Hp.ClanName = "Ursa";
        Play.Hp.DeviceId = "dev";
        Play.Player.GetComponent<CircleCollider2D>().enabled = false;
        Engine.Frame();
        Play.Hp._HP = 50;
        Play.Hp.Armor = 40;
        bot.GetComponent<BotScript>()._HP = 70;
        bot.GetComponent<BotScript>().Scores = 12;
        PETS pets = farm.GetComponent<PETS>();
        pets.Pet1.SetActive(false);
        pets.Pet2.SetActive(true);
        pets.Pet3.SetActive(false);
        pets.Pet2.GetComponent<PetsSinhoFasa>().OwnerID = 9;
        mill.GetComponent<RotateAddPoint>().TypeMel = 1;
        tower.transform.GetChild(0).GetComponent<Tower>().IDowner = 7;
        // Builds n boxed false values, used to pad the expected stream.
        Func<int, object[]> no = n => Enumerable.Repeat((object)false, n).ToArray();
        // The expected stream of the local player has 35 values in this exact order. HP 50, armor
        // 40 and points 321 each appear twice, between them clan and device, then booleans, two
        // zeros, and runs of flags.
        object[] player = new object[] { 50f, 40, 321, 50f, 40, "Ursa", "dev", 321, true, false, false, false, 0, 0 }
            .Concat(no(11)).Concat(new object[] { true }).Concat(no(6)).Concat(new object[] { true, false, true }).ToArray();
        // Each case pairs a locally owned view with a remote copy of the same prefab and gives the
        // values the local one must write.
        var cases = new[]
        {
            Tuple.Create(Play.Player, bob, player),
            Tuple.Create(Play.Hp.HpBarInst, bob.GetComponent<HP>().HpBarInst, new object[] { "[Ursa]", false, "hey", true }),
            Tuple.Create(bot, bot2, new object[] { 70f, 12, bot.GetComponent<BotScript>().NickName, true, true, true }),
            Tuple.Create(farm, farm2, new object[] { false, true, false }),
            Tuple.Create(pets.Pet2, farm2.GetComponent<PETS>().Pet2, new object[] { 9 }),
            Tuple.Create(mill, mill2, new object[] { 1 }),
            Tuple.Create(tower.transform.GetChild(0).gameObject, tower2.transform.GetChild(0).gameObject, new object[] { 7 }),
            Tuple.Create(bar, bar2, new object[] { 15 }),
        };
        foreach (var c in cases)
        {
            // The local stream must match the expected values exactly, in count and in order.
            object[] sent = PhotonCloud.Serialize(c.Item1.GetComponent<PhotonView>());
            Assert.Equal(c.Item3, sent);
            PhotonCloud.Deserialize(c.Item2.GetComponent<PhotonView>(), sent);
            // The remote copy reads the stream and writes it out again. An equal result shows that
            // each reader takes the same values in the same order as its writer.
            Assert.Equal(sent, PhotonCloud.Serialize(c.Item2.GetComponent<PhotonView>()));
        }
        // A reader that asks for more values than were written logs "read past the end", so this
        // also catches readers that read too much.
        Assert.DoesNotContain(Engine.Log, l => l.Contains("read past the end"));
        Play.NoErrors();
    }
}
