// Plays Unity's part for the scripts in src/: starts in MainMenu and reads a line at a time, a button
// name (a public method of a script in the scene), p for that key, or a number of seconds to run.
using System;
using System.Globalization;
using UnityEngine;

Scenes.Load("MainMenu");
Engine.Frame();
Scenes.Show();
for (string line; !Application.quit && (line = Console.ReadLine()) != null;)
{
    line = line.Trim();
    if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        Scenes.Run(seconds);
    else if (line == "p")
    {
        Input.key = "p";
        Engine.Frame();
    }
    else if (!Scenes.Press(line))
    {
        Console.WriteLine("unknown: " + line);
        continue;
    }
    Scenes.Show();
}
