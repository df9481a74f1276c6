// The start: loads the game's scene and plays it with the input that a player would give, printing what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Set once after loading; every Report reads its health, texts and position.
    /// </summary>
    static PlayerController player;
    /// <summary>
    /// Last reported camera x and y. It starts at zero, so the first Report prints the camera
    /// unless it sits at x 0, y 0.
    /// </summary>
    static Vector3 cameraAt;
    /// <summary>
    /// Both start at zero. The first Report prints any nonzero health, and it never reports a fall,
    /// since a count cannot drop below zero.
    /// </summary>
    static int health, enemies;
    static string endText = "";
    /// <summary>
    /// Holds every bullet already reported. HashSet.Add returns false for one seen before, which is
    /// how Report picks out only new shots.
    /// </summary>
    static HashSet<BulletController> bullets = new HashSet<BulletController>();

    static void Main()
    {
        // A fixed seed makes UnityEngine.Random give the same sequence on every run, as long as
        // the draws come in the same order.
        UnityEngine.Random.InitState(3);
        Game.Load();
        player = GameObject.Find("PlayerIdle").GetComponent<PlayerController>();
        Game.Run(0.5f, Report);
        GameObject[] tiles = GameObject.Find("LevelGenerator").GetComponent<LevelGenerate>().Tiles;
        Console.WriteLine("Rooms open: " + string.Join(", ", Enumerable.Range(0, tiles.Length).Where(i => tiles[i].activeSelf)));
        // FindIndex gives -1 if no tile is marked as the goal.
        Console.WriteLine("Goal: room " + Array.FindIndex(tiles, t => t.GetComponent<TileController>().isGoal));
        Console.WriteLine($"Rooms set up: {Object.FindObjectsOfType<EnemyController>().Length} enemies, "
            + $"{Object.FindObjectsOfType<weaponProperties>().Count(w => w.mapSpawn)} weapons and {GameObject.Find("Portal(Clone)")?.name ?? "no portal"} on the map");

        // Walk from the spawn into an open neighbour.
        TileController spawn = tiles[0].GetComponent<TileController>();
        // A left or right neighbour means a horizontal walk, else a vertical one. With only a tile
        // on the left this gives Horizontal and -1; with only one on top, Vertical and 1.
        string axis = spawn.tileOnLeft || spawn.tileOnRight ? "Horizontal" : "Vertical";
        Input.axes[axis] = spawn.tileOnRight || spawn.tileOnTop ? 1 : -1;
        Console.WriteLine($"Walking: {axis} {Input.axes[axis]}");
        Game.Run(3, Report);
        Input.axes[axis] = 0;

        // Line up with the room's enemy, aim at it and click now and then.
        EnemyController enemy;
        // Stops after 400 frames or once no enemy is on screen. Each frame retargets the first
        // enemy found on screen.
        for (int frame = 0; frame < 400 && (enemy = Object.FindObjectsOfType<EnemyController>().FirstOrDefault(e => e.onScreen)) != null; frame++)
        {
            float rise = enemy.transform.position.y - player.transform.position.y;
            // This is a 0.3 dead zone: a rise of 1.2 gives 1 and one of -0.2 gives 0, so vertical
            // movement stops once the player is roughly level with the enemy.
            Input.axes["Vertical"] = Math.Abs(rise) > 0.3f ? Math.Sign(rise) : 0;
            Game.Aim(enemy.transform.position);
            // Pressed on frames 0, 20, 40 and so on, and released on all the others.
            Input.mouseButtons[0] = frame % 20 == 0;
            Game.Run(Game.FrameTime, Report);
        }
        Input.mouseButtons[0] = false;

        // Walk to the goal's portal.
        Transform portal = GameObject.Find("Portal(Clone)").transform;
        // Ends as soon as the win text is non-empty, or after 500 frames.
        for (int frame = 0; frame < 500 && player.winText.text == ""; frame++)
        {
            // Sign gives -1, 0 or 1 on each axis. From (1, 0) to a portal at (3, -2) the axes are
            // 1 and -1, a diagonal step.
            Input.axes["Horizontal"] = Math.Sign(portal.position.x - player.transform.position.x);
            Input.axes["Vertical"] = Math.Sign(portal.position.y - player.transform.position.y);
            Game.Run(Game.FrameTime, Report);
        }
        Console.WriteLine($"Buttons shown: restart {player.restartButton.activeSelf}, exit {player.exitButton.activeSelf}");

        Console.WriteLine("Clicking the exit button");
        // Calls the button's handler directly instead of simulating a click.
        player.exitButton.GetComponent<ExitScript>().ExitGame();
        Game.Run(1, Report);
        Console.WriteLine(Application.isPlaying ? "Still running" : "Run ended");
    }

    // Prints what changed in the last frame.
    static void Report()
    {
        Vector3 cameraNow = Camera.main.transform.position;
        // Only x and y are compared, so a change in z alone is not printed.
        if (cameraNow.x != cameraAt.x || cameraNow.y != cameraAt.y) Console.WriteLine($"{Time.time:F2}s camera moves to {cameraNow}");
        cameraAt = cameraNow;
        if (player.playerHealth != health) Console.WriteLine($"{Time.time:F2}s player health {player.playerHealth}, bar {player.healthBar.value}");
        health = player.playerHealth;
        // Where with bullets.Add both records and filters, so each bullet is printed once, on the
        // first frame it is found.
        foreach (BulletController shot in Object.FindObjectsOfType<BulletController>().Where(bullets.Add))
        {
            // Labelled by where it is first seen: within 1.5 units of the player on both axes
            // counts as the player's shot, whoever fired it.
            bool own = Math.Abs(shot.transform.position.x - player.transform.position.x) < 1.5f && Math.Abs(shot.transform.position.y - player.transform.position.y) < 1.5f;
            Console.WriteLine($"{Time.time:F2}s {(own ? "player" : "enemy")} fires a {shot.gameObject.tag} at {shot.transform.position}");
        }
        int enemiesNow = Object.FindObjectsOfType<EnemyController>().Length;
        // One line per frame however many fell: a drop from 3 to 1 prints a single line ending "1
        // left".
        if (enemiesNow < enemies) Console.WriteLine($"{Time.time:F2}s an enemy falls, {enemiesNow} left");
        enemies = enemiesNow;
        // The two texts are joined, so a change in either one is printed once.
        string shown = player.winText.text + player.gameOverText.text;
        if (shown != endText) Console.WriteLine($"{Time.time:F2}s {shown}");
        endText = shown;
    }
}
