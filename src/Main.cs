/*
 * Lets the player grab a nearby ped, carry it and then drop or throw it, all driven by key
 * presses. A grab spawns an invisible prop on the player's right hand and physically attaches the
 * ragdolled ped's upper spine to it. victim, stickyHand and isGrabbing carry that state from one
 * key press to the next. Dropping or throwing detaches the ped, deletes the prop and resets the
 * state, so a grab must come first. Keys and forces are read from the static fields of Settings.
 */
using GTA;
using GTA.Native;
using System.Windows.Forms;

namespace GrabThrowPeds
{
    public class Main : Script
    {
        /// <summary>
        /// The held ped; it is set to a live ped only while isGrabbing is true.
        /// </summary>
        private Ped victim;
        /// <summary>
        /// Hidden anchor prop that the victim is physically attached to, so the ped follows the
        /// player's hand.
        /// </summary>
        private Prop stickyHand;
        private bool isGrabbing;

        public Main()
        {
            KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Settings.grabKey && !isGrabbing)
            {
                // The first ped in the returned array within 3.5 units of the player is taken.
                Ped[] nearbyPeds = World.GetNearbyPeds(Game.Player.Character, 3.5f);
                if (nearbyPeds.Length == 0)
                {
                    return;
                }

                victim = nearbyPeds[0];
                if (victim != null && victim.Exists())
                {
                    // Persistence keeps the ped from being cleaned up while it is held;
                    // MarkAsNoLongerNeeded on release hands it back to the game.
                    victim.IsPersistent = true;
                    stickyHand = World.CreateProp("prop_water_bottle", Game.Player.Character.Position, false, false);
                    stickyHand.AttachTo(Game.Player.Character, Game.Player.Character.GetBoneIndex(Bone.PH_R_Hand));
                    stickyHand.IsVisible = false;

                    victim.PlayDialogue("GENERIC_CURSE_HIGH");
                    // A duration of -1 keeps the ped ragdolled for the whole hold, so it hangs
                    // limply from the anchor.
                    Function.Call(Hash.SET_PED_TO_RAGDOLL, victim, -1, -1, 1, 1, 1, 0);
                    // Turns off collision between player and victim so the attached body does not
                    // shove the player.
                    Function.Call(Hash.SET_ENTITY_NO_COLLISION_ENTITY, Game.Player.Character, victim, true);
                    Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY_PHYSICALLY, victim, stickyHand, victim.GetBoneIndex(Bone.SKEL_Spine3), 0, 0, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0, 0, 0, 0, 0);
                    isGrabbing = true;
                }
                else
                {
                    victim = null;
                    isGrabbing = false;
                }
            }
            else if (e.KeyCode == Settings.grabKey && isGrabbing)
            {
                // Dropping: the ped ragdolls for 2000 ms so it falls, then it is detached before
                // its anchor prop is deleted.
                Game.Player.Character.Task.ClearAll();
                victim.PlayDialogue("GENERIC_THANKS");
                Function.Call(Hash.SET_PED_TO_RAGDOLL, victim, 2000, 2000, 1, 1, 1, 0);
                victim.Detach();
                stickyHand.Delete();
                victim.MarkAsNoLongerNeeded();
                victim = null;
                isGrabbing = false;
            }

            if (e.KeyCode == Settings.throwKey && isGrabbing)
            {
                Game.Player.Character.Task.ClearAll();
                // The player is frozen during the wind-up so the throw animation does not move
                // them.
                Game.Player.Character.FreezePosition = true;
                if (victim.Gender == Gender.Male)
                {
                    Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, victim, "high_fall", "WAVELOAD_PAIN_MALE", "SPEECH_PARAMS_FORCE_SHOUTED", 0);
                }
                if (victim.Gender == Gender.Female)
                {
                    Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, victim, "high_fall", "WAVELOAD_PAIN_FEMALE", "SPEECH_PARAMS_FORCE_SHOUTED", 0);
                }
                Game.Player.Character.Task.PlayAnimation("weapons@projectile@grenade_str", "throw_m_fb_forward", 8f, 750, false, 0f);
                // Pauses this script for 300 ms so the release lands partway into the 750 ms throw
                // animation.
                Wait(300);
                Game.Player.Character.FreezePosition = false;
                victim.Detach();
                stickyHand.Delete();
                // Forward force plus upward force: with the defaults 10 and 0, the ped is pushed
                // 10 along the player's facing with no lift.
                victim.ApplyForce(Game.Player.Character.ForwardVector * Settings.throwForce + Game.Player.Character.UpVector * Settings.upperThrowForce);
                Function.Call(Hash.SET_PED_TO_RAGDOLL, victim, 2000, 2000, 1, 1, 1, 0);
                victim.MarkAsNoLongerNeeded();
                victim = null;
                isGrabbing = false;
            }

            if (e.KeyCode == Keys.I)
            {
                // Spawns a ped of a fixed model at the player and releases it to the game at once.
                World.CreatePed(new Model(-12678997), Game.Player.Character.Position).MarkAsNoLongerNeeded();
            }
        }
    }
}
