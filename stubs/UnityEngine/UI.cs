// Stand-in for the Unity engine's Canvas and UnityEngine.UI components (state only: nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Unity also has SpriteSwap and Animation transitions.
        /// </summary>
        public enum Transition { None, ColorTint }
        public Transition transition { get; set; } = Transition.ColorTint;
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }
}
