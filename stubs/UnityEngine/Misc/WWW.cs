// Stand-in for Unity's WWW: no network; a file:// URL is read from disk at once. Only what src/ calls.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] data;

        public WWW(string url)
        {
            if (!url.StartsWith("file://")) return;
            var path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (File.Exists(path)) data = File.ReadAllBytes(path);
        }

        public override bool keepWaiting => false;

        public void Dispose() => data = null;

        /// <summary>A PNG's size read from its header; the pixels are not decoded (nothing is drawn). Null for anything else.</summary>
        public Texture2D texture
        {
            get
            {
                if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return null;
                int Int(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
                return new Texture2D(Int(16), Int(20));
            }
        }
    }
}
