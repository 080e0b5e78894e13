using UnityEngine;
using UnityEngine.UI;
using SolviraDevelopment.Parameters;

/// <summary>
/// Allows for displaying a slider with supplementary fill parts displaying sub ranges ; enabling showing several states simultaneously.
/// </summary>
public class OffsetSliderBlock : SliderBlock
{
	#region Variables and Properties

	/// <summary>
	/// The default/base value of the slider.
	/// </summary>
	public float offsetValue
	{
		get
		{
			return _offsetValue;
		}
		set
		{
			// Clamped to the current range, so the offset value must be set after the range.
			_offsetValue = Mathf.Clamp(value, GetMinValue(), GetMaxValue());
			RecomputeOffsetPercentage();
		}
	}
	[SerializeField]
	[Tooltip("The default neutral value of the slider.")]
	private float _offsetValue;
	private float _offsetPercentage;

	/// <summary>
	/// The left part of the offset fill.
	/// </summary>
	[Tooltip("The left-part fill of the slider.")]
	public RectTransform leftFill;
	/// <summary>
	/// The right part of the offset fill.
	/// </summary>
	[Tooltip("The right-part fill of the slider.")]
	public RectTransform rightFill;
	#endregion

	#region MonoBehaviour Callbacks
	// Start is called before the first frame update
	private void Start()
	{
		UpdateAspectFromValue(GetValue());
	}

	private void OnValidate()
	{
		// Keeps the inspector value in range and refreshes the fills while editing.
		_offsetValue = Mathf.Clamp(_offsetValue, GetMinValue(), GetMaxValue());
		RecomputeOffsetPercentage();
	}
	#endregion

	#region Methods

	/// <summary>
	/// Changes the slider value and updates it's aspect depending on the given value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetSliderValue(float value)
	{
		UpdateAspectFromValue(value);
		base.SetSliderValue(value);
	}

	/// <summary>
	/// Updates the UI aspect depending on the given value.
	/// </summary>
	/// <param name="value">The value depending on which the UI should updated.</param>
	public virtual void UpdateAspectFromValue(float value)
	{
		// Below the offset only the left fill shows, spanning value to offset; above it only the
		// right fill, spanning offset to value.
		if (value < offsetValue)
		{
			rightFill.gameObject.SetActive(false);
			float intermediateValueRatio = Mathf.InverseLerp(GetMinValue(), GetMaxValue(), value);
			leftFill.anchorMin = new Vector2(intermediateValueRatio, leftFill.anchorMin.y);
		}
		else if (value > offsetValue)
		{
			leftFill.gameObject.SetActive(false);
			float intermediateValueRatio = Mathf.InverseLerp(GetMinValue(), GetMaxValue(), value);
			rightFill.anchorMax = new Vector2(intermediateValueRatio, rightFill.anchorMax.y);
		}
		else
		{
			leftFill.gameObject.SetActive(false);
			rightFill.gameObject.SetActive(false);
		}
		// Final visibility is set here in every branch, overriding the SetActive calls above.
		leftFill.gameObject.SetActive(value < offsetValue);
		rightFill.gameObject.SetActive(value > offsetValue);
	}

	/// <summary>
	/// Set the current slider value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetValue(float value)
	{
		UpdateAspectFromValue(value);
		base.SetValue(value);
	}

	/// <summary>
	/// Set the minimum value to the given value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetMinValue(float value)
	{
		base.SetMinValue(value);
		RecomputeOffsetPercentage();
	}

	/// <summary>
	/// Set the maximum value to the given value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetMaxValue(float value)
	{
		base.SetMaxValue(value);
		RecomputeOffsetPercentage();
	}

	/// <summary>
	/// Set the minimum percentage to the given value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetMinPercentageValue(float value)
	{
		base.SetMinPercentageValue(value);
		RecomputeOffsetPercentage();
	}

	/// <summary>
	/// Set the maximum percentage to the given value.
	/// </summary>
	/// <param name="value">The new value to assign.</param>
	public override void SetMaxPercentageValue(float value)
	{
		base.SetMaxPercentageValue(value);
		RecomputeOffsetPercentage();
	}

	/// <summary>
	/// Recomputes the offset percentage based on the current parameters such as <see cref="_offsetValue"/> and the minimum and maximum values.
	/// </summary>
	protected virtual void RecomputeOffsetPercentage()
	{
		// The offset's position in the range sets the shared inner edge of both fills; for example
		// offset 5 in 0..10 gives 0.5.
		_offsetPercentage = Mathf.InverseLerp(GetMinValue(), GetMaxValue(), _offsetValue);
		leftFill.anchorMax = new Vector2(_offsetPercentage, leftFill.anchorMax.y);
		rightFill.anchorMin = new Vector2(_offsetPercentage, rightFill.anchorMin.y);
		UpdateAspectFromValue(GetValue());
	}
	#endregion
}
