// Stand-in for UnityEngine.TextAsset: a text or binary file loaded through Resources.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        // UTF-8, a leading byte-order mark dropped.
        public string text
        {
            get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
        }
    }
}
