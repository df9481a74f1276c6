using UnityEngine;

/// <summary>
/// A room tile. After a short delay it opens walls toward its neighbours. Non-spawn tiles also
/// spawn an item and a random layout.
/// </summary>
public class TileController : MonoBehaviour
{
    //variables used to check if there are tiles nearby
    public bool tileOnLeft;
    public bool tileOnRight;
    public bool tileOnTop;
    public bool tileOnBottom;
    public bool isSpawn;
    public bool isGoal;

    //the walls to check and destroy if tile available
    public GameObject[] leftWall;
    public GameObject[] topWall;
    public GameObject[] rightWall;
    public GameObject[] bottomWall;

    //portal to spawn if there is a goal room
    public GameObject portal;

    //Spawnble weapons and chance
    public float weaponGenerate;
    public GameObject shotgun;
    public GameObject machinegun;

    //list of gameobjects as levels
    public GameObject[] levels;

    //index of the levels list
    public int levelToGenerate;

    // Use this for initialization
    void Start()
    {
        //Generating random values
        weaponGenerate = Random.Range(0.0f, 100.0f);
        // The integer overload excludes the maximum, so this yields 1 to 8. levels needs at least
        // 9 entries, and index 0 is never picked.
        levelToGenerate = Random.Range(1, 9);

        //Calling methods after a fixed amount of time
        Invoke("DeleteDoors", 0.2f);

        // The spawn tile gets neither items nor a layout.
        if (isSpawn == false)
        {
            Invoke("SpawnItems", 0.2f);
            Invoke("GenerateLevel", 0.2f);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void DeleteDoors()
    {

        //If left has a tile do not create a wall
        if (tileOnLeft == true)
        {
            // Each wall array needs at least four entries, and only the first four are hidden.
            for (int noOfObj = 0; noOfObj < 4; noOfObj++)
            {
                leftWall[noOfObj].gameObject.SetActive(false);
            }
        }

        //If right has a tile do not create a wall
        if (tileOnRight == true)
        {
            for (int noOfObj = 0; noOfObj < 4; noOfObj++)
            {
                rightWall[noOfObj].gameObject.SetActive(false);
            }
        }

        //If above has a tile do not create a wall
        if (tileOnTop == true)
        {
            for (int noOfObj = 0; noOfObj < 4; noOfObj++)
            {
                topWall[noOfObj].gameObject.SetActive(false);
            }
        }

        //If below has a tile do not create a wall
        if (tileOnBottom == true)
        {
            for (int noOfObj = 0; noOfObj < 4; noOfObj++)
            {
                bottomWall[noOfObj].gameObject.SetActive(false);
            }
        }

    }

    void SpawnItems()
    {

        //Spawning Portal
        if (isGoal == true)
        {
            Instantiate(portal, new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), Quaternion.Euler(new Vector3(0, 0, 0)));
        }

        // A goal tile gets a portal and never a weapon.
        if (isGoal == false)
        {
            //Spawning shotgun
            if (weaponGenerate >= 70 && weaponGenerate < 90)
            {
                Instantiate(shotgun, new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), Quaternion.Euler(new Vector3(0, 0, 0)));
            }

            //Spawning machinegun
            if (weaponGenerate >= 90)
            {
                Instantiate(machinegun, new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y), Quaternion.Euler(new Vector3(0, 0, 0)));
            }
        }
    }

    void GenerateLevel()
    {
        //Spawning
        Instantiate(levels[levelToGenerate], new Vector2(this.gameObject.transform.position.x - 0.1f, this.gameObject.transform.position.y - 0.2f), Quaternion.Euler(new Vector3(0, 0, 0)));
    }

}
