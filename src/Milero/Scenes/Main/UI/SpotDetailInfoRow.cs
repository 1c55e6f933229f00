/*
 * A caption and description row whose texts are read and written through Caption and Description.
 * When its optional description button is pressed, it raises DescriptionClicked with itself as the
 * argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotDetailInfoRow : MonoBehaviour
    {
        [SerializeField]
        private Button descriptionTextButton;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Text captionText;

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscribers does not hit a
        /// null delegate.
        /// </summary>
        public event Action<SpotDetailInfoRow> DescriptionClicked = (a) => { };

        public string Description
        {
            get { return descriptionText.text; }
            set { descriptionText.text = value; }
        }

        public string Caption
        {
            get { return captionText.text; }
            set { captionText.text = value; }
        }

        private void Awake()
        {
            // The button is optional; without one, DescriptionClicked is never raised.
            if (descriptionTextButton != null)
            {
                descriptionTextButton.onClick.AddListener(OnDescriptionClick);
            }
        }

        private void OnDescriptionClick()
        {
            DescriptionClicked(this);
        }
    }
}
