// Stand-in for the project's joystick asset: the host sets the stick; Rotate turns the target toward the
// stick's direction at the given speed.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    // Host: where the stick is pushed.
    public Vector2 stick;

    public void Rotate(Transform target, float speed)
    {
        if (stick.x == 0 && stick.y == 0) return;
        target.rotation = Quaternion.Slerp(target.rotation, Quaternion.LookRotation(Vector3.forward, stick), speed * Time.deltaTime);
    }
}
