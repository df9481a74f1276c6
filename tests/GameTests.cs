// The jobs of ../shared/JOBS.md, each driven as the game runs: the example's scene, input set on the engine stand-in, frames stepped.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance, whose constructor reloads the scene with seed 1. Tests run one at
/// a time because Input, Time, the scene and Application.isPlaying are shared statics that tests
/// change.
/// </summary>
public class GameTests
{
    PlayerController player;
    GameObject[] tiles;
    /// <summary>
    /// Holds the projectiles already reported, so Shots never counts a bullet that is still flying
    /// twice.
    /// </summary>
    readonly HashSet<BulletController> seen = new HashSet<BulletController>();

    public GameTests() => Load(1);

    /// <summary>
    /// Input and isPlaying outlive a test, so they are reset before the scene is built. The seed is
    /// set first so that the same seed lays out the same rooms. Aim(5, 0) leaves the mouse to the
    /// player's right.
    /// </summary>
    void Load(int seed)
    {
        Random.InitState(seed);
        Input.axes.Clear();
        Input.keys.Clear();
        Input.mouseButtons[0] = false;
        Application.isPlaying = true;
        Game.Load();
        player = GameObject.Find("PlayerIdle").GetComponent<PlayerController>();
        tiles = GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>().Tiles;
        Aim(5, 0);
    }

    static T[] All<T>() => Object.FindObjectsOfType<T>();

    TileController Room(int index) => tiles[index].GetComponent<TileController>();

    static GameObject Spawn(GameObject original, float x, float y, float angle = 0) => Object.Instantiate(original, new Vector3(x, y, 0), Quaternion.Euler(new Vector3(0, 0, angle)));

    static void Aim(float x, float y) => Game.Aim(new Vector3(x, y, 0));

    // Runs the seconds and gives the projectiles that appeared meanwhile.
    List<BulletController> Shots(float seconds)
    {
        List<BulletController> shots = new List<BulletController>();
        // HashSet.Add returns false for a bullet already seen, so the filter keeps only new ones
        // and records them in the same step.
        Game.Run(seconds, () => shots.AddRange(All<BulletController>().Where(seen.Add)));
        return shots;
    }

    /// <summary>
    /// Exact float comparison works here because tile positions are whole multiples of 18 and 10.
    /// </summary>
    bool Open(Vector3 at) => tiles.Any(t => t.activeSelf && t.transform.position.x == at.x && t.transform.position.y == at.y);

    /// <summary>
    /// Counts rooms from the spawn along both axes: (36, -10) gives 2 + 1 = 3.
    /// </summary>
    static float Ring(Vector3 at) => System.Math.Abs(at.x / 18) + System.Math.Abs(at.y / 10);

    // The end of the game: its text shown, the player and weapon hidden, the buttons shown.
    void AssertEnded(string expected, string shown)
    {
        Assert.Equal(expected, shown);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(player.activeWeapon.activeSelf);
        Assert.True(player.restartButton.activeSelf);
        Assert.True(player.exitButton.activeSelf);
    }

    /// <summary>
    /// Over seeds 1-6, the generator must open 8 to 24 rooms. Each needs side flags that match its
    /// open neighbours and a step back toward the spawn. There must be exactly one goal, open and
    /// not the spawn, and tile 24 on the outer ring must open for at least one seed.
    /// </summary>
    [Fact]
    public void LevelGenerateOpensJoinedRoomsAndMarksOneGoal()
    {
        bool room24Opened = false;
        for (int seed = 1; seed <= 6; seed++)
        {
            Load(seed);
            Game.Run(Game.FrameTime);
            LevelGenerate level = GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>();
            Assert.InRange(level.toGenerate, 8, 24);
            Assert.Equal(level.toGenerate, level.numberGenerated);
            foreach (GameObject tile in tiles.Where(t => t.activeSelf))
            {
                Vector3 at = tile.transform.position;
                TileController room = tile.GetComponent<TileController>();
                Vector3[] sides = { new Vector3(at.x - 18, at.y, 0), new Vector3(at.x + 18, at.y, 0), new Vector3(at.x, at.y + 10, 0), new Vector3(at.x, at.y - 10, 0) };
                bool[] flags = { room.tileOnLeft, room.tileOnRight, room.tileOnTop, room.tileOnBottom };
                for (int side = 0; side < sides.Length; side++) Assert.Equal(Open(sides[side]), flags[side]);
                // Joined: an open neighbour one ring nearer the spawn.
                Assert.True(Ring(at) == 0 || sides.Any(side => Open(side) && Ring(side) < Ring(at)));
            }
            GameObject goal = Assert.Single(tiles, t => t.GetComponent<TileController>().isGoal);
            Assert.True(goal.activeSelf);
            Assert.NotSame(tiles[0], goal);
            room24Opened |= tiles[24].activeSelf;
        }
        Assert.True(room24Opened);
    }

