/*
 * Publishes the most recently awakened instance as GameManager.Instance, resets the game variables
 * and starts paused. Elapsed time grows only while unpaused. Once it exceeds a positive
 * Variables.session_duration, the application is asked to quit a single time.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }
    private static GameManager _instance;

    [SerializeField]
    private VariablesUpdater _variablesUpdater;
    public float _elapsedTime = 0;
    private bool _quitTriggered = false;

    public void Awake()
    {
        _instance = this;

        Variables.ResetGame();

        _variablesUpdater.GamePaused = true;
        _elapsedTime = 0;
    }

    public void Pause()
    {
        _variablesUpdater.GamePaused = true;
    }

    public void Play()
    {
        // Play restores the normal time scale. Pause only sets the flag, and that flag alone is
        // what stops elapsed time from growing.
        Time.timeScale = 1;
        _variablesUpdater.GamePaused = false;
    }

    private void Update()
    {
        if (!_variablesUpdater.GamePaused)
        {
            _elapsedTime += Time.deltaTime;

            if (!_quitTriggered && Variables.session_duration > 0 && _elapsedTime > Variables.session_duration)
            {
                _quitTriggered = true;
                Application.Quit();
            }

        }
    }
}
