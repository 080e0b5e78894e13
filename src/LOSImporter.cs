using Newtonsoft.Json;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using I2.Loc;
using System.Threading;
using System.Globalization;
using SolviraDevelopment.Parameters;

using LOS;
using SessionContextManagement;
using SessionParameters;

/// <summary>
/// Fills the four reach sliders from the most recent usable LOS session, falling back to
/// theoretical maxima.
/// </summary>
public class LOSImporter : MonoBehaviour
{
	#region Attributes
	private const string _prefix = "<b><color=grey>[LOSImporter]</color></b> ";
	#endregion

	#region SerializeFields

	[Header("LOS parameters name (in French)")]
	[SerializeField]
	private List<LOSParametersScriptableObject> _LOSParametersNameCollection = new List<LOSParametersScriptableObject>();

	[Header("Session informations text")]
	[SerializeField]
	private GameObject _sessionLoading;

	[SerializeField]
	private GameObject _sessionTextContainer;

	[SerializeField]
	private Text _sessionText;

	[SerializeField]
	private GameObject _sessionIncompleteWarning;

	[SerializeField]
	private SliderBlock _capabilityFront;
	[SerializeField]
	private SliderBlock _capabilityRight;
	[SerializeField]
	private SliderBlock _capabilityBack;
	[SerializeField]
	private SliderBlock _capabilityLeft;
	#endregion

	#region Methods

	/// <summary>
	/// Callback called when LOS data has been successfully retrieved.
	/// </summary>
	/// <param name="sessions">The list of found sessions.</param>
	public void OnLOSDataRetrieved(List<Session> sessions)
	{
		// Assign loading session informations text
		_sessionLoading.SetActive(false);
		_sessionTextContainer.SetActive(true);
		// Use english for number formating to avoid comma.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		_sessionText.text = LocalizationManager.GetTranslation("SessionNotFound"); // default text

		if (sessions.Count == 0)
		{
			Debug.Log(_prefix + "No LOS session of this patient has been found.");
			return;
		}

		// Sessions whose parameters cannot be read are dropped; the rest keep their source order.
		IEnumerable<Tuple<Session, Dictionary<int, float>>> sessionsWithCapabilities = sessions
			.Select((aSession) => new Tuple<Session, Dictionary<int, float>>(aSession, ExtractCapabilities(aSession)))
			.Where((aSessionCapabilities) => aSessionCapabilities.Item2 != null);

		// Choose the capabilities from the last session where all capabilties are greater than 0
		Tuple<Session, Dictionary<int, float>> bestSessionCapabilities = sessionsWithCapabilities
			.FirstOrDefault((aSessionCapabilities) => aSessionCapabilities.Item2.Values.All(aCapability => aCapability > 0))
			?? sessionsWithCapabilities.FirstOrDefault(); // fallback if no session has a positive capabilities vector
		Session lastSession = bestSessionCapabilities?.Item1;
		Dictionary<int, float> lastSessionCapabilities = bestSessionCapabilities?.Item2;
		// Set session information text in the UI. If no session was found, the UI does not change.
		if (bestSessionCapabilities != null)
		{
			string dateText;
			CultureInfo dateCulture;
			if (LocalizationManager.CurrentLanguage.Contains("French"))
			{
				// Only the date string is French; the thread keeps the English number format.
				dateCulture = new CultureInfo("fr-FR");
				dateText = "dddd dd MMMM yyyy \"à\" H:mm";
			}
			else
			{
				dateCulture = new CultureInfo("en-US");
				dateText = "dddd, MMMM dd, yyyy \"at\" h:mm tt";
			}
			_sessionText.text = LocalizationManager.GetTranslation("SessionFound") + " " + lastSession.BeginDate.GetValueOrDefault().ToString(dateText, dateCulture);

			// Keys are angles in degrees: 0 right, 90 front, 180 left, 270 back.
			_capabilityFront.SetValue(lastSessionCapabilities[90]);
			_capabilityRight.SetValue(lastSessionCapabilities[0]);
			_capabilityBack.SetValue(lastSessionCapabilities[270]);
			_capabilityLeft.SetValue(lastSessionCapabilities[180]);

			// A zero reach means the direction was not measured, so the incomplete warning is
			// shown.
			if (lastSessionCapabilities.Values.Any((capability) => capability == 0))
			{
				_sessionIncompleteWarning.SetActive(true);
			}
		}
		else
		{
			Debug.LogWarning($"Session capabilities has not been found despite {sessions.Count} LOS sessions has been retrieved.");
		}

		Dictionary<int, SliderBlock> assocCapaSlider = new Dictionary<int, SliderBlock> {
			[0] = _capabilityRight,
			[90] = _capabilityFront,
			[180] = _capabilityLeft,
			[270] = _capabilityBack,
		};

		// Replaces zero or missing directions with the theoretical maximum, running after the
		// values set above.
		foreach (KeyValuePair<int, SliderBlock> anAssoc in assocCapaSlider)
		{
			if(lastSessionCapabilities == null || lastSessionCapabilities[anAssoc.Key] == 0)
			{
				anAssoc.Value.SetValue(Variables.TheoryMaxCapability[anAssoc.Key]);
			}
		}
	}

