/*
 * Manages the local client's part of a networked match scene. On load it returns to the menu when
 * not connected, and otherwise spawns the local player over the network. Photon then calls its
 * methods by name as room events happen. These send state to newly joined players, post localized
 * join and leave lines in the kill feed, refresh the player list and leaderboard, and fall back to
 * the menu scene when the room or connection is lost.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using System.Timers;
using System.Net.Sockets;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorkerInGame : Photon.MonoBehaviour
{
    private int oneRpc = 0;
    public Transform playerPrefab;
    public ControllerResourse _ControllerResourse;
    public Transform PosSpawnTut;

    /// <summary>
    /// The early return keeps an unconnected client from calling PhotonNetwork.Instantiate, which
    /// needs a room. Outside the tutorial, spawn positions use the int overload of Random.Range,
    /// whose upper bound is exclusive, so x runs from -67 to 37 and y from -47 to 13.
    /// </summary>
    public void Awake()
    {
        if (!PhotonNetwork.connected)
        {
            SceneManager.LoadScene(WorkerMenu.SceneNameMenu);
            return;
        }
        if (SceneManager.GetActiveScene().name != "Tutorial")
        {
            PhotonNetwork.Instantiate(playerPrefab.name, new Vector2(UnityEngine.Random.Range(-67, 38), UnityEngine.Random.Range(-47, 14)), playerPrefab.transform.rotation, 0);
        }
        else
        {

            PhotonNetwork.Instantiate(playerPrefab.name, PosSpawnTut.position, playerPrefab.transform.rotation, 0);
        }
    }
    void Update()
    {
        // OnPhotonPlayerConnected sets oneRpc to 1, and this block puts it back to 0 on the next
        // frame after reading the saved clan name.
        if (oneRpc == 1)
        {
            if (PlayerPrefs.GetString("MyNameClan") != string.Empty)
            {
            }
            oneRpc = 0;
        }
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// Only reports the change. The notice goes to an InRoomChat on this object if one exists, and
    /// either names the new master client or says this client is it.
    /// </summary>
    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        Debug.Log("OnMasterClientSwitched: " + player);
        string message;
        InRoomChat chatComponent = GetComponent<InRoomChat>();  // if we find a InRoomChat component, we print out a short message

        if (chatComponent != null)
        {
            // to check if this client is the new master...
            if (player.IsLocal)
            {
                message = "You are Master Client now.";
            }
            else
            {
                message = player.NickName + " is Master Client now.";
            }


            chatComponent.AddLine(message); // the Chat method is a RPC. as we don't want to send an RPC and neither create a PhotonMessageInfo, lets call AddLine()
        }

    }
    /// <summary>
    /// OnLeftRoom, OnDisconnectedFromPhoton and OnFailedToConnectToPhoton all end the same way, by
    /// loading the menu scene named by WorkerMenu.SceneNameMenu.
    /// </summary>
    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom (local)");

        SceneManager.LoadScene(WorkerMenu.SceneNameMenu);
    }
    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");

        SceneManager.LoadScene(WorkerMenu.SceneNameMenu);
    }
    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("OnPhotonInstantiate " + info.sender);    // you could use this info to store this or react
    }

    /// <summary>
    /// Every client gets this callback when someone joins. Only the client for which this object's
    /// view isMine sends OnEndGame, only to the newcomer, and only when the match has already
    /// ended. Every client then sends checkN with its ModeTime to the newcomer, through its own
    /// player's view.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (photonView.isMine == true)
        {
            if (_ControllerResourse.IsEndGame == true)
            {
                _ControllerResourse.gameObject.GetComponent<PhotonView>().RPC("OnEndGame", player);
            }
        }
        GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().Player.GetComponent<PhotonView>().RPC("checkN", player, GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().ModeTime);
        // Scrolls the kill feed up one slot so the oldest line drops off and the join notice can
        // take the last slot, as TextKills.OnKill does for kills.
        for (int i = 0; i < _ControllerResourse._TextsKill.Length - 1; i++)
        {
            _ControllerResourse._TextsKill[i].text = _ControllerResourse._TextsKill[i+1].text;
            _ControllerResourse._TextsKill[i].gameObject.SetActive(true);
            _ControllerResourse._TextsKill[i].gameObject.GetComponent<DisableObject>().OnZeroTimer();
        }
        // Picks the notice language from the device's system language. Spanish and Portuguese
        // share the same text, and any other language gets English.
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " подключён!";
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " conectado!";
            }
            else
            {
                if (Application.systemLanguage == SystemLanguage.Ukrainian)
                {
                    _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " підключений!";
                }
                else
                {
                    if (Application.systemLanguage == SystemLanguage.Portuguese)
                    {
                        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " conectado!";
                    }
                    else
                    {
                        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " connected!";
                    }
                }
            }
        }
        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.SetActive(true);
        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.GetComponent<DisableObject>().OnZeroTimer();
        oneRpc = 1;
        _ControllerResourse.OnUpdateListPlayers();
        Debug.Log("OnPhotonPlayerConnected: " + player);
        _ControllerResourse.OnUpdateLeaderboard();
        // PlayerPrefs.GetInt returns 0 for a missing key, so without a saved choice this still
        // selects skin 0; only a stored -1 skips the call.
        if (PlayerPrefs.GetInt("numSkin") != -1)
        {
            _ControllerResourse.OnSelectSkin(PlayerPrefs.GetInt("numSkin"));
        }
        if (PlayerPrefs.GetInt("numSkinWeapon") != -1)
        {
            _ControllerResourse.OnSelectSkinWeapon(PlayerPrefs.GetInt("numSkinWeapon"));
        }
    }
    /// <summary>
    /// Mirrors the join handler for a departing player: it scrolls the feed, puts a localized leave
    /// notice in the last slot, then refreshes the leaderboard and player list. Unlike the join
    /// handler, it sends no RPCs.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        for (int i = 0; i < _ControllerResourse._TextsKill.Length - 1; i++)
        {
            _ControllerResourse._TextsKill[i].text = _ControllerResourse._TextsKill[i + 1].text;
            _ControllerResourse._TextsKill[i].gameObject.SetActive(true);
            _ControllerResourse._TextsKill[i].gameObject.GetComponent<DisableObject>().OnZeroTimer();
        }
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " отключился!";
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " desconecto!";
            }
            else
            {
                if (Application.systemLanguage == SystemLanguage.Ukrainian)
                {
                    _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " відключивши!";
                }
                else
                {
                    if (Application.systemLanguage == SystemLanguage.Portuguese)
                    {
                        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " desligado!";
                    }
                    else
                    {
                        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = player + " disconnected!";
                    }
                }
            }
        }
        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.SetActive(true);
        _ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.GetComponent<DisableObject>().OnZeroTimer();
        _ControllerResourse.OnUpdateLeaderboard();
        _ControllerResourse.OnUpdateListPlayers();
        Debug.Log("OnPlayerDisconneced: " + player.ID);
    }
    public void OnFailedToConnectToPhoton()
    {
        Debug.Log("OnFailedToConnectToPhoton");

        SceneManager.LoadScene(WorkerMenu.SceneNameMenu);
    }

}
