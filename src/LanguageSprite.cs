using UnityEngine;
using UnityEngine.UI;

public class LanguageSprite : MonoBehaviour
{
    public Sprite SprireENG;
    public Sprite SpriteRUS;

	// Use this for initialization
	void Start ()
    {
		// A Russian system language gets the Russian sprite. Every other language falls back to
		// English.
		if(Application.systemLanguage == SystemLanguage.Russian)
        {
            GetComponent <Image> ().sprite = SpriteRUS;
        }

        else
        {
            GetComponent <Image> ().sprite = SprireENG;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
}
