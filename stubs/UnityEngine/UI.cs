// Stand-in for Unity's UI components: only the members the game calls. Unity is not rebuilt.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Outline : Behaviour
    {
    }

    /// <summary>
    /// The value is kept between minValue and maxValue.
    /// </summary>
    public class Slider : Behaviour
    {
        private float m_Value;
        private float m_MinValue;
        private float m_MaxValue = 1;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }
    }
}
