using System;
using System.Globalization;
using UnityEngine;

// Loads the scene, runs its first second, then takes one command a line from standard input:
// click NAME, drag INDEX TARGET, wait SECONDS. After each it runs a second of frames and prints the state.
MainScene.Load();
EngineLoop.RunSeconds(1f);
Console.WriteLine(MainScene.Describe());

string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    bool known = line.Split(' ', StringSplitOptions.RemoveEmptyEntries) switch
    {
        ["click", var name] => MainScene.Click(name),
        ["drag", var index, var target] when int.TryParse(index, out int cardIndex) => MainScene.Drag(cardIndex, target),
        ["wait", var seconds] when float.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out float duration) => Wait(duration),
        _ => false,
    };
    if (!known)
    {
        Console.WriteLine("unknown command or name: " + line);
    }

    EngineLoop.RunSeconds(1f);
    Console.WriteLine(MainScene.Describe());
}

static bool Wait(float seconds)
{
    EngineLoop.RunSeconds(seconds);
    return true;
}
