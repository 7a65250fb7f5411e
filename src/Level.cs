using UnityEngine;

/// <summary>
/// Per-level settings; durations are seconds and spawn rates are sombreros per wave.
/// </summary>
public class Level
{
    public int levelNumber;
    public string levelName;
    public int levelDuration;                   // seconds
    public int minPointsForResolve;
    public int levelMaxTime;                    // seconds
    public GameObject levelCompletedMessage;

    /// <summary>
    /// Whether flying hats appear in this level.
    /// </summary>
    public bool flyingSombreros;                // are there, yes or no?
    public int normalSombreroSpawnRate;         // how many per wave
    public int redSombreroSpawnRate;
    public float normalSombreroSpeed;
    public float redSombreroSpeed;
    public int normalSombreroMaxShots;
    public int redSombreroMaxShots;
    public int normalSombreroPrice;
    public int redSombreroPrice;
}
