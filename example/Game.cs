// Plays the engine's part: sets up the scene that the Unity editor would hold, runs its frames in real time,
// reads the keyboard and draws the scene as text, a plain stand-in for the renderer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Game
{
    public static void SetUpScene()
    {
        Engine.NewScene();
        new GameObject("Main Camera").AddComponent<Camera>();

        var field = new GameObject("PlayField").AddComponent<PlayField>();
        field.playFieldSize = 11;
        field.GroundPrefab = new GameObject("Ground", prefab: true);
        field.WallPrefab = new GameObject("Wall", prefab: true);
        field.BoxPrefab = new GameObject("Box", prefab: true);
        field.BoxPrefab.AddComponent<Box>();

        var player = new GameObject("Player").AddComponent<Player>();
        player.BulletPrefab = new GameObject("Bullet", prefab: true);
        player.BulletPrefab.AddComponent<Bullet>();

        // On the player's first run, up from tile (0, 0).
        new GameObject("Star").AddComponent<Star>().transform.position = new Vector3(0, 0, 4);
    }

    static void Main()
    {
        SetUpScene();
        Console.Clear();
        var clock = Stopwatch.StartNew();
        var last = clock.Elapsed;
        while (true)
        {
            // About 30 frames a second. The frame time is measured below, so a slow frame only
            // gives a longer step.
            Thread.Sleep(33);
            var keys = new HashSet<KeyCode>();
            while (Console.KeyAvailable)
            {
                var key = Console.ReadKey(true).Key;
                // Console names Spacebar what KeyCode names Space; other keys match by name, and
                // keys with no KeyCode are dropped.
                if (Enum.TryParse(key == ConsoleKey.Spacebar ? "Space" : key.ToString(), out KeyCode code))
                {
                    keys.Add(code);
                }
            }
            // The console gives presses, not holds, so a key counts as held only in frames where
            // it or its repeat arrives.
            Input.held = Input.down = keys;

            var now = clock.Elapsed;
            Engine.Frame((float)(now - last).TotalSeconds);
            last = now;
            Draw();
        }
    }

    // Top-down, x from -1 to size and z from size down to 0; on one cell the mark that comes last here wins.
    const string Marks = " .#bB*oP";

    static int Mark(GameObject obj)
    {
        switch (obj.name)
        {
            case "Ground": return 1;
            case "Wall": return 2;
            // A box above the ground is still falling.
            case "Box": return obj.transform.position.y > 0 ? 3 : 4;
            case "Star": return 5;
            case "Bullet": return 6;
            case "Player": return 7;
            default: return 0;
        }
    }

    static void Draw()
    {
        int size = UnityEngine.Object.FindObjectOfType<PlayField>().playFieldSize;
        var map = new int[size + 2, size + 1];
        foreach (var obj in Engine.Scene)
        {
            // The +1 moves the wall column at x -1 to index 0. With size 11, x 11 goes to 12.
            int x = (int)MathF.Round(obj.transform.position.x) + 1, z = (int)MathF.Round(obj.transform.position.z);
            if (x >= 0 && x <= size + 1 && z >= 0 && z <= size)
            {
                map[x, z] = Math.Max(map[x, z], Mark(obj));
            }
        }

        // Redraws in place from the top left. \x1b[K clears the rest of each line and \x1b[J the
        // rows below it.
        var text = new StringBuilder("\x1b[H");
        for (int z = size; z >= 0; --z)
        {
            for (int x = 0; x <= size + 1; ++x)
            {
                text.Append(Marks[map[x, z]]);
            }
            text.Append("\x1b[K\n");
        }
        // Distinct shows the score and its shadow, which have the same text, only once.
        foreach (var label in GUI.labels.Distinct())
        {
            text.Append(label).Append("\x1b[K\n");
        }
        Console.Write(text.Append("\x1b[J"));
    }
}
