/*
 * Animates the RectTransform's scale from a Stopwatch started in Start: an eased grow from zero to
 * full size over three seconds, then a slow pulse.
 */
using System.Diagnostics;
using UnityEngine;

public class LogoIdleAnimation : MonoBehaviour {
    RectTransform _rectTransform;
    Stopwatch _stopwatch;

    private void Start() {
        _rectTransform = GetComponent<RectTransform>();
        _stopwatch = Stopwatch.StartNew();
        Animation();
    }

    private void Update() {
        Animation();
    }

    private void Animation() {
        if (_rectTransform) {
            _rectTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, ScaleFromTime());
        }
    }

    private float Ease(float x) {
        // Logistic step centred at x = 0.5: Ease(0) ≈ 0.0006, Ease(1) ≈ 0.9994.
        return 1f / (1f + Mathf.Exp((-x + 0.5f) * 15f));
    }

    private float ScaleFromTime() {
        float xTime = (float)_stopwatch.Elapsed.TotalSeconds;
        if(_stopwatch.Elapsed.TotalSeconds < 3) {
            return Ease(xTime / 3f);
        }
        else {
            // At t = 3 this gives cos(0)/40 + 0.975 = 1.0, continuing the ease; afterwards the
            // scale swings between 0.95 and 1.0.
            return (Mathf.Cos(xTime - 3) / 2f / 20f) + (1f - 1f / 20f / 2f);

        }
    }
}
