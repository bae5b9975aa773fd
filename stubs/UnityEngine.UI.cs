// Stand-in for Unity's UI controls (UnityEngine.UI): plain values that the host shows and sets;
// nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
        internal bool filled;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Plain field here; Unity's Slider clamps the value to its range and raises
        /// onValueChanged.
        /// </summary>
        public float value;
    }

    public class Dropdown : Selectable
    {
        public List<OptionData> options = new List<OptionData>();

        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }
    }
}
