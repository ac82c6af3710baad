/*
 * Hides its object 2.5 seconds after activation and resets the timer; OnDisableAll hides every
 * direct child.
 */
using UnityEngine;

public class DisablePanel : MonoBehaviour 
{
	public float tm = 0;

	void Start () 
	{
	}

	void Update () 
	{
		tm += Time.deltaTime;
		if (tm >= 2.5f)
		{
			tm = 0;
			gameObject.SetActive(false);
		}
	}

	public void OnDisableAll()
	{
		int Kol = gameObject.transform.childCount;
		for (int i = 0; i < Kol; i++)
		{
			gameObject.transform.GetChild (i).gameObject.SetActive (false);
		}
	}
}
