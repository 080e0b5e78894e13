using UnityEngine;

public class MultidisplayManagerLOSRehab : MonoBehaviour
{
	private string debugPrefixe = "";
  public Color debugColor = new Color(0.5f,0.25f,0f);
	public Transform mainCamera;
	public Transform secondScreenCamera;
	// Start is called before the first frame update
	void Start()
	{
		// Debug color creation
		debugPrefixe = "<color=#" + ColorUtility.ToHtmlStringRGB(debugColor) + "><b>[MultiDisplay]</b></color> ";

		// Activating displays and turning off XR happen only when the setting is present and true.
		if(IsMultidisplayEnabled())
		{
			Debug.Log(debugPrefixe + "Display detected : " + Display.displays.Length);
			// Check if additionnal monitor is availables
			if (Display.displays.Length > 1)
			{
				// Activate it
				Display.displays[1].Activate(Display.displays[1].systemWidth, Display.displays[1].systemHeight, 60);
			}

			// Désactive le mode VR
			UnityEngine.XR.XRSettings.enabled = false;

			// Activate the second screen camera
			secondScreenCamera.gameObject.SetActive(true);

			// Parented with zeroed local transform so the second screen follows the main camera's
			// view.
			secondScreenCamera.SetParent(mainCamera);
			secondScreenCamera.localPosition = Vector3.zero;
			secondScreenCamera.localEulerAngles = Vector3.zero;
			secondScreenCamera.localScale = Vector3.one;

			// Place the HMD camera correctly
			mainCamera.localPosition = new Vector3(0,1.7f,0);
			Debug.Log(debugPrefixe + "Display screen mode!");
		}
		else
		{
			// Deactivate the second screen camera
			secondScreenCamera.gameObject.SetActive(false);
			Debug.Log(debugPrefixe + "Display VR mode!");
		}
	}

	bool IsMultidisplayEnabled()
	{
		try
		{
			// A missing setting or any error while reading it means single-display VR mode.
			if (Settings.Exists("enableSecondScreenDisplay"))
			{
				return Settings.GetBool("enableSecondScreenDisplay");
			}
		}
		catch (System.Exception)
		{
			Debug.Log(debugPrefixe + "Can't check for parameter : enableSecondScreenDisplay");
		}
		return false;
	}
}
