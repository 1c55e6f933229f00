/*
 * Wraps a slider and a text label as a loading bar, storing progress inverted in the slider.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Menu
{
    public class LoadingProgressBar : UIBehaviour
    {
        [SerializeField]
        Slider slider;
        [SerializeField]
        Text text;

        public float Progress
        {
            // Progress 0.25 sets the slider to 0.75, and the getter reverses it.
            get { return 1f - slider.value; }
            set { slider.value = 1f - value; }
        }

        public string Text
        {
            get { return text.text; }
            set { text.text = value; }
        }

        public void Clear()
        {
            Progress = 0;
            Text = string.Empty;
        }
    }
}