    [Fact]
    public void LevelGenerateClosesRoomsThatNothingJoins()
    {
        // Tile 13 at (54, 0) could join only through tile 5 at (36, 0), which is closed, so it
        // must close. Tile 1 at (18, 0) touches the spawn, so it stays and becomes the goal.
        GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>().numberGenerated = 25;
        tiles[1].SetActive(true);
        tiles[13].SetActive(true);
        Game.Run(Game.FrameTime);
        Assert.True(tiles[1].activeSelf);
        Assert.False(tiles[13].activeSelf);
        Assert.True(Room(1).isGoal);
        // Nothing opened: an inner room still opens to hold the goal, and Start ends.
        Load(1);
        GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>().numberGenerated = 25;
        // Running on a task with a five-second wait turns a Start that never returns into a failed
        // assertion instead of a hung run.
        Assert.True(System.Threading.Tasks.Task.Run(() => Game.Run(Game.FrameTime)).Wait(5000));
        Assert.Single(tiles, t => t.activeSelf && t.GetComponent<TileController>().isGoal && Ring(t.transform.position) == 1);
    }

    [Fact]
    public void TileControllerHidesJoinedWallsAndFillsTheRooms()
    {
        Game.Run(0.3f);
        List<TileController> open = tiles.Where(t => t.activeSelf).Select(t => t.GetComponent<TileController>()).ToList();
        foreach (TileController room in open)
        {
            Assert.All(room.leftWall, wall => Assert.Equal(!room.tileOnLeft, wall.activeSelf));
            Assert.All(room.rightWall, wall => Assert.Equal(!room.tileOnRight, wall.activeSelf));
            Assert.All(room.topWall, wall => Assert.Equal(!room.tileOnTop, wall.activeSelf));
            Assert.All(room.bottomWall, wall => Assert.Equal(!room.tileOnBottom, wall.activeSelf));
            Assert.InRange(room.levelToGenerate, 1, 8);
        }
        // There must be one enemy fewer than open rooms, and the portal must stand at the goal
        // room's x. The number of loose weapons must equal the number of rooms, neither spawn nor
        // goal, that rolled 70 or more.
        Assert.Equal(open.Count - 1, All<EnemyController>().Length);
        Assert.Equal(open.Single(r => r.isGoal).transform.position.x, GameObject.Find("Portal(Clone)").transform.position.x);
        Assert.Equal(open.Count(r => !r.isSpawn && !r.isGoal && r.weaponGenerate >= 70), All<weaponProperties>().Count(w => w.mapSpawn));
    }

    [Fact]
    public void TileControllerSpawnsAMapWeaponByItsRoll()
    {
        // The rolls are overwritten after the first frame, once the rooms are open, and the rooms
        // place their weapons later in the 0.3-second run.
        Game.Run(Game.FrameTime);
        // Rolls on each side of the two edges: below 70 gives nothing, 70 up to below 90 gives a
        // shotgun, and 90 and up gives a machine gun.
        float[] rolls = { 69.9f, 70, 89.9f, 90 };
        string[] weapons = { null, "shotgun", "shotgun", "machinegun" };
        TileController[] rooms = tiles.Select(t => t.GetComponent<TileController>()).Where(r => r.gameObject.activeSelf && !r.isSpawn && !r.isGoal).Take(4).ToArray();
        for (int i = 0; i < rooms.Length; i++) rooms[i].weaponGenerate = rolls[i];
        Game.Run(0.3f);
        for (int i = 0; i < rooms.Length; i++)
            Assert.Equal(weapons[i], All<weaponProperties>().FirstOrDefault(w => w.mapSpawn && w.transform.position.x == rooms[i].transform.position.x
                && w.transform.position.y == rooms[i].transform.position.y)?.weaponType);
    }

