using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Fetches the device's gold balance from the server when the shop opens or a video has paid out. The shop's
/// gold text shows "Gold" every frame.
/// </summary>
public class BuyManager : MonoBehaviour
{
    IEnumerator GetGold()
    {
        string url = "www.game-backend.example/setget.php";

        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "GetGold");
        form.AddField("IdDevice", id_device);

        WWW www = new WWW("https://" + url, form);

        yield return www;

        if (www.text != "")
        {
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(www.text));
        }
    }
}
