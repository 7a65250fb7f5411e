/*
 * Builds the fixed table of game levels in Awake, so other components can read it in their own
 * Start. Five Level objects are created in order and added to levels, so each list index equals
 * its levelNumber. The list and the public level fields are overwritten here, which replaces any
 * Inspector values for them; only the message objects come from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDefs : MonoBehaviour
{
    /// <summary>
    /// Indexed by level number, 0 to 4.
    /// </summary>
    public List<Level> levels;
    public Level level0;
    public Level level1;
    public Level level2;
    public Level level3;
    public Level level4;
    public GameObject level0Message;
    public GameObject level1Message;
    public GameObject level2Message;
    public GameObject level3Message;

    void Awake() {
      levels = new List<Level>();
      level0 = new Level();

      level0.levelNumber = 0;
      level0.levelName = "Beginner Level";
      level0.levelCompletedMessage = level0Message;
      level0.levelDuration = 120;
      // levelMaxTime is cumulative: each level adds its duration to the previous total, giving
      // 120, 250, 430, 610 and 1000610.
      level0.levelMaxTime = level0.levelDuration;
      level0.minPointsForResolve = 300;
      // Level 0 is the only level with flyingSombreros off.
      level0.flyingSombreros = false;
      level0.normalSombreroSpawnRate = 8;
      // The red sombrero rate, speed and price stay 0 in levels 0 and 1 and are first set in level
      // 2.
      level0.redSombreroSpawnRate = 0;
      level0.normalSombreroSpeed = 8f;
      level0.redSombreroSpeed = 0f;
      level0.normalSombreroMaxShots = 1;
      level0.redSombreroMaxShots = 1;
      level0.normalSombreroPrice = 5;
      level0.redSombreroPrice = 0;
      levels.Add(level0);

      level1 = new Level();
      level1.levelNumber = 1;
      level1.levelName = "First Level";
      level1.levelCompletedMessage = level1Message;
      level1.levelDuration = 130;
      // Reads level0's total, so the levels must be built in this order.
      level1.levelMaxTime = level0.levelMaxTime + level1.levelDuration;
      level1.minPointsForResolve = 600;
      level1.flyingSombreros = true;
      level1.normalSombreroSpawnRate = 10;
      level1.redSombreroSpawnRate = 0;
      level1.normalSombreroSpeed = 8f;
      level1.redSombreroSpeed = 0f;
      level1.normalSombreroMaxShots = 1;
      level1.redSombreroMaxShots = 1;
      level1.normalSombreroPrice = 5;
      level1.redSombreroPrice = 0;
      levels.Add(level1);

      level2 = new Level();
      level2.levelNumber = 2;
      level2.levelName = "Second Level";
      level2.levelCompletedMessage = level2Message;
      level2.levelDuration = 180;
      level2.levelMaxTime = level1.levelMaxTime + level2.levelDuration;
      level2.minPointsForResolve = 900;
      level2.flyingSombreros = true;
      level2.normalSombreroSpawnRate = 15;
      level2.redSombreroSpawnRate = 1;
      level2.normalSombreroSpeed = 11f;
      level2.redSombreroSpeed = 16f;
      level2.normalSombreroMaxShots = 1;
      level2.redSombreroMaxShots = 1;
      level2.normalSombreroPrice = 5;
      level2.redSombreroPrice = 50;
      levels.Add(level2);

      level3 = new Level();
      level3.levelNumber = 3;
      level3.levelName = "Third Level";
      level3.levelCompletedMessage = level3Message;
      level3.levelDuration = 180;
      level3.levelMaxTime = level2.levelMaxTime + level3.levelDuration;
      level3.minPointsForResolve = 1200;
      level3.flyingSombreros = true;
      level3.normalSombreroSpawnRate = 20;
      level3.redSombreroSpawnRate = 1;
      level3.normalSombreroSpeed = 11f;
      level3.redSombreroSpeed = 16f;
      level3.normalSombreroMaxShots = 1;
      level3.redSombreroMaxShots = 1;
      level3.normalSombreroPrice = 5;
      level3.redSombreroPrice = 50;
      levels.Add(level3);

      level4 = new Level();
      level4.levelNumber = 4;
      level4.levelName = "Open End Level";
      // The last level has no completion message. Its duration and minPointsForResolve are
      // 1000000, far above the earlier levels.
      level4.levelCompletedMessage = null;
      level4.levelDuration = 1000000;
      level4.levelMaxTime = level3.levelMaxTime + level4.levelDuration;
      level4.minPointsForResolve = 1000000;
      level4.flyingSombreros = true;
      level4.normalSombreroSpawnRate = 60;
      level4.redSombreroSpawnRate = 10;
      level4.normalSombreroSpeed = 14f;
      level4.redSombreroSpeed = 16f;
      level4.normalSombreroMaxShots = 1;
      level4.redSombreroMaxShots = 1;
      level4.normalSombreroPrice = 5;
      level4.redSombreroPrice = 50;
      levels.Add(level4);
    }
}
