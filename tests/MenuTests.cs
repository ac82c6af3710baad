/*
 * Boots the game from its first scene and checks the menu: the logo delay, the language, the
 * connection and region switch, the offline fallback, nicknames, the room list, joining and
 * creating rooms, the team lookup and the skin shop. Rooms come from PhotonCloud.SeedRoom, gold
 * from Game.Server and team requests go through Play.Post, and Engine frames drive everything.
 * Most tests start from Play.Menu. Open lets a test change prefs or gold between Game.Boot and the
 * first scene load.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// These are found again on every access, so after a test returns to the menu they refer to the
    /// Menu object of the scene now loaded.
    /// </summary>
    static WorkerMenu Worker { get { return GameObject.Find("Menu").GetComponent<WorkerMenu>(); } }
    static Menu Shop { get { return GameObject.Find("Menu").GetComponent<Menu>(); } }
    /// <summary>
    /// The menu counts as loading while its background image, imageFone, is active.
    /// </summary>
    static bool Loading { get { return Worker.imageFone.gameObject.activeSelf; } }
    /// <summary>
    /// A created room may open any of the three maps, so tests wait for any of them.
    /// </summary>
    static bool InMap { get { return new[] { "Mars", "Moon", "Neptun" }.Contains(Engine.ActiveScene); } }

    // The room list as shown: name -> "k/max".
    static Dictionary<string, string> Listed()
    {
        // A frame runs first so the list is built from the current rooms; ToDictionary throws if
        // two buttons show the same name, which fails the test.
        Engine.Frame();
        return GameObject.FindGameObjectsWithTag("ButRoom").Select(g => g.GetComponent<RoomInfoButton>())
            .ToDictionary(b => b.TextName.text, b => b.TextCount.text);
    }

    // Play.Menu with a step between the boot and the first scene.
    static void Open(System.Action before)
    {
        // The step runs after Game.Boot and before the first scene loads, so prefs and gold set
        // there are in place when the menu starts; the method returns one frame after the
        // connection is up.
        Game.Boot();
        PlayerPrefs.SetInt("Tutorials", 1);
        before();
        Engine.LoadFirstScene();
        Play.Until(() => PhotonNetwork.connected);
        Engine.Frame();
    }

    static Text Label(string text)
    {
        // OnConnectRoom takes the room name from a Text, so a labelled object lets a test join by
        // name without a list button.
        Text label = Game.Obj("Label").AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// n nicknames, P0 to P(n-1): Nicks(3) gives P0, P1 and P2.
    /// </summary>
    static string[] Nicks(int n) { return Enumerable.Range(0, n).Select(i => "P" + i).ToArray(); }

    [Fact]
    public void LogoLoadsTheMenuOnceItsAnimationHasPlayed()
    {
        Game.Boot();
        PlayerPrefs.SetInt("Tutorials", 1);
        Engine.LoadFirstScene();
        // The logo scene stays for 2.9 s and hands over to MenuMoo by 3.1 s.
        Engine.Run(2.9f);
        Assert.Equal("Logo", Engine.ActiveScene);
        Engine.Run(0.2f);
        Assert.Equal("MenuMoo", Engine.ActiveScene);
        Play.NoErrors();
    }

    /// <summary>
    /// Ukrainian has no texts of its own and shows the English title, button and message.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Russian, "ИГРАТЬ", "TitleRussian", "Подключаемся...")]
    [InlineData(SystemLanguage.Ukrainian, "PLAY", "TitleEnglish", "Connection...")]
    public void MenuShowsTheDevicesLanguage(SystemLanguage language, string play, string title, string connecting)
    {
        Open(() => Application.systemLanguage = language);
        Assert.Equal(play, GameObject.Find("PlayLabel").GetComponent<Text>().text);
        Assert.Equal(title, GameObject.Find("Title").GetComponent<Image>().sprite.name);
        Assert.Equal(connecting, Worker.textInfo.text);
        Play.NoErrors();
    }

    [Fact]
    public void MenuConnectsToEuropeAndSwitchesRegion()
    {
        Game.Boot();
        PlayerPrefs.SetInt("Tutorials", 1);
        Engine.LoadFirstScene();
        Play.Until(() => Engine.ActiveScene == "MenuMoo");
        Engine.Frame();
        // The loading screen stays up while connecting and goes once connected; the first region
        // is Europe, with a ping of 38.
        Assert.True(Loading);
        Assert.Equal("Connection...", Worker.textInfo.text);
        Play.Until(() => PhotonNetwork.connected);
        Engine.Frame();
        Assert.False(Loading);
        Assert.Equal("Region: Europe\nPing: 38", Worker.TextRegionAndPing.text);

        // Changing the region disconnects and connects again, and the label then shows the new
        // region's ping.
        Worker.OnSelectRegion("USA");
        Play.Until(() => !PhotonNetwork.connected);
        Play.Until(() => PhotonNetwork.connected);
        Engine.Frame();
        Assert.Equal("Region: USA\nPing: 112", Worker.TextRegionAndPing.text);
        Play.NoErrors();
    }

    [Fact]
    public void FailedConnectGoesOfflineWithOnePlayerAndAMadeUpPing()
    {
        Game.Boot();
        PlayerPrefs.SetInt("Tutorials", 1);
        // With the connection failing, within 1.1 s of the menu GoGame becomes 1 and the loading
        // screen goes. A ping from 70 to 80 is shown and one player is counted online.
        PhotonCloud.FailConnect = true;
        Engine.LoadFirstScene();
        Play.Until(() => Engine.ActiveScene == "MenuMoo");
        Engine.Run(1.1f);
        Assert.Equal(1, ObscuredPrefs.GetInt("GoGame"));
        Assert.False(Loading);
        int ping = int.Parse(Worker.TextRegionAndPing.text.Split("Ping: ")[1]);
        Assert.InRange(ping, 70, 80);
        Worker.OnOnlineShow();
        Assert.Equal("Online: 1", Worker.TextOnline.text);
        Play.NoErrors();
    }

    [Fact]
    public void FirstStartMakesAHiddenOnePlayerRoomAndLoadsTheTutorial()
    {
        // Play.Menu(false) is the first start: it ends in a one-player room whose name starts with
        // Tut, and Tutorial loads.
        Play.Menu(false);
        Play.Until(() => Engine.ActiveScene == "Tutorial");
        Assert.StartsWith("Tut", PhotonNetwork.room.Name);
        Assert.Equal(1, PhotonNetwork.room.MaxPlayers);
        Play.NoErrors();
    }

    [Fact]
    public void PlayKeepsTheNicknameAndOpensTheRegionPanel()
    {
        Play.Menu();
        Worker.TextInput.text = "Bob";
        // Thirty presses must show the interstitial at least once but not on every press; the
        // typed nickname is kept both in PhotonNetwork and in prefs.
        for (int i = 0; i < 30; i++) Worker.OnStartGame(0);
        Assert.Equal("Bob", PhotonNetwork.playerName);
        Assert.Equal("Bob", ObscuredPrefs.GetString("NickName"));
        Assert.Contains(Appodeal.INTERSTITIAL, Appodeal.Shown);
        Assert.InRange(Appodeal.Shown.Count, 1, 29);
        Assert.True(Worker.MenuRegionObject.activeSelf);
        // OnStartGame(2) closes the region panel again.
        Worker.OnStartGame(2);
        Assert.False(Worker.MenuRegionObject.activeSelf);
        Play.NoErrors();
    }

    [Theory]
    [InlineData("")]
    [InlineData(" Bob")]
    public void ABlankNicknameOrOneStartingWithASpaceBecomesAGuest(string typed)
    {
        Play.Menu();
        Worker.TextInput.text = typed;
        Worker.OnStartGame(0);
        // The guest name is Guest followed by digits, and it is saved like a typed nickname.
        Assert.Matches("^Guest[0-9]+$", PhotonNetwork.playerName);
        Assert.Equal(PhotonNetwork.playerName, ObscuredPrefs.GetString("NickName"));
        Play.NoErrors();
    }

    [Fact]
    public void RoomListShowsTheVisibleRoomsFindsOneAndShowsWhoIsOnline()
    {
        Play.Menu();
        // Secret is seeded with its listed flag false and must not appear in the list.
        PhotonCloud.SeedRoom("Alpha", 12, "Mars", true, "a");
        PhotonCloud.SeedRoom("Beta", 12, "Moon", true, "b", "c");
        PhotonCloud.SeedRoom("Secret", 12, "Moon", false, "d");
        Worker.OnStartGame(1);
        Assert.True(Worker.MenuRoomObject.activeSelf);
        // Alpha has one player and shows 3/12, and Beta has two and shows 4/12; the next test
        // covers more counts.
        Assert.Equal(new Dictionary<string, string> { { "Alpha", "3/12" }, { "Beta", "4/12" } }, Listed());
        // OnStartGame(5) keeps the same two rooms listed.
        Worker.OnStartGame(5);
        Assert.Equal(2, Listed().Count);

        // The find field filters the list by name, and OnFindRoomClear shows all rooms again.
        Shop.TextFieldFind.text = "Beta";
        Assert.Equal(new[] { "Beta" }, Listed().Keys);
        Shop.OnFindRoomClear(Shop.TextFieldFind);
        Assert.Equal(new[] { "Alpha", "Beta" }, Listed().Keys.OrderBy(k => k));

        Worker.OnOnlineShow();
        // Five is the four seeded players, Secret's included, plus one; the label hides again
        // after about two seconds.
        Assert.Equal("Online: 5", Worker.TextOnline.text);
        Assert.True(Worker.TextOnline.enabled);
        Engine.Run(2.1f);
        Assert.False(Worker.TextOnline.enabled);
        Play.NoErrors();
    }

    [Fact]
    public void RoomListShowsTwoMorePlayersUpToElevenAndThenTheRealCount()
    {
        Play.Menu();
        // Rooms of 1 and of 8 to 12 players, all with a maximum of 12.
        foreach (int n in new[] { 1, 8, 9, 10, 11, 12 }) PhotonCloud.SeedRoom("R" + n, 12, "Mars", true, Nicks(n));
        Worker.OnStartGame(1);
        Dictionary<string, string> shown = Listed();
        // 1 player shows 3, 8 to 11 players show 11, and a full room shows its real 12.
        Assert.Equal(new[] { "3/12", "11/12", "11/12", "11/12", "11/12", "12/12" },
            new[] { 1, 8, 9, 10, 11, 12 }.Select(n => shown["R" + n]));
        Play.NoErrors();
    }

    [Fact]
    public void JoiningARoomFromTheListLoadsItsMap()
    {
        Play.Menu();
        PhotonCloud.SeedRoom("Alpha", 12, "Moon", true, "a");
        Worker.OnStartGame(1);
        Engine.Frame();
        // Joining through the list button's name: the player count becomes 2, the seeded player
        // and this one, and the room's map, Moon, loads.
        Shop.OnConnectRoom(GameObject.FindWithTag("ButRoom").GetComponent<RoomInfoButton>().TextName);
        Play.Until(() => Engine.ActiveScene == "Moon");
        Assert.Equal("Alpha", PhotonNetwork.room.Name);
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);

        // Back to the menu, where the button's own OnConnect joins as well.
        Play.Menu();
        PhotonCloud.SeedRoom("Beta", 12, "Neptun", true, "b");
        Worker.OnStartGame(1);
        Engine.Frame();
        GameObject.FindWithTag("ButRoom").GetComponent<RoomInfoButton>().OnConnect();
        Play.Until(() => Engine.ActiveScene == "Neptun");
        Play.NoErrors();
    }

    [Fact]
    public void JoiningAFullRoomShowsTheErrorAndListsAgain()
    {
        Play.Menu();
        // Full already holds its 2 players. Late is seeded after the first listing, so seeing it
        // afterwards shows the list was fetched again after the failed join.
        PhotonCloud.SeedRoom("Full", 2, "Mars", true, "a", "b");
        Worker.OnStartGame(1);
        Listed();
        PhotonCloud.SeedRoom("Late", 12, "Moon", true, "c");
        Shop.OnConnectRoom(Label("Full"));
        Engine.Run(0.5f);
        Assert.Equal("MenuMoo", Engine.ActiveScene);
        // The join is refused with the network error shown, the menu stays, and the loading screen
        // goes.
        Assert.StartsWith("Error: Can't join room (full or unknown room name). ", Worker.ErrorDialog);
        Assert.False(Loading);
        Assert.Equal(new[] { "Full", "Late" }, Listed().Keys.OrderBy(k => k));
        Play.NoErrors();
    }

    [Fact]
    public void CreatingARoomMakesATwelvePlayerRoomAndLoadsAMap()
    {
        Play.Menu();
        // A new room takes the typed name and holds 12 players; the loading screen shows while the
        // map loads.
        Shop.OnConnectNewRoom(Play.Field("Castle"));
        Assert.True(Loading);
        Play.Until(() => InMap);
        Assert.Equal("Castle", PhotonNetwork.room.Name);
        Assert.Equal(12, PhotonNetwork.room.MaxPlayers);
        Play.NoErrors();
    }

    [Fact]
    public void CreatingWithAnEmptyOrTakenNameStaysInTheMenu()
    {
        Play.Menu();
        PhotonCloud.SeedRoom("Taken", 12, "Mars", true, "a");
        Play.Post("LeaveTeam", Play.Device);
        // An empty name creates no room and leaves no loading screen; a taken name below gives the
        // retry message.
        Shop.OnConnectNewRoom(Play.Field(""));
        Engine.Run(0.5f);
        Assert.Null(PhotonNetwork.room);
        Assert.False(Loading);

        Shop.OnConnectNewRoom(Play.Field("Taken"));
        Engine.Run(0.5f);
        Assert.Equal("MenuMoo", Engine.ActiveScene);
        Assert.Equal("Error, please try again...", Worker.textInfo.text);
        Assert.False(Loading);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EnteringARoomLooksUpTheDevicesTeam(bool creator)
    {
        Play.Menu();
        PhotonCloud.SeedRoom("Alpha", 12, "Mars", true, "a");
        // The team name includes the frame count and the case, so the two cases ask for different
        // names.
        string team = "Wolves" + Engine.FrameCount + creator;
        // Both devices leave any team first, so that CreateTeam succeeds.
        Play.Post("LeaveTeam", Play.Device);
        Play.Post("LeaveTeam", "menu-rival");
        Assert.Equal("The team created!", Play.Post("CreateTeam", creator ? Play.Device : "menu-rival", team));
        // When menu-rival owns the team, the device is posted to it with NUC before it joins
        // Alpha.
        if (!creator) Play.Post("NUC", Play.Device, team);
        if (creator) Shop.OnConnectNewRoom(Play.Field("Den" + Engine.FrameCount));
        else Shop.OnConnectRoom(Label("Alpha"));
        Play.Until(() => InMap);
        // On entering a room the team name is saved, and I_Admin_Clane is Admin only for the
        // creator.
        Assert.Equal(team, ObscuredPrefs.GetString("MyNameClan"));
        Assert.Equal(creator ? "Admin" : "", ObscuredPrefs.GetString("I_Admin_Clane"));
        // The device leaves the team again, so later tests start without one.
        Play.Post("LeaveTeam", Play.Device);
        Play.NoErrors();
    }

    [Fact]
    public void MenuShopShowsGoldBuysAndChoosesSkins()
    {
        Open(() =>
        {
            // 100 gold, with skin 5 already owned through Skin15.
            Game.Server.SetGold(Play.Device, 100);
            PlayerPrefs.SetInt("Skin15", 1);
        });
        Assert.Equal("100", Shop.TextGold.text);

        // An owned skin is chosen without gold: index 5 gives ThisSkin 6, one more than the index.
        Shop.OnSelectSkin(5);
        Assert.Equal(6, ObscuredPrefs.GetInt("ThisSkin"));
        // Skin 3 costs 50: after the request gold goes 100 → 50, Skin13 is set, ThisSkin is 4, and
        // its open image replaces the closed one.
        Shop.OnSelectSkin(3);
        Engine.Run(0.1f);
        Assert.Equal(50, Game.Server.Gold(Play.Device));
        Assert.Equal("50", Shop.TextGold.text);
        Assert.Equal(1, ObscuredPrefs.GetInt("Skin13"));
        Assert.Equal(4, ObscuredPrefs.GetInt("ThisSkin"));
        Assert.True(Shop.OpenSkinHead[3].activeSelf);
        Assert.False(Shop.CloseSkinHead[3].activeSelf);

        // Weapon skin 2 also costs 50, 50 → 0, and gives ThisSkinWeapon 3; choosing it again with
        // no gold left keeps 3.
        Shop.OnSelectSkinWeapon(2);
        Engine.Run(0.1f);
        Assert.Equal(0, Game.Server.Gold(Play.Device));
        Assert.Equal(1, ObscuredPrefs.GetInt("SkinWeapon2"));
        Assert.Equal(3, ObscuredPrefs.GetInt("ThisSkinWeapon"));
        Assert.True(Shop.OpenSkinWeaponHead[2].activeSelf);
        Shop.OnSelectSkinWeapon(2);
        Assert.Equal(3, ObscuredPrefs.GetInt("ThisSkinWeapon"));

        // Store tabs, the sound switch between volume 0 and 1, and links recorded by Engine when
        // opened.
        Shop.OnSelectStore(1);
        Assert.True(Shop.ParentMarket.activeSelf);
        Assert.False(Shop.ParentSkins.activeSelf);
        Shop.OnSelectStore(0);
        Assert.True(Shop.ParentSkins.activeSelf);
        Shop.SoundOnOff();
        Assert.Equal(0, AudioListener.volume);
        Shop.SoundOnOff();
        Assert.Equal(1, AudioListener.volume);
        Shop.OnOpenURL("https://example.com/game");
        Assert.Equal(new[] { "https://example.com/game" }, Engine.OpenedUrls);
        Play.NoErrors();
    }

    [Fact]
    public void WithTooLittleGoldNoSkinIsBought()
    {
        // 49 is one short of a 50 price, so neither skin is bought, the gold stays, and ThisSkin
        // stays 0.
        Open(() => Game.Server.SetGold(Play.Device, 49));
        Shop.OnSelectSkin(0);
        Engine.Run(0.1f);
        Shop.OnSelectSkinWeapon(0);
        Engine.Run(0.1f);
        Assert.Equal(49, Game.Server.Gold(Play.Device));
        Assert.Equal(0, ObscuredPrefs.GetInt("Skin10") + ObscuredPrefs.GetInt("SkinWeapon0"));
        Assert.True(Shop.CloseSkinHead[0].activeSelf && Shop.CloseSkinWeaponHead[0].activeSelf);
        Assert.Equal(0, ObscuredPrefs.GetInt("ThisSkin"));
        Play.NoErrors();
    }
}
