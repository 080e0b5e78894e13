/*
 * Counts down by frame time while neither the timer nor the game is paused, reports the remaining
 * time each frame, and fills a UI image from 0 to 1 as time runs out. It starts stopped and full
 * at 60 seconds. Launch, Pause, Stop and Relaunch drive it; on reaching zero it pauses itself and
 * fires the end event once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The timer image.")]
    private Image _timerImage;

    [SerializeField]
    [Tooltip("The function executed when the timer is over.")]
    private UnityEngine.Events.UnityEvent _onTimerEnd;

    [SerializeField]
    [Tooltip("The function executed each frame when the timer is running.")]
    private UnityEventFloat _onTimerRunning;

    private float _totalTime = 60;
    private float _remainingTime = 0;
    private bool _paused = true;

    public float TotalTime
    {
        get
        {
            return _totalTime;
        }

        set
        {
            _totalTime = value;
            // Lowering the total clamps the remaining time: 45 s left with a new total of 30
            // leaves 30.
            if (_remainingTime > value)
            {
                _remainingTime = value;
            }

        }
    }

    public float RemainingTime
    {
        get
        {
            return _remainingTime;
        }
    }

    public bool Paused
    {
        get
        {
            return _paused;
        }
    }

    private void Awake()
    {
        Stop();
    }

    private void Update()
    {
        if (_paused) { return; }
        if (Variables.GamePaused) { return; }

        _remainingTime -= Time.deltaTime;
        // Setting _paused makes the end event fire once; the running event still reports 0 on that
        // frame.
        if (_remainingTime <= 0)
        {
            _paused = true;
            _remainingTime = 0;
            _onTimerEnd.Invoke();
        }

        _onTimerRunning.Invoke(_remainingTime);
        UpdateRemainingTimeUI();

    }

    private void UpdateRemainingTimeUI()
    {
        // 15 s left of 60 gives a ratio of 0.25 and a fill of 0.75.
        var ratio = _remainingTime / _totalTime;
        var fillValue = 1 - ratio;
        _timerImage.fillAmount = fillValue;
    }

    public void Launch()
    {
        _paused = false;
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Stop()
    {
        _paused = true;
        _remainingTime = _totalTime;
        UpdateRemainingTimeUI();
    }

    public void Relaunch()
    {
        // Relaunch refills to the full total before running, unlike Launch, which resumes from the
        // remaining time.
        Stop();
        Launch();
    }
}
