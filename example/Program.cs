using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs the game frame by frame, reading typed commands from
/// standard input until it ends or the game quits:
///   tap NAME[#N]   a tap on the (N-th) active object of that name
///   drag NAME DX   a horizontal drag on it
///   key KEY        a key pressed for one frame (UpArrow, LeftArrow, ..., Escape, B)
///   swipe DX DY    a swipe on the screen by DX, DY pixels (up is +DY)
///   wait SECONDS   runs that much game time
///   look           prints the screens and, in a level, the field
///   quit
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scene.Load();
        Host.Wait(Host.FRAME);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "tap":
                        // A name may hold spaces, as the debug menu's buttons do.
                        string name = string.Join(" ", words, 1, words.Length - 1);
                        if (!Host.Tap(name))
                        {
                            Console.WriteLine("nothing to tap: " + name);
                        }
                        break;
                    case "drag":
                        if (!Host.Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)))
                        {
                            Console.WriteLine("nothing to drag: " + words[1]);
                        }
                        break;
                    case "key":
                        Host.Key(Enum.Parse<KeyCode>(words[1], true));
                        break;
                    case "swipe":
                        Host.Swipe(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "wait":
                        Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "look":
                        Console.Write(Host.Look());
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line.Trim());
            }
        }
        // Closing the app takes the focus away first, which is when the game saves its progress.
        Engine.SetFocus(false);
        return 0;
    }
}
