// Stand-in for Unity (UnityEngine.UI and UnityEngine.SceneManagement): UI pieces that keep their state.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public int fontSize = 14;
        public Color color = new Color(0.2f, 0.2f, 0.2f);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
    }

    /// <summary>The preferred size of the object's Text: half the font size a character, 1.2 a line.</summary>
    public static class LayoutUtility
    {
        static string[] Lines(RectTransform rect, out int fontSize)
        {
            Text text = rect.GetComponent<Text>();
            fontSize = text == null ? 0 : text.fontSize;
            return (text == null || text.text == null ? "" : text.text).Split('\n');
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            int fontSize;
            return Lines(rect, out fontSize).Max(l => l.Length) * fontSize * 0.5f;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            int fontSize;
            return Lines(rect, out fontSize).Length * fontSize * 1.2f;
        }
    }
}
