// The start: does Unity's part for the game's scripts. It builds in code the scenes that they look
// up (Unity keeps them as scene files) and runs one frame per line of keys read from its input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    static GameObject popUp;
    static UIlogic ui;
    static InstructionCtrl instruction;

    /// <summary>dotnet run --project example [-- SCENE] &lt; keys</summary>
    public static void Main(string[] args) => Run(args.Length > 0 ? args[0] : "GameScene", Console.In);

    public static void Register()
    {
        On("GameScene", GameScene);
        On("InstructionScene", () => instruction = new GameObject("Instruction").AddComponent<InstructionCtrl>());
        On("MenuScene", () => { });
    }

    static void On(string scene, Action build) => SceneManager.builders[scene] = () =>
    {
        Console.WriteLine("scene: " + scene);
        build();
    };

    /// <summary>
    /// Loads the scene, then runs a frame per line until the input ends or the game quits. A line holds
    /// the keys held in that frame (space, escape) or a button clicked (Restart, MainMenu, Back).
    /// Returns how many frames ran.
    /// </summary>
    public static int Run(string scene, TextReader keys)
    {
        Register();
        Application.quitting = false;
        SceneManager.LoadScene(scene);
        int frames = 0;
        for (string line; !Application.quitting && (line = keys.ReadLine()) != null;)
        {
            Input.held = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            bool popUpShowed = PopUpShows;
            if (popUpShowed && Input.held.Contains("Restart")) ui.OnRestartBtnClicked();
            if (popUpShowed && Input.held.Contains("MainMenu")) ui.OnMainMenuBtnClicked();
            if (instruction != null && Input.held.Contains("Back")) instruction.BackButton();
            FrameLoop.Step();
            frames++;
            if (!popUpShowed && PopUpShows)
                Console.WriteLine($"game over: score {UIlogic.score}, new record {UIlogic.isNewRecord}");
            if (frames % 50 == 0) Console.WriteLine($"{frames / 50}s {Status()}");
        }
        Console.WriteLine(Status());
        return frames;
    }

    static bool PopUpShows => popUp != null && popUp.activeSelf;

    static string Status()
    {
        var johnny = GameObject.Find("Johnny");
        var where = johnny == null ? "Johnny gone" : $"Johnny at ({johnny.transform.position.x:0.00}, {johnny.transform.position.y:0.00})";
        return string.Join(" | ", new[] { "Score", "Coin", "Record" }
            .Select(n => GameObject.Find(n)?.GetComponent<Text>().text).Where(t => t != null).Prepend(where));
    }

    static GameObject At(string name, float x, float y)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Box(GameObject made, string tag, float width, float height, bool trigger = true)
    {
        made.tag = tag;
        var box = made.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return made;
    }

    static void GameScene()
    {
        var camera = At("Main Camera", 6, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<camMove>();

        var johnny = Box(At("Johnny", 0, 0), "Player", 1, 1, false);
        johnny.AddComponent<SpriteRenderer>();
        johnny.AddComponent<Rigidbody2D>();
        johnny.AddComponent<AudioSource>();
        var player = johnny.AddComponent<playerCtrl>();
        player.speed = 0.1f;
        player.jumpForce = 8;
        player.burger_prefab = Box(GameObject.Prefab("burger"), "garbage food", 1, 1);
        player.platform_prefab = Box(GameObject.Prefab("platform"), "ground", 3, 0.5f, false);
        player.disk_prefab = Box(GameObject.Prefab("disk launcher"), "trap", 1, 1);
        player.disk_prefab.AddComponent<diskRotate>().rotateSpeed = 360;
        player.basketball_prefab = Box(GameObject.Prefab("basketball"), "aid", 1, 1);
        player.apple_prefab = Box(GameObject.Prefab("apple"), "coin", 0.5f, 0.5f);
        player.cannon_prefab = GameObject.Prefab("cannon");
        player.cannon_prefab.AddComponent<FireFood>().projectilePrefab = player.burger_prefab;
        player.wings_prefab = Box(GameObject.Prefab("wings"), "wings", 1, 1);

        At("bg_move", 0, 0);
        At("background", 0, 0).AddComponent<MoveBg>();
        At("cloud", 10, 3).AddComponent<cloudMove>().cloudSpeed = 0.02f;
        // The floor ends a little before the first platforms that Johnny's run spawns (about x 55).
        Box(At("floor", 20, -2.5f), "ground", 60, 1, false);

        popUp = At("popUp", 6, 0);
        foreach (var text in new[] { "Score", "Coin", "Record" }) At(text, 0, 0).AddComponent<Text>();
        ui = At("UI", 0, 0).AddComponent<UIlogic>();
    }
}
