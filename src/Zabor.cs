/*
 * Turns a fence placeholder into a built segment. On first overlap with a block other than its own
 * parent, it rotates so its up axis faces that block and activates EnableBlock. It then removes
 * its trigger collider and this component, so the change happens only once.
 */
using UnityEngine;

public class Zabor : MonoBehaviour
{
    public GameObject MyParentBlock;

    public GameObject EnableBlock;

    public GameObject rotObj;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerStay2D(Collider2D other2D)
    {
        if(other2D.gameObject.tag == "BlockItems" && other2D.gameObject.GetInstanceID() != MyParentBlock.GetInstanceID())
        {
            transform.rotation = Quaternion.LookRotation(Vector3.forward, other2D.gameObject.transform.position - transform.position);
            EnableBlock.SetActive(true);
            Destroy(GetComponent<CircleCollider2D>());
            Destroy(GetComponent<Zabor>());
        }
    }
}
