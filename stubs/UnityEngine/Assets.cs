// Stand-in for the Unity engine's renderers, assets, particles, animator and audio (no rendering: art is blank).
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Mesh : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
        }
        // Nothing is rendered, so the screen read back is blank and there is nothing to upload.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        /// <summary>
        /// Nothing is emitted; Play and Stop have empty bodies.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) => Console.WriteLine("Animator " + gameObject.name + ": " + name);
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public void Play()
        {
            // Plays no audio and ignores volume; it only prints the object's name.
            Console.WriteLine("Sound: " + gameObject.name);
        }
        public void Stop() { }
    }
}
