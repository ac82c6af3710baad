/*
 * A MonoBehaviour whose Start and Update are empty, so attaching it has no runtime effect.
 */
using UnityEngine;

public class PanelSearchTeam : MonoBehaviour
{
    void Start ()
    {
        
	}
	
	void Update ()
    {
		
	}
}
