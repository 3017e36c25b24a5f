// Stand-in for Unity's UI, EventSystems and TextMesh Pro components (UnityEngine.UI,
// UnityEngine.EventSystems, TMPro): they hold sprite, text and enabled; nothing is
// drawn, and a text's preferred height is its line count times a fixed line height.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public float preferredHeight { get { return TMPro.TMP_Text.LineHeight(text); } }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object, IPlaceholderArt
    {
        Material material_;

        public Material material
        {
            get
            {
                if (material_ == null) material_ = new Material { name = name + " Material" };
                return material_;
            }
        }
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text = string.Empty;
        public TMP_FontAsset font;
        public Material fontSharedMaterial;

        public float preferredHeight { get { return LineHeight(text); } }

        internal static float LineHeight(string text)
        {
            return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * 20f;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
