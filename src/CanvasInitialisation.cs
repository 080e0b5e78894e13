/*
 * Forces a Canvas layout update once per run; later calls do nothing unless force is true.
 */
using UnityEngine;

public static class CanvasInitialisation
{
    private static bool _canvasForced;

    public static void EnsureCanvasIsUpdated(bool force = false)
    {
        if (_canvasForced && !force)
        {
            return;
        }
        Canvas.ForceUpdateCanvases();
        _canvasForced = true;
    }
}
