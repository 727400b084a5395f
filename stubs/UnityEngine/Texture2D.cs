// Stand-in for the Unity engine: UnityEngine.Texture2D (size from the loaded image, the loaded bytes kept;
// PNG encoding of those bytes or of a blank image).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private static Texture2D white;
        private static uint[] crcTable;

        private byte[] image;           // the bytes LoadImage was given (PNG or JPG)
        private bool imageIsPng;
        private byte fill;              // 0: transparent black, 255: opaque white

        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            SetSize(width, height);
        }

        /// <summary>
        /// The mipChain argument is ignored and no mipmaps exist, unlike Unity; only the format is
        /// kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, height);
            format = textureFormat;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4);
                    white.name = "UnityWhite";
                    white.fill = 255;
                }
                return white;
            }
        }

        // Reads the size from a PNG or JPG header and keeps the bytes. Anything else fails and leaves
        // Unity's 8x8 "broken image" size, as Unity does.
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity, no pixels are decoded here, and format is left as it was, whereas
            // Unity may change it to suit the loaded image.
            int w, h;
            if (data != null && TryPngSize(data, out w, out h))
            {
                imageIsPng = true;
            }
            else if (data != null && TryJpgSize(data, out w, out h))
            {
                imageIsPng = false;
            }
            else
            {
                image = null;
                SetSize(8, 8);
                return false;
            }
            image = (byte[])data.Clone();
            SetSize(w, h);
            return true;
        }

        // The loaded PNG as it was, else a PNG of the texture's size in its blank color.
        public byte[] EncodeToPNG()
        {
            if (image != null && imageIsPng)
                return (byte[])image.Clone();
            // Unity encodes the texture's actual pixels; here a JPG-loaded or constructed texture
            // gives a uniform image, transparent black unless it is whiteTexture.
            return EncodeBlankPng(Math.Max(1, width), Math.Max(1, height), fill);
        }

        internal static bool TryPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != 0x50 || d[2] != 0x4E || d[3] != 0x47)
                return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return w > 0 && h > 0;
        }

        internal static bool TryJpgSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                byte marker = d[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += 2;
                    continue;
                }
                int len = (d[i + 2] << 8) | d[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }

        private static byte[] EncodeBlankPng(int w, int h, byte value)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            byte[] ihdr = new byte[13];
            WriteBE(ihdr, 0, w);
            WriteBE(ihdr, 4, h);
            ihdr[8] = 8;    // bit depth
            ihdr[9] = 6;    // RGBA
            WriteChunk(png, "IHDR", ihdr);

            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int i = 1; i < row.Length; i++)
                    row[i] = value;
                for (int y = 0; y < h; y++)
                    z.Write(row, 0, row.Length);
            }
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBE(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBE(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBE(crc, 0, (int)Crc32(body));
            s.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
