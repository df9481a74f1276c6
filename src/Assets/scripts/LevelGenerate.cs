/*
 * Builds a random layout by switching on tiles from an array of at least 25. As the adjacency
 * checks show, tiles 1 to 4 border index 0, tiles 5 to 12 border 1 to 4, and tiles 13 to 24 border
 * 5 to 12. Start runs everything once, in order: it activates random tiles up to a random target,
 * guarantees one tile next to tile 0, and switches off tiles with no active inner neighbour. It
 * then sets side flags on each TileController facing an active tile and marks one active tile as
 * the goal.
 */
using UnityEngine;

public class LevelGenerate : MonoBehaviour
{
    /// <summary>
    /// Starts at 1 and counts activations; the pruning below never lowers it.
    /// </summary>
    public int numberGenerated = 1;
    public int tryGenerate = 1;
    public GameObject[] Tiles;
    public int direction;
    public int toGenerate;
    public float doGenerate;
    public bool done;
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so the target is 8 to 24.
        toGenerate = Random.Range(8, 25);

        int tilenum = 1;
        // Seven sweeps over the array length. tilenum carries across sweeps and wraps from 25 back
        // to 1 before use, so only indices 1 to 24 are chosen and tile 0 is never switched here.
        for (int i = 0; i < 7; i++)
        {
            foreach (GameObject tile in Tiles)
            {
                if (toGenerate > numberGenerated)
                {
                    if (tilenum == 25)
                    {
                        tilenum = 1;
                    }
                    // Each visit gives an inactive tile a 60% chance to switch on until the target
                    // is met; if all sweeps fall short, fewer than toGenerate tiles end up active.
                    doGenerate = Random.Range(0.0f, 100.0f);
                    if (doGenerate < 60 && Tiles[tilenum].activeSelf == false)
                    {
                        Tiles[tilenum].SetActive(true);
                        numberGenerated += 1;
                    }
                }
                if (toGenerate == numberGenerated)
                {
                    done = true;
                }
                tilenum += 1;
            }
        }
        // If none of tiles 1 to 4 is on, one of them is forced on (Random.Range(1,5) gives 1 to
        // 4). This keeps the layout attached to tile 0 and gives the goal loop a tile to find.
        if (Tiles[1].activeSelf == false && Tiles[2].activeSelf == false && Tiles[3].activeSelf == false && Tiles[4].activeSelf == false)
        {
            Tiles[Random.Range(1, 5)].SetActive(true);
            numberGenerated += 1;
        }
        // Each check switches off a tile whose inner neighbours are all off. Outer tiles 24..13
        // are checked before tiles 12..5, so an outer tile stranded by a removal later in the same
        // pass is caught on a following pass.
        for (int j = 0; j < 3; j++)
        {
            // Tile 24's inner neighbours are 12 and 5; it survives if either is on.
            if (Tiles[24].activeSelf == true && Tiles[12].activeSelf == false && Tiles[5].activeSelf == false)
            {
                Tiles[24].SetActive(false);
            }
            if (Tiles[23].activeSelf == true && Tiles[12].activeSelf == false && Tiles[11].activeSelf == false)
            {
                Tiles[23].SetActive(false);
            }
            if (Tiles[22].activeSelf == true && Tiles[11].activeSelf == false)
            {
                Tiles[22].SetActive(false);
            }
            if (Tiles[21].activeSelf == true && Tiles[11].activeSelf == false && Tiles[10].activeSelf == false)
            {
                Tiles[21].SetActive(false);
            }
            if (Tiles[20].activeSelf == true && Tiles[10].activeSelf == false && Tiles[9].activeSelf == false)
            {
                Tiles[20].SetActive(false);
            }
            if (Tiles[19].activeSelf == true && Tiles[9].activeSelf == false)
            {
                Tiles[19].SetActive(false);
            }
            if (Tiles[18].activeSelf == true && Tiles[9].activeSelf == false && Tiles[8].activeSelf == false)
            {
                Tiles[18].SetActive(false);
            }
            if (Tiles[17].activeSelf == true && Tiles[8].activeSelf == false && Tiles[7].activeSelf == false)
            {
                Tiles[17].SetActive(false);
            }
            if (Tiles[16].activeSelf == true && Tiles[7].activeSelf == false)
            {
                Tiles[16].SetActive(false);
            }
            if (Tiles[15].activeSelf == true && Tiles[6].activeSelf == false && Tiles[7].activeSelf == false)
            {
                Tiles[15].SetActive(false);
            }
            if (Tiles[14].activeSelf == true && Tiles[6].activeSelf == false && Tiles[5].activeSelf == false)
            {
                Tiles[14].SetActive(false);
            }
            if (Tiles[13].activeSelf == true && Tiles[5].activeSelf == false)
            {
                Tiles[13].SetActive(false);
            }
            if (Tiles[12].activeSelf == true && Tiles[4].activeSelf == false && Tiles[1].activeSelf == false)
            {
                Tiles[12].SetActive(false);
            }
            if (Tiles[11].activeSelf == true && Tiles[4].activeSelf == false)
            {
                Tiles[11].SetActive(false);
            }
            if (Tiles[10].activeSelf == true && Tiles[3].activeSelf == false && Tiles[4].activeSelf == false)
            {
                Tiles[10].SetActive(false);
            }
            if (Tiles[9].activeSelf == true && Tiles[3].activeSelf == false)
            {
                Tiles[9].SetActive(false);
            }
            if (Tiles[8].activeSelf == true && Tiles[2].activeSelf == false && Tiles[3].activeSelf == false)
            {
                Tiles[8].SetActive(false);
            }
            if (Tiles[7].activeSelf == true && Tiles[2].activeSelf == false)
            {
                Tiles[7].SetActive(false);
            }
            if (Tiles[6].activeSelf == true && Tiles[1].activeSelf == false && Tiles[2].activeSelf == false)
            {
                Tiles[6].SetActive(false);
            }
            if (Tiles[5].activeSelf == true && Tiles[1].activeSelf == false)
            {
                Tiles[5].SetActive(false);
            }
        }
        // Every tile adjacent to an active tile gets the flag for the side facing it, e.g. tile 1
        // on sets tile 0's tileOnRight and tile 5's tileOnLeft. Tiles 1 to 4 also flag their own
        // side toward tile 0. Flags are only ever set true here, and inactive neighbours receive
        // them too.
        if (Tiles[1].activeSelf == true)
        {
            Tiles[0].GetComponent<TileController>().tileOnRight = true;
            Tiles[12].GetComponent<TileController>().tileOnBottom = true;
            Tiles[5].GetComponent<TileController>().tileOnLeft = true;
            Tiles[6].GetComponent<TileController>().tileOnTop = true;
            Tiles[1].GetComponent<TileController>().tileOnLeft = true;
        }
        if (Tiles[2].activeSelf == true)
        {
            Tiles[8].GetComponent<TileController>().tileOnRight = true;
            Tiles[0].GetComponent<TileController>().tileOnBottom = true;
            Tiles[6].GetComponent<TileController>().tileOnLeft = true;
            Tiles[7].GetComponent<TileController>().tileOnTop = true;
            Tiles[2].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[3].activeSelf == true)
        {
            Tiles[9].GetComponent<TileController>().tileOnRight = true;
            Tiles[10].GetComponent<TileController>().tileOnBottom = true;
            Tiles[0].GetComponent<TileController>().tileOnLeft = true;
            Tiles[8].GetComponent<TileController>().tileOnTop = true;
            Tiles[3].GetComponent<TileController>().tileOnRight = true;
        }
        if (Tiles[4].activeSelf == true)
        {
            Tiles[10].GetComponent<TileController>().tileOnRight = true;
            Tiles[11].GetComponent<TileController>().tileOnBottom = true;
            Tiles[12].GetComponent<TileController>().tileOnLeft = true;
            Tiles[0].GetComponent<TileController>().tileOnTop = true;
            Tiles[4].GetComponent<TileController>().tileOnBottom = true;
        }
        if (Tiles[5].activeSelf == true)
        {
            Tiles[1].GetComponent<TileController>().tileOnRight = true;
            Tiles[24].GetComponent<TileController>().tileOnBottom = true;
            Tiles[13].GetComponent<TileController>().tileOnLeft = true;
            Tiles[14].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[6].activeSelf == true)
        {
            Tiles[2].GetComponent<TileController>().tileOnRight = true;
            Tiles[1].GetComponent<TileController>().tileOnBottom = true;
            Tiles[14].GetComponent<TileController>().tileOnLeft = true;
            Tiles[15].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[7].activeSelf == true)
        {
            Tiles[17].GetComponent<TileController>().tileOnRight = true;
            Tiles[2].GetComponent<TileController>().tileOnBottom = true;
            Tiles[15].GetComponent<TileController>().tileOnLeft = true;
            Tiles[16].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[8].activeSelf == true)
        {
            Tiles[18].GetComponent<TileController>().tileOnRight = true;
            Tiles[3].GetComponent<TileController>().tileOnBottom = true;
            Tiles[2].GetComponent<TileController>().tileOnLeft = true;
            Tiles[17].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[9].activeSelf == true)
        {
            Tiles[19].GetComponent<TileController>().tileOnRight = true;
            Tiles[20].GetComponent<TileController>().tileOnBottom = true;
            Tiles[3].GetComponent<TileController>().tileOnLeft = true;
            Tiles[18].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[10].activeSelf == true)
        {
            Tiles[20].GetComponent<TileController>().tileOnRight = true;
            Tiles[21].GetComponent<TileController>().tileOnBottom = true;
            Tiles[4].GetComponent<TileController>().tileOnLeft = true;
            Tiles[3].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[11].activeSelf == true)
        {
            Tiles[21].GetComponent<TileController>().tileOnRight = true;
            Tiles[22].GetComponent<TileController>().tileOnBottom = true;
            Tiles[23].GetComponent<TileController>().tileOnLeft = true;
            Tiles[4].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[12].activeSelf == true)
        {
            Tiles[4].GetComponent<TileController>().tileOnRight = true;
            Tiles[23].GetComponent<TileController>().tileOnBottom = true;
            Tiles[24].GetComponent<TileController>().tileOnLeft = true;
            Tiles[1].GetComponent<TileController>().tileOnTop = true;
        }
        // Outer tiles flag only their one or two inner neighbours.
        if (Tiles[13].activeSelf == true)
        {
            Tiles[5].GetComponent<TileController>().tileOnRight = true;
        }
        if (Tiles[14].activeSelf == true)
        {
            Tiles[6].GetComponent<TileController>().tileOnRight = true;
            Tiles[5].GetComponent<TileController>().tileOnBottom = true;
        }
        if (Tiles[15].activeSelf == true)
        {
            Tiles[7].GetComponent<TileController>().tileOnRight = true;
            Tiles[6].GetComponent<TileController>().tileOnBottom = true;
        }
        if (Tiles[16].activeSelf == true)
        {
            Tiles[7].GetComponent<TileController>().tileOnBottom = true;
        }
        if (Tiles[17].activeSelf == true)
        {
            Tiles[8].GetComponent<TileController>().tileOnBottom = true;
            Tiles[7].GetComponent<TileController>().tileOnLeft = true;
        }
        if (Tiles[18].activeSelf == true)
        {
            Tiles[9].GetComponent<TileController>().tileOnBottom = true;
            Tiles[8].GetComponent<TileController>().tileOnLeft = true;
        }
        if (Tiles[19].activeSelf == true)
        {
            Tiles[9].GetComponent<TileController>().tileOnLeft = true;
        }
        if (Tiles[20].activeSelf == true)
        {
            Tiles[10].GetComponent<TileController>().tileOnLeft = true;
            Tiles[9].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[21].activeSelf == true)
        {
            Tiles[11].GetComponent<TileController>().tileOnLeft = true;
            Tiles[10].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[22].activeSelf == true)
        {
            Tiles[11].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[23].activeSelf == true)
        {
            Tiles[11].GetComponent<TileController>().tileOnRight = true;
            Tiles[12].GetComponent<TileController>().tileOnTop = true;
        }
        if (Tiles[24].activeSelf == true)
        {
            Tiles[12].GetComponent<TileController>().tileOnRight = true;
            Tiles[5].GetComponent<TileController>().tileOnTop = true;
        }
        // Random.Range(1,25) picks 1 to 24 and retries until it hits an active tile. The loop ends
        // because at least one of tiles 1 to 4 stays on, and the pruning never touches them.
        done = false;
        while (done == false)
        {
            int goalTile = Random.Range(1, 25);
            if (Tiles[goalTile].activeSelf == true)
            {
                Tiles[goalTile].GetComponent<TileController>().isGoal = true;
                done = true;
            }
        }

    }


    /// <summary>
    /// Empty; all generation happens once in Start.
    /// </summary>
    void Update()
    {
    }
}
