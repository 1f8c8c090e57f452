// The start: builds the scene, runs the engine loop, and reads the user's input as typed lines (see UserInput);
// after each line it prints what the screen shows.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            TextWriter screen = Console.Out;
            Scene.Build();
            screen.Write(UserInput.Start());
            while (!Application.isQuitRequested)
            {
                screen.Write("> ");
                string line = Console.ReadLine();
                if (line == null)
                {
                    UserInput.Handle("quit");
                    break;
                }
                if (Console.IsInputRedirected)
                {
                    screen.WriteLine(line);
                }
                string shown = UserInput.Handle(line);
                if (shown == null)
                {
                    break;
                }
                screen.Write(shown);
            }
        }
    }
}
