/*
 * Tracks whether the object is clear of blocks, resources and towers. GoStay turns false while it
 * overlaps one of those tags, and true again on any exit or when the object is enabled.
 */
using UnityEngine;

//Проверка на не ставления в другие предметы
public class StayNoneTrigger : MonoBehaviour
{
    public bool GoStay = true;

    void Awake()
    {
        GoStay = true;
    }

    void Start ()
    {
        
    }
	
    void OnEnable()
    {
        GoStay = true;
    }

	void Update ()
    {

    }

    void OnTriggerStay2D(Collider2D other2D)
    {
        //Проверяем не ставиться ли в другие предметы
        if (other2D.gameObject.tag == "BlockItems" || other2D.gameObject.tag == "Wood" || other2D.gameObject.tag == "Stone" ||
                      other2D.gameObject.tag == "Food" || other2D.gameObject.tag == "Tower")
        {
            GoStay = false;
        }
    }

    void OnTriggerExit2D(Collider2D other2D)
    {
        // Any exit sets GoStay true until the next stay callback, even from an untagged collider
        // or while another blocker still overlaps.
        GoStay = true;
    }

}
