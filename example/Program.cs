using System;
using UnityEngine;

namespace KittyPawp.Example
{
    /// <summary>
    /// The host's part: builds the world and runs frames while input lasts.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            while (Console.In.ReadLine() != null)
            {
                PlayerLoop.Frame(1f / 30f);
            }
            PlayerLoop.Quit();
        }
    }
}
