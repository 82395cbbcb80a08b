// The two scenes that the scripts load by name, built in code as Unity's scene files would hold them
// (objects, tags, boxes and inspector values; no art).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in code each time Engine.Load calls them by name, and drives frames for
/// the console host and the tests: Run, Press and Show each act on whatever scene Engine holds at
/// that moment.
/// </summary>
public static class Scenes
{
    // At tempo 30 a fret or finger then moves 0.1 a frame and crosses the track in about 4 s.
    const float Vel = 0.12f;
    /// <summary>
    /// The UI objects of the current scene, in the order they were made; Show lists the active
    /// ones. Each builder clears the list, so only the loaded scene's objects appear.
    /// </summary>
    static readonly List<GameObject> screen = new List<GameObject>();

    /// <summary>
    /// Both builders are registered on every call, before Engine.Load looks the name up.
    /// SceneManager.LoadScene reaches them the same way later. Registering again only overwrites
    /// the same two keys.
    /// </summary>
    public static void Load(string name)
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Game"] = Game;
        Engine.Load(name);
    }

    public static void Run(float seconds)
    {
        // Runs 60 frames a second: 0.5 s gives 30 frames and 0.05 s gives 3. Math.Round rounds
        // halves to even, so 1/120 s (0.5 frames) runs none, and a negative value runs none.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    /// <summary>Calls a script's public method as a Unity button does, in one frame.</summary>
    public static bool Press(string button)
    {
        // ToList takes a snapshot, because the invoked method or its frame may change
        // Engine.objects. Each object offers only its first MonoBehaviour, and the first script in
        // scene order that has the method wins.
        foreach (var script in Engine.objects.Select(o => o.GetComponent<MonoBehaviour>()).Where(s => s != null).ToList())
        {
            // Only public, parameterless instance methods declared on the script's own class
            // count. Inherited members such as StartCoroutine or Invoke are therefore never taken
            // for buttons.
            var method = script.GetType().GetMethod(button, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (method == null) continue;
            var scene = Engine.scene;
            method.Invoke(script, null);
            Engine.Frame();
            // A loaded scene starts before the screen shows it.
            if (Engine.scene != scene) Engine.Frame();
            return true;
        }
        return false;
    }

    public static void Show()
    {
        var parts = new List<string> { Engine.scene, "shown: " + string.Join(", ", screen.Where(o => o.activeSelf).Select(o => o.name)) };
        // Every Text with non-empty text is shown as "name: text", in scene order.
        parts.AddRange(Engine.objects.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.gameObject.name + ": " + t.text));
        var player = Engine.objects.Select(o => o.GetComponent<PlayerMov>()).FirstOrDefault(p => p != null);
        // Only the Game scene has a PlayerMov. The counts cover scene objects only, so the fret
        // and finger prefabs are never counted.
        if (player != null)
            parts.Add("lane " + player.carril + " | frets " + Engine.objects.Count(o => o.tag == "Traste") +
                " | fingers " + Engine.objects.Count(o => o.tag == "Dedo"));
        Console.WriteLine(string.Join(" | ", parts));
    }

    public static void MainMenu()
    {
        screen.Clear();
        var menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        menu.gameObject.AddComponent<AudioSource>().clip = Clip("menu music");
        menu.canvas1 = Ui("canvas1", true);
        menu.canvas2 = Ui("canvas2", true);
        menu.play = Ui("play", true);
        menu.options = Ui("options", true);
        menu.exit = Ui("exit", true);
        menu.returnB = Ui("returnB", false);
    }

    public static void Game()
    {
        screen.Clear();
        // The player starts at lane 2's height (y 0.5) and is 0.8 wide and high, so it overlaps
        // only boxes close to its own lane.
        var player = Box("player", -6, 0.5f, 0.8f, 0.8f);
        var mov = player.AddComponent<PlayerMov>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<AudioSource>().clip = Clip("game music");
        mov.system = player.AddComponent<ParticleSystem>();
        mov.acc = 5;
        mov.saltoA = Clip("salto");
        mov.tropezaoA = Clip("tropezao");
        mov.muerteA = Clip("muerte");
        mov.sombra = Ui("sombra", false);
        mov.jumpB = Ui("jumpB", false);
        mov.upB = Ui("upB", false);
        mov.downB = Ui("downB", false);
        mov.gameOverB = Ui("gameOverB", true);
        mov.exitB = Ui("exitB", true);
        mov.reanudarB = Ui("reanudarB", true);
        mov.pausaB = Ui("pausaB", true);
        mov.canvas = Ui("canvas", false);
        mov.canvas2 = Ui("canvas2", false);
        mov.puntos = new GameObject("puntos").AddComponent<Text>();
        mov.puntosFinal = new GameObject("puntosFinal").AddComponent<Text>();
        mov.tiempo = new GameObject("tiempo").AddComponent<Text>();

        // The targets sit at x = -13, left of every mover's path.
        Box("Target", -13, 0).tag = "Target";
        Box("TargetP", -13, -2.5f).tag = "TargetP";
        // With inScene false this is a prefab: it never updates or collides, and only its copies
        // move. Its height of 4 spans all four lanes.
        var fret = Box("Traste", 12, 0, 0.3f, 4, false);
        fret.tag = "Traste";
        fret.AddComponent<Traste>().vel = Vel;
        Box("GeneradorTrastes", 12, 0).AddComponent<GeneradorTrastes>().obj = fret;
        // Three markers start at x 0, 8 and 16 on the bottom row.
        for (int x = 0; x < 24; x += 8) Box("Punto", x, -2.5f).AddComponent<Punto>().vel = Vel;

        // Lane 1 is the top one. Each lane has a finger spawner at its right end and a target past x = -12.
        var lanes = new Transform[4];
        var fingers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Lanes 1 to 4 sit at y 1.5, 0.5, -0.5 and -1.5.
            float y = 1.5f - i;
            lanes[i] = Box("carril" + (i + 1), -6, y).transform;
            Box("TargetD" + (i + 1), -13, y).tag = "TargetD" + (i + 1);
            fingers[i] = Box("Dedo" + (i + 1), 12, y, 0.8f, 0.6f, false);
            fingers[i].tag = "Dedo";
            var spawner = Box("GeneradorDedos" + (i + 1), 12, y);
            // Lanes 1 and 3 (even indexes) get GeneradorDedos, and lanes 2 and 4 get
            // GeneradorDedos2.
            if (i % 2 == 0) spawner.AddComponent<GeneradorDedos>().obj = fingers[i];
            else spawner.AddComponent<GeneradorDedos2>().obj = fingers[i];
        }
        mov.carril1 = lanes[0];
        mov.carril2 = lanes[1];
        mov.carril3 = lanes[2];
        mov.carril4 = lanes[3];
        // The mover goes on the same prefab object the spawner already holds, so each copy carries
        // its lane's mover.
        fingers[0].AddComponent<Dedo1>().vel = Vel;
        fingers[1].AddComponent<Dedo2>().vel = Vel;
        fingers[2].AddComponent<Dedo3>().vel = Vel;
        fingers[3].AddComponent<Dedo4>().vel = Vel;
    }

    /// <summary>
    /// An empty object whose only state is whether it is shown. It is listed in screen for Show.
    /// </summary>
    static GameObject Ui(string name, bool shown)
    {
        var ui = new GameObject(name);
        ui.SetActive(shown);
        screen.Add(ui);
        return ui;
    }

    /// <summary>
    /// Width and height become localScale, which Overlap treats as the box's full size.
    /// </summary>
    static GameObject Box(string name, float x, float y, float width = 1, float height = 1, bool inScene = true)
    {
        var box = new GameObject(name, inScene);
        box.transform.position = new Vector3(x, y, 0);
        box.transform.localScale = new Vector3(width, height, 1);
        return box;
    }

    /// <summary>
    /// A clip carries only a name, which the printed sound lines use.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
}
