using GTA;
using System;
using System.Windows.Forms;

namespace GrabThrowPeds.Example
{
    /// <summary>
    /// The host's part: creates the mod's scripts and hands each a key typed on a line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Script[] scripts = { new Settings(), new Main() };
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Enum.TryParse(line, true, out Keys key);
                foreach (Script script in scripts)
                {
                    script.RaiseKeyDown(key);
                }
                World.Entities.ForEach(Console.WriteLine);
            }
        }
    }
}
