// Stand-in for the host's effect API: pixels, surfaces and the plug-in information type.
using System;
using System.Drawing;

namespace PaintDotNet
{
    public struct ColorBgra
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;
    }

    public class Surface
    {
        private readonly int width;
        private readonly ColorBgra[] pixels;

        public Surface(int width, int height)
        {
            this.width = width;
            this.pixels = new ColorBgra[width * height];
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(0, 0, width, pixels.Length / width); }
        }

        /// <summary>
        /// This stub checks only the array's bounds, so an x past the width reaches a pixel of the
        /// next row; Paint.NET's Surface throws for coordinates outside the surface.
        /// </summary>
        public ColorBgra this[int x, int y]
        {
            get { return pixels[y * width + x]; }
            set { pixels[y * width + x] = value; }
        }
    }

    public class RenderArgs
    {
        public RenderArgs(Surface surface)
        {
            Surface = surface;
        }

        public Surface Surface { get; }
    }

    public interface IPluginSupportInfo
    {
        string Author { get; }
        string Copyright { get; }
        string DisplayName { get; }
        Version Version { get; }
        Uri WebsiteUri { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginSupportInfoAttribute : Attribute
    {
        public PluginSupportInfoAttribute(Type pluginSupportInfoType)
        {
            PluginSupportInfoType = pluginSupportInfoType;
        }

        // The IPluginSupportInfo type that the host creates to read the information.
        public Type PluginSupportInfoType { get; }

        public string DisplayName { get; set; }
    }
}
