using UnityEngine;

public class BulletController : MonoBehaviour
{
    Rigidbody2D rb2d;
    Transform trfm;
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        trfm = GetComponent<Transform>();
        // Despawns five seconds after spawning, whether or not it hit anything.
        Destroy(gameObject, 5);
    }

    // Update is called once per frame
    void Update()
    {
        // Flies along its own right axis, so the rotation it spawns with sets its heading.
        transform.position += transform.right * speed * Time.deltaTime;
    }
}
