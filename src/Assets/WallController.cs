/*
 * Destroys any object tagged Bullet or SmallBullet that enters this wall's trigger, so shots stop
 * at walls.
 */
using UnityEngine;

public class WallController : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D other)
    {
        //Destroying bullet on wall
        if (other.gameObject.CompareTag("Bullet") || other.gameObject.CompareTag("SmallBullet"))
        {
            Destroy(other.gameObject);
        }

    }


}
