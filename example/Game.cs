// The game's one scene, built in code with the names, tags, components and fields that the scripts read, as the Unity scene would hold it.
// There is no art: nothing is drawn.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene and lets tests run it: Load registers Build under SceneName and loads
/// it, Run steps the engine in fixed frames, and Aim sets the mouse's pixel position over a world
/// point through the main camera.
/// </summary>
public static class Game
{
    public const string SceneName = "Game";
    /// <summary>
    /// Seconds given to each Engine.Step, so a Run of 0.1 seconds is about five frames, give or
    /// take one from float rounding.
    /// </summary>
    public const float FrameTime = 0.02f;

    // Rooms across and up from the spawn of tiles 0-24, as LevelGenerate's neighbour code lays them out.
    static readonly int[] Diamond = { 0, 0, 1, 0, 0, -1, -1, 0, 0, 1, 2, 0, 1, -1, 0, -2, -1, -1, -2, 0, -1, 1, 0, 2, 1, 1,
        3, 0, 2, -1, 1, -2, 0, -3, -1, -2, -2, -1, -3, 0, -2, 1, -1, 2, 0, 3, 1, 2, 2, 1 };

    /// <summary>
    /// AddScene replaces any builder already under the name, so each call builds a fresh scene.
    /// Registering comes first because SceneManager.Load looks the builder up by name.
    /// </summary>
    public static void Load()
    {
        SceneManager.AddScene(SceneName, Build);
        SceneManager.LoadScene(SceneName);
    }

    // Runs frames for these seconds, or until the game quits.
    public static void Run(float seconds, System.Action eachFrame = null)
    {
        // end is fixed before the first step, and the loop also stops once Application.isPlaying
        // is false, so after a Quit no frame runs and Time.time stays where it was.
        for (float end = Time.time + seconds; Time.time < end && Application.isPlaying;)
        {
            Engine.Step(FrameTime);
            eachFrame?.Invoke();
        }
    }

    // Puts the mouse over a point of the world.
    public static void Aim(Vector3 position) => Input.mousePosition = Camera.main.WorldToScreenPoint(position);

