using UnityEngine;

/// <summary>
/// Weapon stats that PlayerController copies every frame from the held weapon.
/// </summary>
public class weaponProperties : MonoBehaviour {

    //Variables for weapons
    public float fireRate;
    public string weaponType;
    public string ammoType;
    public int noOfProjectiles;
    public float posX;
    public float posY;
    public bool mapSpawn;
    public float inAccuracy;

    private BoxCollider2D hitbox;

    // Use this for initialization
    void Start () {

        //Component Assignment
        hitbox = GetComponent<BoxCollider2D>();

        //Default hitboxes
        if (mapSpawn != true)
        {
            hitbox.enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
    
    }

}
