// Stand-in for UnityEngine.Font: a named font; no glyphs.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname);
        }
    }
}
