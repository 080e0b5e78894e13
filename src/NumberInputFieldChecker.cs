/*
 * Validates the sibling InputField's text as a whole number within the inclusive range _min to
 * _max, tinting its target graphic; the event and recolouring happen only when validity flips.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class NumberInputFieldChecker : MonoBehaviour
{
	#region SeriliazedFields
#pragma warning disable CS0649 // Avoid warning not initialized with [SerilializedFields]

	[SerializeField]
	private int _min;

	[SerializeField]
	private int _max;

	[SerializeField]
	private UnityEventBool CorrectnessChanged = new UnityEventBool();
#pragma warning restore CS0649
	#endregion

	#region Attributes
	private InputField _inputField;
	/// <summary>
	/// Starts false, so Start shows the erroneous colour and no event fires until the text first
	/// becomes valid.
	/// </summary>
	private bool _correctness;
	#endregion

	#region MonoBehaviour Callbacks
	private void Awake()
	{
		_inputField = GetComponent<InputField>();
	}



	private void Start()
	{
		UpdateUIAspect();
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so re-enabling the component does not add a second
		// listener.
		_inputField.onValueChanged.AddListener(OnTextChanged);
	}

	private void OnDisable()
	{
		_inputField.onValueChanged.RemoveListener(OnTextChanged);
	}
	#endregion

	private void OnTextChanged(string text)
	{
		bool isCorrect = false;
		if (int.TryParse(text, out int parsedNumber))
		{
			// With _min 1 and _max 10, "5" passes while "11" or "abc" fails.
			isCorrect = _min <= parsedNumber && parsedNumber <= _max;
		}
		else
		{
			isCorrect = false;
		}

		if (isCorrect != _correctness)
		{
			_correctness = isCorrect;
			CorrectnessChanged.Invoke(isCorrect);
			UpdateUIAspect();
		}
	}

	private void UpdateUIAspect()
	{
		Color aspect;
		if (_correctness)
		{
			aspect = UIConstants.InputField.Color.Normal;
		}
		else
		{
			aspect = UIConstants.InputField.Color.Erroneous;
		}

		_inputField.targetGraphic.color = aspect;
	}
}
