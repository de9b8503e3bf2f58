/*
 * Owns the square grid that all the other scripts share. playField holds one int per cell, indexed
 * x + z * playFieldSize: 0 marks cells with both coordinates odd, 1 is open floor, 3 is a landed
 * box and 5 is a star. Start builds the floor tiles and border walls and aims the main camera.
 * Update drops boxes at random open cells, at an interval that shrinks as the player's score
 * rises. Player queries AllowMovement and IsBox, Box calls SetBox on landing, Bullet calls
 * removeBox, and Star uses GetRandomTile, SetStar and removeStar.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayField : MonoBehaviour
{
    public GameObject GroundPrefab;
    public GameObject WallPrefab;
    public GameObject BoxPrefab;

    private Player player;

    public int playFieldSize;
    public int[] playField;

    private float boxSpawnTimer;

    /// <summary>
    /// Holds the spawned box objects, both falling and landed; Bullet indexes this list directly,
    /// and removeBox keeps it in step with the grid.
    /// </summary>
    public List<GameObject> boxes;

    // Start is called before the first frame update
    private void Start()
    {
        boxSpawnTimer = 1.0f;

        boxes = new List<GameObject>();

        player = FindObjectOfType<Player>();

        playField = new int[playFieldSize * playFieldSize];

        for (int i = 0; i < playFieldSize; ++i)
        {
            for (int j = 0; j < playFieldSize; ++j)
            {
                // For example, with size 5 the cells (1,1), (1,3), (3,1) and (3,3) get no ground
                // tile and stay 0, so AllowMovement and AllowSpawn reject them.
                if (j % 2 != 1 || i % 2 != 1)
                {
                    Instantiate(GroundPrefab, new Vector3(j, -1, i), Quaternion.identity);
                    playField[j + i * playFieldSize] = 1;
                }
                else
                {
                    playField[j + i * playFieldSize] = 0;
                }
            }
        }

        // Builds two stacked wall rows, at heights -1 and 0, along the far edge z = playFieldSize.
        for (int i = 0; i < playFieldSize; ++i)
        {
            // Random.Range with int arguments excludes its maximum, so the yaw is 0, 90 or 180
            // degrees, never 270.
            Instantiate(WallPrefab, new Vector3(i, -1, playFieldSize), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));
            Instantiate(WallPrefab, new Vector3(i, 0, playFieldSize), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));
        }

        // The side walls at x = playFieldSize and x = -1 run one cell further, to z =
        // playFieldSize, which closes the corners with the far wall; the near edge z = -1 gets no
        // wall.
        for (int i = 0; i < playFieldSize + 1; ++i)
        {
            Instantiate(WallPrefab, new Vector3(playFieldSize, -1, i), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));
            Instantiate(WallPrefab, new Vector3(playFieldSize, 0, i), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));

            Instantiate(WallPrefab, new Vector3(-1, -1, i), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));
            Instantiate(WallPrefab, new Vector3(-1, 0, i), Quaternion.Euler(new Vector3(0, Random.Range(0, 3) * 360.0f / 4.0f, 0)));
        }

        // Rotate Camera
        Vector3 start = Vector3.right * (playFieldSize / 2) + Vector3.up * ((2 * playFieldSize) / 3) - Vector3.forward * (playFieldSize / 2) - Vector3.up * (playFieldSize / 6);
        // The camera sits behind the near edge and looks toward a point below the far edge's
        // centre. Integer division truncates each term: size 12 gives start (6, 6, -6) and end (6,
        // -2, 6).
        Vector3 end = Vector3.right * (playFieldSize / 2) + Vector3.forward * (playFieldSize / 2) - Vector3.up * (playFieldSize / 6);

        Vector3 direction = end - start;

        Quaternion cameraRotation = new Quaternion();
        cameraRotation.SetLookRotation(direction, Vector3.up);
        Camera.main.transform.rotation = cameraRotation;
        Camera.main.transform.position = start;
    }

    /// <summary>
    /// Restores the Start pattern without re-creating tiles, so box (3) and star (5) cells go back
    /// to 1 or 0; then it destroys every box object, falling ones included.
    /// </summary>
    public void restart()
    {
        for (int i = 0; i < playFieldSize; ++i)
        {
            for (int j = 0; j < playFieldSize; ++j)
            {
                if (j % 2 != 1 || i % 2 != 1)
                {
                    playField[j + i * playFieldSize] = 1;
                }
                else
                {
                    playField[j + i * playFieldSize] = 0;
                }
            }
        }

        for (int i = 0; i < boxes.Count; ++i)
        {
            Destroy(boxes[i]);
        }
        boxes.Clear();
    }

    // Update is called once per frame
    private void Update()
    {
        boxSpawnTimer -= Time.deltaTime;
        if (boxSpawnTimer <= 0.0f)
        {
            Vector3 pos = GetRandomTile();
            // GetRandomTile signals failure with x = -1; in that case the timer is left at or
            // below zero, so another attempt happens next frame.
            if (pos.x >= -0.1f)
            {
                var toSpawn = Instantiate(BoxPrefab, pos, Quaternion.identity);
                if (toSpawn != null)
                {
                    boxes.Add(toSpawn);
                }
                // The interval is 2 seconds at score 0 and 1.2 at score 20, and it reaches 0 at
                // score 50; after that a box spawns on every frame that finds a free cell.
                boxSpawnTimer = 2.0f - player.score * 0.04f;
            }
        }
    }

    public Vector3 GetRandomTile()
    {
        // Tries at most 100 random samples, so a crowded field can miss a free cell and return
        // (-1, 10, -1); height 10 is where boxes and stars start falling from.
        for (int i = 0; i < 100; ++i)
        {
            int x = Random.Range(0, playFieldSize);
            int z = Random.Range(0, playFieldSize);
            if (AllowSpawn(x, z))
            {
                return new Vector3(x, 10, z);
            }
        }
        return new Vector3(-1, 10, -1);
    }

    /// <summary>
    /// Any positive value passes, so floor, box and star cells are all walkable; Player checks for
    /// boxes separately through IsBox.
    /// </summary>
    public bool AllowMovement(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return false;
        }
        if (playField[pX + pY * playFieldSize] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only plain floor (1) accepts a spawn, so nothing spawns on a star cell, a landed box or a
    /// cell with both coordinates odd.
    /// </summary>
    public bool AllowSpawn(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return false;
        }
        if (playField[pX + pY * playFieldSize] != 1)
        {
            return false;
        }
        return true;
    }

    public bool IsBox(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return false;
        }
        if (playField[pX + pY * playFieldSize] == 3)
        {
            return true;
        }
        return false;
    }

    public void SetBox(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return;
        }

        playField[pX + pY * playFieldSize] = 3;
    }

    public void removeBox(int pBoxID)
    {
        // The cell index comes from the box's truncated position, the same way Box computed it for
        // SetBox; pBoxID must be a valid index into boxes.
        playField[(int)boxes[pBoxID].transform.position.x + (int)boxes[pBoxID].transform.position.z * playFieldSize] = 1;
        Destroy(boxes[pBoxID]);
        boxes.RemoveAt(pBoxID);
    }

    public void SetStar(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return;
        }

        playField[pX + pY * playFieldSize] = 5;
    }

    public void removeStar(int pX, int pY)
    {
        if (pX < 0 || pX >= playFieldSize || pY < 0 || pY >= playFieldSize)
        {
            return;
        }

        // Sets the cell back to 1 whatever value it held before.
        playField[pX + pY * playFieldSize] = 1;
    }
}
