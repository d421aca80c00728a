// The engine's part for the game's scripts: builds the scene, then runs frames, taps and contacts
// typed on standard input, one command a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The fixed step of every frame run here: 60 frames make one second of game time.
    /// </summary>
    const float frame = 1 / 60f;
    /// <summary>
    /// Printed at start and again for any line that matches no command.
    /// </summary>
    const string commands = "commands: tap | wait S | cross | hit wall | hit floor | reload";

    /// <summary>The objects of the game's scene that the scripts look up, with the components they read.</summary>
    public static void BuildScene()
    {
        // Created first, so Camera.main, which takes the first object with a Camera, returns it;
        // moveBackground reads the left screen edge from it.
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject bgMusic = new GameObject("bgMusic") { tag = "bgmusic" };
        bgMusic.AddComponent<AudioSource>();
        bgMusic.AddComponent<music>();
        GameObject background = new GameObject("background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<changeBackground>();

        GameObject player = new GameObject("player");
        // Kinematic until play starts; the tests expect the first tap to clear it.
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        player.AddComponent<Animator>();
        player.AddComponent<Collider2D>();
        // Order matters: the tests find the scoring sound on ac[0] and the game-over sound on
        // ac[1].
        player.AddComponent<PlayerScript>().ac = new[] { player.AddComponent<AudioSource>(), player.AddComponent<AudioSource>() };

        addWallInScreen addWalls = new GameObject("addWalls").AddComponent<addWallInScreen>();
        // Each template stays out of the scene list, so tag lookups find only the copies made from
        // it.
        addWalls.wallTop = Prefab("wallTop", "wall");
        addWalls.wallBottom = Prefab("wallBottom", "wall");
        addWalls.scoreLine = Prefab("scoreLine", "scoreline");

        foreach (string name in new[] { "mainScore", "GameOver", "particle1" }) new GameObject(name);
        // Only this text starts at "0"; the two dialog texts start empty until a game over writes
        // them.
        new GameObject("scoreTextChange").AddComponent<TextMesh>().text = "0";
        new GameObject("scoreTextChangeDialog").AddComponent<TextMesh>();
        new GameObject("maxscoreTextChangeDialog").AddComponent<TextMesh>();

        // Two ground tiles share the bottomWall tag: with the default width of 20, bottomWall1
        // starts at x 0 and bottomWall2 at x 20.
        for (int i = 0; i < 2; i++)
        {
            GameObject ground = new GameObject("bottomWall" + (i + 1)) { tag = "bottomWall" };
            ground.AddComponent<Collider2D>();
            ground.transform.position = new Vector3(i * ground.AddComponent<moveBackground>().width, -5, 0);
        }
    }

    /// <summary>Loads the scene again: objects kept by DontDestroyOnLoad stay.</summary>
    public static void Reload()
    {
        // Removes every object not kept by DontDestroyOnLoad, then builds the whole scene again
        // beside those kept.
        Engine.UnloadScene();
        BuildScene();
    }

    static Transform Prefab(string name, string tag)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.tag = tag;
        prefab.AddComponent<wallMoveMent>();
        prefab.AddComponent<Collider2D>();
        return prefab.transform;
    }

    /// <summary>One frame in which the player touches the oldest object of that tag, or bottomWall1.</summary>
    static void Contact(string tag)
    {
        // The ground goes by name because both tiles share one tag; for the others, element 0 is
        // the earliest live object with that tag in scene order.
        GameObject[] found = tag == "bottomWall" ? new[] { GameObject.Find("bottomWall1") } : GameObject.FindGameObjectsWithTag(tag);
        if (found.Length == 0)
        {
            Console.WriteLine("no " + tag + " in the scene");
            return;
        }
        // The message goes out between the frame's Start and Update calls, so Update sees the
        // contact in the same frame.
        Engine.RunFrame(frame, false, () => GameObject.Find("player").SendMessage("OnTriggerEnter2D", found[0].GetComponent<Collider2D>()));
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

    public static void Main()
    {
        BuildScene();
        Console.WriteLine(commands);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Joining the split words drops extra spaces, so "hit   wall" still matches.
            switch (string.Join(" ", word))
            {
                case "tap": Engine.RunFrame(frame, true); break;
                case "cross": Contact("scoreline"); break;
                case "hit wall": Contact("wall"); break;
                case "hit floor": Contact("bottomWall"); break;
                case "reload": Reload(); break;
                default:
                    if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        // Rounds to whole frames: wait 0.5 runs 30, and wait 0.001 runs none.
                        for (int i = 0; i < Math.Round(seconds / frame); i++) Engine.RunFrame(frame);
                        break;
                    }
                    Console.WriteLine(commands);
                    // Skips the status line, which only follows a command that ran.
                    continue;
            }
            Console.WriteLine("score " + Text("scoreTextChange") + " (dialog " + Text("scoreTextChangeDialog") + ", best " + Text("maxscoreTextChangeDialog") + ")"
                + ", walls " + GameObject.FindGameObjectsWithTag("wall").Length
                + ", score lines " + GameObject.FindGameObjectsWithTag("scoreline").Length
                + ", velocity " + GameObject.Find("player").GetComponent<Rigidbody2D>().velocity
                + ", game-over panel " + GameObject.Find("GameOver").transform.position);
        }
    }
}
