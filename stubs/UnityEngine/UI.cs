// Stand-in for the Unity engine's UI: the text and slider that the scripts set. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        float current;

        // Kept between minValue and maxValue.
        public float value
        {
            get => current;
            set => current = System.Math.Clamp(value, minValue, maxValue);
        }
    }
}
