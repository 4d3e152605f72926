// Stand-in for UnityEngine.Texture and Texture2D: the pixels are kept in memory as Color32 rows
// (row 0 at the bottom); nothing is drawn.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        // New size, pixels cleared.
        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            pixels = new Color32[width * height];
            return true;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        // Writes a block of blockWidth x blockHeight pixels, row by row, with its corner at (x, y).
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture rectangle is out of bounds");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * m_Width + x, blockWidth);
            }
        }

        // Uploads to the GPU in Unity; the pixels here are already where they are read.
        public void Apply()
        {
        }
    }
}
