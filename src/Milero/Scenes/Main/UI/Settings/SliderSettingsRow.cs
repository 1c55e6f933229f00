/*
 * Keeps an integer, clamped to minValue..maxValue, in step with a slider and a text field. Editing
 * either control updates the value and the other control, and the slider's 0..1 range maps
 * linearly onto the bounds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI.Settings
{
	public class SliderSettingsRow : MonoBehaviour
	{
		[SerializeField]
		private Slider slider;

		[SerializeField]
		private InputField input;

		[SerializeField]
		private int minValue;

		[SerializeField]
		private int maxValue;

		private int value;

		[SerializeField]
		private int threshold = 1;

		public int MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				if (minValue != value)
				{
					minValue = value;
					ApplyValueToControls();
				}
			}
		}

		public int MaxValue
		{
			get
			{
				return maxValue;
			}
			set
			{
				if (maxValue != value)
				{
					maxValue = value;
					ApplyValueToControls();
				}
			}
		}

		public int Value
		{
			get
			{
				return value;
			}
			set
			{
				SetValue(value);
				ApplyValueToControls();
			}
		}

		public SliderSettingsRow()
		{
			value = minValue;
		}

		private void Awake()
		{
			input.onValueChanged.AddListener(OnInputValueChanged);
			slider.onValueChanged.AddListener(OnSliderValueChanged);
			// While typing, a parsed number does not rewrite the field, so with bounds 10..100 one
			// can type 3 on the way to 30; ending the edit writes the clamped value back.
			input.onEndEdit.AddListener(delegate
			{
				ApplyValueToControls();
			});
			ApplyValueToControls();
		}

		private void OnInputValueChanged(string text)
		{
			// Detached so that setting the slider does not feed back into the field.
			slider.onValueChanged.RemoveListener(OnSliderValueChanged);
			if (!int.TryParse(text, out var result))
			{
				SetValue(minValue);
				// A lone "-" stays in the field so a negative number can be typed; other
				// unparsable text is replaced with the minimum.
				ApplyValueToControls(string.IsNullOrEmpty(text) || text != "-");
			}
			else
			{
				SetValue(result);
				ApplyValueToControls(alsoInputText: false);
			}
			slider.onValueChanged.AddListener(OnSliderValueChanged);
		}

		private void OnSliderValueChanged(float value)
		{
			input.onValueChanged.RemoveListener(OnInputValueChanged);
			// With bounds 0..360, a threshold of 5 and the slider at 0.51, 183.6 rounds to 184,
			// and integer division snaps it to 180.
			int roundedValue = Mathf.RoundToInt(minValue + (maxValue - minValue) * value);
			SetValue(roundedValue / threshold * threshold);
			ApplyValueToControls(true, alsoSlider: false);
			input.onValueChanged.AddListener(OnInputValueChanged);
		}

		private void SetValue(int value)
		{
			if (this.value != value)
			{
				this.value = Mathf.Clamp(value, minValue, maxValue);
			}
		}

		private void ApplyValueToControls(bool alsoInputText = true, bool alsoSlider = true)
		{
			if (alsoInputText)
			{
				input.text = value.ToString();
			}
			if (alsoSlider)
			{
				slider.value = (float)(value - minValue) / (maxValue - minValue);
			}
		}
	}
}
