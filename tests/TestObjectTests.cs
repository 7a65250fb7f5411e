/*
 * Starts a game with test objects and checks the test-only actors. Number keys spawn flying and
 * walking test hats that head for the TestPlayer. The axes move the TestPlayer and a Mover, a
 * click on the plane spawns a Fucktus, and t and s fill a probability panel. The test hats' own
 * methods are called directly to check the score changes they cause and the objects they destroy.
 * Play.Live finds the spawned objects by name.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class TestObjectTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh game.
    /// </summary>
    readonly Game game = Play.Start(testObjects: true);
    Transform Scene(string name) => game.scene.transform.Find(name);
    Transform Target => Scene("TestPlayer");

    [Fact]
    public void Key2SpawnsTwoToSixWalkingTestHatsHeadingForTheTarget()
    {
        game.Do("press 2", "wait 0.05");
        var hats = Play.Live("TestSombrero");
        // Pressing 2 spawns between two and six walking test hats at once.
        Assert.InRange(hats.Length, 2, 6);
        var before = hats.Select(h => (h.transform.position - Target.position).magnitude).ToArray();
        game.Do("wait 1");
        for (int i = 0; i < hats.Length; i++)
        {
            // Each walking hat has its flying part switched off and its NavMeshAgent aimed at the
            // target, and after one second it is more than 3 units closer.
            Assert.False(hats[i].GetComponent<TestFlyingSombrero>().enabled);
            Assert.Equal(Target.position, hats[i].GetComponent<NavMeshAgent>().destination);
            Assert.True((hats[i].transform.position - Target.position).magnitude < before[i] - 3f);
        }
    }

    [Fact]
    public void Key1SpawnsAFlyingTestHatThatArcsOntoTheLandingPointAndThenWalks()
    {
        game.Do("press 1", "wait 0.05");
        var hat = Play.Live("TestSombrero").Single();
        var landing = Target.Find("LandingPoint").position;
        float closest = float.MaxValue, highest = 0;
        // Steps about 60 frames a second for at most 300 frames, about 5.1 seconds, and stops as
        // soon as the hat's flying part switches itself off.
        for (int frame = 0; frame < 300 && hat.GetComponent<TestFlyingSombrero>().enabled; frame++)
        {
            game.Do("wait 0.017");
            closest = System.Math.Min(closest, (hat.transform.position - landing).magnitude);
            highest = System.Math.Max(highest, hat.transform.position.y);
        }
        // The arc passes within 0.2 units of the landing point and rises more than 3 units above
        // it.
        Assert.True(closest < 0.2f);
        Assert.True(highest > landing.y + 3);
        // When it lands, the hat hands over to its walking part, which steers toward the target.
        Assert.True(hat.GetComponent<TestSombrero>().enabled);
        Assert.Equal(Target.position, hat.GetComponent<NavMeshAgent>().destination);
        game.Do("wait 8");
        Assert.Equal(Target.position.x, hat.transform.position.x, 1);
        Assert.Equal(Target.position.z, hat.transform.position.z, 1);
    }

    [Fact]
    public void TestPlayerAndMoverMoveWithTheAxes()
    {
        var mover = Scene("Mover");
        game.Do("hold Vertical 1", "wait 1", "release Vertical", "hold Horizontal 0.1", "wait 1", "release Horizontal");
        // Holding Vertical for one second moves both the TestPlayer and the Mover from z 20 to 26,
        // while Horizontal at 0.1 for one second turns them to 15 and 48 degrees.
        Assert.Equal(20f + 6f, Target.position.z, 1);
        Assert.Equal(20f + 6f, mover.position.z, 1);
        Assert.Equal(15f, Target.rotation.eulerAngles.y, 1);
        Assert.Equal(48f, mover.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void AClickOnThePlaneSpawnsAFucktusWhereItHit()
    {
        // Both screen points come from world points at z 30; the one at x 45 lies off the plane
        // and must spawn nothing.
        var screen = Camera.main.WorldToScreenPoint(new Vector3(33, Game.Ground + 0.1f, 30));
        var off = Camera.main.WorldToScreenPoint(new Vector3(45, Game.Ground, 30));
        game.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", off.x, off.y), "press mouse0");
        Assert.Empty(Play.Live("Fucktus"));
        game.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y), "press mouse0");
        var fucktus = Play.Live("Fucktus").Single();
        Assert.Equal(33f, fucktus.transform.position.x, 0);
        Assert.Equal(30f, fucktus.transform.position.z, 0);
        game.Do("wait 0.05");
        // Within 0.05 seconds the Fucktus settles at a height of 7.
        Assert.Contains("Fucktus (33.0, 7.0, 30.0)", game.Show());
    }

    [Fact]
    public void TRunsAThousandRoundsOfTheProbabilityTestAndSASingleOne()
    {
        var panel = game.canvas.transform.Find("ProbabilityTest");
        string Shown(string name) => panel.Find(name).GetComponent<Text>().text;
        // Before any run the panel shows a total of 47.75.
        Assert.Equal("47.75", Shown("TotalProbability"));
        game.Do("press t");
        var counts = Shown("Counts").Split("   ").Select(int.Parse).ToArray();
        Assert.Equal(5, counts.Length);
        // The five counts are separated by three spaces, and each share is its count divided by
        // 10, the percentage of 1000 rounds; a count of 123 shows as 12.3.
        for (int i = 0; i < 5; i++) Assert.Equal((counts[i] / 10f).ToString(), Shown("Share" + (i + 1)));
        // About 47.75 percent of 1000 rounds, roughly 477, should hit, so the sum is checked
        // between 400 and 560.
        Assert.InRange(counts.Sum(), 400, 560);
        Assert.Contains("Counts: " + Shown("Counts"), game.Show());
        game.Do("press s");
        // A single round replaces the counts rather than adding to them, so their sum is 0 or 1.
        Assert.InRange(Shown("Counts").Split("   ").Select(int.Parse).Sum(), 0, 1);
    }

    [Fact]
    public void TheTestHatsOwnCallsDoWhatTheySay()
    {
        game.Do("press 1", "press 1", "press 2", "wait 0.05");
        // The two presses of 1 give the first two live hats, which fly, and the rest walk; the
        // test relies on Live listing them in spawn order.
        var flying = Play.Live("TestSombrero").Take(2).Select(h => h.GetComponent<TestFlyingSombrero>()).ToArray();
        var hats = Play.Live("TestSombrero").Skip(2).Select(h => h.GetComponent<TestFlyingSombrero>()).ToArray();
        var agent = hats[0].GetComponent<NavMeshAgent>();
        hats[0].GetComponent<TestSombrero>().DisableObstacleAvoidence();
        Assert.Equal(ObstacleAvoidanceType.NoObstacleAvoidance, agent.obstacleAvoidanceType);
        // The flying part's EnableObstacleAvoidence leaves avoidance off, and only the walking
        // part's call turns on high-quality avoidance.
        hats[0].EnableObstacleAvoidence();
        Assert.Equal(ObstacleAvoidanceType.NoObstacleAvoidance, agent.obstacleAvoidanceType);
        hats[0].GetComponent<TestSombrero>().EnableObstacleAvoidence();
        Assert.Equal(ObstacleAvoidanceType.HighQualityObstacleAvoidance, agent.obstacleAvoidanceType);
        // SetHatOn puts the hat on the target's LandingPoint as its child and switches off both
        // its agent and its walking part.
        hats[0].SetHatOn();
        Assert.Equal(Target, hats[0].transform.parent);
        Assert.Equal(Target.Find("LandingPoint").position, hats[0].transform.position);
        Assert.False(agent.enabled || hats[0].GetComponent<TestSombrero>().enabled);
        int score = game.manager.score;
        // Running over a flying hat adds 15 points, shows FlatHat and Plop, and destroys the hat.
        flying[0].GetRunOver();
        game.Do("wait 0.05");
        Assert.Equal(score + 15, game.manager.score);
        Assert.Contains("FlatHat", game.Show());
        Assert.Contains("Plop", game.Show());
        Assert.True(flying[0] == null);
        // Arrive takes 5 points off, from +15 to +10, and shows LaCucaracha.
        flying[1].Arrive();
        game.Do("wait 0.05");
        Assert.Equal(score + 10, game.manager.score);
        Assert.Contains("LaCucaracha", game.Show());
        // Die adds the 5 back and destroys the walking hat.
        hats[1].Die();
        game.Do("wait 0.05");
        Assert.Equal(score + 15, game.manager.score);
        Assert.True(hats[1] == null);
        // Each collectable the manager lists is a clone of one of the game's prefabs.
        Assert.All(game.manager.collectableList, c => Assert.Contains(c.name.Replace("(Clone)", ""), game.prefabs.Keys));
    }
}
