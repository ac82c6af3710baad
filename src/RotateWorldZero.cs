/*
 * Resets the world rotation to identity every frame, so the object stays unrotated whatever its
 * parent does.
 */
using UnityEngine;


public class RotateWorldZero : MonoBehaviour
{
    void Start ()
    {

    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
