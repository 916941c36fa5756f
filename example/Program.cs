/*
 * Drives the game from standard input. It registers the title and round builders as scenes 0 and
 * 1, loads the title, then reads each line as a command. A command either holds input for one or
 * more frames or asks the scene's LoadSceneNum object to load a scene. After each recognised
 * command it prints the clock and scene index, plus the round's counters and positions once a
 * round exists. Blank or unknown lines print nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the host's part: the build settings of the two scenes, then one command a line from
/// standard input, printing the state after each.
/// </summary>
public static class Program {
    public static void Main() {
        RegisterScenes();
        // RegisterScenes must run first, because loading calls the builder at that index and then
        // runs Awake and Start of the new behaviours at once.
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault()) {
                case "key":
                    // The key is held for exactly one frame and then released, so later frames do
                    // not see it still pressed.
                    Input.anyKey = true;
                    Engine.Frame();
                    Input.anyKey = false;
                    break;
                case "axis":
                    Input.horizontal = float.Parse(words[1]);
                    Frames(int.Parse(words[2]));
                    // Clearing the axis afterwards stops the steering, so "axis 0.5 3" steers for
                    // three frames and then not at all.
                    Input.horizontal = 0f;
                    break;
                case "wait":
                    Frames(int.Parse(words[1]));
                    break;
                case "load":
                    // With no LoadSceneNum in the scene the null-conditional does nothing, yet the
                    // status still prints.
                    Find<LoadSceneNum>()?.gameObject.SendMessage("LoadSceneNumber", int.Parse(words[1]));
                    break;
                default:
                    continue;
            }
            Console.WriteLine(Status());
        }
    }

    /// <summary>Scene 0 is the title, scene 1 the round.</summary>
    public static void RegisterScenes() {
        Engine.buildSettings = new Action[] { () => Add("title", typeof(StartController)), Round };
    }

    static void Round() {
        // Add puts every object built here into the scene. The ball prefabs from BallPrefab stay
        // outside it, so frames neither update nor collide them until Instantiate copies them in.
        var controller = Add("gameController", typeof(GameController), typeof(AudioSource)).GetComponent<GameController>();
        controller.startAudioClip = new AudioClip { name = "start" };
        controller.deadAudioClip = new AudioClip { name = "dead" };
        controller.yinYang = Add("yinYang", typeof(Collider2D));
        controller.yinYang.tag = "YinYang";
        // The stub treats colliders as circles, so with the prefab radius of 3 a ball touches this
        // object once their centres are less than 13 apart.
        controller.yinYang.GetComponent<Collider2D>().radius = 10f;
        controller.yinYangDeath = Add("yinYangDeath", typeof(Renderer), typeof(Animator), typeof(HideOnStart), typeof(LoadSceneNum));
        controller.background = Add("background");
        controller.ballB = BallPrefab("ballB");
        controller.ballN = BallPrefab("ballN");
    }

    static GameObject BallPrefab(string name) {
        var prefab = new GameObject(name, typeof(Ball), typeof(AudioSource), typeof(Animator), typeof(Collider2D));
        prefab.GetComponent<Ball>().impact = new AudioClip { name = "impact " + name };
        prefab.GetComponent<Collider2D>().radius = 3f;
        return prefab;
    }

    static GameObject Add(string name, params Type[] types) {
        var gameObject = new GameObject(name, types);
        Engine.scene.Add(gameObject);
        return gameObject;
    }

    public static void Frames(int n) {
        for (int i = 0; i < n; i++) {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Scans the scene in insertion order and returns the first component of type T, or the default
    /// when no object has one.
    /// </summary>
    public static T Find<T>() => Engine.scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    static string Status() {
        string status = $"time {Time.time:0.00} scene {Engine.sceneIndex}";
        var controller = Find<GameController>();
        if (controller == null) {
            return status;
        }
        Vector3 yinYang = controller.yinYang.transform.position, background = controller.background.transform.position;
        return status + $" B {GameController.ballBCount} N {GameController.ballNCount}"
            + (Engine.scene.Contains(controller.yinYang) ? $" yinYang x {yinYang.x:0.##}" : " yinYang gone")
            + $" background x {background.x:0.##} y {background.y:0.##} balls {Engine.scene.Count(o => o.GetComponent<Ball>() != null)}"
            + (GameController.endGame ? " round ended" : "");
    }
}
