/*
 * Holds the name and number texts of one player entry and fills both through OnTextName; the two
 * buttons and OwnerID are only stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInfoPlayer : MonoBehaviour
{
    public Text TextName;

    public Text Number;

    public GameObject AddPlayerBut;
    public GameObject DeletePlayerBut;

    //Проверка владельца
    public int OwnerID;


    void Start()
    {

    }


    void Update()
    {

    }

    public void OnTextName(string name,int num)
    {
        TextName.text = name;
        Number.text = num.ToString();
    }
}
