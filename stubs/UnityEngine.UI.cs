// Stand-in for Unity's UI components (UnityEngine.UI): the values that the project's scripts set and read.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Slider : Component
    {
        float current;

        /// <summary>
        /// Held between the slider's minimum 0 and maximum 1.
        /// </summary>
        public float value
        {
            get { return current; }
            set { current = value < 0 ? 0 : value > 1 ? 1 : value; }
        }
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}
