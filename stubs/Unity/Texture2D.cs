// Stand-in for the Unity engine (UnityEngine): Texture2D as RGBA32 pixels, bottom row first; PNG/JPEG through StbImageSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGBAFloat = 20 }

    public class Texture2D : Texture
    {
        private int W, H;
        private Color32[] Pixels;

        public Texture2D(int width, int height) { Pixels = new Color32[(W = width) * (H = height)]; }
        /// <summary>
        /// Format and mipChain are ignored and pixels stay 8-bit RGBA, unlike Unity, which stores
        /// the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public override int width => W;
        public override int height => H;

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Pixels = new Color32[(W = image.Width) * (H = image.Height)];
            for (int i = 0; i < Pixels.Length; i++)
            {
                var s = ((H - 1 - i / W) * W + i % W) * 4;
                Pixels[i] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new ImageWriter().WritePng(TopDown(Pixels, W, H), W, H, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        // RGBA bytes with the top row first, as image files and decoders have them
        internal static byte[] TopDown(Color32[] pixels, int w, int h)
        {
            var data = new byte[w * h * 4];
            for (int i = 0; i < data.Length / 4; i++)
            {
                var (s, c) = (((h - 1 - i / w) * w + i % w) * 4, pixels[i]);
                (data[s], data[s + 1], data[s + 2], data[s + 3]) = (c.r, c.g, c.b, c.a);
            }
            return data;
        }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void SetPixels32(Color32[] colors) => Array.Copy(colors, Pixels, Pixels.Length);
        public void Apply() { }

        // Copies the source rectangle of Host.ScreenImage (black where there is none) to destX, destY
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var screen = Host.ScreenImage;
            for (int y = 0; y < (int)source.height && destY + y < H; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < W; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    var inside = screen != null && sx < screen.W && sy < screen.H;
                    Pixels[(destY + y) * W + destX + x] = inside ? screen.Pixels[sy * screen.W + sx] : new Color32(0, 0, 0, 255);
                }
            }
        }
    }
}
