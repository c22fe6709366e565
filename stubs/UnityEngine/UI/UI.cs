// Stand-in for the Unity engine: the UI graphics the game's scripts use (UnityEngine.UI).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
