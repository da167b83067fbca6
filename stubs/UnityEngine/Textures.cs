// Stands in for Unity's Camera, RenderTexture, Texture2D and ScreenCapture. With no renderer every
// picture stays blank; JPEGs are written through ImageSharp.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        internal Image<Rgb24> pixels;
        public int width => pixels.Width;
        public int height => pixels.Height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            pixels = new Image<Rgb24>(width, height);
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = true)
        {
            pixels = new Image<Rgb24>(width, height);
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            Image<Rgb24> from = RenderTexture.active?.pixels;
            for (int y = 0; from != null && y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    pixels[destX + x, destY + y] = from[(int)source.x + x, (int)source.y + y];
                }
            }
        }

        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            var stream = new MemoryStream();
            pixels.SaveAsJpeg(stream);
            return stream.ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public RenderTexture activeTexture => targetTexture;

        public void Render() { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            // The size is fixed at 1280 by 720 times superSize, where Unity uses the real screen
            // size.
            return new Texture2D(1280 * Math.Max(1, superSize), 720 * Math.Max(1, superSize));
        }
    }
}
