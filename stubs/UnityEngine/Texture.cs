// Stand-in for the Unity engine: textures, assets that hold their size, settings and (Texture2D) pixels; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;
        private FilterMode m_FilterMode = FilterMode.Bilinear;

        internal Texture()
        {
        }

        internal Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }
    }

    public class Texture2D : Texture
    {
        // The pixels, row by row from the bottom; all clear (0, 0, 0, 0) until set.
        private Color32[] pixels;

        private Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            pixels = new Color32[width * height];
        }

        /// <summary>A copy of every pixel.</summary>
        public Color32[] GetPixels32()
        {
            if (pixels == null || pixels.Length != width * height)
            {
                pixels = new Color32[width * height];
            }

            return (Color32[])pixels.Clone();
        }

        /// <summary>Sets every pixel; the array must hold width * height colours.</summary>
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != width * height)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }

            pixels = (Color32[])colors.Clone();
        }

        /// <summary>Uploads the pixels to the graphics card; there is none here, the pixels stay as set.</summary>
        public void Apply(bool updateMipmaps = true)
        {
        }
    }

    public class RenderTexture : Texture
    {
        private int m_AntiAliasing = 1;
        [NonSerialized] internal bool created;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height)
        {
        }

        public int antiAliasing
        {
            get { return m_AntiAliasing; }
            set { m_AntiAliasing = value; }
        }

        /// <summary>Makes the texture's (here imaginary) storage; true, as it always can.</summary>
        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }
    }
}
