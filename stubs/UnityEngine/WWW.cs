// Stand-in for the Unity engine's WWW download: https://host/path is read from <UNITY_WWW_FOLDER or www beside the program>/host/path.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum ThreadPriority { Low, Normal }

    public class WWW : CustomYieldInstruction
    {
        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// The file is read synchronously in the constructor, so there is never anything to wait
        /// for; Unity's WWW downloads in the background and keeps waiting until it finishes.
        /// </summary>
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            this.url = url;
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https"))
            {
                error = "Unsupported URL";
                return;
            }
            string folder = Environment.GetEnvironmentVariable("UNITY_WWW_FOLDER");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(AppContext.BaseDirectory, "www");
            string file = Path.Combine(folder, u.Host, Uri.UnescapeDataString(u.AbsolutePath).TrimStart('/'));
            if (File.Exists(file)) bytes = File.ReadAllBytes(file);
            else error = "404 Not Found";
        }

        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        /// <summary>A new texture each read, sized from the PNG header (1x1 for anything else).</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                int w = png ? BE(16) : 1, h = png ? BE(20) : 1;
                return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }

        int BE(int i) => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
    }
}
