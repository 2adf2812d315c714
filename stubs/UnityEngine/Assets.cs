// Stand-in for the Unity engine's asset types (not available here): textures with real PNG
// encoding and decoding, render textures (always blank: nothing is rendered), sprites, meshes,
// materials, audio clips, layers and skin quality.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Base of all textures: a size and its pixels, row 0 at the bottom.
    /// </summary>
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color[] pixels = new Color[0];
    }

    /// <summary>
    /// A texture the game can read, write and save as PNG.
    /// </summary>
    public class Texture2D : Texture
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// A texture of the given size, filled with opaque white.
        /// </summary>
        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
            Array.Fill(pixels, Color.white);
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active into this texture at (destX, destY);
        /// parts outside either texture are skipped.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (dx < width && dy < height && (from == null || (sx < from.width && sy < from.height)))
                    {
                        pixels[dy * width + dx] = from == null ? Color.clear : from.pixels[sy * from.width + sx];
                    }
                }
            }
        }

        /// <summary>
        /// Uploads changes to the graphics card; nothing to do here.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Encodes the pixels as an 8-bit RGBA PNG.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        row[1 + x * 4] = ToByte(c.r);
                        row[2 + x * 4] = ToByte(c.g);
                        row[3 + x * 4] = ToByte(c.b);
                        row[4 + x * 4] = ToByte(c.a);
                    }
                    zlib.Write(row);
                }
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(Signature);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            uint crc = Crc32(0xFFFFFFFF, head.AsSpan(4));
            crc = Crc32(crc, data) ^ 0xFFFFFFFF;
            byte[] tail = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(tail, crc);
            png.Write(head);
            png.Write(data);
            png.Write(tail);
        }

        /// <summary>
        /// Continues a PNG (IEEE) CRC-32 over the given bytes.
        /// </summary>
        static uint Crc32(uint crc, ReadOnlySpan<byte> data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Reads an 8-bit RGB or RGBA, non-interlaced PNG into this texture, taking its size.
        /// Returns false if the data is not such a PNG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature))
            {
                return false;
            }
            int w = 0, h = 0, bpp = 0;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int length = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos));
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                ReadOnlySpan<byte> body = data.AsSpan(pos + 8, length);
                if (type == "IHDR")
                {
                    w = BinaryPrimitives.ReadInt32BigEndian(body);
                    h = BinaryPrimitives.ReadInt32BigEndian(body.Slice(4));
                    bpp = body[9] == 6 ? 4 : body[9] == 2 ? 3 : 0;
                    if (body[8] != 8 || body[12] != 0)
                    {
                        bpp = 0;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(body);
                }
                pos += 12 + length;
            }
            if (bpp == 0)
            {
                return false;
            }
            idat.Position = 0;
            byte[] raw = new byte[h * (1 + w * bpp)];
            using (ZLibStream zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                zlib.ReadExactly(raw);
            }
            Resize(w, h);
            int stride = w * bpp;
            byte[] prior = new byte[stride], line = new byte[stride];
            for (int row = 0; row < h; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = prior[i], c = i >= bpp ? prior[i - bpp] : 0;
                    int add = filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0
                    };
                    line[i] = (byte)(line[i] + add);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int p = x * bpp;
                    pixels[y * w + x] = new Color(line[p] / 255f, line[p + 1] / 255f, line[p + 2] / 255f,
                        bpp == 4 ? line[p + 3] / 255f : 1f);
                }
                (prior, line) = (line, prior);
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    /// <summary>
    /// A texture cameras render into. Nothing is rendered here, so its pixels stay blank.
    /// </summary>
    public class RenderTexture : Texture
    {
        /// <summary>
        /// The texture ReadPixels reads from.
        /// </summary>
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    /// <summary>
    /// A rectangle of a texture shown as a quad, measured in world units through pixelsPerUnit.
    /// </summary>
    public class Sprite : Object
    {
        Vector2 pivot;
        float pixelsPerUnit;

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// Makes a sprite over rect of texture; pivot is relative to the rect (0.5, 0.5 = centre).
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };

        Vector3 Size => new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);

        /// <summary>
        /// The local box of the sprite, offset so that the pivot is at the origin.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.Scale(new Vector3(0.5f - pivot.x, 0.5f - pivot.y), Size), Size);

        /// <summary>
        /// The four corners, clockwise from the lower left.
        /// </summary>
        public Vector2[] vertices
        {
            get
            {
                Vector3 min = bounds.min, max = bounds.max;
                return new[] { new Vector2(min.x, min.y), new Vector2(min.x, max.y), new Vector2(max.x, max.y), new Vector2(max.x, min.y) };
            }
        }

        /// <summary>
        /// The texture coordinates of the corners, in the order of vertices.
        /// </summary>
        public Vector2[] uv
        {
            get
            {
                float x0 = rect.x / texture.width, y0 = rect.y / texture.height;
                float x1 = (rect.x + rect.width) / texture.width, y1 = (rect.y + rect.height) / texture.height;
                return new[] { new Vector2(x0, y0), new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0) };
            }
        }

        public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };
    }

    /// <summary>
    /// Triangle mesh data.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    /// <summary>
    /// A material: a main texture and named colour properties.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value) => colors[name] = value;

        /// <summary>
        /// The colour set under name, or clear if none was set.
        /// </summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
    }

    /// <summary>
    /// A sound, known by its name and length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>
    /// Layer names: "Default" is 0, other names get numbers from 8 up in the order first asked.
    /// </summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToLayer(string layerName)
        {
            if (!Layers.TryGetValue(layerName, out int layer))
            {
                layer = Layers[layerName] = Layers.Count + 7;
            }
            return layer;
        }
    }

    /// <summary>
    /// How many bones may move each vertex of a skinned mesh.
    /// </summary>
    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }
}
