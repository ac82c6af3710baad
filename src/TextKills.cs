/*
 * Shows kill messages in the shared kill feed held by ControllerResourse and accepts at most one
 * message per five seconds. OnKill, called as an RPC, writes a message and sets onekill, and
 * Update counts time until it clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextKills : Photon.MonoBehaviour
{
	public ControllerResourse _ControllerResourse;
	public int onekill;
	float tmKill;
	// Use this for initialization
	void Start ()
	{
		if (_ControllerResourse == null)
		{
			_ControllerResourse = GameObject.FindWithTag("NewCam").gameObject.GetComponent<ControllerResourse>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (onekill == 1)
		{
			tmKill += Time.deltaTime;
			if(tmKill >= 5)
			{
				onekill = 0;
				tmKill = 0;
			}
		}
	}

	[PunRPC]
	void OnKill(string textKill)
	{
		// Messages that arrive while onekill is 1 are dropped, not queued. The feed scrolls up:
		// with three slots holding a, b and c, the result is b, c, textKill. At least one slot is
		// needed, since index Length - 1 is used unconditionally.
		if(onekill == 0)
		{
			for (int i = 0; i < _ControllerResourse._TextsKill.Length - 1; i++)
			{
				_ControllerResourse._TextsKill[i].text = _ControllerResourse._TextsKill[i+1].text;
				_ControllerResourse._TextsKill[i].gameObject.SetActive(true);
				_ControllerResourse._TextsKill[i].gameObject.GetComponent<DisableObject>().OnZeroTimer();
			}
			_ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].text = textKill;
			_ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.SetActive(true);
			_ControllerResourse._TextsKill[_ControllerResourse._TextsKill.Length - 1].gameObject.GetComponent<DisableObject>().OnZeroTimer();
			onekill = 1;
		}
	}
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{

	}
}
