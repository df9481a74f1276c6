/*
 * Drives the player each frame: it copies the held weapon's settings from a child weaponProperties
 * component, picks a projectile prefab by ammo type, flips the sprite toward the mouse, pushes the
 * Rigidbody2D with axis input, then aims, clamps and fires the weapon according to its type.
 * Trigger callbacks take health for tagged bullets, swap the held weapon for a touched one while E
 * is held, show the win screen at a portal, and shift a camera object by fixed steps when the
 * player leaves the screen through an edge hitbox. Start must run before Update because it caches
 * components and hides the end-of-game UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    //Basic Character Stats
    public float speed;
    public int playerHealth;

    //Weapon Variables
    public GameObject activeWeapon;
    public GameObject activeProjectile;
    /// <summary>
    /// Prefabs chosen by ammo type in Update: index 0 for "bullet", index 1 for "bulletmachinegun";
    /// any other ammo string leaves activeProjectile as it was.
    /// </summary>
    public GameObject[] projectiles;

    //Camera Movement
    public GameObject cameraMove;
    /// <summary>
    /// Compared against Time.time in OnTriggerExit2D; it is set to 0 in Start and not changed
    /// elsewhere in this class, so the time check passes once play starts.
    /// </summary>
    private float cameraTimer;

    //Debug
    public bool doneDebug;
    /// <summary>
    /// Overwritten with Time.time every frame and not read by this class.
    /// </summary>
    public float timeDebug;

    //Calling weapon properties
    public float nextFire;
    /// <summary>
    /// Fetched again every Update, so a swapped-in weapon's values apply from the next frame.
    /// </summary>
    private weaponProperties weaponProperties;
    public float fireRate;
    public string weaponType;
    public int noOfProjectiles;
    public float posX;
    public float posY;
    /// <summary>
    /// Half-width of the random vertical offset for machinegun shots, e.g. 0.1 puts each spawn
    /// within 0.1 above or below the weapon.
    /// </summary>
    public float inAccuracy;
    public string ammoType;
    /// <summary>
    /// Aim angle in degrees from AngleBetweenTwoPoints, clamped by facing in Update and reused for
    /// weapon and projectile rotations.
    /// </summary>
    public float angle;

    //Character Direction
    public bool facingRight = true;

    //On Screen checker
    public bool onScreen = true;

    //Components
    private Rigidbody2D rb2d;
    private Transform trfm;
    private SpriteRenderer rndr;
    private BoxCollider2D weaponHitbox;
    /// <summary>
    /// Disabled on death or win so the player's collider stops taking part in triggers.
    /// </summary>
    private BoxCollider2D thisHitbox;

    //End of Game
    public Text winText;
    public Text gameOverText;
    public GameObject restartButton;
    public GameObject exitButton;
    public Slider healthBar;

    // Use this for initialization
    void Start () {

        //Component Assignment
        rb2d = GetComponent<Rigidbody2D>();
        trfm = GetComponent<Transform>();
        rndr = GetComponent<SpriteRenderer>();
        thisHitbox = GetComponent<BoxCollider2D>();

        //Disable Text and Buttons
        gameOverText.text = "";
        winText.text = "";
        restartButton.SetActive(false);
        exitButton.SetActive(false);

        //Set Camera Variables
        cameraTimer = 0.0f;

        //Default Weapon placement
        this.weaponProperties = gameObject.GetComponentInChildren<weaponProperties>();
        posX = weaponProperties.posX;
        posY = weaponProperties.posY;

        //Health Bar Variables
        healthBar.maxValue = 100;
        healthBar.minValue = 0;

    }


    // Update is called once per frame
    void Update () {

        //Active weapon hitbox disable
        weaponHitbox = activeWeapon.GetComponent<BoxCollider2D>();
        weaponHitbox.enabled = false;

        //Set time for checking sake (debug)
        timeDebug = Time.time;
        
        //Getting weapon properties
        this.weaponProperties = gameObject.GetComponentInChildren<weaponProperties>();

        //Setting weapon properties
        fireRate = weaponProperties.fireRate;
        weaponType = weaponProperties.weaponType;
        noOfProjectiles = weaponProperties.noOfProjectiles;
        inAccuracy = weaponProperties.inAccuracy;
        ammoType = weaponProperties.ammoType;

        //Setting the correct ammotype
        if(ammoType == "bullet")
        {
            activeProjectile = projectiles[0];
        }
        if(ammoType == "bulletmachinegun")
        {
            activeProjectile = projectiles[1];
        }

        //Changing the X and Y position of the weapon when equipped
        posX = weaponProperties.posX;
        posY = weaponProperties.posY;
        // localPosition is relative to the player, whose x scale flips between 4 and -4, so the
        // same offset lands on the mirrored side when facing left.
        activeWeapon.transform.localPosition = new Vector3(posX,posY,0);


        //Health Bar updating
        healthBar.value = playerHealth;

        //Death
        if (playerHealth <= 0)
        {
            // Checked every frame, so this end state is reapplied for as long as health stays at
            // or below zero; it matches the portal branch except for the text.
            gameOverText.text = "GAME OVER!";
            thisHitbox.enabled = false;
            rndr.enabled = false;
            activeWeapon.SetActive(false);
            restartButton.SetActive(true);
            exitButton.SetActive(true);
        }

        //Finding mouse
        Vector2 playerPosViewport = Camera.main.WorldToViewportPoint(trfm.position);
        // Both points are in viewport space, so only their x values are compared to choose the
        // facing.
        Vector2 mousePosViewport = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        float moveHorizontal = Input.GetAxis("Horizontal");
        
        //Direction depending on mouse
        if (mousePosViewport.x < playerPosViewport.x)
        {
            // Equal x values match neither test and keep the previous facing and scale.
            trfm.localScale = new Vector3(-4, 4, 1);
            facingRight = false;
        }

        if (mousePosViewport.x > playerPosViewport.x)
        {
            trfm.localScale = new Vector3(4, 4, 1);
            facingRight = true;
        }

        //Character Movement Input
        float moveVertical = Input.GetAxis("Vertical");

        //Force to move character
        Vector2 movement = new Vector2(moveHorizontal * Time.deltaTime, moveVertical * Time.deltaTime);
        // The axes are scaled by Time.deltaTime before speed, e.g. axis 1, deltaTime 0.016 and
        // speed 500 give a force of 8 this frame.
        rb2d.AddForce(movement * speed);

        //finding angle of weapon to face towards mouse
        Vector2 weaponPosScreen = Camera.main.WorldToScreenPoint(activeWeapon.transform.position);
        // The angle is of the vector from the mouse to the weapon, in -180 to 180, so a mouse
        // straight right of the weapon gives 180 and straight left gives 0.
        angle = AngleBetweenTwoPoints(weaponPosScreen, Input.mousePosition);

        //Angle of Facing Right
        if (facingRight)
        {
            // Facing right, angles between -120 and 120 are pushed to the nearer bound, limiting
            // aim to 60 degrees above or below horizontal; e.g. a mouse straight above gives -90,
            // clamped to -120, and the weapon turns to -300, which is 60 degrees up.
            if (angle > -120 && angle < 0)
            {
                angle = -120;
            }

            if (angle < 120 && angle > 0)
            {
                angle = 120;
            }
        }

        //Angle of Facing Left
        if (!facingRight)
        {
            // Facing left, straight left of the weapon is 0, so clamping to -60 through 60 gives
            // the same 60 degree limit.
            if (angle < -60)
            {
                angle = -60;
            }

            if (angle > 60)
            {
                angle = 60;
            }
        }

       
        //Move the weapon towards mouse
        if (facingRight)
        {
            // Subtracting 180 turns the away-from-mouse angle into one pointing at the mouse;
            // facing left, the raw angle is used with the player's mirrored scale.
            activeWeapon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 180));
        }

        if (!facingRight)
        {
            activeWeapon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        //Fire mechanism for pistol
        if (weaponType == "pistol")
        {
            //Facing right pistol
            if (facingRight == true)
            {
                // GetMouseButtonDown is true only on the press frame, so the pistol fires once per
                // click, and nextFire keeps at least fireRate seconds between shots.
                if (Input.GetMouseButtonDown(0) && Time.time > nextFire)
                {
                    Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x + 0.4f, activeWeapon.transform.position.y), activeWeapon.transform.rotation);
                    nextFire = Time.time + fireRate;
                }
            }

            //Facing left pistol
            if (facingRight == false)
            {
                if (Input.GetMouseButtonDown(0) && Time.time > nextFire)
                {
                    // The weapon's own rotation here is the raw angle, so angle - 180 is built
                    // instead, e.g. angle 0 gives -180 and the projectile points left.
                    Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x - 0.4f, activeWeapon.transform.position.y), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                    nextFire = Time.time + fireRate;
                }
            }
        }

        //Fire mechanism for shotgun
        if (weaponType == "shotgun")
        {
            //Shotgun variables
            float off = 0;
            // off is the current vertical offset and off2 the growing step; both reset on each
            // frame so each burst starts from the centre.
            float off2 = 0;

            //Facing right shotgun
            if (facingRight == true)
            {
                if (Input.GetMouseButtonDown(0) && Time.time > nextFire)
                {
                    for (int noOfProj = 0; noOfProj < noOfProjectiles; noOfProj++)
                    {
                        if (off == 0)
                        {
                            Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x + 0.3f, activeWeapon.transform.position.y + off), activeWeapon.transform.rotation);
                        }

                        // With noOfProjectiles 2: the first pass fires a centre pellet, then off2
                        // 0.2 makes pellets at +0.2 and -0.2 turned by 4 degrees either way; the
                        // second pass makes off2 0.4 and off 0.6, giving pellets at 0.6 above and
                        // below turned by 12 degrees, five pellets in all.
                        off2 += 0.2f;
                        off += off2;
                        Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x + 0.3f, activeWeapon.transform.position.y + off), Quaternion.Euler(new Vector3(0, 0, angle - 180 + (off*20))));
                        // Flipping off twice mirrors the pair and restores the positive value that
                        // the next pass adds to.
                        off *= -1;
                        Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x + 0.3f, activeWeapon.transform.position.y + off), Quaternion.Euler(new Vector3(0, 0, angle - 180 + (off * 20))));
                        off *= -1;
                    }
                    // Set once after the loop, so the whole burst counts as one shot for the fire
                    // rate.
                    nextFire = Time.time + fireRate;
                }
            }

            //Facing left shotgun
            if (facingRight == false)
            {
                if (Input.GetMouseButtonDown(0) && Time.time > nextFire)
                {
                    for (int noOfProj = 0; noOfProj < noOfProjectiles; noOfProj++)
                    {
                        if (off == 0)
                        {
                            Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x - 0.3f, activeWeapon.transform.position.y + off), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                        }

                        off2 += 0.2f;
                        off += off2;
                        // Facing left the spread angle is subtracted rather than added, mirroring
                        // the right-facing fan.
                        Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x - 0.3f, activeWeapon.transform.position.y + off), Quaternion.Euler(new Vector3(0, 0, angle - 180 - (off * 20))));
                        off *= -1;
                        Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x - 0.3f, activeWeapon.transform.position.y + off), Quaternion.Euler(new Vector3(0, 0, angle - 180 - (off * 20))));
                        off *= -1;
                    }
                    nextFire = Time.time + fireRate;
                }
            }
        }

        //Fire mechanism for machinegun
        if (weaponType == "machinegun")
        {
            //Facing right machinegun
            if (facingRight == true)
            {
                // GetMouseButton stays true while held, so the machinegun fires repeatedly,
                // limited only by fireRate.
                if (Input.GetMouseButton(0) && Time.time > nextFire)
                {
                    Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x + 0.4f, activeWeapon.transform.position.y + UnityEngine.Random.Range(inAccuracy * -1, inAccuracy)), activeWeapon.transform.rotation);
                    nextFire = Time.time + fireRate;
                }
            }

            //Facing left machinegun
            if (facingRight == false)
            {
                if (Input.GetMouseButton(0) && Time.time > nextFire)
                {
                    Instantiate(activeProjectile, new Vector2(activeWeapon.transform.position.x - 0.4f, activeWeapon.transform.position.y + UnityEngine.Random.Range(inAccuracy * -1, inAccuracy)), Quaternion.Euler(new Vector3(0, 0, angle - 180)));
                    nextFire = Time.time + fireRate;
                }
            }
        }


    }

    /// <summary>
    /// Atan2 of a minus b in degrees, giving the direction from b to a in -180 to 180; only x and y
    /// are used, and equal points give 0.
    /// </summary>
    private float AngleBetweenTwoPoints(Vector3 a, Vector3 b)
    {
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
    }



    private void OnTriggerEnter2D(Collider2D other)
    {
        //Damage from enemy bullets
        if (other.gameObject.CompareTag("Bullet"))
        {
            // Health is not clamped here and can drop below zero; Update handles that as death.
            playerHealth -= 10;
            Destroy(other.gameObject);
        }

        if (other.gameObject.CompareTag("SmallBullet"))
        {
            playerHealth -= 5;
            Destroy(other.gameObject);
        }

        //Inventory system to swap between weapons
        if (other.gameObject.CompareTag("Weapon") && Input.GetKey("e"))
        {
            // Destroy takes effect at the end of the frame, so other.gameObject can still be
            // cloned below as the new held weapon.
            Destroy(other.gameObject);

            // The dropped copy is cloned from activeWeapon, so enabling its collider first gives
            // the ground copy a working hitbox.
            weaponHitbox.enabled = true;

            // Marking the held weapon as map-spawned before cloning makes the clone's
            // weaponProperties.Start skip disabling its hitbox.
            this.weaponProperties.mapSpawn = true;

            if (facingRight == true)
            {
                //Spawning collidable weapon on the ground
                GameObject dropGun = Instantiate(activeWeapon, new Vector2(activeWeapon.transform.position.x + 1.5f, activeWeapon.transform.position.y), Quaternion.Euler(new Vector3(0, 0, Random.Range(0,360))));
                // Resetting the scale to positive 4 stops the ground copy from inheriting the
                // left-facing mirror.
                dropGun.transform.localScale = new Vector3(4, 4, 0);
            }

            if (facingRight == false)
            {
                //Spawning collidable weapon on the ground
                GameObject dropGun = Instantiate(activeWeapon, new Vector2(activeWeapon.transform.position.x - 1.5f, activeWeapon.transform.position.y), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
                dropGun.transform.localScale = new Vector3(4, 4, 0);
            }

            //Deleting current weapon
            Destroy(activeWeapon);

            //Picking up weapon
            activeWeapon = Instantiate(other.gameObject);
            if(facingRight == false)
            {
                activeWeapon.transform.localScale = new Vector3(-4, 4, 1);
            }
            // Once the old weapon is gone at the end of the frame, GetComponentInChildren in
            // Update finds this clone's weaponProperties.
            activeWeapon.transform.parent = gameObject.transform;
            
        }

        //Win Text
        if (other.gameObject.CompareTag("Portal"))
        {
            // Same end state as the death branch, with the win text instead.
            winText.text = "YOU WIN!";
            thisHitbox.enabled = false;
            rndr.enabled = false;
            activeWeapon.SetActive(false);
            restartButton.SetActive(true);
            exitButton.SetActive(true);
        }
    }

    /// <summary>
    /// Repeats the swap for a player already overlapping a weapon, so pressing E works without
    /// entering its trigger again.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        //Inventory system to swap between weapons
        if (other.gameObject.CompareTag("Weapon") && Input.GetKey("e"))
        {
            Destroy(other.gameObject);

            weaponHitbox.enabled = true;

            this.weaponProperties.mapSpawn = true;

            if(facingRight == true)
            {
                //Spawning collidable weapon on the ground
                GameObject dropGun = Instantiate(activeWeapon, new Vector2(activeWeapon.transform.position.x + 1.5f, activeWeapon.transform.position.y), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
                dropGun.transform.localScale = new Vector3(4, 4, 0);
            }

            if (facingRight == false)
            {
                //Spawning collidable weapon on the ground
                GameObject dropGun = Instantiate(activeWeapon, new Vector2(activeWeapon.transform.position.x - 1.5f, activeWeapon.transform.position.y), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
                dropGun.transform.localScale = new Vector3(4, 4, 0);
            }

            //Deleting current weapon
            Destroy(activeWeapon);

            //Picking up weapon
            activeWeapon = Instantiate(other.gameObject);
            if (facingRight == false)
            {
                activeWeapon.transform.localScale = new Vector3(-4, 4, 1);
            }
            activeWeapon.transform.parent = gameObject.transform;
            
        }

        //If player is on Main Camera
        if (other.gameObject.CompareTag("MainCamera"))
        {
            // Reset to true while overlapping the MainCamera-tagged trigger, which keeps the
            // camera moves below from firing.
            onScreen = true;
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        //If player is not on main camera
        if (other.gameObject.CompareTag("MainCamera"))
        {
            // Set before the edge checks in the same call, so leaving the screen and an edge
            // hitbox together can still move the camera.
            onScreen = false;
        }

        //Camera moving logic
        if (other.gameObject.CompareTag("leftcamhitbox") && cameraTimer <= Time.time && !onScreen)
        {
            // Each edge moves the camera object one screen step: 18 units sideways, 10 units up or
            // down.
            cameraMove.transform.position = new Vector3(cameraMove.transform.position.x - 18, cameraMove.transform.position.y ,cameraMove.transform.position.z);
        }

        if (other.gameObject.CompareTag("rightcamhitbox") && cameraTimer <= Time.time && !onScreen)
        {
            cameraMove.transform.position = new Vector3(cameraMove.transform.position.x + 18, cameraMove.transform.position.y, cameraMove.transform.position.z);
        }

        if (other.gameObject.CompareTag("topcamhitbox") && cameraTimer <= Time.time && !onScreen)
        {
            cameraMove.transform.position = new Vector3(cameraMove.transform.position.x, cameraMove.transform.position.y + 10, cameraMove.transform.position.z);
        }

        if (other.gameObject.CompareTag("bottomcamhitbox") && cameraTimer <= Time.time && !onScreen)
        {
            cameraMove.transform.position = new Vector3(cameraMove.transform.position.x, cameraMove.transform.position.y - 10, cameraMove.transform.position.z);
        }

    }
}
