// Stand-in for Unity UI's Graphic, Image and Text: values are stored and nothing is drawn. A change
// that would dirty the vertices raises the dirty-vertices callbacks, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;
        [NonSerialized] private Material m_DefaultMaterial;
        [NonSerialized] private UnityAction m_OnDirtyVertsCallback;

        public Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        // Without a material of its own a graphic uses a default one (made per graphic here).
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (m_DefaultMaterial == null)
                {
                    m_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return m_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }

        public void RegisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback += action;
        }

        public virtual void SetAllDirty()
        {
            // Only the vertices are marked dirty here. Unity's SetAllDirty also marks layout and
            // material dirty.
            SetVerticesDirty();
        }

        // Only an active graphic is rebuilt, so only then do the callbacks run.
        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            if (m_OnDirtyVertsCallback != null)
            {
                m_OnDirtyVertsCallback();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                // This setter always raises the callbacks. Unity's setter does so only when the
                // type actually changes.
                m_Type = value;
                SetVerticesDirty();
            }
        }

        // The rect takes the sprite's pixel size.
        public override void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
            {
                return;
            }
            // This uses the sprite rect's size as it is. Unity also divides it by the image's
            // pixelsPerUnit.
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                SetVerticesDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                // This setter, like those of font, fontStyle and alignment, dirties even when the
                // value is unchanged. Unity's Text returns early on an equal value.
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set
            {
                m_FontStyle = value;
                SetVerticesDirty();
            }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set
            {
                m_Alignment = value;
                SetVerticesDirty();
            }
        }

        // The font's glyph texture was rebuilt: the text is rebuilt too.
        public void FontTextureChanged()
        {
            SetAllDirty();
        }
    }
}
