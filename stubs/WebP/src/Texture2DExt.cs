// Stand-in for the unity.webp package: makes a texture from WebP data. The engine stand-in has no
// renderer, so, as for its PNG and JPEG loading, the size is read from the file and the pixels stay blank.
using System;
using UnityEngine;

namespace WebP
{
    public enum Error
    {
        Success,
        InvalidHeader,
    }

    public static class Texture2DExt
    {
        /// <summary>Returns null with InvalidHeader when the data is not a WebP image.</summary>
        public static Texture2D CreateTexture2DFromWebP(byte[] lData, bool lMipmaps, bool lLinear, out Error lError,
            Func<int, int, Tuple<int, int>> scalingFunction = null, bool makeNoLongerReadable = true)
        {
            if (!TryReadSize(lData, out int width, out int height))
            {
                lError = Error.InvalidHeader;
                return null;
            }

            if (scalingFunction != null)
            {
                Tuple<int, int> scaled = scalingFunction(width, height);
                width = scaled.Item1;
                height = scaled.Item2;
            }

            lError = Error.Success;
            return new Texture2D(width, height, TextureFormat.RGBA32, lMipmaps);
        }

        /// <summary>Reads the canvas size of a RIFF/WEBP file from its first chunk (VP8, VP8L or VP8X).</summary>
        private static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null || d.Length < 30 || !Tag(d, 0, "RIFF") || !Tag(d, 8, "WEBP")) return false;
            if (Tag(d, 12, "VP8 "))
            {
                if (d[23] != 0x9D || d[24] != 0x01 || d[25] != 0x2A) return false;
                width = (d[26] | d[27] << 8) & 0x3FFF;
                height = (d[28] | d[29] << 8) & 0x3FFF;
            }
            else if (Tag(d, 12, "VP8L"))
            {
                if (d[20] != 0x2F) return false;
                int bits = d[21] | d[22] << 8 | d[23] << 16 | d[24] << 24;
                width = (bits & 0x3FFF) + 1;
                height = ((bits >> 14) & 0x3FFF) + 1;
            }
            else if (Tag(d, 12, "VP8X"))
            {
                width = (d[24] | d[25] << 8 | d[26] << 16) + 1;
                height = (d[27] | d[28] << 8 | d[29] << 16) + 1;
            }

            return width > 0 && height > 0;
        }

        private static bool Tag(byte[] d, int at, string tag)
        {
            for (int i = 0; i < 4; i++)
            {
                if (d[at + i] != tag[i]) return false;
            }

            return true;
        }
    }
}
