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
            // A mistyped line prints what was wrong with it, and the player goes on with the next.
            try { Commands.Run(line); }
            catch (Exception e) when (e is FormatException || e is OverflowException) { Console.WriteLine(line.Trim() + ": " + e.Message); }
            Console.Out.Flush();
        }
    }
}
