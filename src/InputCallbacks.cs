/*
 * Toggles play and pause by invoking the start button's click handlers while the shared paused
 * flag is set, otherwise the pause button's.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InputCallbacks : MonoBehaviour {

    [SerializeField]
    private Button _startButton;
    
    [SerializeField]
    private Button _pauseButton;

    public void OnPlayPauseInput()
    {
        if (Variables.GamePaused)
        {
            _startButton.onClick.Invoke();
        }
        else
        {
            _pauseButton.onClick.Invoke();
        }
    }
	
}
