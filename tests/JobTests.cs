/*
 * Runs the mod's Settings and Main scripts against the stub game and checks the state and printed
 * output they leave behind. Each test empties World.Entities, builds Settings and then Main, and
 * drives Main through Press, which sends one key and returns whatever it printed. Settings fields
 * are static, so a value set directly in a test stays in place until Settings is built again.
 */
using GTA;
using GTA.Math;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GrabThrowPeds.Tests
{
    /// <summary>
    /// Creates Settings, then Main, as the host does.
    /// </summary>
    public class JobTests
    {
        private readonly Main main;
        private readonly Ped player = Game.Player.Character;

        public JobTests()
        {
            // The stub's entity list is static and fills as entities are created, so without this,
            // peds from earlier tests would still be near the player.
            World.Entities.Clear();
            new Settings();
            main = new Main();
        }

        [Fact]
        public void SettingsComeFromTheIniElseTheDefaults()
        {
            // With no scripts/GrabThrowPeds.ini, the defaults are J, K, 10 and 0.
            Assert.Equal("J K 10 0", Values());
            Directory.CreateDirectory("scripts");
            // The ini sets no throwKey, so that value stays at its default, K, in the expected "G
            // K 4.5 2".
            File.WriteAllText("scripts/GrabThrowPeds.ini", "[Keys]\ngrabKey=G\n[Settings]\nthrowForce=4.5\nupperThrowForce=2");
            new Settings();
            // The file is deleted before the assert, so it is gone even if the assert fails and
            // later tests read the defaults again.
            File.Delete("scripts/GrabThrowPeds.ini");
            Assert.Equal("G K 4.5 2", Values());
        }

        [Fact]
        public void GrabHangsTheNearestPedFromAnInvisiblePropAtTheRightHand()
        {
            World.CreatePed("ped", new Vector3(0, 4, 0));
            Press(Keys.J);
            // A ped 4 units from the player at the origin is not grabbed, so no prop is created.
            Assert.Empty(World.Entities.OfType<Prop>());

            // This ped is about 1.41 from the player and the next one about 2.24, so the stub's
            // distance-sorted GetNearbyPeds lists this one first.
            Ped nearest = World.CreatePed("ped", new Vector3(1, 1, 0));
            World.CreatePed("ped", new Vector3(2, 1, 0));
            string output = Press(Keys.J);
            Prop prop = World.Entities.OfType<Prop>().Single();
            Assert.True(nearest.IsPersistent);
            Assert.False(prop.IsVisible);
            Assert.Same(player, prop.AttachedTo);
            Assert.Equal(player.GetBoneIndex(Bone.PH_R_Hand), prop.AttachedBone);
            // The ped is printed before the prop; the match stops at the comma that follows the
            // prop.
            Assert.Contains($"ATTACH_ENTITY_TO_ENTITY_PHYSICALLY({nearest}, {prop}, ", output);
        }

        [Fact]
        public void GrabAgainLetsThePedGo()
        {
            Ped ped = World.CreatePed("ped", new Vector3());
            Press(Keys.J);
            Prop prop = World.Entities.OfType<Prop>().Single();
            Assert.Contains("GENERIC_THANKS", Press(Keys.J));
            Assert.False(prop.Exists());
            Assert.False(ped.IsPersistent);
        }

        [Theory]
        [InlineData(Gender.Male)]
        [InlineData(Gender.Female)]
        public void ThrowPushesThePedAlongForwardAndUpWithAScreamByGender(Gender gender)
        {
            // This is set directly because the default of 0 would leave Z at 0.
            Settings.upperThrowForce = 2f;
            Ped ped = World.CreatePed("ped", new Vector3());
            ped.Gender = gender;
            Press(Keys.J);
            Prop prop = World.Entities.OfType<Prop>().Single();
            string output = Press(Keys.K);
            // Forward (0,1,0) times the default throwForce of 10, plus up (0,0,1) times 2, is
            // added to the origin by the stub's ApplyForce.
            Assert.Equal(new Vector3(0, 10, 2), ped.Position);
            Assert.False(prop.Exists());
            Assert.False(player.FreezePosition);
            Assert.Contains("_PAIN_" + gender.ToString().ToUpper() + ",", output);
        }

        [Fact]
        public void SpawnPutsANewPedAtThePlayer()
        {
            Press(Keys.I);
            // Single finds only the new ped because Clear also removed the player's ped from
            // World.Entities.
            Ped ped = World.Entities.OfType<Ped>().Single();
            Assert.Equal("-12678997", ped.Model.ToString());
            Assert.Equal(player.Position, ped.Position);
        }

        private static string Values() => $"{Settings.grabKey} {Settings.throwKey} {Settings.throwForce} {Settings.upperThrowForce}";

        private string Press(Keys key)
        {
            StringWriter output = new StringWriter();
            // Output is not restored, so console text keeps going to this writer until the next
            // Press.
            Console.SetOut(output);
            main.RaiseKeyDown(key);
            return output.ToString();
        }
    }
}