    /// <summary>
    /// The prefabs and the camera come first because the level layouts, the player and every tile
    /// hold references to them. The LevelGenerator comes last, once all 25 tiles exist.
    /// </summary>
    static void Build()
    {
        // orthographicSize 5 gives a view 10 high and 10 * 1800 / 1000 = 18 wide, which is both
        // this box's size and the spacing between tiles.
        GameObject camera = Box(Make("Main Camera", tag: "MainCamera"), 18, 10);
        camera.AddComponent<Camera>();
        // Each edge hitbox is one unit thick and centred half a unit past the view's edge, at 9.5
        // or 5.5. As a child of the camera, it moves with it.
        Box(Make("LeftCamHitbox", camera.transform, -9.5f, 0, tag: "leftcamhitbox"), 1, 10);
        Box(Make("RightCamHitbox", camera.transform, 9.5f, 0, tag: "rightcamhitbox"), 1, 10);
        Box(Make("TopCamHitbox", camera.transform, 0, 5.5f, tag: "topcamhitbox"), 18, 1);
        Box(Make("BottomCamHitbox", camera.transform, 0, -5.5f, tag: "bottomcamhitbox"), 18, 1);

        // The tests spawn projectiles[0] as the Bullet and projectiles[1] as the SmallBullet, so
        // this order must hold.
        GameObject[] projectiles = { Bullet("Bullet", "Bullet", 10, 0.2f), Bullet("BulletMachinegun", "SmallBullet", 14, 0.15f) };
        GameObject shotgun = Prefab(Weapon("Shotgun", "shotgun", "bullet", 0.8f, null, noOfProjectiles: 2));
        GameObject machinegun = Prefab(Weapon("Machinegun", "machinegun", "bulletmachinegun", 0.1f, null, inAccuracy: 0.2f));
        GameObject portal = Prefab(Box(Make("Portal", tag: "Portal"), 2, 2));

        // Room layouts 1-8 (and 0) each hold an enemy, armed in turn with a pistol, a shotgun and a machine gun.
        GameObject[] levels = new GameObject[9];
        // level % 3 picks the gun: layouts 0, 3 and 6 get a pistol, 1, 4 and 7 a shotgun, and 2, 5
        // and 8 a machine gun.
        for (int level = 0; level < levels.Length; level++)
        {
            levels[level] = Prefab(Make("Level" + level));
            GameObject enemy = Box(Make("Enemy", levels[level].transform, 4, 2, 4), 0.2f, 0.2f);
            enemy.AddComponent<Rigidbody2D>().drag = 10;
            EnemyController controller = enemy.AddComponent<EnemyController>();
            controller.speed = 1500;
            controller.thisHealth = 20;
            controller.xMoveTimer = 1;
            controller.yMoveTimer = 1;
            controller.shotTimer = 1.5f;
            controller.projectiles = projectiles;
            if (level % 3 == 0) Weapon("Pistol", "pistol", "bullet", 0.3f, enemy.transform);
            if (level % 3 == 1) Weapon("Shotgun", "shotgun", "bullet", 0.8f, enemy.transform, noOfProjectiles: 2);
            if (level % 3 == 2) Weapon("Machinegun", "machinegun", "bulletmachinegun", 0.1f, enemy.transform, inAccuracy: 0.2f);
        }

        GameObject player = Box(Make("PlayerIdle", scale: 4), 0.2f, 0.2f);
        player.AddComponent<Rigidbody2D>().drag = 10;
        player.AddComponent<SpriteRenderer>();
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.speed = 2500;
        playerController.playerHealth = 100;
        playerController.projectiles = projectiles;
        playerController.cameraMove = camera;
        playerController.activeWeapon = Weapon("Pistol", "pistol", "bullet", 0.3f, player.transform);
        playerController.winText = Make("WinText").AddComponent<Text>();
        playerController.gameOverText = Make("GameOverText").AddComponent<Text>();
        playerController.healthBar = Make("HealthBar").AddComponent<Slider>();
        playerController.restartButton = Make("RestartButton");
        playerController.restartButton.AddComponent<RestartScript>();
        playerController.exitButton = Make("ExitButton");
        playerController.exitButton.AddComponent<ExitScript>();

        // Tile i sits at Diamond pair i times (18, 10), so tile 1 is at (18, 0) and tile 13 at
        // (54, 0). Tiles 1-4 are one room from the spawn, 5-12 two rooms and 13-24 three. Only
        // tile 0 starts open.
        GameObject[] tiles = new GameObject[25];
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i] = Make("Tile" + i, null, Diamond[2 * i] * 18, Diamond[2 * i + 1] * 10);
            tiles[i].SetActive(i == 0);
            TileController room = tiles[i].AddComponent<TileController>();
            room.isSpawn = i == 0;
            room.portal = portal;
            room.shotgun = shotgun;
            room.machinegun = machinegun;
            room.levels = levels;
            // Side pieces step 2.5 up from -3.75 and, at 2.5 tall, cover -5 to 5. Top and bottom
            // pieces step 4.5 from -6.75 and, at 4.5 wide, cover -9 to 9.
            room.leftWall = Walls(tiles[i], -8.75f, -3.75f, 0, 2.5f, 0.5f, 2.5f);
            room.rightWall = Walls(tiles[i], 8.75f, -3.75f, 0, 2.5f, 0.5f, 2.5f);
            room.topWall = Walls(tiles[i], -6.75f, 4.75f, 4.5f, 0, 4.5f, 0.5f);
            room.bottomWall = Walls(tiles[i], -6.75f, -4.75f, 4.5f, 0, 4.5f, 0.5f);
        }
        Make("LevelGenerator").AddComponent<LevelGenerate>().Tiles = tiles;
    }

    /// <summary>
    /// The parent is set first, so x, y and scale are local to it, or world values when it is null.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float scale = 1, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        made.transform.localScale = new Vector3(scale, scale, 1);
        return made;
    }

    static GameObject Box(GameObject target, float width, float height)
    {
        target.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return target;
    }

    static GameObject Prefab(GameObject target)
    {
        target.isPrefab = true;
        return target;
    }

    static GameObject Bullet(string name, string tag, float speed, float size)
    {
        GameObject bullet = Prefab(Box(Make(name, tag: tag), size, size));
        bullet.AddComponent<BulletController>().speed = speed;
        return bullet;
    }

    // A held weapon is a child of its holder; one without a holder lies on the map, scaled as a dropped gun is.
    static GameObject Weapon(string name, string weaponType, string ammoType, float fireRate, Transform holder, int noOfProjectiles = 0, float inAccuracy = 0)
    {
        // The player and enemies are built at scale 4, so a held gun at scale 1 and a loose one at
        // scale 4 both end up at 4 in the world.
        GameObject weapon = Box(Make(name, holder, 0.1f, 0, holder == null ? 4 : 1, "Weapon"), 0.2f, 0.1f);
        weaponProperties properties = weapon.AddComponent<weaponProperties>();
        properties.weaponType = weaponType;
        properties.ammoType = ammoType;
        properties.fireRate = fireRate;
        properties.noOfProjectiles = noOfProjectiles;
        properties.inAccuracy = inAccuracy;
        properties.posX = 0.1f;
        properties.mapSpawn = holder == null;
        return weapon;
    }

    // Four wall pieces of one side of a room, each with its box and WallController.
    static GameObject[] Walls(GameObject tile, float x, float y, float stepX, float stepY, float width, float height)
    {
        GameObject[] walls = new GameObject[4];
        for (int piece = 0; piece < walls.Length; piece++)
        {
            walls[piece] = Box(Make("Wall", tile.transform, x + piece * stepX, y + piece * stepY), width, height);
            walls[piece].AddComponent<WallController>();
        }
        return walls;
    }
}