    [Fact]
    public void PlayerMovesByTheAxes()
    {
        Input.axes["Horizontal"] = 1;
        Input.axes["Vertical"] = -1;
        Game.Run(0.5f);
        Assert.True(player.transform.position.x > 0.5f);
        Assert.True(player.transform.position.y < -0.5f);
    }

    [Fact]
    public void PlayerFacesTheMouseAndTurnsTheWeaponInsideItsArc()
    {
        // player.angle reads 180 degrees off the aim. The steep aim at (0.5, 4) is held at 60 and
        // read as -120, while an aim 3 right and 3 down of the gun (-45 degrees) gives 135.
        Aim(0.5f, 4);
        Game.Run(0.1f);
        Assert.Equal(4, player.transform.localScale.x);
        Assert.Equal(-120, player.angle);
        Assert.Equal(60, player.activeWeapon.transform.rotation.eulerAngles.z, 3);
        Vector3 weapon = player.activeWeapon.transform.position;
        Aim(weapon.x + 3, weapon.y - 3);
        Game.Run(0.1f);
        Assert.Equal(135, player.angle, 3);
        // With the mouse to the left, the player mirrors to scale -4 and the weapon's rotation
        // returns to 0.
        Aim(-5, 0);
        Game.Run(0.1f);
        Assert.Equal(-4, player.transform.localScale.x);
        Assert.False(player.facingRight);
        Assert.Equal(0, player.activeWeapon.transform.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void FacingArcsClampTheAim()
    {
        Aim(-0.5f, 4);
        Game.Run(0.1f);
        Assert.Equal(-60, player.angle);
        Aim(5, 0);
        Game.Run(0.1f);
        Assert.Equal(180, System.Math.Abs(player.angle), 3);
        // The level-3 layout puts its pistol enemy at local (4, 2), so when spawned at (-3.5, 1.5)
        // it stands at (0.5, 3.5), up and right of the player at the origin, and faces left.
        EnemyController enemy = Spawn(Room(0).levels[3], -3.5f, 1.5f).GetComponentInChildren<EnemyController>();
        Game.Run(0.1f);
        Assert.False(enemy.facingRight);
        Assert.Equal(60, enemy.angle);
        Vector3 gun = enemy.thisWeapon.transform.position;
        // Placing the player 3 left of and 3 below the gun sets a 45-degree line, and one frame
        // must bring the enemy's angle within a degree of it.
        player.transform.position = new Vector3(gun.x - 3, gun.y - 3, 0);
        Game.Run(Game.FrameTime);
        Assert.InRange(enemy.angle, 44, 46);
    }

    [Fact]
    public void FiringFollowsTheWeapon()
    {
        weaponProperties gun = player.activeWeapon.GetComponent<weaponProperties>();
        Game.Run(0.3f);
        Input.mouseButtons[0] = true;
        List<BulletController> shots = Shots(0.1f);
        Input.mouseButtons[0] = false;
        // Letting go for one frame makes the next press a fresh button-down. Pressing again 0.1
        // seconds later is still inside the pistol's 0.3 fireRate, so the second shot comes only
        // after the 0.2-second pause.
        Shots(Game.FrameTime);
        Input.mouseButtons[0] = true;
        Assert.Empty(Shots(0.1f));
        Input.mouseButtons[0] = false;
        Shots(0.2f);
        Input.mouseButtons[0] = true;
        shots.AddRange(Shots(0.1f));
        Assert.Equal(2, shots.Count);
        Assert.All(shots, shot => Assert.Equal("Bullet", shot.gameObject.tag));

        gun.weaponType = "shotgun";
        gun.noOfProjectiles = 3;
        Input.mouseButtons[0] = false;
        // A second of rest clears the wait before the spread test, and each of the seven shotgun
        // shots must leave at its own angle.
        Shots(1);
        Input.mouseButtons[0] = true;
        shots = Shots(0.5f);
        Assert.Equal(7, shots.Count);
        Assert.Equal(7, shots.Select(shot => shot.transform.rotation.eulerAngles.z).Distinct().Count());

        gun.weaponType = "machinegun";
        gun.ammoType = "bulletmachinegun";
        gun.fireRate = 0.1f;
        gun.inAccuracy = 0.2f;
        // With the button still held, the machine gun at fireRate 0.1 gives 9 or 10 shots a
        // second, and inAccuracy must spread their starting heights.
        shots = Shots(1);
        Assert.InRange(shots.Count, 9, 10);
        Assert.All(shots, shot => Assert.Equal("SmallBullet", shot.gameObject.tag));
        Assert.True(shots.Select(shot => shot.transform.position.y).Distinct().Count() > 1);
    }

    [Fact]
    public void StandingOnAWeaponWithEHeldSwapsIt()
    {
        Game.Run(0.3f);
        float heldX = player.activeWeapon.transform.position.x;
        Spawn(Room(0).shotgun, 0, 0);
        Input.keys.Add("e");
        Game.Run(Game.FrameTime);
        Input.keys.Clear();
        Game.Run(0.1f);
        Assert.Equal("shotgun", player.weaponType);
        Assert.Same(player.transform, player.activeWeapon.transform.parent);
        weaponProperties dropped = Assert.Single(All<weaponProperties>(), w => w.weaponType == "pistol" && w.transform.parent == null);
        // The dropped pistol lies 1.5 right of where it was held and becomes a pickup again, with
        // its box enabled.
        Assert.Equal(heldX + 1.5f, dropped.transform.position.x, 3);
        Assert.True(dropped.mapSpawn);
        Assert.True(dropped.GetComponent<BoxCollider2D>().enabled);
        Input.mouseButtons[0] = true;
        Assert.Equal(5, Shots(0.1f).Count);
    }

    [Fact]
    public void NoSwapWithoutE()
    {
        Game.Run(0.3f);
        GameObject shotgun = Spawn(Room(0).shotgun, 0, 0);
        Game.Run(0.2f);
        Assert.Equal("pistol", player.weaponType);
        Assert.Contains(shotgun.GetComponent<weaponProperties>(), All<weaponProperties>());
    }

    [Fact]
    public void BulletsHurtThePlayerUntilTheGameIsOver()
    {
        Game.Run(0.1f);
        // A Bullet takes 10 health and a SmallBullet 5, the slider follows the health, and the
        // bullet is gone after two frames. The end screen stays hidden until health runs out.
        GameObject bullet = Spawn(player.projectiles[0], 0, 0);
        Game.Run(0.04f);
        Assert.Equal(90, player.playerHealth);
        Assert.Equal(90, player.healthBar.value);
        Assert.DoesNotContain(bullet.GetComponent<BulletController>(), All<BulletController>());
        Spawn(player.projectiles[1], 0, 0);
        Game.Run(0.04f);
        Assert.Equal(85, player.playerHealth);
        Assert.Equal("", player.gameOverText.text);
        Assert.False(player.exitButton.activeSelf);
        while (player.playerHealth > 0)
        {
            Spawn(player.projectiles[0], 0, 0);
            Game.Run(0.04f);
        }
        AssertEnded("GAME OVER!", player.gameOverText.text);
        // A portal touched after the game is over must not show the win text.
        Spawn(Room(0).portal, 0, 0);
        Game.Run(0.04f);
        Assert.Equal("", player.winText.text);
    }

    [Fact]
    public void TouchingThePortalWins()
    {
        Game.Run(0.1f);
        Spawn(Room(0).portal, 0, 0);
        Game.Run(0.04f);
        AssertEnded("YOU WIN!", player.winText.text);
    }

    /// <summary>
    /// Holding left for at most 300 frames, the camera must jump one whole room, 18, once the
    /// player is past the edge at -9. Holding up then moves it 10.
    /// </summary>
    [Fact]
    public void CameraMovesOneRoomWhenThePlayerLeavesIt()
    {
        Transform camera = player.cameraMove.transform;
        Input.axes["Horizontal"] = -1;
        for (int frame = 0; frame < 300 && camera.position.x == 0; frame++) Game.Run(Game.FrameTime);
        Assert.Equal(-18, camera.position.x);
        Assert.True(player.transform.position.x < -9);
        Input.axes["Horizontal"] = 0;
        Input.axes["Vertical"] = 1;
        for (int frame = 0; frame < 300 && camera.position.y == 0; frame++) Game.Run(Game.FrameTime);
        Assert.Equal(new Vector3(-18, 10, 0), camera.position);
    }

    [Theory]
    [InlineData(0, "Bullet", 1)]
    [InlineData(1, "Bullet", 5)]
    // A burst spends machinegunShots (0.5) by fireRate (0.1) a shot; what float rounding leaves over gives it a sixth.
    [InlineData(2, "SmallBullet", 6)]
    public void EnemyOnScreenHuntsFiresAndFalls(int level, string projectile, int volley)
    {
        // Spawned at the origin, the layout puts its enemy at (4, 2), inside the 18 by 10 view.
        // Over 4.2 seconds it must move, face the player and fire volley shots of its layout's
        // projectile. Its 20 health drops by 10 for a Bullet and by 5 for each SmallBullet, so the
        // third hit ends it.
        EnemyController enemy = Spawn(Room(0).levels[level], 0, 0).GetComponentInChildren<EnemyController>();
        Vector3 start = enemy.transform.position;
        List<BulletController> shots = Shots(4.2f);
        Assert.Equal(volley, shots.Count);
        Assert.True(enemy.onScreen);
        Assert.NotEqual(start.x, enemy.transform.position.x);
        Assert.Equal(player.transform.position.x > enemy.transform.position.x, enemy.facingRight);
        Assert.All(shots, shot => Assert.Equal(projectile, shot.gameObject.tag));
        Spawn(player.projectiles[0], enemy.transform.position.x, enemy.transform.position.y);
        Game.Run(0.04f);
        Assert.Equal(10, enemy.thisHealth);
        Spawn(player.projectiles[1], enemy.transform.position.x, enemy.transform.position.y);
        Game.Run(0.04f);
        Assert.Equal(5, enemy.thisHealth);
        Spawn(player.projectiles[1], enemy.transform.position.x, enemy.transform.position.y);
        Game.Run(0.04f);
        Assert.DoesNotContain(enemy, All<EnemyController>());
    }

    [Fact]
    public void BulletsFlyAlongTheirFacingUntilFiveSecondsOrAWall()
    {
        // At (500, 500) the bullet is far from every wall. Turned to 90 degrees at speed 10, it
        // climbs 10 in a second, lasts past 4.9 seconds and is gone by 5.1.
        BulletController bullet = Spawn(player.projectiles[0], 500, 500, 90).GetComponent<BulletController>();
        Game.Run(1);
        Assert.Equal(500, bullet.transform.position.x, 3);
        Assert.Equal(510, bullet.transform.position.y, 1);
        Game.Run(3.9f);
        Assert.Contains(bullet, All<BulletController>());
        Game.Run(0.2f);
        Assert.DoesNotContain(bullet, All<BulletController>());
        Transform wall = All<WallController>().First().transform;
        BulletController small = Spawn(player.projectiles[1], wall.position.x, wall.position.y).GetComponent<BulletController>();
        Game.Run(0.04f);
        Assert.DoesNotContain(small, All<BulletController>());
    }

    [Fact]
    public void OnlyAWeaponOnTheMapKeepsItsPickupBox()
    {
        // A loose machine gun keeps its box enabled, while each enemy's held gun has its box
        // disabled.
        GameObject mapGun = Spawn(Room(0).machinegun, 500, 500);
        Game.Run(0.3f);
        Assert.True(mapGun.GetComponent<BoxCollider2D>().enabled);
        Assert.NotEmpty(All<EnemyController>());
        Assert.All(All<EnemyController>(), enemy => Assert.False(enemy.gameObject.GetComponentInChildren<weaponProperties>().GetComponent<BoxCollider2D>().enabled));
    }

    [Fact]
    public void WeaponControllerTurnsTowardTheMouse()
    {
        GameObject gun = new GameObject("Gun");
        gun.AddComponent<WeaponController>();
        Aim(3, 3);
        Game.Run(0.04f);
        Assert.Equal(45, gun.transform.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void RestartBuildsTheSceneAgain()
    {
        Game.Run(0.3f);
        // RestartGame is called between frames, and the rebuilt scene must hold a new player
        // object, the Game scene name and at least 8 generated rooms.
        player.restartButton.GetComponent<RestartScript>().RestartGame();
        Game.Run(0.3f);
        GameObject again = GameObject.Find("PlayerIdle");
        Assert.NotSame(player.gameObject, again);
        Assert.Equal(Game.SceneName, SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>().numberGenerated >= 8);
    }

    [Fact]
    public void ExitEndsTheRun()
    {
        // After ExitGame, Run takes no step, so Time.time does not move.
        player.exitButton.GetComponent<ExitScript>().ExitGame();
        float time = Time.time;
        Game.Run(1);
        Assert.Equal(time, Time.time);
    }
}
