// One test a job of ../shared/JOBS.md, then the rules they rest on. Each starts from a scene freshly
// built by the example's builders; the engine stand-in is static, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share the stub's static state. Load clears objects, routines and contacts, but not
/// Time.timeScale, Input.key, the frame counter or PlayerMov.tempo, which each test therefore sets
/// or checks itself.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Everything printed during a test lands here, and Count reads it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test counts from an empty writer.
    /// </summary>
    public JobTests() => Console.SetOut(output);

    /// <summary>
    /// Builds the scene and runs one frame, so every script has had Start and one Update.
    /// </summary>
    static void Load(string scene)
    {
        Scenes.Load(scene);
        Engine.Frame();
    }

    static PlayerMov Game()
    {
        Load("Game");
        return Find<PlayerMov>();
    }

    /// <summary>
    /// Returns the first component of type T in scene order. First throws if none exists, and
    /// prefabs are never searched.
    /// </summary>
    static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    /// <summary>
    /// Looks up the first object with that name and reads its own active flag.
    /// </summary>
    static bool Shown(string name) => Engine.objects.First(o => o.name == name).activeSelf;
    static List<GameObject> Tagged(string tag) => Engine.objects.Where(o => o.tag == tag).ToList();
    // Spawners may add objects until time stops; the ones already there keep their places.
    static List<float> Places() => Engine.objects.Select(o => o.transform.position.x).ToList();
    /// <summary>
    /// Splitting on the text gives one piece more than its occurrences: two "vibrate(25)" lines
    /// give 3 pieces, so 2. It matches inside longer lines, such as the android calls.
    /// </summary>
    int Count(string text) => output.ToString().Split(text).Length - 1;

    /// <summary>
    /// Drops a copy of the prefab on the player and runs a frame. Engine.Touch sees a new overlap
    /// and sends OnCollisionEnter2D to the player's scripts, since the player has a Rigidbody2D.
    /// The copy stays in the scene.
    /// </summary>
    static void Touch(GameObject prefab, PlayerMov mov)
    {
        UnityEngine.Object.Instantiate(prefab, mov.transform.position, Quaternion.identity);
        Engine.Frame();
    }

    [Fact]
    public void MainMenuOpens()
    {
        Load("MainMenu");
        Assert.Equal(1, Count("[sound] play menu music"));
        Assert.True(Shown("canvas1"));
        Assert.All(new[] { "canvas2", "play", "options", "exit" }, name => Assert.False(Shown(name)));
    }

    [Fact]
    public void PlayLoadsTheGame()
    {
        Load("MainMenu");
        Find<MainMenuManager>().Inicio();
        Assert.True(Shown("play"));
        Assert.Equal(1, Count("vibrate(25)"));
        // LoadScene only records the name; the switch happens at the end of this frame.
        Engine.Frame();
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void OptionsAndReturnAlsoAfterARun()
    {
        // Pause leaves time stopped, and Salir carries that into the menu.
        Game().Pausa();
        Scenes.Run(0.2f);
        Find<PlayerMov>().Salir();
        Assert.True(Shown("exitB"));
        // Two frames, as Scenes.Press gives a press that changes the scene: the load happens at
        // the end of the first, and the second starts the menu.
        Engine.Frame();
        Engine.Frame();
        var menu = Find<MainMenuManager>();
        menu.Options();
        Assert.True(Shown("options"));
        // 0.2 s is 12 frames.
        Scenes.Run(0.2f);
        Assert.True(Shown("canvas2"));
        Assert.False(Shown("canvas1"));
        menu.Return();
        Scenes.Run(0.2f);
        Assert.True(Shown("canvas1"));
        Assert.All(new[] { "canvas2", "options", "returnB" }, name => Assert.False(Shown(name)));
        // Output survives scene loads, so both presses count, the one in the game and the one in
        // the menu.
        Assert.Equal(2, Count("vibrate(25)"));
    }

    [Fact]
    public void QuitFromTheMenu()
    {
        Load("MainMenu");
        Find<MainMenuManager>().Exit();
        Assert.True(Shown("exit"));
        Assert.Equal(1, Count("vibrate(25)"));
        Assert.Equal(1, Count("[application] quit"));
    }

    [Fact]
    public void RunStarts()
    {
        // timeScale is static and survives Load, so setting it to 0 here checks that the game
        // scene sets it back to 1.
        Time.timeScale = 0;
        var mov = Game();
        Assert.Equal(1, Time.timeScale);
        // After the load's frame the tempo is already 30 + 5/60, about 30.08, which the 0.1
        // tolerance allows.
        Assert.Equal(30, PlayerMov.tempo, 0.1f);
        Assert.Equal(0, mov.score);
        Assert.Equal(1, Count("[sound] play game music"));
        Assert.All(new[] { "canvas", "canvas2", "sombra", "gameOverB", "exitB", "reanudarB", "pausaB" }, name => Assert.False(Shown(name)));
    }

    [Fact]
    public void ChangeLane()
    {
        var mov = Game();
        mov.MoveUp();
        Assert.Equal(1, mov.carril);
        Assert.True(Shown("upB"));
        // 3 frames.
        Scenes.Run(0.05f);
        Assert.False(Shown("upB"));
        Assert.Equal(1.5f, mov.transform.position.y);
        mov.MoveDown();
        Assert.Equal(2, mov.carril);
        Assert.True(Shown("downB"));
        Assert.Equal(2, Count("vibrate(25)"));
    }

    [Fact]
    public void LanesStopAtTheEndsAndWhereAStringIsSet()
    {
        var mov = Game();
        // Setting carril directly changes the lane number without moving the player.
        mov.carril = 1;
        mov.MoveUp();
        Assert.Equal(1, mov.carril);
        mov.carril = 4;
        mov.MoveDown();
        Assert.Equal(4, mov.carril);
        mov.cuerda2 = true;
        mov.carril = 2;
        mov.MoveDown();
        Assert.Equal(2, mov.carril);
        mov.carril = 3;
        mov.MoveUp();
        Assert.Equal(3, mov.carril);
        mov.MoveDown();
        Assert.Equal(4, mov.carril);
    }

    [Fact]
    public void Jump()
    {
        var mov = Game();
        var size = mov.sprRend.size.x;
        mov.Jump();
        // The second Jump comes while already in the air; the counts of 1 below show it plays no
        // sound and no vibration.
        mov.Jump();
        Assert.True(mov.jump && Shown("sombra") && Shown("jumpB"));
        Assert.Equal(size + 0.05f, mov.sprRend.size.x);
        Assert.Equal(1, Count("[sound] play salto"));
        Assert.Equal(1, Count("vibrate(50)"));
        Scenes.Run(0.5f);
        Assert.False(mov.jump || Shown("sombra") || Shown("jumpB"));
        Assert.Equal(size, mov.sprRend.size.x);
    }

    [Fact]
    public void StumbleOnAFret()
    {
        var mov = Game();
        // 126 frames, past the start of the run, when a fret touch is missed (see the next test).
        Scenes.Run(2.1f);
        var tempo = PlayerMov.tempo;
        Touch(Find<GeneradorTrastes>().obj, mov);
        // The touch frame takes 30 off and then adds one frame of acceleration. With acc 5, a
        // tempo of about 40.58 becomes about 10.67.
        Assert.Equal(tempo - 30 + mov.acc / 60, PlayerMov.tempo, 0.001f);
        Assert.Equal(1, Count("vibrate(75)"));
        Assert.Equal(1, Count("[sound] play tropezao"));
        Assert.Equal(1, Count("[particles]"));
    }

    [Fact]
    public void FretsMissWhileImmuneOrJumping()
    {
        var mov = Game();
        var fret = Find<GeneradorTrastes>().obj;
        Touch(fret, mov);
        Scenes.Run(2.1f);
        mov.Jump();
        Touch(fret, mov);
        Assert.Equal(0, Count("tropezao"));
    }

    [Fact]
    public void AFingerEndsTheRunEvenMidJump()
    {
        var mov = Game();
        Scenes.Run(2.1f);
        mov.Jump();
        // Touch puts the lane 2 finger on the player wherever the player is, here in mid-jump.
        Touch(Find<GeneradorDedos2>().obj, mov);
        Assert.Equal(1, Count("[sound] play muerte"));
        var places = Places();
        // 36 frames: the scene is frozen but timeScale is still 1. Within 6 more frames it drops
        // to 0.
        Scenes.Run(0.6f);
        Assert.Equal(places, Places().Take(places.Count));
        Assert.Equal(1, Time.timeScale);
        Scenes.Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("canvas2"));
        Assert.Equal("Final score " + mov.score, mov.puntosFinal.text);
    }

    [Fact]
    public void ScoreAndTempo()
    {
        var mov = Game();
        Scenes.Run(0.5f);
        // 31 frames (the load's and 30 more) each add acc/60: 30 + 5 × 31 / 60, about 32.58.
        Assert.Equal(30 + mov.acc * 31 / 60, PlayerMov.tempo, 0.01f);
        // At tempo 200, cont falls from 300 to 200 in 100 frames, and the next one scores.
        mov.acc = 0;
        // The half shows that the tempo text drops the fraction ("Tempo 200").
        PlayerMov.tempo = 200.5f;
        mov.cont = 300;
        Scenes.Run(100 / 60f);
        Assert.Equal(0, mov.score);
        Engine.Frame();
        Assert.Equal(10, mov.score);
        Assert.Equal("10", mov.puntos.text);
        Assert.Equal("Tempo 200", mov.tiempo.text);
    }

    [Fact]
    public void TempoIsCappedAndEndsTheRunOnce()
    {
        var mov = Game();
        PlayerMov.tempo = 255;
        Engine.Frame();
        // 255 is cut to 250 and the same frame's increase follows: about 250.08 with acc 5.
        Assert.Equal(250 + mov.acc / 60, PlayerMov.tempo, 0.001f);
        PlayerMov.tempo = 9;
        // 60 frames at a tempo of 9; a single "muerte" shows the run ends only once.
        Scenes.Run(1);
        Assert.Equal(1, Count("[sound] play muerte"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("canvas2"));
    }

    [Fact]
    public void PauseAndResume()
    {
        var mov = Game();
        Scenes.Run(0.1f);
        mov.Pausa();
        Assert.True(Shown("pausaB"));
        var places = Places();
        Scenes.Run(0.1f);
        Assert.Equal(places, Places().Take(places.Count));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("canvas"));
        Assert.Equal(1, Count("[sound] pause game music"));
        mov.Reanudar();
        Assert.Equal(1, Time.timeScale);
        Scenes.Run(0.2f);
        Assert.False(Shown("canvas"));
        Assert.Equal(1, Count("[sound] resume game music"));
        Assert.NotEqual(places, Places());
        // The p key resumes too.
        mov.Pausa();
        Scenes.Run(0.2f);
        // Engine.Frame clears the key at the end of the frame, so only this frame sees it.
        Input.key = "p";
        Engine.Frame();
        Assert.False(PlayerMov.pausa);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ExitGoesBackToTheMenu()
    {
        var mov = Game();
        mov.Exit();
        Assert.True(Shown("gameOverB"));
        Assert.Equal(1, Count("vibrate(50)"));
        Engine.Frame();
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void FretsFollowTheTempoAndGoPastMinus12()
    {
        var mov = Game();
        // With acc 0 the tempo stays put, so frecuencia is exactly 60 / tempo.
        mov.acc = 0;
        Engine.Frame();
        // GeneradorTrastes waits one frame, so its first fret comes in this second frame.
        Assert.Single(Tagged("Traste"));
        Assert.Equal(60 / PlayerMov.tempo, GeneradorTrastes.frecuencia);
        PlayerMov.tempo = 120;
        // The delay already set at tempo 30 was 2 s, so one more fret comes, and frecuencia is
        // recomputed as 60 / 120 = 0.5.
        Scenes.Run(2);
        Assert.Equal(2, Tagged("Traste").Count);
        Assert.Equal(0.5f, GeneradorTrastes.frecuencia);
        Scenes.Run(0.6f);
        var frets = Tagged("Traste");
        // The third fret comes 0.5 s later, inside the 0.6 s.
        Assert.Equal(3, frets.Count);
        // Just right of x = -12, so one frame's move takes the oldest fret past it.
        frets[0].transform.position = new Vector3(-11.95f, 0, 0);
        Engine.Frame();
        Assert.DoesNotContain(frets[0], Engine.objects);
    }

    [Fact]
    public void FingersComeAtRandomDelaysAlongTheirLanes()
    {
        var mov = Game();
        // An inactive player runs no Update and enters no contact, so fingers can pass without
        // ending the run while time keeps going.
        mov.gameObject.SetActive(false);
        var lanes = new HashSet<float>();
        // Game already ran frame 1. No finger appears before frame 120 (2 s), and by frame 576
        // every lane has had one.
        for (int frame = 2; frame <= 576; frame++)
        {
            Engine.Frame();
            var fingers = Tagged("Dedo");
            if (frame < 120) Assert.Empty(fingers);
            lanes.UnionWith(fingers.Select(f => f.transform.position.y));
        }
        Assert.Equal(new HashSet<float> { 1.5f, 0.5f, -0.5f, -1.5f }, lanes);
        // Each spawner's prefab, whichever of the two spawner classes holds it.
        var prefabs = Engine.objects.Select(o => o.GetComponent<GeneradorDedos>()?.obj ?? o.GetComponent<GeneradorDedos2>()?.obj);
        foreach (var finger in prefabs.Where(p => p != null).ToList())
            UnityEngine.Object.Instantiate(finger, new Vector3(-11.95f, finger.transform.position.y, 0), Quaternion.identity);
        var past = Tagged("Dedo").Where(f => f.transform.position.x < -11.9f).ToList();
        Assert.Equal(4, past.Count);
        Engine.Frame();
        Assert.Empty(past.Intersect(Engine.objects));
    }

    [Fact]
    public void MarkersMoveAndWrap()
    {
        Game();
        var punto = Find<Punto>();
        var x = punto.transform.position.x;
        Engine.Frame();
        Assert.Equal(x - 0.08f, punto.transform.position.x, 0.0001f);
        punto.transform.position = new Vector3(-11.95f, -2.5f, 0);
        Engine.Frame();
        Assert.Equal(22, punto.transform.position.x);
        // With Vel 0.12 and frecuencia near 2 (60 / tempo at about 30), the step is about 0.12 / 2
        // × 100 / 60 = 0.1.
        Assert.Equal(Mathf.Clamp(punto.vel / GeneradorTrastes.frecuencia * 100 / 60, 0.001f, 0.5f), punto.step, 0.0001f);
    }

    [Fact]
    public void VibrationReachesThePhonesVibrator()
    {
        // Each call prints its path from the activity; Vibrate() with no argument prints
        // vibrate(500).
        Vibration.Vibrate();
        Vibration.VibrateL(40);
        Vibration.Vibrate(new long[] { 0, 100, 50 }, -1);
        Vibration.Cancel();
        Assert.True(Vibration.HasVibrator());
        var calls = new[] { "vibrate(500)", "vibrate(40)", "vibrate([0, 100, 50], -1)", "cancel()" };
        // The whole output must be exactly these four lines, so HasVibrator prints nothing.
        Assert.Equal(calls.Select(c => "[android] com.unity3d.player.UnityPlayer.currentActivity.getSystemService(vibrator)." + c),
            output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }
}
