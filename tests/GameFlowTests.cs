/*
 * Tests the game's flow from the main menu through the levels to game over. Each test drives a
 * fresh Game from Play with text commands, then checks the text that Show returns and the
 * manager's fields. Every start uses the same seed, so spawn positions and waves repeat from run
 * to run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GameFlowTests
{
    /// <summary>
    /// Each new sombrero must stand within 0.5 units of one of these three points.
    /// </summary>
    static readonly Vector3[] spawnPoints = { new Vector3(40.5f, 7.5f, 25.6f), new Vector3(17.2f, 7.5f, 13.6f), new Vector3(58, 7.5f, 12) };
    /// <summary>
    /// The four places a sombrero's agent may be sent to.
    /// </summary>
    static readonly Vector3[] villages = { new Vector3(108.7f, 7f, 103.53f), new Vector3(169.82f, 7f, 169.92f), new Vector3(175f, 7f, 41), new Vector3(32, 7f, 175f) };

    /// <summary>
    /// Straight-line gap between the agent and its destination, not the path length still to walk.
    /// </summary>
    static float DistanceLeft(NavMeshAgent agent) => (agent.destination - agent.transform.position).magnitude;

    /// <summary>
    /// Beginner Level starts with 8 sombreros that each close 8 units a second; Assert.Equal with
    /// precision 0 rounds both sides, so a gap of 30.0 falling to 22.4 passes as 22.
    /// </summary>
    [Fact]
    public void NewGameStartsTheBeginnerLevelAndSombrerosWalkToTheVillages()
    {
        var game = Play.Start();
        game.Do("click NewGame");
        var screen = game.Show();
        foreach (var shown in new[] { "Time: 00:00", "Level: Beginner Level", "Score: 100", "Sombreros: 8", "Water: 100", "Hearts: 1", "cursor: MousePointer" })
            Assert.Contains(shown, screen);
        var hats = Play.Live("Sombrero");
        Assert.Equal(8, hats.Length);
        Assert.All(hats, h => Assert.Contains(spawnPoints, p => (p - h.transform.position).magnitude < 0.5f));
        var agents = hats.Select(h => h.GetComponent<NavMeshAgent>()).ToArray();
        var before = agents.Select(DistanceLeft).ToArray();
        game.Wait(1f);
        for (int i = 0; i < agents.Length; i++)
        {
            Assert.Contains(agents[i].destination, villages);
            Assert.Equal(before[i] - 8f, DistanceLeft(agents[i]), 0);
        }
    }

    /// <summary>
    /// The waits add up to 5.3 s yet the clock reads 00:03, so it stops once the message board
    /// opens at about 3.3 s, and no sombrero replaces the one that left while the board is up.
    /// </summary>
    [Fact]
    public void ReachingThePointsShowsTheLevelMessageAndTheNextLevelHasFlyingSombreros()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        // The hat leaves the list 3 s later, so the level's last tick finds fewer than 8.
        Play.Live("Sombrero")[0].GetComponent<SombreroBehaviour>().Disappear();
        game.Do("wait 3");
        game.manager.score = 300;
        game.Do("wait 0.2");
        var screen = game.Show();
        Assert.Contains("  MessageBoard\n    Level0Message\n    [ContinueWithNextLevel]\n", screen);
        game.Do("wait 2");
        Assert.Contains("Time: 00:03", game.Show());
        Assert.Contains("Score: 300", game.Show());
        Assert.Equal(7, Play.Live("Sombrero").Length);
        game.Do("click ContinueWithNextLevel", "wait 0.1");
        Assert.Contains("Level: First Level", game.Show());
        Assert.DoesNotContain("MessageBoard", game.Show());
        game.Do("wait 5");
        Assert.Contains("Sombrero green flying price 25", game.Show());
    }

    /// <summary>
    /// With showTime at 119.7 the end falls between two steps: at 119.9 the level still runs, at
    /// 120.1 its message shows.
    /// </summary>
    [Fact]
    public void LevelEndsWhenItsTimeIsUp()
    {
        var game = Play.Start();
        game.Do("click NewGame");
        game.manager.showTime = 119.7f;
        game.Do("wait 0.2");
        Assert.DoesNotContain("MessageBoard", game.Show());
        game.Do("wait 0.2");
        Assert.Contains("  MessageBoard\n    Level0Message\n", game.Show());
    }

    [Fact]
    public void NumberKeysSwitchTheLevel()
    {
        var game = Play.Start();
        // The wave spawns on the tick at the end of the wait, and the pause comes before its Start.
        game.Do("click NewGame", "press 2", "wait 0.167", "click PermanentButtReaction", "click Play");
        Assert.Contains("Level: Second Level", game.Show());
        Assert.Contains("Sombrero red walking price 50", game.Show());
        // 8 left from the Beginner wave, then the Second Level's 15 and one more, which walks
        // faster below.
        Assert.Equal(8 + 15 + 1, game.manager.sombreroList.Count);
        var wave = game.manager.sombreroList.Skip(8).Select(h => h.GetComponent<NavMeshAgent>()).ToArray();
        void WalkTheLevelsSpeeds()
        {
            var before = wave.Select(DistanceLeft).ToArray();
            game.Do("wait 1");
            for (int i = 0; i < wave.Length; i++)
                Assert.Equal(before[i] - (i < 15 ? 11f : 16f), DistanceLeft(wave[i]), 0);
        }
        WalkTheLevelsSpeeds();
        // Going through PermanentButtReaction and back with Play must leave those speeds as they
        // were.
        game.Do("click PermanentButtReaction", "click Play");
        WalkTheLevelsSpeeds();
        game.Do("press 4", "wait 0.2");
        Assert.Contains("Level: Open End Level", game.Show());
        game.Do("press 0", "wait 0.2");
        Assert.Contains("Level: Beginner Level", game.Show());
    }

    [Fact]
    public void LosingTheLastLifeEndsTheGameWithTrumpetFucktusAndTheScreenLater()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        game.Drop("Sombrero", game.player.transform.position);
        game.Do("wait 0.2");
        var screen = game.Show();
        Assert.Contains("Hearts: 0", screen);
        Assert.True(screen.Contains("DrunkTrumpet") || screen.Contains("Lose"));
        var fucktus = Play.Live("Fucktus").Single();
        // With the printed position (35.0, 7.0, 20.0) this puts CartStart at x 35 and z 10.
        Assert.Equal(Game.CartStart.z + 10, fucktus.transform.position.z, 1);
        Assert.Equal(Game.CartStart.x, fucktus.transform.position.x, 1);
        Assert.Contains("Fucktus (35.0, 7.0, 20.0)", screen);
        Assert.DoesNotContain("GameOverImage", screen);
        // The game over screen waits about two seconds while Fucktus grows to about twice its
        // scale and its Stinki child stretches.
        game.Do("wait 1");
        Assert.True(fucktus.transform.localScale.x >= 1.9f);
        Assert.True(fucktus.transform.Find("Stinki").localScale.z > 0.5f);
        game.Do("wait 1");
        screen = game.Show();
        Assert.Contains("  GameOverImage\n  MainMenu\n    [NewGame]\n", screen);
        Assert.DoesNotContain("[Play]", screen);
    }

    /// <summary>
    /// Three hats on the head cost 5 each in one second, 100 to 85; from 2 the next cost leaves the
    /// score at 0, not at 2 - 15 = -13, and game over follows.
    /// </summary>
    [Fact]
    public void EachTickHatsOnTheHeadCostAndAScoreOfZeroEndsTheGame()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        var hats = Play.Live("Sombrero").Take(3).Select(h => h.GetComponent<SombreroBehaviour>()).ToArray();
        foreach (var hat in hats) hat.SetHatOn();
        game.Do("wait 1");
        Assert.Equal(100 - 5 * 3, game.manager.score);
        game.manager.score = 2;
        game.Do("wait 0.2");
        Assert.Contains("Score: 0", game.Show());
        game.Do("wait 2");
        Assert.Contains("GameOverImage", game.Show());
    }

    /// <summary>
    /// Three arrivals at 5 each give 85 while the counter still reads 8, since the hats stay listed
    /// for 3 s; then 5 remain and the tick adds a full wave of 8, 13 in all.
    /// </summary>
    [Fact]
    public void ArrivalsCostTheirPriceAndTheTickSpawnsAgainBelowTheRate()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        foreach (var hat in Play.Live("Sombrero").Take(3)) hat.GetComponent<SombreroBehaviour>().Arrive();
        game.Do("wait 0.1");
        Assert.Contains("Score: 85", game.Show());
        Assert.Contains("Sombreros: 8", game.Show());
        game.Do("wait 3.2");
        Assert.Equal(5 + 8, game.manager.sombreroList.Count);
    }
}
