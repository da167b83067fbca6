// Stands in for the GifEncoder library: writes an animated GIF of the added frames through ImageSharp.
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace GifEncoder
{
    public class AnimatedGifEncoder
    {
        readonly string path;
        int delay;
        Image<Rgb24> gif;

        public AnimatedGifEncoder(string path)
        {
            this.path = path;
        }

        public void SetDelay(int milliseconds)
        {
            delay = milliseconds;
        }

        public void AddFrame(Texture2D frame)
        {
            Image<Rgb24> picture = frame.pixels.Clone();
            picture.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = delay / 10;
            if (gif == null)
            {
                gif = picture;
                return;
            }
            gif.Frames.AddFrame(picture.Frames.RootFrame);
        }

        public void Finish()
        {
            gif?.SaveAsGif(path);
        }
    }
}
