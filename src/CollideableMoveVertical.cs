/*
 * Keeps its Collideable kinematic through overridePhysics; once Move is called, it slides along
 * dir at speed units per second and destroys itself when its world height passes targetPosY. The
 * shouldMove guard makes Move act only once, so the sound and the effect start just on the first
 * call.
 */
using UnityEngine;


public class CollideableMoveVertical : KTMonoBehaviour
{
    [SerializeField] private Vector3 dir;
    [SerializeField] private float targetPosY;
    [SerializeField] private float speed;

    [SerializeField] private GameObject effect;

    private Transform myTransform;
    private bool shouldMove;

    private void Start()
    {
        myTransform = transform;

        if (GetComponent<Collideable>())
        {
            GetComponent<Collideable>().overridePhysics = true;
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    private void Update()
    {
        if (shouldMove)
        {
            // Translate defaults to local space, so dir follows the object's rotation.
            myTransform.Translate(dir * Time.deltaTime * speed);

            if (myTransform.position.y > targetPosY)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Move()
    {
        if (!shouldMove)
        {
            shouldMove = true;

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
            }

            if (effect)
            {
                effect.gameObject.SetActive(true);
            }
        }
    }
}
