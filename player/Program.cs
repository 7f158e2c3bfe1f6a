using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene "Main", loads it and runs the commands read from
/// standard input, one a line, until the input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.RegisterScene(MainScene.Name, MainScene.Build);
        Engine.LoadFirstScene(MainScene.Name);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
            Console.Out.Flush();
        }
    }
}
