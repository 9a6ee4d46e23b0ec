// Does the keyboard's and screen's part: each input line is "<frames> [token ...]", run as that many
// frames with the named keys held (W, A, S, D, R, Mouse0, Mouse1) and the axes set (MouseX=<value>,
// MouseY=<value>); a status line follows each line.
using System;
using System.Globalization;
using UnityEngine;

var scene = new DemoScene();
string line;
while ((line = Console.ReadLine()) != null)
{
    var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (tokens.Length == 0)
    {
        continue;
    }
    string unknown = int.TryParse(tokens[0], out var frames) && frames >= 0 ? null : tokens[0];
    for (var i = 1; i < tokens.Length && unknown == null; i++)
    {
        var axis = tokens[i].Split('=');
        if (Array.IndexOf(Enum.GetNames(typeof(KeyCode)), tokens[i]) >= 0)
        {
            EngineHost.HeldKeys.Add(Enum.Parse<KeyCode>(tokens[i]));
        }
        else if (axis.Length == 2 && (axis[0] == "MouseX" || axis[0] == "MouseY")
            && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
        {
            EngineHost.Axes[axis[0] == "MouseX" ? "Mouse X" : "Mouse Y"] = value;
        }
        else
        {
            unknown = tokens[i];
        }
    }
    if (unknown != null)
    {
        Console.WriteLine($"refused: unknown token '{unknown}'");
    }
    else
    {
        EngineHost.RunFrames(frames);
        Console.WriteLine(scene.Status());
    }
    EngineHost.HeldKeys.Clear();
    EngineHost.Axes.Clear();
}