	/// <summary>
	/// Callback called when LOS data could not be retrieved and returns error code.
	/// </summary>
	public void OnLOSDataRetrievedFailed(int errorCode)
	{
		// Assign loading session informations text
		_sessionLoading.SetActive(false);
		_sessionTextContainer.SetActive(true);

		switch (errorCode)
		{
			case -1:
				Debug.LogWarning(_prefix + "Correct \"gp.lock\" or \"Input.json\" could not be found.");
				break;
			case -2:
				Debug.LogWarning(_prefix + "Input data cannot be retrieved.");
				break;
			case -3:
				Debug.LogWarning(_prefix + "GP Data folder cannot be found.");
				break;
			case -4:
				Debug.LogWarning(_prefix + "Cannot get patient informations.");
				break;
			default:
				// An unknown code throws only after the loading UI has already been switched.
				throw new NotImplementedException(_prefix + $"Unexpected error code: {errorCode}.");
		}
	}
	#endregion

	private Dictionary<int, float> ExtractCapabilities(Session session)
	{
		// Extract MAXEPE by directions.
		Dictionary<int, float> capabilities = new Dictionary<int, float>();
		Dictionary<string, AParameter> parameters = session.OutputValues.SessionParametersManager.ParameterManager.Parameters;

		// Attempt to find a valid set of LOS parameters names using _LOSParametersNameCollection
		IEnumerable<string> MXEPEsName = null;
		IEnumerable<string> MXEsName = null;
		// Uses the first name set the session fully contains; the list order decides priority.
		foreach (LOSParametersScriptableObject LOSParameterName in _LOSParametersNameCollection)
		{
			MXEPEsName = LOSParameterName.GetEPEsParamName(new Directions[]
				{ Directions.Right,
						Directions.Front,
						Directions.Left,
						Directions.Back });

			MXEsName = LOSParameterName.GetMXEsParamName(new Directions[]
				{ Directions.Right,
						Directions.Front,
						Directions.Left,
						Directions.Back });
			if (SessionHasAllParameterNames(parameters, MXEPEsName.Concat(MXEsName)))
			{
				break;
			}
			else
			{
				MXEPEsName = null;
				MXEsName = null;
			}
		}

		// With no match the name lists stay null, and the Select below throws
		// ArgumentNullException, which the handler catches and returns null for.
		if (MXEPEsName == null)
		{
			Debug.LogError(_prefix + $"Session from {session.BeginDate} does not contains valid names for LOS parameters.");
		}

		float[] MXEPEs = new float[] { };
		float[] MXEs = new float[] { };
		try
		{
			// Content that is not a string becomes null, so float.Parse throws
			// ArgumentNullException.
			MXEPEs = MXEPEsName.Select(paramName => float.Parse(parameters[paramName].Content as string)).ToArray();

			MXEs = MXEsName.Select(paramName => float.Parse(parameters[paramName].Content as string)).ToArray();
		}
		catch (ArgumentException e)
		{
			Debug.Log(_prefix + $"The session from {session.BeginDate} may be incomplete.\nCannot parse session from {session.BeginDate} due to an argument exception (details: {e.Message}).");
			return null;
		}
		catch (FormatException e)
		{
			Debug.Log(_prefix + $"The session from {session.BeginDate} may be incomplete.\nCannot parse session from {session.BeginDate} due to a format exception (details: {e.Message}).");
			return null;
		}
		catch (KeyNotFoundException e)
		{
			foreach (string paramName in MXEPEsName.Concat(MXEsName))
			{
				if (!parameters.ContainsKey(paramName))
				{
					Debug.Log(_prefix + $"Session from {session.BeginDate} does not contain parameter \"{paramName}\".");
				}
			}
			return null;
		}
		// Index i follows the Right, Front, Left, Back order, matching angles 0, 90, 180, 270.
		for(int i = 0; i < 4; i++)
        {
			int angle = i * 90;
			// Takes 80% of the measured percentage of the theoretical max, capped at that max; for
			// example 50 gives 0.4 times the max.
			float computedCapa = Mathf.Min(MXEs[i] / 100.0f * 0.8f * Variables.TheoryMaxCapability[angle], Variables.TheoryMaxCapability[angle]);
			capabilities.Add(angle, computedCapa);
        }
		return capabilities;
    }

	/// <summary>
	/// Return true if a the given session contains all the given parameter names.
	/// </summary>
	/// <param name="parameters">The parameters of the session to evaluate.</param>
	/// <param name="parameterNames">The name or names of parameter to be evaluated.</param>
	/// <returns>true if the session contains a parameter with that name, false otherwise.</returns>
	private static bool SessionHasAllParameterNames(Dictionary<string, AParameter> parameters, IEnumerable<string> parameterNames)
	{
		return parameterNames.All(parameterName => parameters.ContainsKey(parameterName));
	}
}
