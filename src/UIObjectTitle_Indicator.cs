/*
 * Drives a progress indicator made of a gauge label, an optional information label and a slider.
 * Callers either pass text and a fraction directly, or pass a count and a total.
 */
using UnityEngine;

public class UIObjectTitle_Indicator : WeldaNex.SACustomBehaviour
{
	[SerializeField] private UILabel _labelGauge;
	[SerializeField] private UILabel _labelInformation;
	[SerializeField] private UISlider _sliderLoadPercent;

	void Start ()
	{
	}

	public void UpdateTexts (string label, string information, float value)
	{
		_labelGauge.text = label;
		_sliderLoadPercent.value = value;
		if (_labelInformation != null)
			_labelInformation.text = information;

	}

	public void UpdateTexts (int now, int max, string label)
	{
		if (max != 0) {
			// With now 50 and max 200, parc is 0.25, so the gauge reads "50/200(25.0%)". When max
			// is 0, the gauge is blanked rather than divided by zero.
			float parc = (float)now / (float)max;
			_labelGauge.text = now + "/" + max + "(" + (parc * 100).ToString ("0.0") + "%)";
			_sliderLoadPercent.value = parc;
		} else {
			_labelGauge.text = string.Empty;
			_sliderLoadPercent.value = (float)0;
		}
		if (_labelInformation != null) {
			_labelInformation.text = label;
		}
	}
}
