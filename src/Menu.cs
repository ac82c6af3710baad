/*
 * Runs the main menu. It lists and filters Photon rooms in a scrolled list, joins or creates
 * rooms, toggles sound, switches store tabs and unlocks head and weapon skins for gold. Unlock
 * state is kept in ObscuredPrefs keys Skin10–Skin33 and SkinWeapon0 and up, and Start reads these
 * to swap locked icons for unlocked ones. Gold comes from a server form post. Buying a skin first
 * reads gold again, and only at 50 or more marks the skin owned and posts a -50 change through
 * SelGold2. Coroutines are started by name string, so renaming one stops it from starting without
 * any compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : Photon.MonoBehaviour
{
    public InputField TextInput;
    public InputField TextFieldFind;

    public Scrollbar _Scrollbar;

    public GameObject ParentButtons;
    public GameObject PrefabRoom;

    public Text TextInputRoomName;

    /// <summary>
    /// Y position for the next room button; each rebuild starts at 40.5 and moves down by one step
    /// per room.
    /// </summary>
    public float YDob;
    /// <summary>
    /// Number of room buttons in the list; Update uses it to scale the scrolling.
    /// </summary>
    public int Mnog;
    public int find;
    /// <summary>
    /// The last search text handled, so Update rebuilds the list only when the field changes.
    /// </summary>
    public string NameFind;

    public Text TextGold;

    public Image ImageSkins;
    public Image ImageMarket;

    public Sprite SpriteSkinsOn;
    public Sprite SpriteSkinsOff;

    public Sprite SpriteMarketOn;
    public Sprite SpriteMarketOff;

    public GameObject ParentSkins;

    public GameObject ParentMarket;

    public Image ButtonSound;
    public Sprite SpriteSoundOn;
    public Sprite SpriteSoundOff;

    public InputField FiledKey;

    public GameObject ButtonSkins;

    /// <summary>
    /// Index i holds the icons for key Skin(i+10), so both arrays need at least 24 entries for
    /// Start's 10..33 loop.
    /// </summary>
    public GameObject[] CloseSkinHead;
    public GameObject[] OpenSkinHead;

    /// <summary>
    /// Index i matches key SkinWeapon i; Start loops over this array's length, so
    /// OpenSkinWeaponHead must be at least as long.
    /// </summary>
    public GameObject[] CloseSkinWeaponHead;
    public GameObject[] OpenSkinWeaponHead;

    void Awake()
    {
        string appKey = "YOUR_APPODEAL_APP_KEY";

        AppodealAds.Unity.Api.Appodeal.initialize(appKey, 131, true);
    }

    // Use this for initialization
    void Start()
    {
        for(int g = 10; g<34; g++)
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Skin" + g) == 1)
            {
                CloseSkinHead[g - 10].SetActive(false);
                OpenSkinHead[g - 10].SetActive(true);
            }
        }


        for(int h = 0; h<CloseSkinWeaponHead.Length; h++)
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinWeapon" + h) == 1)
            {
                CloseSkinWeaponHead[h].SetActive(false);
                OpenSkinWeaponHead[h].SetActive(true);
            }
        }


        // Only a volume of exactly 0 or 1 sets a sprite; any other volume keeps the button's
        // current sprite.
        if(AudioListener.volume == 1)
        {
            ButtonSound.sprite = SpriteSoundOn;
        }

        if (AudioListener.volume == 0)
        {
            ButtonSound.sprite = SpriteSoundOff;
        }


        FiledKey.text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CountItemsAdd", 1);


        // Runs on every menu start, so ThisSkin goes back to 0 until a skin is selected again.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ThisSkin", 0);


        StartCoroutine("GetSkins");

        StartCoroutine("GetGold");
    }

    IEnumerator GetGold()
    {
        string url = "www.api.example/setget.php";

        string id_device = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);


        WWW www = new WWW("https://" + url, form);
        yield return www;

        // An empty reply leaves the stored gold as it is; a non-numeric reply makes
        // Convert.ToInt32 throw, which ends the coroutine before the label updates.
        if (www.text != string.Empty)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Gold", System.Convert.ToInt32(www.text));

            TextGold.text = string.Empty + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Gold");
        }
    }

    IEnumerator GetSkins()
    {
        string url = "www.api.example/setget.php";

        string id_device = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        WWWForm form = new WWWForm();

        form.AddField("TypeOper", "GetSkins");
        form.AddField("IdDevice", id_device);

        WWW www = new WWW("https://" + url, form);
        yield return www;
    }

    // Update is called once per frame
    void Update()
    {
        // The scroll offset grows with the row count: with 4 rooms and the bar at 0.5, y = 0.5 *
        // 33.1 * 4 = 66.2.
        ParentButtons.transform.localPosition = new Vector2(ParentButtons.transform.localPosition.x, _Scrollbar.value * 33.1f * (Mnog));


        // When the text has changed, non-empty text filters rooms by exact name and empty text
        // brings back the full list.
        if (NameFind != TextFieldFind.text)
        {
            if (TextFieldFind.text != string.Empty)
            {
                OnFindRoom(TextFieldFind.text);
            }

            else
            {
                OnGetRoomList();
            }

            NameFind = TextFieldFind.text;
        }
    }
    
    public void OnGetRoomList()
    {
        // Old rows are found by the ButRoom tag, so PrefabRoom must carry that tag, or rows pile
        // up on each refresh.
        foreach (GameObject iaq in GameObject.FindGameObjectsWithTag("ButRoom"))
        {
            Destroy(iaq);
        }

        _Scrollbar.value = 0;

        Mnog = 0;

        YDob = 40.5f;


        print(PhotonNetwork.countOfRooms);
        print(PhotonNetwork.GetRoomList().Length);

        // Rows are placed 40 units apart from y 40.5, in the order GetRoomList returns them.
        foreach (RoomInfo _Room in PhotonNetwork.GetRoomList())
        {
            GameObject obj = Instantiate(PrefabRoom, new Vector2(0, 0), Quaternion.identity);

            obj.transform.SetParent(ParentButtons.transform);

            obj.transform.localScale = new Vector3(1, 1, 1);

            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-67.16669f, YDob);

            obj.GetComponent <RoomInfoButton>().TextName.text = _Room.Name;


            // The shown count is raised: below 10 it gains 2, and a result of exactly 10 gains 1
            // more, so 3 shows as 5, while 8, 9 and 10 each show as 11.
            int k = _Room.PlayerCount;

            if (k < 10)
            {
                k = k + 2;
            }

            if(k == 10)
            {
                k++;
            }

            obj.GetComponent<RoomInfoButton>().TextCount.text = k + "/" + _Room.MaxPlayers;


            obj.SetActive(true);

            YDob = YDob - 40f;

            Mnog = Mnog + 1;
        }
    }

    public void OnConnectRoom(Text txt)
    {
        // Joins only when GoGame is 0. It first clears WorkerMenu.FailedClose, shows the imageFone
        // overlay and starts SendFindMyTeam, then sends the join request.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GoGame") == 0)
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ADS") == 0)
            {
            }


            GetComponent<WorkerMenu>().FailedClose = 0;

            GetComponent<WorkerMenu>().imageFone.gameObject.SetActive(true);

            GetComponent<WorkerMenu>().StartCoroutine("SendFindMyTeam");


            PhotonNetwork.JoinRoom(txt.text);
        }
    }

    public void OnConnectNewRoom(InputField _inpField)
    {
        // An empty name does nothing. With GoGame 0 it creates a 12-player room named from
        // _inpField; with GoGame 1 it saves TextInputRoomName's text under RMN and loads build
        // scene 2.
        if (_inpField.text != string.Empty)
        {

            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("ADS") == 0)
            {
            }

            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GoGame") == 0)
            {
                GetComponent<WorkerMenu>().imageFone.gameObject.SetActive(true);

                GetComponent<WorkerMenu>().StartCoroutine("SendFindMyTeam");


                PhotonNetwork.CreateRoom(_inpField.text, new RoomOptions() { MaxPlayers = 12 }, null);
            }


            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("GoGame") == 1)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("RMN", TextInputRoomName.text);

                print(TextInputRoomName.text);

                SceneManager.LoadScene(2);
            }
        }
    }

    /// <summary>
    /// Head skin num maps to key Skin(num+10) and array index num. An owned skin is selected at
    /// once as ThisSkin num+1; an unowned one goes through GetGoldSkins.
    /// </summary>
    public void OnSelectSkin(int num)
    {
        // intNM carries the choice into GetGoldSkins, so a second pick made before the server
        // replies changes which skin that reply unlocks.
        PlayerPrefs.SetInt("intNM", num + 10);

        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Skin" + (num + 10)) == 0)
        {
            StartCoroutine("GetGoldSkins");
        }

        else
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ThisSkin", num + 1);
        }
    }

    IEnumerator GetGoldSkins()
    {
        string url = "www.api.example/setget.php";

        string id_device = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);


        WWW www = new WWW("https://" + url, form);
        yield return www;

        if (www.text != string.Empty)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Gold", System.Convert.ToInt32(www.text));

            // Below 50 gold nothing happens. With enough gold the skin is marked owned and
            // selected on this device (ThisSkin = intNM-10+1 = num+1, the same as OnSelectSkin),
            // and then SelGold2 asks the server to take away 50.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Gold") >= 50)
            {
                PlayerPrefs.SetInt("numSkin", PlayerPrefs.GetInt("intNM"));

                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Skin" + (PlayerPrefs.GetInt("intNM")), 1);

                CloseSkinHead[PlayerPrefs.GetInt("intNM") - 10].SetActive(false);
                OpenSkinHead[PlayerPrefs.GetInt("intNM") - 10].SetActive(true);


                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ThisSkin", PlayerPrefs.GetInt("intNM") - 10 + 1);

                StartCoroutine("SelGold2");
            }
        }
    }

    /// <summary>
    /// Used by both skin purchases: posts a -50 gold change and stores the server's reply as the
    /// new balance. The label is refreshed even when the reply is empty, and then shows the gold
    /// stored before.
    /// </summary>
    IEnumerator SelGold2()
    {
        string url = "www.api.example/setget.php";

        string id_device = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", -50);

        WWW www = new WWW("https://" + url, form);
        yield return www;

        if (www.text != string.Empty)
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Gold", System.Convert.ToInt32(www.text));

        TextGold.text = string.Empty + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Gold");
    }

    /// <summary>
    /// Weapon skins use num directly as both key suffix and array index; the chosen weapon is
    /// stored as numSkinWeapon num and ThisSkinWeapon num+1.
    /// </summary>
    public void OnSelectSkinWeapon(int num)
    {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinWeapon" + num) == 0)
        {
            PlayerPrefs.SetInt("intNM2", num);

            StartCoroutine("GetGoldWeaponSkin");
        }

        else
        {
            PlayerPrefs.SetInt("numSkinWeapon", num);

            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ThisSkinWeapon", num + 1);
        }
    }

    IEnumerator GetGoldWeaponSkin()
    {
        string url = "www.api.example/setget.php";

        string id_device = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("MyID");

        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);


        WWW www = new WWW("https://" + url, form);
        yield return www;

        if (www.text != string.Empty)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Gold", System.Convert.ToInt32(www.text));

            // Same 50-gold check as GetGoldSkins, using the intNM2 value set by
            // OnSelectSkinWeapon.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Gold") >= 50)
            {
                PlayerPrefs.SetInt("numSkinWeapon", PlayerPrefs.GetInt("intNM2"));

                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SkinWeapon" + (PlayerPrefs.GetInt("intNM2")), 1);

                CloseSkinWeaponHead[PlayerPrefs.GetInt("intNM2")].SetActive(false);
                OpenSkinWeaponHead[PlayerPrefs.GetInt("intNM2")].SetActive(true);

                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("ThisSkinWeapon", PlayerPrefs.GetInt("intNM2") + 1);

                StartCoroutine("SelGold2");
            }
        }
    }

    public void OnFindRoomClear(InputField fieldFind)
    {
        fieldFind.text = string.Empty;

        OnGetRoomList();
    }

    /// <summary>
    /// Same layout as OnGetRoomList, but keeps only rooms whose name exactly equals _textName
    /// (ordinal, case-sensitive), with rows 33.7 apart.
    /// </summary>
    public void OnFindRoom(string _textName)
    {
        find = 1;


        foreach (GameObject iaq in GameObject.FindGameObjectsWithTag("ButRoom"))
        {
            Destroy(iaq);
        }

        _Scrollbar.value = 0;

        Mnog = 0;

        YDob = 40.5f;

        

        foreach (RoomInfo _Room in PhotonNetwork.GetRoomList())
        {
            if(_Room.Name == _textName)
            {
                GameObject obj = Instantiate(PrefabRoom, new Vector2(0, 0), Quaternion.identity);

                obj.transform.SetParent(ParentButtons.transform);

                obj.transform.localScale = new Vector3(1, 1, 1);

                obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-67.16669f, YDob);

                obj.GetComponent<RoomInfoButton>().TextName.text = _Room.Name;


                int k = _Room.PlayerCount;

                if (k < 10)
                {
                    k = k + 2;
                }

                if (k == 10)
                {
                    k++;
                }

                obj.GetComponent<RoomInfoButton>().TextCount.text = k + "/" + _Room.MaxPlayers;


                obj.SetActive(true);

                YDob = YDob - 33.7f;

                Mnog = Mnog + 1;
            }
        }
    }

    public void OnOpenURL(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Both tabs are switched off first; nm 0 opens skins, nm 1 opens market, and any other value
    /// leaves both closed.
    /// </summary>
    public void OnSelectStore(int nm)
    {
        ImageSkins.sprite = SpriteSkinsOff;
        ImageMarket.sprite = SpriteMarketOff;



        ParentSkins.SetActive(false);
        ParentMarket.SetActive(false);



        if (nm == 0)
        {
            ImageSkins.sprite = SpriteSkinsOn;

            ParentSkins.SetActive(true);
        }


        if (nm == 1)
        {
            ImageMarket.sprite = SpriteMarketOn;

            ParentMarket.SetActive(true);
        }
    }

    public void SoundOnOff()
    {
        // nm marks that sound was just muted, so the second check does not see volume 0 and turn
        // sound back on in the same call.
        int nm = 0;


        if (AudioListener.volume == 1)
        {
            ButtonSound.sprite = SpriteSoundOff;

            AudioListener.volume = 0;

            nm = 1;
        }


        if (nm == 0)
        {
            if (AudioListener.volume == 0)
            {
                ButtonSound.sprite = SpriteSoundOn;

                AudioListener.volume = 1;
            }
        }
    }
}
