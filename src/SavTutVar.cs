/*
 * Stores sixteen tutorial GameObject references and one Leader reference; Start and Update are
 * empty, so the component only holds them.
 */
using UnityEngine;

public class SavTutVar : MonoBehaviour
{
    public GameObject Tut1;
    public GameObject Tut2;
    public GameObject Tut3;
    public GameObject Tut4;
    public GameObject Tut5;

    public GameObject Tut6;
    public GameObject Tut7;
    public GameObject Tut8;
    public GameObject Tut9;
    public GameObject Tut10;

    public GameObject Tut11;
    public GameObject Tut12;
    public GameObject Tut13;
    public GameObject Tut14;
    public GameObject Tut15;

    public GameObject Tut16;

    public GameObject Leader;

    void Start ()
    {
        
    }
	
	void Update ()
    {
        
    }
}
