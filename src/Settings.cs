/*
 * Loads the key bindings and throw forces from scripts\GrabThrowPeds.ini into static fields that
 * Main reads on each key press. Missing entries fall back to J, K, 10 and 0. Until this
 * constructor runs, the fields hold Keys.None and 0.
 */
using GTA;
using System.Windows.Forms;

namespace GrabThrowPeds
{
    public class Settings : Script
    {
        private ScriptSettings iniSettings;

        public static Keys grabKey;
        public static Keys throwKey;
        public static float throwForce;
        public static float upperThrowForce;

        public Settings()
        {
            iniSettings = ScriptSettings.Load("scripts\\GrabThrowPeds.ini");
            grabKey = iniSettings.GetValue("Keys", "grabKey", Keys.J);
            throwKey = iniSettings.GetValue("Keys", "throwKey", Keys.K);
            throwForce = iniSettings.GetValue("Settings", "throwForce", 10f);
            upperThrowForce = iniSettings.GetValue("Settings", "upperThrowForce", 0f);
        }
    }
}
