/*
 * Mirrors, from the owning client to every other copy of the object, which of a player's tools,
 * building blocks, structures, heart icons, hands and gun are shown, plus the OneUdar value of
 * each axe's OnTrigger. Photon calls OnPhotonSerializeView on the owner to write and on remote
 * copies to read, and Update does nothing. The stream carries no keys, so values are matched
 * purely by position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;
using DG.Tweening;

public class SyncActive : Photon.MonoBehaviour
{
	public GameObject Axe1;
	public GameObject Axe2;
	public GameObject Bow;
	public GameObject Bow2;
	public GameObject BlockPechenko;
	public GameObject BlockApple;
	public GameObject BlockStar;
	public GameObject BlockWood;
	public GameObject BlockStone;
	public GameObject BlockMelnic;
	public GameObject Tower;
	public GameObject Farm;
	public GameObject Zabor;
	public GameObject HeadSprite;
	public GameObject ParentImageArmor;
	public GameObject Hands;
	public GameObject Gun;
	public GameObject Heats1;
	public GameObject Heats2;
	public GameObject Heats3;
	public GameObject Heats4;
	public GameObject Heats5;
	public GameObject Heats6;
	void Update()
	{

	}
    /// <summary>
    /// Writes 24 values: 22 activeSelf bools and, in fifth and sixth place, two ints. A remote copy
    /// reads them back in the same order and casts each one. Adding, removing or reordering a field
    /// on one side only shifts every later value, so a bool cast lands on an int or the reverse and
    /// fails.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
		if (stream.isWriting)
		{
			stream.SendNext(Axe1.activeSelf);
			stream.SendNext(Axe2.activeSelf);
			stream.SendNext(Bow.activeSelf);
			stream.SendNext(Bow2.activeSelf);
			stream.SendNext(Axe1.GetComponent<OnTrigger>().OneUdar);
			stream.SendNext(Axe2.GetComponent<OnTrigger>().OneUdar);
			stream.SendNext(BlockPechenko.activeSelf);
			stream.SendNext(BlockApple.activeSelf);
			stream.SendNext(BlockStar.activeSelf);
			stream.SendNext(BlockWood.activeSelf);
			stream.SendNext(BlockStone.activeSelf);
			stream.SendNext(BlockMelnic.activeSelf);
			stream.SendNext(Tower.activeSelf);
			stream.SendNext(ParentImageArmor.activeSelf);
			stream.SendNext(Farm.activeSelf);
			stream.SendNext(Zabor.activeSelf);
			stream.SendNext(Heats1.activeSelf);
			stream.SendNext(Heats2.activeSelf);
			stream.SendNext(Heats3.activeSelf);
			stream.SendNext(Heats4.activeSelf);
			stream.SendNext(Heats5.activeSelf);
			stream.SendNext(Heats6.activeSelf);
			stream.SendNext(Hands.activeSelf);
			stream.SendNext(Gun.activeSelf);
        }
		else
		{
			Axe1.SetActive((bool)stream.ReceiveNext());
			Axe2.SetActive((bool)stream.ReceiveNext());
			Bow.SetActive((bool)stream.ReceiveNext());
			Bow2.SetActive((bool)stream.ReceiveNext());
			// The fifth and sixth values are ints, so OneUdar must stay an int. Both axes need an
			// OnTrigger component, or GetComponent returns null here and on the writing side.
			Axe1.GetComponent<OnTrigger>().OneUdar = (int)stream.ReceiveNext();
			Axe2.GetComponent<OnTrigger>().OneUdar = (int)stream.ReceiveNext();
			BlockPechenko.SetActive((bool)stream.ReceiveNext());
			BlockApple.SetActive((bool)stream.ReceiveNext());
			BlockStar.SetActive((bool)stream.ReceiveNext());
			BlockWood.SetActive((bool)stream.ReceiveNext());
			BlockStone.SetActive((bool)stream.ReceiveNext());
			BlockMelnic.SetActive((bool)stream.ReceiveNext());
			Tower.SetActive((bool)stream.ReceiveNext());
			ParentImageArmor.SetActive((bool)stream.ReceiveNext());
			Farm.SetActive((bool)stream.ReceiveNext());
			Zabor.SetActive((bool)stream.ReceiveNext());
			Heats1.SetActive((bool)stream.ReceiveNext());
			Heats2.SetActive((bool)stream.ReceiveNext());
			Heats3.SetActive((bool)stream.ReceiveNext());
			Heats4.SetActive((bool)stream.ReceiveNext());
			Heats5.SetActive((bool)stream.ReceiveNext());
			Heats6.SetActive((bool)stream.ReceiveNext());
			Hands.SetActive((bool)stream.ReceiveNext());
			Gun.SetActive((bool)stream.ReceiveNext());
		}
	}
}
