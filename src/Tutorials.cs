/*
 * Moves a tutorial forward by switching hint objects: each handler checks whether a given hint is
 * showing, hides it and shows the next one, so the visible hint marks the current step. Start
 * takes the hint objects and Leader from the SavTutVar component on the object tagged NewCam, then
 * registers itself on that object's ControllerHero. One step also spawns a networked alien flagged
 * as a tutorial one. OnSetGold posts a gold grant to a server, stores the returned total, then
 * leaves the Photon room.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Tutorials : MonoBehaviour
{
    public int Tut;
    public GameObject Tutor1;
    public GameObject Tutor2;

    public GameObject Tutor4;

    public GameObject Tutor5;

    public GameObject Tutor6;

    public GameObject Tutor7;

    public GameObject Tutor8;
    public GameObject Tutor9;

    public GameObject Tutor10;

    public GameObject Tutor11;
    public GameObject Tutor12;
    public GameObject Tutor13;
    public GameObject Tutor14;
    public GameObject Tutor15;
    public GameObject Tutor16;
    public GameObject Leader;
    public GameObject PrefabAlien;
    
    /// <summary>
    /// Offset from this object's position where the tutorial alien spawns; for example, position
    /// (2, 1) with AddX 3 and AddY 0 gives (5, 1).
    /// </summary>
    public float AddX;
    public float AddY;

    void Start()
    {
        // Stores 1 under the Tutorials key every time this component starts.
        PlayerPrefs.SetInt("Tutorials", 1);
        var GetTutorial = GameObject.FindGameObjectWithTag("NewCam").GetComponent<SavTutVar>();
        Tutor1 = GetTutorial.Tut3;
        Tutor2 = GetTutorial.Tut4;
        Tutor4 = GetTutorial.Tut4;
        Tutor5 = GetTutorial.Tut5;
        Tutor6 = GetTutorial.Tut6;
        Tutor7 = GetTutorial.Tut7;
        Tutor8 = GetTutorial.Tut8;
        Tutor9 = GetTutorial.Tut9;
        Tutor10 = GetTutorial.Tut10;
        Tutor11 = GetTutorial.Tut11;
        Tutor12 = GetTutorial.Tut12;
        Tutor13 = GetTutorial.Tut13;
        Tutor14 = GetTutorial.Tut14;
        Tutor15 = GetTutorial.Tut15;
        Tutor16 = GetTutorial.Tut16;
        Leader = GetTutorial.Leader;
        GameObject.FindGameObjectWithTag("NewCam").GetComponent<ControllerHero>()._tutorials = GetComponent<Tutorials>();
    }

    void Update()
    {
    }

    public void OnSetTutorial()
    {
        if (Tutor4.activeSelf)
        {
            Tutor4.SetActive(false);
            Tutor5.SetActive(true);
        }

        if (Tutor10.activeSelf)
        {
            Tutor10.SetActive(false);
            Tutor11.SetActive(true);
            // Photon instantiates by prefab name, so the prefab must be loadable by Photon under
            // that name.
            var _Obj = PhotonNetwork.Instantiate(PrefabAlien.name, new Vector2(transform.position.x + AddX, transform.position.y + AddY), PrefabAlien.transform.rotation, 0);
            _Obj.GetComponent<Zombie>().IsTut = true;
        }

        // None of the hints shown in these three branches is checked later in this method, so one
        // call moves each active step forward once.
        if (Tutor8.activeSelf)
        {
            Tutor8.SetActive(false);
            Tutor9.SetActive(true);
        }
    }
    
    public void OnSetTutorial1()
    {
        if (Tutor6.activeSelf)
        {
            Tutor6.SetActive(false);
            Tutor7.SetActive(true);
        }
    }

    public void OnSetTutorial2()
    {
        // Tutor8 is checked before Tutor7, so a call that moves Tutor7 to Tutor8 does not also
        // carry on to Tutor9; the next call does that.
        if (Tutor8.activeSelf)
        {
            Tutor8.SetActive(false);
            Tutor9.SetActive(true);
        }

        if (Tutor7.activeSelf)
        {
            Tutor7.SetActive(false);
            Tutor8.SetActive(true);
        }
    }

    public void OnSetTutorial3()
    {
        
    }
    
    public void OnSetTutorial4()
    {
        // Leader is shown together with the next hint.
        if (Tutor14.activeSelf)
        {
            Tutor14.SetActive(false);
            Leader.SetActive(true);
            Tutor15.SetActive(true);
        }
    }

    public void OnSetGold()
    {
        // The coroutine is started by name, so this string must match the method name.
        StartCoroutine("SelGold");
    }

    IEnumerator SelGold()
    {
        var url = "www.game-server.example/setget.php";
        string id_device = ObscuredPrefs.GetString("MyID");
        WWWForm form = new WWWForm();
        form.AddField("TypeOper", "SelGold");
        form.AddField("IdDevice", id_device);
        form.AddField("NumGold", 30);
        WWW w = new WWW("https://" + url, form);
        yield return w;
        // An empty reply leaves the stored Gold unchanged; a non-numeric reply makes
        // Convert.ToInt32 throw, which ends the coroutine before the steps below.
        if (w.text != "")
            ObscuredPrefs.SetInt("Gold", Convert.ToInt32(w.text));
        // Runs whether or not gold was saved, as long as the parse above did not throw.
        Destroy(GameObject.FindWithTag("AudioFone"));
        PhotonNetwork.LeaveRoom(true);
    }

    public void OnSetAlien()
    {
        if (Tutor12.activeSelf)
        {
            Tutor12.SetActive(false);
            Tutor13.SetActive(true);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching a Stone, Wood or Food object moves Tutor1 to Tutor2, and only while Tutor1 is
        // showing.
        if (collision.gameObject.tag == "Stone" || collision.gameObject.tag == "Wood" || collision.gameObject.tag == "Food" )
        {
            if (Tutor1.activeSelf)
            {
                Tutor1.SetActive(false);
                Tutor2.SetActive(true);
            }
        }
    }

}
