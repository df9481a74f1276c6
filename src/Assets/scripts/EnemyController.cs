/*
 * Drives an enemy that steers toward or away from the player, aims its child weapon at the player
 * and fires projectiles, all only while its trigger overlaps a collider tagged MainCamera. Start
 * caches the player (found by object name), the first child as the weapon, and the physics body.
 * Each Update then re-reads fire settings from the weaponProperties component in its children,
 * picks a movement direction, clamps and applies the weapon angle, and spawns bullets by weapon
 * type. The trigger callbacks feed shared state back into Update: onScreen gates all of it, and
 * thisHealth, lowered by hits, destroys the enemy.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float speed;
    public int thisHealth;
    public GameObject thisWeapon;
    public GameObject thisProjectile;
    public GameObject[] projectiles;
    public bool onScreen;
    /// <summary>
    /// The X and Y timer pairs hold a base delay and the absolute Time.time at which that axis
    /// re-rolls its toward-or-away choice.
    /// </summary>
    public float xMoveTimer;
    public float nextMoveX;
    public float yMoveTimer;
    public float nextMoveY;
    weaponProperties weaponProperties;
    public float fireRate;
    public string weaponType;
    public int noOfProjectiles;
    public float posX;
    public float posY;
    public float inAccuracy;
    public string ammoType;
    private float moveHorizontal;
    private float moveVertical;
    /// <summary>
    /// shotTimer is the pause between volleys or bursts; nextShot is the Time.time after which the
    /// next volley may start.
    /// </summary>
    public float shotTimer;
    public float nextShot;
    /// <summary>
    /// machinegunTick is the earliest time of the next single machinegun shot. machinegunShots is a
    /// budget starting at 0.5 that each shot lowers by fireRate, so a burst lasts about
    /// 0.5/fireRate shots, e.g. about five at 0.1.
    /// </summary>
    public float machinegunTick;
    public float machinegunShots;
    public GameObject Player;
    public float angle;
    public bool facingRight = true;
    public bool towardPlayerX = true;
    public bool towardPlayerY = true;
    Transform playerTrfm;
    Rigidbody2D rb2d;
    Transform trfm;
    BoxCollider2D weaponHitbox;
    // Start is called before the first frame update
    void Start()
    {
        // Requires an object named PlayerIdle in the scene, and the weapon must be this object's
        // first child.
        Player = GameObject.Find("PlayerIdle");
        thisWeapon = gameObject.transform.GetChild(0).gameObject;
        rb2d = GetComponent<Rigidbody2D>();
        trfm = GetComponent<Transform>();
        playerTrfm = Player.GetComponent<Transform>();
        // The first volley waits two seconds beyond the usual shotTimer, e.g. shotTimer 1 at time
        // 0 gives nextShot 3.
        nextShot = shotTimer + Time.time + 2;
        machinegunShots = 0.5f;
        machinegunTick = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (onScreen == true)
        {
            // While on screen, the weapon's collider is turned off and fire settings are copied
            // from weaponProperties every frame, so weapon swaps or edits take effect on the next
            // frame.
            weaponHitbox = thisWeapon.GetComponent<BoxCollider2D>();
            weaponHitbox.enabled = false;
            weaponProperties = gameObject.GetComponentInChildren<weaponProperties>();
            fireRate = weaponProperties.fireRate;
            weaponType = weaponProperties.weaponType;
            noOfProjectiles = weaponProperties.noOfProjectiles;
            inAccuracy = weaponProperties.inAccuracy;
            ammoType = weaponProperties.ammoType;
            // Ammo names map to fixed slots in projectiles; any other value keeps the previously
            // chosen projectile.
            if (ammoType == "bullet")
            {
                thisProjectile = projectiles[0];
            }
            if (ammoType == "bulletmachinegun")
            {
                thisProjectile = projectiles[1];
            }
            // Which side the player is on is judged in screen space, while the movement bounds
            // below use world coordinates.
            Vector2 pos = Camera.main.WorldToScreenPoint(trfm.position);
            Vector2 posPlayer = Camera.main.WorldToScreenPoint(playerTrfm.position);

            // Each axis independently re-rolls, after xMoveTimer plus 0 to 3 random seconds,
            // whether it approaches the player (70% chance) or retreats (30%).
            if (Time.time > nextMoveX)
            {
                float rng = Random.Range(0.0f, 1.0f);
                if (rng <= 0.7f)
                {
                    nextMoveX = xMoveTimer + Time.time + Random.Range(0.0f, 3.0f);
                    towardPlayerX = true;
                }
                if (rng > 0.7f)
                {
                    nextMoveX = xMoveTimer + Time.time + Random.Range(0.0f, 3.0f);
                    towardPlayerX = false;
                }
            }
            if (Time.time > nextMoveY)
            {
                float rng = Random.Range(0.0f, 1.0f);
                if (rng <= 0.7f)
                {
                    nextMoveY = yMoveTimer + Time.time + Random.Range(0.0f, 3.0f);
                    towardPlayerY = true;
                }
                if (rng > 0.7f)
                {
                    nextMoveY = yMoveTimer + Time.time + Random.Range(0.0f, 3.0f);
                    towardPlayerY = false;
                }
            }
            // Facing and base direction follow the player's side, and the negative localScale x
            // mirrors the sprite and its children. Movement toward that side is cut to zero beyond
            // world x of ±7, or y of ±3.5 below.
            if (posPlayer.x <= pos.x)
            {
                trfm.localScale = new Vector3(-4f, 4, 1);
                facingRight = false;
                moveHorizontal = -1;
                if (gameObject.transform.position.x < -7)
                {
                    moveHorizontal = 0;
                }
            }
            if (posPlayer.x > pos.x)
            {
                trfm.localScale = new Vector3(4, 4, 1);
                facingRight = true;
                moveHorizontal = 1;
                if (gameObject.transform.position.x > 7)
                {
                    moveHorizontal = 0;
                }
            }
            if (posPlayer.y <= pos.y)
            {
                moveVertical = -1;
                if (gameObject.transform.position.y < -3.5)
                {
                    moveVertical = 0;
                }
            }
            if (posPlayer.y > pos.y)
            {
                moveVertical = 1;
                if (gameObject.transform.position.y > 3.5)
                {
                    moveVertical = 0;
                }
            }
            // Retreat reverses the direction after the bound check, so a zero from a bound stays
            // zero and the enemy halts on that axis instead of moving away.
            if (towardPlayerX == false)
            {
                moveHorizontal *= -1;
            }
            if (towardPlayerY == false)
            {
                moveVertical *= -1;
            }



            // Force is scaled by deltaTime and speed, so each push is proportional to frame
            // length; AddForce accumulates into the body's velocity.
            Vector2 movement = new Vector2(moveHorizontal * Time.deltaTime, moveVertical * Time.deltaTime);
            rb2d.AddForce(movement * speed);


            Vector2 posWeapon = Camera.main.WorldToScreenPoint(thisWeapon.transform.position);
            // This is the angle in degrees of the vector from the player to the weapon, from -180
            // to 180. Facing right, the player is to the right, so the vector points left and the
            // angle sits near ±180.
            angle = AngleBetweenTwoPoints(posWeapon, posPlayer);
            // Facing right, angles in (-120,0) or (0,120) are pushed to ±120, keeping aim within
            // 60 degrees of horizontal; e.g. 100 becomes 120, and the rotation is then 120-180 =
            // -60.
            if (facingRight == true)
            {
                if (angle > -120 && angle < 0)
                {
                    angle = -120;
                }
                if (angle < 120 && angle > 0)
                {
                    angle = 120;
                }
            }
            // Facing left, the vector points right, so the angle is clamped to -60..60 and used as
            // the rotation directly.
            if (facingRight == false)
            {
                if (angle < -60)
                {
                    angle = -60;
                }
                if (angle > 60)
                {
                    angle = 60;
                }
            }
            if (facingRight == true)
            {
                thisWeapon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 180));
            }
            if (facingRight == false)
            {
                thisWeapon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }



            // Random vertical spawn offset of ±0.3 world units; the machinegun widens it by
            // inAccuracy on both sides, e.g. inAccuracy 0.2 gives ±0.5.
            float inaccuracy = Random.Range(-0.3f, 0.3f);
            if (weaponType == "machinegun")
            {
                inaccuracy = Random.Range((-0.3f - inAccuracy), (0.3f + inAccuracy));
            }

            // Projectiles spawn 0.3 units ahead of the weapon and move along their own right axis,
            // so the rotation passed here sets their flight direction.
            if (facingRight == true && Time.time > nextShot)
            {
                if (weaponType == "pistol")
                {
                    Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x + 0.3f), thisWeapon.transform.position.y + inaccuracy), thisWeapon.transform.rotation);
                    nextShot = Time.time + shotTimer;
                }
                float offset = 0;
                float offsetSpacing = 0;
                if (weaponType == "shotgun")
                {
                    // The first pass fires a centre bullet, then each pass adds a mirrored pair
                    // above and below with growing spacing. Offsets are 0.2, 0.6 and 1.2 for i
                    // 0..2, each tilted offset*20 degrees (±4, ±12, ±24), giving 1 +
                    // 2*noOfProjectiles bullets.
                    for (int i = 0; i < noOfProjectiles; i++)
                    {
                        if (offset == 0)
                        {
                            Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x + 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), thisWeapon.transform.rotation);
                        }
                        offsetSpacing += 0.2f;
                        offset += offsetSpacing;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x + 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), Quaternion.Euler(new Vector3(0, 0, angle - 180 + (offset * 20))));
                        // Negating twice restores the positive offset, so the next pass keeps
                        // growing from it.
                        offset *= -1;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x + 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), Quaternion.Euler(new Vector3(0, 0, angle - 180 + (offset * 20))));
                        offset *= -1;
                    }

                    nextShot = Time.time + shotTimer;
                }
                if (weaponType == "machinegun")
                {
                    // One bullet is fired per fireRate seconds while the burst budget lasts; once
                    // it reaches zero, the budget resets and the volley pause begins.
                    if (machinegunTick < Time.time)
                    {
                        machinegunTick = Time.time + fireRate;
                        machinegunShots -= fireRate;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x + 0.3f), thisWeapon.transform.position.y + inaccuracy), thisWeapon.transform.rotation);
                    }
                    if (machinegunShots <= 0)
                    {
                        machinegunShots = 0.5f;
                        nextShot = Time.time + shotTimer;
                    }
                }
            }

            // Mirror of the right-facing branch: the spawn point is 0.3 units behind in x, the
            // shotgun tilt is subtracted, and angle-180 sends bullets leftward.
            if (facingRight == false && Time.time > nextShot)
            {
                if (weaponType == "pistol")
                {
                    Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x - 0.3f), thisWeapon.transform.position.y + inaccuracy), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                    nextShot = Time.time + shotTimer;
                }
                float offset = 0;
                float offsetSpacing = 0;
                if (weaponType == "shotgun")
                {
                    for (int i = 0; i < noOfProjectiles; i++)
                    {
                        if (offset == 0)
                        {
                            Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x - 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                        }
                        offsetSpacing += 0.2f;
                        offset += offsetSpacing;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x - 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), Quaternion.Euler(new Vector3(0, 0, angle - 180 - (offset * 20))));
                        offset *= -1;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x - 0.3f), thisWeapon.transform.position.y + inaccuracy + offset), Quaternion.Euler(new Vector3(0, 0, angle - 180 - (offset * 20))));
                        offset *= -1;
                    }

                    nextShot = Time.time + shotTimer;
                }
                if (weaponType == "machinegun")
                {
                    if (machinegunTick < Time.time)
                    {
                        machinegunTick = Time.time + fireRate;
                        machinegunShots -= fireRate;
                        Instantiate(thisProjectile, new Vector2((thisWeapon.transform.position.x - 0.3f), thisWeapon.transform.position.y + inaccuracy), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                    }
                    if (machinegunShots <= 0)
                    {
                        machinegunShots = 0.5f;
                        nextShot = Time.time + shotTimer;
                    }
                }
            }
            // Death is checked only inside the onScreen block.
            if (thisHealth <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// Atan2 of a minus b, converted to degrees; this argument order gives the direction from b
    /// toward a.
    /// </summary>
    float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }
    /// <summary>
    /// Bullet hits cost 10 health and SmallBullet hits cost 5; the projectile is destroyed on
    /// contact, so each one counts once.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Bullet"))
        {
            thisHealth -= 10;
            Destroy(other.gameObject);
        }
        if (other.gameObject.CompareTag("SmallBullet"))
        {
            thisHealth -= 5;
            Destroy(other.gameObject);
        }
    }
    /// <summary>
    /// onScreen follows overlap with the camera-tagged collider: it is set while inside and cleared
    /// on exit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("MainCamera"))
        {
            onScreen = true;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("MainCamera"))
        {
            onScreen = false;
        }
    }
}
