// The start: does the engine's part for the game's scripts on the engine stand-in. It builds the
// game's two scenes, loads the menu and plays frames as it reads commands, one a line:
// wait S, press KEY, tilt X, tap, click NAME. What the game shows or plays is printed.
using System;
using System.Globalization;
using UnityEngine;

Host.Echo = true;
Scenes.Register();
Application.LoadLevel(0);
Host.Frame();
string line;
while (!Host.Quit && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var argument = words.Length > 1 ? words[1].Trim() : "";
    if (words[0] == "" || words[0].StartsWith("#")) continue;
    Console.WriteLine("> " + line.Trim());
    switch (words[0])
    {
        case "wait": Host.Run(float.Parse(argument, CultureInfo.InvariantCulture)); continue;
        case "tilt": Host.Tilt(float.Parse(argument, CultureInfo.InvariantCulture)); continue;
        case "press" when Enum.TryParse(argument, out KeyCode key): Host.Press(key); break;
        case "tap": Host.Tap(); break;
        case "click": Host.Click(argument); break;
        default: Console.WriteLine("Commands: wait S, press KEY, tilt X, tap, click NAME"); continue;
    }
    Host.Frame();
}
