/*
 * Moves a zombie that patrols random map points and chases players. With IsTut set, it only homes
 * in on the first player it finds and skips all other logic. Otherwise it checks
 * ControllerHero.ModeTime every 3 seconds and destroys itself when that value is 0, removing the
 * network object if this client owns it. Only the owning client runs the chase and patrol states
 * after that. A block it collides with loses 40 HP four seconds later.
 */
using UnityEngine;

public class Zombie : MonoBehaviour
{
    public float SpeedMoveZombie;

    public float SpeedRotateZombie;

    public GameObject Target;

    /// <summary>
    /// Seconds since the last ModeTime check; reset every 3 seconds.
    /// </summary>
    public float tm;

    private GameObject itemOb;

    public enum TypeMode
    {
        Patrol,
        Chase
    }

    public TypeMode typeMode;

    /// <summary>
    /// Current patrol target. Every assignment draws it from x -67..37 and y -47..13 at z 0.
    /// </summary>
    public Vector3 point;

    /// <summary>
    /// Position recorded every 3 seconds of patrol and compared with the current position to detect
    /// a stuck zombie.
    /// </summary>
    public Vector3 thisPos;

    public PhotonView _photonView;

    public float tmP;

    public bool IsTut;

    void Start()
    {
        point = new Vector3(Random.Range(-67, 38), Random.Range(-47, 14), 0f);
        thisPos = transform.position;
    }

    void Update()
    {
        if (IsTut)
        {
            if (Target == null)
            {
                Target = GameObject.FindGameObjectWithTag("PlayerGame");
            }

            if (Target != null)
            {
                transform.position += transform.up * SpeedMoveZombie * Time.deltaTime;
                Vector3 toTarget = Target.transform.position - transform.position;
                // LookRotation with Vector3.forward turns the transform's up axis toward the
                // target. Resetting to only the z angle and forcing z to 0 keeps the zombie flat
                // in the 2D plane.
                transform.rotation = Quaternion.Slerp(transform.rotation,
                    Quaternion.LookRotation(Vector3.forward, toTarget),
                    3f * Time.deltaTime);
                transform.rotation = Quaternion.Euler(0f, 0f, transform.eulerAngles.z);
                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            }
        }

        if (IsTut)
        {
            return;
        }

        tm += Time.deltaTime;
        if (tm >= 3f)
        {
            if (GameObject.FindWithTag("NewCam").GetComponent<ControllerHero>().ModeTime == 0)
            {
                if (_photonView.isMine)
                {
                    // The owner removes the object for every client, while other clients destroy
                    // only their local copy.
                    PhotonNetwork.Destroy(gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }

            tm = 0f;
        }

        // Non-owners stop here, so only one client steers the zombie.
        if (!_photonView.isMine)
        {
            return;
        }

        // A missing or deactivated target sends the zombie back to patrol.
        if (typeMode == TypeMode.Chase && (Target == null || !Target.activeSelf))
        {
            typeMode = TypeMode.Patrol;
        }

        if (typeMode == TypeMode.Chase && Target != null && Target.activeSelf)
        {
            // Movement stops within 0.75 units of the target, but the chase continues.
            if (Vector2.Distance(transform.position, Target.transform.position) > 0.75f)
            {
                transform.position += transform.up * SpeedMoveZombie * Time.deltaTime;
                Vector3 toTarget = Target.transform.position - transform.position;
                transform.rotation = Quaternion.Slerp(transform.rotation,
                    Quaternion.LookRotation(Vector3.forward, toTarget),
                    3f * Time.deltaTime);
                transform.rotation = Quaternion.Euler(0f, 0f, transform.eulerAngles.z);
                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            }

            // Beyond 9 units the chase is dropped and a fresh patrol point is drawn.
            if (Vector2.Distance(transform.position, Target.transform.position) > 9f)
            {
                point = new Vector3(Random.Range(-67, 38), Random.Range(-47, 14), 0f);
                typeMode = TypeMode.Patrol;
            }
        }

        if (typeMode == TypeMode.Patrol)
        {
            tmP += Time.deltaTime;
            if (tmP > 3f)
            {
                // The zombie counts as stuck if its rounded position is unchanged after 3 seconds.
                // For example, (2.4, 5.1) and later (1.6, 4.9) both round to (2, 5), so a new
                // point is drawn.
                if (
                    new Vector3(Mathf.Round(thisPos.x), Mathf.Round(thisPos.y), Mathf.Round(thisPos.z)) ==
                    new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y),
                        Mathf.Round(transform.position.z)))
                {
                    point = new Vector3(Random.Range(-67, 38), Random.Range(-47, 14), 0f);
                }

                tmP = 0f;
                thisPos = transform.position;
            }

            // Within 0.75 units the point counts as reached and a new one is drawn. Farther away,
            // the zombie turns toward the point before stepping along its up axis.
            if (Vector2.Distance(transform.position, point) > 0.75f)
            {
                Vector3 toPoint = point - transform.position;
                transform.rotation = Quaternion.Slerp(transform.rotation,
                    Quaternion.LookRotation(Vector3.forward, toPoint),
                    3f * Time.deltaTime);
                transform.position += transform.up * SpeedMoveZombie * Time.deltaTime;
                transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            }
            else
            {
                point = new Vector3(Random.Range(-67, 38), Random.Range(-47, 14), 0f);
            }
        }
    }

    /// <summary>
    /// Picks a random player. count is one more than the number of players, so Range(1, count)
    /// yields 1 up to the number of players, which matches the 1-based index. With 3 players, count
    /// is 4 and pick is 1, 2 or 3. With no players, the loop never runs and Target is unchanged.
    /// </summary>
    public void OnGetTarget()
    {
        int count = GameObject.FindGameObjectsWithTag("PlayerGame").Length;
        count++;
        int index = 0;
        int pick = Random.Range(1, count);
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("PlayerGame"))
        {
            index++;
            if (index == pick)
            {
                Target = player;
                break;
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Only one block is tracked at a time. The first hit schedules OnHPdest after 4 seconds,
        // and other block hits are ignored until then.
        if (collision.gameObject.tag == "BlockItems" && itemOb == null)
        {
            itemOb = collision.gameObject;
            Invoke("OnHPdest", 4f);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // An entering player becomes the target when there is no target or the current one is
        // inactive.
        if (other.gameObject.tag == "PlayerGame")
        {
            if (Target == null)
            {
                Target = other.gameObject;
                typeMode = TypeMode.Chase;
            }
            else if (Target != null && !Target.activeSelf)
            {
                Target = other.gameObject;
                typeMode = TypeMode.Chase;
            }
        }
    }

    public void OnHPdest()
    {
        // The null check covers a block destroyed during the delay. Clearing itemOb lets the next
        // collision start a new timer.
        if (itemOb != null)
            itemOb.gameObject.GetComponent<HPAndDamage>().Hp -= 40;
        itemOb = null;
    }
}
