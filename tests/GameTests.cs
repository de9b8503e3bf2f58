/*
 * Drives the game through the stub engine under xUnit. The constructor resets Input, rebuilds the
 * scene with Game.SetUpScene and runs one frame. Each test then presses keys by filling
 * Input.held, Input.down or the mouse flag, advances time with Engine.Frame or Run in steps of Dt,
 * and reads positions, playField tile codes and GUI.labels. DropBox puts a box straight onto a
 * tile. In the asserts, tile code 0 is a hole, 1 open ground, 3 a landed box and 5 the star.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scene is one for the whole process, so these tests stay in one class and run one after another.
public class GameTests
{
    // 4 tiles a second at score 0: an eighth of a tile a frame.
    const float Dt = 1 / 32f;

    readonly PlayField field;
    readonly Player player;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test. The Input sets are
    /// replaced rather than cleared, which also drops any set a test changed.
    /// </summary>
    public GameTests()
    {
        Input.held = new HashSet<KeyCode>();
        Input.down = new HashSet<KeyCode>();
        Input.mouseButton0Down = false;
        Game.SetUpScene();
        // This frame runs every script's Start and one Update, which moves the player an eighth of
        // a tile. Tests count it in their totals.
        Engine.Frame(Dt);
        field = Object.FindObjectOfType<PlayField>();
        player = Object.FindObjectOfType<Player>();
    }

    /// <summary>
    /// Runs floor(seconds / Dt) frames. Dt is exact in binary, so Run(0.75f) hits 0.75 exactly and
    /// runs 24 frames, while Run(0.2f) runs 6 (0.2 × 32 = 6.4).
    /// </summary>
    static void Run(float seconds)
    {
        for (float time = Dt; time <= seconds; time += Dt)
        {
            Engine.Frame(Dt);
        }
    }

    static List<(float, float, float)> Positions(string name)
    {
        return Engine.Scene.Where(o => o.name == name).Select(o => (o.transform.position.x, o.transform.position.y, o.transform.position.z)).ToList();
    }

    /// <summary>
    /// Places the box already landed at height 0 and calls SetBox for its tile, with no timed drop.
    /// </summary>
    static GameObject DropBox(PlayField field, int x, int z)
    {
        var box = Object.Instantiate(field.BoxPrefab, new Vector3(x, 0, z), Quaternion.identity);
        field.boxes.Add(box);
        field.SetBox(x, z);
        return box;
    }

    [Fact]
    public void FieldHasGroundHolesWallsAndCamera()
    {
        var ground = Positions("Ground");
        // 121 tiles minus the 25 holes, where both x and z are among 1, 3, 5, 7 and 9.
        Assert.Equal(96, ground.Count);
        for (int z = 0; z < 11; ++z)
        {
            for (int x = 0; x < 11; ++x)
            {
                int expected = x % 2 == 1 && z % 2 == 1 ? 0 : 1;
                Assert.Equal(expected, field.playField[x + z * 11]);
                Assert.Equal(expected, ground.Count(p => p == (x, -1, z)));
            }
        }

        var walls = new List<(float, float, float)>();
        // Walls stand two high (y -1 and 0) along x = -1 and x = 11 for z 0 to 11, and along z =
        // 11 for x 0 to 10: 70 in all. The near side has none.
        for (int i = 0; i <= 11; ++i)
        {
            for (int y = -1; y <= 0; ++y)
            {
                walls.Add((-1, y, i));
                walls.Add((11, y, i));
                if (i < 11)
                {
                    walls.Add((i, y, 11));
                }
            }
        }
        Assert.Equal(walls.OrderBy(p => p), Positions("Wall").OrderBy(p => p));

        var camera = Camera.main.transform;
        var look = camera.rotation * Vector3.forward;
        Assert.Equal((5f, 6f, -5f), (camera.position.x, camera.position.y, camera.position.z));
        Assert.Equal(0, look.x, 4);
        // Along z, pitched down by atan(0.7), about 35 degrees.
        Assert.Equal(-0.7f, look.y / look.z, 4);
    }

    [Fact]
    public void HeldDTurnsThePlayerAtTheFirstOpenTile()
    {
        Input.held.Add(KeyCode.D);
        Run(0.75f);
        var position = player.transform.position;
        var facing = player.transform.rotation * Vector3.forward;
        // 25 frames of an eighth of a tile make 3.125 tiles. The player runs up to z = 2, because
        // tile (1, 1) to its right is a hole, then 1.125 along x.
        Assert.Equal((1.125f, 2f), (position.x, position.z));
        Assert.Equal(1, facing.x, 4);
    }

    [Fact]
    public void PlayerRunsFasterAsScoreGrows()
    {
        player.score = 25;
        Run(0.25f);
        // 0.125 from the set-up frame, then 8 frames of a quarter tile each, twice the score-0
        // speed.
        Assert.Equal(2.125f, player.transform.position.z, 3);
    }

    [Fact]
    public void PlayerGoesOnWhereTheWayIsClosed()
    {
        // Left runs off the edge and back is no turn: on to tile (0, 2) and beyond.
        Input.held.UnionWith(new[] { KeyCode.A, KeyCode.S });
        // 17 frames with the set-up one make 2.125 tiles straight up z.
        Run(0.5f);
        Assert.Equal((0f, 2.125f), (player.transform.position.x, player.transform.position.z));

        // At the far edge it turns aside, to the only open side.
        Input.held.Clear();
        Run(0.5f);
        field.restart();
        // 54 frames, since 1.7 × 32 = 54.4.
        Run(1.7f);
        var facing = player.transform.rotation * Vector3.forward;
        Assert.Equal(10, player.transform.position.z);
        Assert.Equal(1, facing.x, 4);
    }

    [Fact]
    public void SpaceFiresABulletThatDestroysABoxOnItsPath()
    {
        var box = DropBox(field, 0, 3);
        Input.down.Add(KeyCode.Space);
        // Space is in down for this single frame only, so one bullet is fired. It faces +z, the
        // way the player runs.
        Engine.Frame(Dt);
        Input.down.Clear();
        var bullet = Object.FindObjectOfType<Bullet>().transform;
        Assert.Equal(1, (bullet.rotation * Vector3.forward).z, 4);

        Run(0.2f);
        Assert.Null(Object.FindObjectOfType<Bullet>());
        Assert.Empty(field.boxes);
        Assert.DoesNotContain(box, Engine.Scene);
        // Tile index 0 + 3 × 11 = 33 is open ground again.
        Assert.Equal(1, field.playField[0 + 3 * 11]);
    }

    [Fact]
    public void BulletLeavingTheFieldIsDestroyed()
    {
        Input.mouseButton0Down = true;
        Engine.Frame(Dt);
        Input.mouseButton0Down = false;
        Assert.NotNull(Object.FindObjectOfType<Bullet>());
        // 19 frames, enough for the bullet to pass the field's edge.
        Run(0.6f);
        Assert.Null(Object.FindObjectOfType<Bullet>());
    }

    [Fact]
    public void BoxDropsOntoAFreeTileAfterOneSecondAndLands()
    {
        // With the set-up frame this is 31 frames, 0.96875 s, so no box yet. The next frame
        // reaches 1 s.
        Run(30 * Dt);
        Assert.Empty(field.boxes);
        Engine.Frame(Dt);
        var box = Assert.Single(field.boxes).transform;
        // Box positions are whole numbers, so the casts give the tile exactly.
        int tile = (int)box.position.x + (int)box.position.z * 11;
        Assert.Equal(10, box.position.y);
        // The tile stays open while the box falls from height 10. After landing, it becomes 3.
        Assert.Equal(1, field.playField[tile]);

        Run(1.6f);
        Assert.Equal(0, box.position.y);
        Assert.Equal(3, field.playField[tile]);
    }

    [Fact]
    public void NoBoxComesWhenNoTileIsFree()
    {
        // Every tile is marked as a box, so no tile is free.
        Array.Fill(field.playField, 3);
        Run(1.5f);
        Assert.Empty(field.boxes);
    }

    [Fact]
    public void StarScoresAndMovesUpOverAnotherFreeTile()
    {
        var star = Object.FindObjectOfType<Star>().transform;
        // Marks the tile under the star that SetUpScene placed at (0, 0, 4).
        field.SetStar(0, 4);
        Run(1);
        Assert.Equal(1, player.score);
        Assert.Equal(10, star.position.y);
        Assert.Equal(5, field.playField[(int)star.position.x + (int)star.position.z * 11]);
        Assert.Single(field.playField, tile => tile == 5);

        // It falls 4 seconds after the catch, at 0.8 s.
        Run(3.5f);
        // About 4.53 s have passed with the set-up frame, short of the 4.8 s mark. The next 0.5 s
        // passes it.
        Assert.Equal(10, star.position.y);
        Run(0.5f);
        Assert.True(star.position.y < 10);
    }

    [Fact]
    public void RunningIntoABoxEndsTheGameAndSpaceRestartsASecondLater()
    {
        DropBox(field, 0, 5);
        Run(1.5f);
        // The player stops on tile z = 4, just short of the box at z = 5, after catching the star
        // there.
        Assert.Equal(4, player.transform.position.z);
        Assert.Contains("Game Over!", GUI.labels);

        // Space goes into held, not down, and stays there through the following frames.
        Input.held.Add(KeyCode.Space);
        Engine.Frame(Dt);
        // One frame later the game has not restarted yet.
        Assert.Equal(1, player.score);
        Run(0.5f);
        Assert.Equal(0, player.score);
        Assert.Empty(field.boxes);
        Assert.DoesNotContain(3, field.playField);
        Assert.Single(field.playField, tile => tile == 5);
        // 0.25 is two frames at score-0 speed from tile (0, 0).
        Assert.Equal((0f, 0.25f), (player.transform.position.x, player.transform.position.z));
        Assert.DoesNotContain("Game Over!", GUI.labels);
    }

    [Fact]
    public void ScoreIsDrawnWithItsShadow()
    {
        Run(1);
        // The list keeps duplicates, so the score label comes twice. Game.Draw shows it once
        // through Distinct.
        Assert.Equal(new[] { "Score: 1", "Score: 1" }, GUI.labels);
    }

    [Fact]
    public void FieldChecksOutsideTheFieldSayNoAndChangeNothing()
    {
        var before = field.playField.ToArray();
        // One tile past each edge of the 11 by 11 field.
        foreach (var (x, z) in new[] { (-1, 0), (11, 0), (0, -1), (0, 11) })
        {
            Assert.False(field.AllowMovement(x, z));
            Assert.False(field.AllowSpawn(x, z));
            Assert.False(field.IsBox(x, z));
            field.SetBox(x, z);
            field.SetStar(x, z);
            field.removeStar(x, z);
        }
        Assert.Equal(before, field.playField);
    }
}
