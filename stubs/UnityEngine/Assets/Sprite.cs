// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // In pixels from the rect's bottom-left corner.
        public Vector2 pivot { get; private set; }

        // The pivot is given normalised (0..1 of the rect).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y),
            };
        }
    }
}
