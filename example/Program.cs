using System;
using UnityEngine;

namespace QuadaNex.Example
{
    /// <summary>
    /// The start: plays Unity's part for the game. Reads typed lines (see Phone) until the input
    /// ends or "quit". Options: --data DIR (where the saves live), --screen WIDTHxHEIGHT.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = Application.persistentDataPath;
            int width = 1080, height = 1920;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
                if (args[i] == "--screen")
                {
                    var size = args[i + 1].Split('x');
                    width = int.Parse(size[0]);
                    height = int.Parse(size[1]);
                }
            }

            Console.WriteLine($"Saves in {data}. Type help for the commands.");
            var phone = new Phone(data, width, height);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                try
                {
                    var said = phone.Run(line);
                    if (!string.IsNullOrEmpty(said)) Console.WriteLine(said);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"That cannot be done now: {e.Message}");
                }
            }
        }
    }
}
