// Stand-in for Unity's textures, sprites, screen capture, audio, animation, camera and 2D
// physics types: only the members the game calls. Unity, its renderer, audio device and
// physics are not rebuilt.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the PNG's size from its header; the pixels are not kept.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24)
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>
        /// A blank (black) PNG of the texture's size.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row);
                }
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var bytes = new byte[12 + data.Length];
            BigEndian(bytes, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
            data.CopyTo(bytes, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= bytes[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            BigEndian(bytes, 8 + data.Length, (int)~crc);
            png.Write(bytes);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = "sprite " + texture.width + "x" + texture.height };
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// The renderer is not rebuilt: a blank texture of the screen's size.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Screen.width, Screen.height);
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The audio device is not rebuilt: a clip played is logged.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Debug.Log("[sound] " + (clip == null ? "none" : clip.name) + " at " + volumeScale);
        }
    }

    public class Animator : Behaviour
    {
        public string trigger { get; private set; }

        public void SetTrigger(string name)
        {
            trigger = name;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class AnimationCurve
    {
    }

    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    /// <summary>
    /// No physics is simulated.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// The type only; nothing builds one.
    /// </summary>
    public class WWW
    {
    }
}
