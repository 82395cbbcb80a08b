// Stand-in for the Unity engine's devices and the phone's (sound, particles, vibrator, quit): each
// prints one line of what a player would perceive.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("[sound] play " + clip.name);
        public void Pause() => Console.WriteLine("[sound] pause " + clip.name);
        public void UnPause() => Console.WriteLine("[sound] resume " + clip.name);
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Console.WriteLine("[sound] play " + clip.name + " at volume " + volumeScale);
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("[particles] " + gameObject.name);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[vibrator] vibrate");
    }

    public static class Application
    {
        public static bool quit;

        public static void Quit()
        {
            quit = true;
            Console.WriteLine("[application] quit");
        }
    }

    /// <summary>A Java object named by the path it was reached by; a void call prints that path.</summary>
    public class AndroidJavaObject
    {
        readonly string path;
        public AndroidJavaObject(string path) => this.path = path;

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(path + "." + fieldName);
        public T Call<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(Path(methodName, args));
        public void Call(string methodName, params object[] args) => Console.WriteLine("[android] " + Path(methodName, args));

        string Path(string method, object[] args) => path + "." + method + "(" +
            string.Join(", ", args.Select(a => a is long[] pattern ? "[" + string.Join(", ", pattern) + "]" : a)) + ")";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
