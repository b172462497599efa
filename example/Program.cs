// The host program: starts on the main menu and plays the player's commands, one a line on standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Scenes must be registered first: Load looks its builder up in a dictionary, so an index
        // that was never registered throws KeyNotFoundException.
        Scenes.Register();
        Host.Load(0);
        string line;
        // Reading stops at the end of input or once a script has called Application.Quit, which
        // sets Host.quit.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A missing argument or a bad number throws one of the caught exceptions, and an
                // unknown word reaches the default case's FormatException, so each prints a
                // message; any other exception ends the program.
                Play(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Not a command: " + line);
            }
        }
    }

    static void Play(string[] words)
    {
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "click":
                if (!Host.Click(words[1]))
                {
                    Console.WriteLine("No button to click: " + words[1]);
                }
                break;
            case "select":
                // The number counts from one: "select 2" presses the object tagged Slime at index
                // 1.
                Host.Press(GameObject.FindGameObjectsWithTag("Slime")[int.Parse(words[1]) - 1]);
                break;
            case "axis":
                // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                Host.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "run":
                // With the 0.02-second frame, "run 1" steps 50 frames.
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                foreach (Text text in Host.VisibleTexts())
                {
                    Console.WriteLine(text.gameObject.name + ": " + text.text);
                }
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                if (camera != null)
                {
                    Console.WriteLine("Camera: " + camera.transform.position);
                }
                break;
            default:
                throw new FormatException();
        }
    }
}
