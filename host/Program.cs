using UnityEngine;

/// <summary>
/// The start: builds the game scene, as the engine loads it for a built game, and runs it in real
/// time until Application.Quit. Keys come from the console: space starts or pauses, c recenters.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.Reset();
        SceneBuilder.Build();
        // Nothing is drawn: the console tells when the session plays or pauses.
        Object.FindObjectOfType<VariablesUpdater>().OnGamePausedChanged.AddListener(paused => Debug.Log(paused ? "Session paused" : "Session playing"));
        EngineHost.RunRealTime();
    }
}
