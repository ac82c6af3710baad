/*
 * Grants an in-game reward when a rewarded Appodeal video finishes, and TypeCall picks which
 * reward. OnShowVideo stores the type and shows the video. The finished callback then does one of
 * three things: type 0 adds 100 each to food, wood and stone; type 1 revives and respawns the
 * player; type 2 runs SelGold to request gold from the server. TypeCall is read only when the
 * video finishes, so the value set by the latest OnShowVideo call decides the reward.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AddResCall : MonoBehaviour, IRewardedVideoAdListener
{
    public int TypeCall;

    public BuyManager _BuyManager;

    void Start()
    {
        Appodeal.setRewardedVideoCallbacks(this);
    }

    void Update()
    {
        
    }

    public void onRewardedVideoLoaded(bool isPrecache)
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        print("Video closed");
    }

    public void onRewardedVideoExpired()
    {
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // A TypeCall other than 0, 1 or 2 grants nothing.
        if(TypeCall == 0)
        {
            GetComponent<ControllerResourse>().food += 100;
            GetComponent<ControllerResourse>().wood += 100;
            GetComponent<ControllerResourse>().stone += 100;
        }

        if (TypeCall == 1)
        {
            // Revival sets HP to 100, re-enables the player object, its collider and its HP bar,
            // and hides the leave menu.
            GetComponent<ControllerHero>().Player.GetComponent<HP>()._HP = 100f;
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().Player.SetActive(true);
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().GetComponent<CircleCollider2D>().enabled = true;
            GetComponent<ControllerHero>().Player.GetComponent<SyncPlayerRestart>().HpBar.SetActive(true);
            // The int overload of Random.Range excludes its maximum, so the respawn point lies
            // within x -67..37 and y -47..13.
            GetComponent<ControllerHero>().Player.transform.position = new Vector2(UnityEngine.Random.Range(-67, 38), UnityEngine.Random.Range(-47, 14));
            GetComponent<ControllerResourse>().MenuLeave.SetActive(false);
        }

        if (TypeCall == 2)
        {
            StartCoroutine("SelGold");
        }
    }

    /// <summary>
    /// Posts a SelGold operation with the stored device ID and a count of 5, then saves the
    /// server's reply as the local Gold value.
    /// </summary>
    private IEnumerator SelGold()
    {
        string url = "www.clanserver.example/setget.php";
        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", 5);
        WWW w = new WWW("https://" + url, form);
        yield return w;
        // An empty reply leaves Gold unchanged. A non-numeric reply makes Convert.ToInt32 throw,
        // which ends the coroutine before GetGold starts.
        if (w.text != "")
            PlayerPrefs.SetInt("Gold", Convert.ToInt32(w.text));
        _BuyManager.StartCoroutine("GetGold");
    }

    public void OnShowVideo(int _typeCall)
    {
        TypeCall = _typeCall;
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }
}
