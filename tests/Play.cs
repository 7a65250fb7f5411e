/*
 * Test helpers that start a seeded game and run its text commands, failing on the first command
 * that returns text or raises an engine error. Tests run one at a time because the engine's object
 * list and error count are static.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene as the player gets it, and drives it with the example's commands.</summary>
static class Play
{
    public const string NoServer = "http://127.0.0.1:9/";

    public static Game Start(bool testObjects = false, string scoreUrl = NoServer, int seed = 7)
    {
        Random.InitState(seed);
        return new Game(scoreUrl, testObjects);
    }

    public static void Do(this Game game, params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Equal("", game.Execute(command));
            Assert.Equal(0, Engine.errors);
        }
    }

    /// <summary>
    /// Only instantiated copies carry (Clone), so prefabs are left out.
    /// </summary>
    public static GameObject[] Live(string name) => Engine.Objects.Where(o => o.name == name + "(Clone)").ToArray();

    public static GameObject Drop(this Game game, string prefab, Vector3 position)
    {
        var copy = Object.Instantiate(game.prefabs[prefab]);
        copy.transform.position = position;
        return copy;
    }
}
