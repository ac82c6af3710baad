// The logo scene and the menu "MenuMoo": their objects, and the fields the scripts read wired as the scene files
// would.
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// These counts size the skin arrays both in the menu and in the match scene, so a skin's index
    /// points at the same slot in both.
    /// </summary>
    public const int HeadSkins = 24, WeaponSkins = 6;

    /// <summary>
    /// The logo's Animation gets a 3-second clip and is handed to AnimationLogo through its
    /// _Animation field.
    /// </summary>
    static void Logo()
    {
        GameObject logo = Obj("Logo");
        Animation animation = logo.AddComponent<Animation>();
        animation.clip = new AnimationClip { name = "Logo", length = 3 };
        logo.AddComponent<AnimationLogo>()._Animation = animation;

        // The music plays from the logo on, through the menu and the matches.
        Obj("AudioFone", null, "AudioFone").AddComponent<Dontdestroy>();
    }

    /// <summary>
    /// WorkerMenu and Menu sit on one object and share the nickname field and the room name label
    /// through chained assignments; Fill runs last so it only covers what is left unset.
    /// </summary>
    static void Menu()
    {
        Transform canvas = Obj("Canvas").transform;
        GameObject root = Obj("Menu", canvas);
        WorkerMenu worker = root.AddComponent<WorkerMenu>();
        Menu menu = root.AddComponent<Menu>();

        worker.TextInput = menu.TextInput = Ui<InputField>("NickNameField", canvas);
        worker.TextOnline = Label("TextOnline", canvas);
        worker.TextOnline.enabled = false;
        // The loading screen image carries the TextInfo label that Program reads by name once the
        // menu has run a frame.
        worker.imageFone = Ui<Image>("LoadingScreen", canvas);
        worker.textInfo = Label("TextInfo", worker.imageFone.transform);
        worker.MenuRegionObject = Obj("MenuRegion", canvas, active: false);
        worker.MenuRoomObject = Obj("MenuRoom", canvas, active: false);
        worker.MenuMarketSkins = Obj("MenuMarketSkins", canvas, active: false);
        worker.TextRegionAndPing = Label("TextRegionAndPing", worker.MenuRegionObject.transform);
        worker.TextInputRoomName = menu.TextInputRoomName = Label("TextInputRoomName", worker.MenuRoomObject.transform);

        Transform rooms = worker.MenuRoomObject.transform;
        menu.TextFieldFind = Ui<InputField>("FindRoomField", rooms);
        menu._Scrollbar = Ui<Scrollbar>("RoomScrollbar", rooms);
        menu.ParentButtons = Obj("RoomButtons", rooms);
        // An inactive template tagged "ButRoom" for room buttons, with a RectTransform and a
        // RoomInfoButton whose two labels are its children.
        menu.PrefabRoom = Obj("RoomButton", rooms, "ButRoom", false);
        menu.PrefabRoom.AddComponent<RectTransform>();
        RoomInfoButton button = menu.PrefabRoom.AddComponent<RoomInfoButton>();
        button.TextName = Label("Name", menu.PrefabRoom.transform);
        button.TextCount = Label("Count", menu.PrefabRoom.transform);

        Transform market = worker.MenuMarketSkins.transform;
        menu.TextGold = Label("TextGold", canvas);
        menu.ParentSkins = Obj("Skins", market);
        menu.ParentMarket = Obj("Market", market, active: false);
        // Closed and open markers per head skin and per weapon skin, all under Skins; the open
        // ones start inactive.
        menu.CloseSkinHead = Many(HeadSkins, i => Obj("CloseSkin" + i, menu.ParentSkins.transform));
        menu.OpenSkinHead = Many(HeadSkins, i => Obj("OpenSkin" + i, menu.ParentSkins.transform, active: false));
        menu.CloseSkinWeaponHead = Many(WeaponSkins, i => Obj("CloseWeaponSkin" + i, menu.ParentSkins.transform));
        menu.OpenSkinWeaponHead = Many(WeaponSkins, i => Obj("OpenWeaponSkin" + i, menu.ParentSkins.transform, active: false));
        Fill(worker);
        Fill(menu);

        Text play = Label("PlayLabel", canvas);
        // Each localized item carries an English and a Russian variant: text for the play label,
        // sprites for the title.
        play.gameObject.AddComponent<LanguageText>().TextENG = "PLAY";
        play.GetComponent<LanguageText>().TextRUS = "ИГРАТЬ";
        LanguageSprite title = Ui<Image>("Title", canvas).gameObject.AddComponent<LanguageSprite>();
        title.SprireENG = Art("TitleEnglish");
        title.SpriteRUS = Art("TitleRussian");
    }
}
