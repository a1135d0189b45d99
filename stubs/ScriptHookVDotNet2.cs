// A plain stand-in for the game and its script host (ScriptHookVDotNet v2 API): it keeps the state the
// mod sets and prints what it is asked to do. RaiseKeyDown is the host's key press.
using GTA.Math;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3 operator *(Vector3 v, float scale) => new Vector3(v.X * scale, v.Y * scale, v.Z * scale);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}

namespace GTA.Native
{
    public enum Hash
    {
        SET_PED_TO_RAGDOLL, SET_ENTITY_NO_COLLISION_ENTITY, ATTACH_ENTITY_TO_ENTITY_PHYSICALLY,
        PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, SET_AUDIO_FLAG, PLAY_PED_AMBIENT_SPEECH_NATIVE
    }

    public static class Function
    {
        /// <summary>
        /// Only prints the native's name and arguments, whereas the real Function.Call runs the
        /// native in the game.
        /// </summary>
        public static void Call(Hash hash, params object[] args) => Console.WriteLine($"{hash}({string.Join(", ", args)})");
    }
}

namespace GTA
{
    public enum Bone { PH_R_Hand, SKEL_Spine3 }

    public enum Gender { Male, Female }

    public abstract class Script
    {
        public event KeyEventHandler KeyDown;

        public void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));

        /// <summary>
        /// Blocks the calling thread, whereas the real Wait hands control back to the game for that
        /// time.
        /// </summary>
        public void Wait(int ms) => Thread.Sleep(ms);
    }

    public class ScriptSettings
    {
        private string[] lines;

        public static ScriptSettings Load(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return new ScriptSettings { lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0] };
        }

        public T GetValue<T>(string section, string name, T defaultValue)
        {
            string current = null;
            foreach (string line in lines)
            {
                string[] parts = line.Split('=');
                if (line.StartsWith("["))
                {
                    current = line.Trim('[', ']', ' ');
                }
                else if (current == section && parts.Length == 2 && parts[0].Trim() == name)
                {
                    string value = parts[1].Trim();
                    return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), value, true) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            return defaultValue;
        }
    }

    public struct Model
    {
        private readonly object name;

        public Model(object hashOrName)
        {
            name = hashOrName;
        }

        public static implicit operator Model(string name) => new Model(name);

        public override string ToString() => name.ToString();
    }

    public abstract class Entity
    {
        private static int count;
        private readonly int id = count++;

        protected Entity()
        {
            World.Entities.Add(this);
        }

        public Model Model { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>
        /// Both directions are fixed here; in the game they follow the entity's rotation.
        /// </summary>
        public Vector3 ForwardVector => new Vector3(0, 1, 0);
        public Vector3 UpVector => new Vector3(0, 0, 1);
        public bool IsPersistent { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool FreezePosition { get; set; }
        public Entity AttachedTo { get; private set; }
        public int AttachedBone { get; private set; }

        public bool Exists() => World.Entities.Contains(this);

        public int GetBoneIndex(Bone bone) => (int)bone;

        public void AttachTo(Entity entity, int boneIndex)
        {
            AttachedTo = entity;
            AttachedBone = boneIndex;
        }

        public void Detach() => AttachedTo = null;

        public void Delete() => World.Entities.Remove(this);

        public void MarkAsNoLongerNeeded() => IsPersistent = false;

        /// <summary>
        /// Adds the force straight to Position, unlike the game, which applies it to the entity's
        /// physics.
        /// </summary>
        public void ApplyForce(Vector3 force) => Position += force;

        public override string ToString() => $"{GetType().Name} {id} [model {Model} at {Position}" + (IsPersistent ? ", persistent" : "")
            + (IsVisible ? "" : ", invisible") + (FreezePosition ? ", frozen" : "") + (AttachedTo == null ? "]" : $", attached to {AttachedTo.GetType().Name} {AttachedTo.id} at bone {AttachedBone}]");
    }

    public class Prop : Entity
    {
    }

    public class Ped : Entity
    {
        public Gender Gender { get; set; }

        // The ped stands for its own tasks.
        public Ped Task => this;

        public void ClearAll() => Console.WriteLine($"{this}: clear all tasks");

        public void PlayAnimation(string dictionary, string name, float speed, int duration, bool lastAnimation, float playbackRate)
            => Console.WriteLine($"{this}: play {dictionary}/{name}");
    }

    public class Player
    {
        public Ped Character { get; } = new Ped { Model = "player" };
    }

    public static class Game
    {
        public static Player Player { get; } = new Player();
    }

    public static class World
    {
        public static List<Entity> Entities { get; } = new List<Entity>();

        public static Ped[] GetNearbyPeds(Ped ped, float radius)
            => Entities.OfType<Ped>().Where(other => other != ped && Distance(other, ped) <= radius).OrderBy(other => Distance(other, ped)).ToArray();

        /// <summary>
        /// Ignores dynamic and placeOnGround, which the real CreateProp passes to the game.
        /// </summary>
        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) => new Prop { Model = model, Position = position };

        public static Ped CreatePed(Model model, Vector3 position) => new Ped { Model = model, Position = position };

        private static float Distance(Entity a, Entity b)
        {
            Vector3 d = a.Position + b.Position * -1f;
            return (float)System.Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
        }
    }
}
