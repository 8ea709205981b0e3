// Stand-in for the Unity engine (UnityEngine): the built-in components the game uses. There is
// no renderer, no sound output and no device: colliders meet as boxes, a camera, a particle
// system, a renderer, a texture and an audio source keep the values the game sets on them, and
// a played clip is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A trigger volume.
    /// </summary>
    public class Collider : Behaviour
    {
        // Grows each time the collider goes off, so that a contact made before does not last.
        internal int epoch;
    }

    /// <summary>
    /// A box trigger; its world box follows the position and scale of its object.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter => transform.position + Vector3.Scale(transform.lossyScale, center);

        internal Vector3 WorldHalfSize
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size);
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            }
        }
    }

    /// <summary>
    /// Trigger contacts: each frame, boxes that overlap send OnTriggerEnter once to the scripts
    /// of both objects, and OnTriggerExit when they part. Only pairs with a receiver are checked.
    /// </summary>
    internal static class Physics
    {
        private static readonly Dictionary<(BoxCollider, BoxCollider), (int, int)> contacts = new Dictionary<(BoxCollider, BoxCollider), (int, int)>();

        internal static void Clear() => contacts.Clear();

        internal static void Step()
        {
            var boxes = Host.components.OfType<BoxCollider>().Where(Live).ToArray();
            foreach (var pair in contacts.Keys.ToArray())
            {
                if (!Live(pair.Item1) || !Live(pair.Item2) || contacts[pair] != (pair.Item1.epoch, pair.Item2.epoch)) contacts.Remove(pair);
            }
            var receivers = boxes.Where(Receives).ToList();
            foreach (var receiver in receivers)
            {
                foreach (var other in boxes)
                {
                    int index = receivers.IndexOf(other);
                    if (other.gameObject == receiver.gameObject || (index >= 0 && index < receivers.IndexOf(receiver))) continue;
                    var key = (receiver, other);
                    bool known = contacts.ContainsKey(key);
                    if (!Live(receiver) || !Live(other))
                    {
                        contacts.Remove(key);
                    }
                    else if (Overlap(receiver, other) != known)
                    {
                        if (known) contacts.Remove(key);
                        else contacts[key] = (receiver.epoch, other.epoch);
                        string message = known ? "OnTriggerExit" : "OnTriggerEnter";
                        receiver.gameObject.SendMessage(message, other);
                        if (Live(receiver) && Live(other)) other.gameObject.SendMessage(message, receiver);
                    }
                }
            }
        }

        private static bool Live(BoxCollider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        private static bool Receives(BoxCollider c) => c.gameObject.components.Any(s => s is MonoBehaviour
            && (Host.FindMethod(s.GetType(), "OnTriggerEnter", 1) != null || Host.FindMethod(s.GetType(), "OnTriggerExit", 1) != null));

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.WorldCenter - b.WorldCenter, ha = a.WorldHalfSize, hb = b.WorldHalfSize;
            return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y && Math.Abs(d.z) < ha.z + hb.z;
        }
    }

    /// <summary>
    /// A camera; it keeps its field of view and viewport.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    /// <summary>
    /// A particle system: nothing is drawn; it keeps the scale of its emitter shape.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] internal Vector3 shapeScale = Vector3.one;

        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }

        /// <summary>
        /// A view of the system's emitter shape; setting it changes the system.
        /// </summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system) => _system = system;

            public Vector3 scale
            {
                get => _system.shapeScale;
                set => _system.shapeScale = value;
            }
        }
    }

    /// <summary>
    /// Draws a model: shown or hidden, with its own material colour.
    /// </summary>
    public class Renderer : Behaviour
    {
        private Material _material;

        public Material material => _material ??= new Material();
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Sky lighting; the game only holds it.
    /// </summary>
    public class ReflectionProbe : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// A sound channel. There is no sound output: a played clip is logged with its channel.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip sound)
        {
            if (!mute) Debug.Log($"Sound: {sound.name} ({name})");
        }

        public void Play()
        {
            isPlaying = true;
            if (!mute) Debug.Log($"Sound: {clip.name} ({name})");
        }

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>
    /// A picture in memory. Nothing is rendered, so what ReadPixels copies is blank.
    /// </summary>
    public class Texture2D : Texture
    {
        private readonly byte[] _pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(_pixels, 0, _pixels.Length);

        public void Apply()
        {
        }

        /// <summary>
        /// The picture as a PNG file's bytes (8-bit RGB).
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(_pixels, y * width * 3, width * 3);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BigEndian(number, 0, data.Length);
            png.Write(number);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(number, 0, (int)~crc);
            png.Write(number);
        }

        private static void BigEndian(byte[] buffer, int at, int value)
        {
            for (int i = 0; i < 4; i++) buffer[at + i] = (byte)(value >> (24 - 8 * i));
        }
    }

    /// <summary>
    /// Marks a private field as saved with its object, and copied by Instantiate.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
