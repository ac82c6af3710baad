/*
 * Drives the main menu: it connects to a Photon region, sets the player's nickname, opens the room
 * and region panels, and starts a match or the tutorial. Awake saves the device ID and nickname
 * and starts a connection to Europe. While the client is disconnected, Update reconnects to the
 * chosen region every frame. Once connected, Update creates a hidden one-player tutorial room
 * until the tutorial is done. The GoGame pref works as an offline flag: after
 * OnFailedToConnectToPhoton sets it to 1, the ping and online texts show local values, and
 * SendFindMyTeam loads scene 1 directly. Photon callbacks handle room creation and failures, and
 * the Appodeal callbacks hide the loading screen.
 */
using System;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorkerMenu : MonoBehaviour, IRewardedVideoAdListener
{
    /// <summary>
    /// AnimationLogo uses the menu scene name, and OnCreatedRoom picks one of the three game scene
    /// names at random.
    /// </summary>
    public static readonly string SceneNameMenu = "MenuMoo";

    public static readonly string SceneNameGame = "Mars";

    public static readonly string SceneNameGame2 = "Moon";

    public static readonly string SceneNameGame3 = "Neptun";

    public InputField TextInput;

    public Text textInfo;

    public Text TextOnline;

    public Text TextRegionAndPing;

    public Text TextInputRoomName;

    public Text verText;

    public Image imageFone;

    public GameObject MenuRegionObject;

    public GameObject MenuRoomObject;

    public GameObject MenuMarketSkins;

    public GUISkin Skin;

    /// <summary>
    /// Seconds the online count has been visible; Update hides TextOnline once this reaches 2.
    /// </summary>
    private float tm;

    /// <summary>
    /// Seconds since the offline ping text was last refreshed; it is reset every second.
    /// </summary>
    private float tmping;

    /// <summary>
    /// OnPhotonJoinRoomFailed sets this to 1. From then on, Update and OnCloseFone hide the loading
    /// screen.
    /// </summary>
    public int FailedClose;

    private bool connectFailed;

    /// <summary>
    /// Stays 0 until the first disconnected frame shows the loading screen. OnSelectRegion resets
    /// it so a region change shows the screen again.
    /// </summary>
    private int oneconnect;

    /// <summary>
    /// When this is 1, Update shows a rewarded video as soon as one is loaded and then clears the
    /// flag.
    /// </summary>
    public int OnShow;

    public int onsoff;

    /// <summary>
    /// Set to 0 by each reconnect attempt, so the first connected frame afterwards hides the
    /// loading screen once.
    /// </summary>
    private int one;

    private string errorDialog;

    private double timeToClearDialog;

    private string roomName = "myRoom";

    private Vector2 scrollPos = Vector2.zero;

    public string ThisRegion;

    public Vector2 WidthAndHeight = new Vector2(600f, 400f);

    /// <summary>
    /// Setting a non-empty message stores Time.time + 4 in timeToClearDialog. A null or empty value
    /// leaves the earlier deadline in place.
    /// </summary>
    public string ErrorDialog
    {
        get { return errorDialog; }
        private set
        {
            errorDialog = value;
            if (!string.IsNullOrEmpty(value))
            {
                timeToClearDialog = Time.time + 4f;
            }
        }
    }

    private void Start()
    {
        // Each menu visit starts in online mode, and the clan admin flag is cleared until
        // SendFindMyTeam confirms admin rights again.
        ObscuredPrefs.SetInt("GoGame", 0);
        Appodeal.setRewardedVideoCallbacks(this);
        ObscuredPrefs.SetString("I_Admin_Clane", string.Empty);
    }

    public void Awake()
    {
        // Keeps MyID equal to this device's identifier, because AddResCall and SendFindMyTeam send
        // it to the clan server.
        if (ObscuredPrefs.GetString("MyID") != SystemInfo.deviceUniqueIdentifier)
        {
            ObscuredPrefs.SetString("MyID", SystemInfo.deviceUniqueIdentifier);
        }

        print(Application.systemLanguage);
        TextInput.text = ObscuredPrefs.GetString("NickName");
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "3.9");
        ThisRegion = "Europe";

        // A Guest name with a number from 1 to 9998 is created only when neither Photon nor the
        // saved prefs hold a nickname.
        if (string.IsNullOrEmpty(PhotonNetwork.playerName) &&
            ObscuredPrefs.GetString("NickName") == string.Empty)
        {
            PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
            ObscuredPrefs.SetString("NickName", PhotonNetwork.playerName);
        }
    }

    public void OnGUI()
    {
    }

    private void Update()
    {
        Debug.Log(PhotonNetwork.countOfPlayers);
        // After a failed join, the loading screen is forced hidden on every frame.
        if (FailedClose == 1)
        {
            imageFone.gameObject.SetActive(false);
        }

        // The video is shown only once it is loaded, so OnShow waits across frames until loading
        // finishes.
        if (OnShow == 1 && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
            OnShow = 0;
        }

        // Online mode shows the real ping every frame. Offline mode shows a random value from 70
        // to 80, refreshed once per second.
        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            TextRegionAndPing.text = "Region: " + ThisRegion + "\nPing: " + PhotonNetwork.GetPing();
        }

        if (ObscuredPrefs.GetInt("GoGame") == 1)
        {
            tmping += Time.deltaTime;
            if (tmping >= 1f)
            {
                TextRegionAndPing.text = "Region: " + ThisRegion + "\nPing: " +
                                         UnityEngine.Random.Range(70, 81);
                tmping = 0f;
            }
        }

        // Hides the online count two seconds after OnOnlineShow enabled it.
        if (TextOnline.enabled)
        {
            tm += Time.deltaTime;
            if (tm >= 2f)
            {
                TextOnline.enabled = false;
                tm = 0f;
            }
        }

        // While disconnected, ConnectToRegion is called every frame for ThisRegion. A region name
        // other than USA, Brazil or Europe makes no call.
        if (!PhotonNetwork.connected)
        {
            // The loading screen is turned on only on the first disconnected frame; the status
            // text is rewritten on every frame.
            if (oneconnect == 0)
            {
                imageFone.gameObject.SetActive(true);
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    textInfo.text = "Подключаемся...";
                }
                else
                {
                    textInfo.text = "Connection...";
                }

                oneconnect = 1;
            }

            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                textInfo.text = "Подключаемся...";
            }
            else
            {
                textInfo.text = "Connection...";
            }

            if (ThisRegion == "USA")
            {
                PhotonNetwork.automaticallySyncScene = true;
                PhotonNetwork.ConnectToRegion(CloudRegionCode.us, "3.9");
                one = 0;
            }

            if (ThisRegion == "Brazil")
            {
                PhotonNetwork.automaticallySyncScene = true;
                PhotonNetwork.ConnectToRegion(CloudRegionCode.sa, "3.9");
                one = 0;
            }

            if (ThisRegion == "Europe")
            {
                PhotonNetwork.automaticallySyncScene = true;
                PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "3.9");
                one = 0;
            }
        }
        else
        {
            // While the Tutorials pref is 0 and the client is connected, Update requests a hidden
            // one-player room named Tut plus a number from 11111 to 99998. OnCreatedRoom then
            // loads the Tutorial scene.
            if (PlayerPrefs.GetInt("Tutorials") == 0)
            {
                PhotonNetwork.CreateRoom("Tut" + UnityEngine.Random.Range(11111, 99999),
                    new RoomOptions
                    {
                        IsVisible = false,
                        MaxPlayers = 1
                    }, null);
            }

            // Hides the loading screen on the first connected frame after a reconnect attempt.
            if (one == 0)
            {
                imageFone.gameObject.SetActive(false);
                one = 1;
            }
        }
    }

    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
    }

    public void OnPhotonCreateRoomFailed()
    {
        textInfo.text = "Error, please try again...";
        imageFone.gameObject.SetActive(false);
        ErrorDialog = "Error: Can't create room (room name maybe already used).";
        Debug.Log(
            "OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
    }

    public void OnPhotonJoinRoomFailed(object[] cause)
    {
        imageFone.gameObject.SetActive(false);
        // cause[1] is read as the failure reason, so cause must hold at least two entries.
        ErrorDialog = "Error: Can't join room (full or unknown room name). " + cause[1];
        Debug.Log(
            "OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
        FailedClose = 1;
        // Reloads the room list so the player can choose another room.
        gameObject.GetComponent<Menu>().OnGetRoomList();
    }

    public void OnPhotonRandomJoinFailed()
    {
        textInfo.text = "Free rooms are no, create a new...";
        // When no random room is free, a public room for up to 12 players is created, named after
        // the nickname plus a number from 1111 to 99998.
        PhotonNetwork.CreateRoom(
            Convert.ToString(ObscuredPrefs.GetString("NickName") +
                             UnityEngine.Random.Range(1111, 99999)), new RoomOptions {MaxPlayers = 12}, null);
        ErrorDialog = "Error: Can't join random room (none found).";
        Debug.Log(
            "OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
    }

    public void OnClosedMenuRoom()
    {
        MenuRoomObject.SetActive(false);
    }

    public void OnCreatedRoom()
    {
        textInfo.text = "Connected...";
        Debug.Log("OnCreatedRoom");
        // When Tutorials is 1, Range(0, 3) yields 0, 1 or 2, picking Mars, Moon or Neptun with
        // equal chance. Any other Tutorials value loads the Tutorial scene.
        if (PlayerPrefs.GetInt("Tutorials") == 1)
        {
            int map = UnityEngine.Random.Range(0, 3);
            if (map == 0)
            {
                PhotonNetwork.LoadLevel(SceneNameGame);
            }

            if (map == 1)
            {
                PhotonNetwork.LoadLevel(SceneNameGame2);
            }

            if (map == 2)
            {
                PhotonNetwork.LoadLevel(SceneNameGame3);
            }
        }
        else
        {
            PhotonNetwork.LoadLevel("Tutorial");
        }
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        connectFailed = true;
        // Switches to offline mode. GoGame 1 changes the ping and online texts and lets
        // SendFindMyTeam load scene 1 without Photon.
        ObscuredPrefs.SetInt("GoGame", 1);
        imageFone.gameObject.SetActive(false);
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
    }

    /// <summary>
    /// Menu button handler that dispatches on nm: 0 saves the nickname and opens region selection;
    /// 1 and 5 open the room list; 2 closes region selection; 3 starts the clan lookup; 4 closes
    /// the skins market. Any other value does nothing.
    /// </summary>
    public void OnStartGame(int nm)
    {
        if (nm == 0)
        {
            string nick = TextInput.text;
            // A nickname that is empty or starts with a space is replaced with a random Guest
            // name.
            if (string.IsNullOrEmpty(nick) || nick.Substring(0, 1) == " ")
            {
                PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
                ObscuredPrefs.SetString("NickName", PhotonNetwork.playerName);
            }
            else
            {
                ObscuredPrefs.SetString("NickName", TextInput.text);
                PhotonNetwork.playerName = ObscuredPrefs.GetString("NickName");
            }

            // If the ADS pref is 0, an interstitial is shown when the roll is 2 out of 0..2, which
            // is about one start in three.
            if (ObscuredPrefs.GetInt("ADS") == 0)
            {
                int roll = UnityEngine.Random.Range(0, 3);
                if (roll == 2)
                {
                    Appodeal.show(Appodeal.INTERSTITIAL);
                }
            }

            MenuRegionObject.SetActive(true);
        }

        if (nm == 1)
        {
            MenuRoomObject.SetActive(true);
            gameObject.GetComponent<Menu>().OnGetRoomList();
        }

        if (nm == 2)
        {
            MenuRegionObject.gameObject.SetActive(false);
        }

        if (nm == 3)
        {
            StartCoroutine("SendFindMyTeam");
        }

        if (nm == 4)
        {
            MenuMarketSkins.SetActive(false);
        }

        if (nm == 5)
        {
            MenuRoomObject.SetActive(true);
            gameObject.GetComponent<Menu>().OnGetRoomList();
        }
    }

    public void OnShowVideo()
    {
    }

    public void OnOnlineShow()
    {
        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            // Online mode shows Photon's player count, while offline mode always shows one player.
            TextOnline.text = "Online: " + PhotonNetwork.countOfPlayers;
        }

        if (ObscuredPrefs.GetInt("GoGame") == 1)
        {
            TextOnline.text = "Online: 1";
        }

        TextOnline.enabled = true;
    }

    public void OnCloseFone()
    {
        if (FailedClose == 1)
        {
            imageFone.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Online, disconnecting lets Update reconnect to the new region on later frames. ThisRegion is
    /// assigned before Update next runs. Offline, only the label changes, with a random ping from
    /// 290 to 319.
    /// </summary>
    public void OnSelectRegion(string Region)
    {
        oneconnect = 0;
        if (ObscuredPrefs.GetInt("GoGame") == 0)
        {
            PhotonNetwork.Disconnect();
        }

        if (ObscuredPrefs.GetInt("GoGame") == 1)
        {
            TextRegionAndPing.text = "Region: " + Region + "\nPing: " + UnityEngine.Random.Range(290, 320);
        }

        ThisRegion = Region;
    }

    /// <summary>
    /// Asks the clan server for this device's team and stores the reply as MyNameClan. If the reply
    /// is non-empty, a second request asks whether the player is an admin of that team, and an
    /// "Admin" reply sets I_Admin_Clane.
    /// </summary>
    public IEnumerator SendFindMyTeam()
    {
        string url = "www.clanserver.example/setget.php";
        print("Погнали");
        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TeamName", string.Empty);
        form.AddField("NickName", ObscuredPrefs.GetString("NickName"));
        form.AddField("IdDevice", id_device);
        form.AddField("TypeOper", "FindMyTeam");
        WWW w = new WWW("https://" + url, form);
        yield return w;
        print(w.text);
        ObscuredPrefs.SetString("MyNameClan", w.text);
        if (ObscuredPrefs.GetString("MyNameClan") != string.Empty)
        {
            WWWForm formClan = new WWWForm();
            formClan.AddField("TeamName", ObscuredPrefs.GetString("MyNameClan"));
            formClan.AddField("NickName", ObscuredPrefs.GetString("NickName"));
            formClan.AddField("IdDevice", id_device);
            formClan.AddField("TypeOper", "TestAdmin");
            WWW Wclan = new WWW("https://" + url, formClan);
            yield return Wclan;
            string ret = Wclan.text.ToString();
            print("ret " + ret);
            if (ret == "Admin")
            {
                ObscuredPrefs.SetString("I_Admin_Clane", "Admin");
            }
        }

        // When a nickname has been typed, the loading screen is shown. Online mode only sets the
        // Photon player name and falls back to a Guest name if the saved nickname is empty.
        // Offline mode loads scene 1 straight away.
        if (TextInput.text != string.Empty)
        {
            imageFone.gameObject.SetActive(true);
            textInfo.text = "Connection...";
            print("NAME: " + ObscuredPrefs.GetString("NickName"));
            if (ObscuredPrefs.GetInt("GoGame") == 0)
            {
                PhotonNetwork.playerName = ObscuredPrefs.GetString("NickName");
                if (string.IsNullOrEmpty(PhotonNetwork.playerName))
                {
                    PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
                    ObscuredPrefs.SetString("NickName", PhotonNetwork.playerName);
                }
            }

            if (ObscuredPrefs.GetInt("GoGame") == 1)
            {
                PhotonNetwork.playerName = ObscuredPrefs.GetString("NickName");
                SceneManager.LoadScene(1);
            }
        }
    }

    /// <summary>
    /// Loading, failing, showing and closing a rewarded video each hide the loading screen.
    /// </summary>
    public void onRewardedVideoLoaded(bool isPrecache)
    {
        imageFone.gameObject.SetActive(false);
    }

    public void onRewardedVideoFailedToLoad()
    {
        imageFone.gameObject.SetActive(false);
    }

    public void onRewardedVideoShown()
    {
        imageFone.gameObject.SetActive(false);
    }

    public void onRewardedVideoClosed(bool finished)
    {
        imageFone.gameObject.SetActive(false);
    }

    public void onRewardedVideoExpired()
    {
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        print("Reward: " + amount + " " + name);
    }
}
