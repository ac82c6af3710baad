using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    public string TextENG;
    public string TextRUS;
    
	// Use this for initialization
	void Start ()
    {
		// A Russian system language gets the Russian text. Every other language falls back to
		// English.
		if(Application.systemLanguage == SystemLanguage.Russian)
        {
            GetComponent<Text>().text = TextRUS;
        }

        else
        {
            GetComponent<Text>().text = TextENG;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
