/*
 * Tests play itself: driving and flight, the water beam, sombreros and their prices, lives and
 * immunity, and collectables with their timed effects. Each test starts a seeded game, often drops
 * prefab copies right on the cart to make a touch, and checks the manager's fields and the screen
 * text after short waits. Each pickup checked here costs 5 points, and the scores below include
 * that.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Invariant culture keeps a point as the decimal separator in mouse commands on any machine
    /// locale.
    /// </summary>
    static string F(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);

    // As a player does: keeps the mouse on the target while holding the fire button.
    static void ShootAt(Game game, GameObject target, string button = "mouse0")
    {
        game.Do("hold " + button);
        // At most 60 frames of 0.017 s, about one second; the aim is renewed each frame as the hat
        // walks, and the loop stops once its renderer is off.
        for (int i = 0; i < 60 && target.GetComponent<Renderer>().enabled; i++)
        {
            var p = Camera.main.WorldToScreenPoint(target.transform.position);
            game.Do(F($"mouse {p.x} {p.y}"), "wait 0.017");
        }
        game.Do("release " + button);
    }

    /// <summary>
    /// Nearest by straight-line distance to the cart.
    /// </summary>
    static GameObject NearestHat(Game game) =>
        Play.Live("Sombrero").OrderBy(h => (h.transform.position - game.player.transform.position).magnitude).First();

    /// <summary>
    /// Half throttle for 0.5 s carries the cart over 2 units forward with engine pitch 0.50; full
    /// steering for 0.3 s turns it by 20° to 90° and tilts it 15° to 20°.
    /// </summary>
    [Fact]
    public void DrivingTurnsAndTiltsTheCartWithTheEnginePitchAndFFliesQLands()
    {
        var game = Play.Start();
        game.Do("click NewGame", "hold Vertical 0.5", "wait 0.5");
        var cart = game.player.transform;
        Assert.True(cart.position.z > Game.CartStart.z + 2);
        Assert.Contains("Engine (pitch 0.50)", game.Show());
        game.Do("hold Vertical 1", "hold Horizontal 1", "wait 0.3");
        float heading = cart.rotation.eulerAngles.y, tilt = cart.rotation.eulerAngles.z;
        Assert.InRange(heading, 20f, 90f);
        Assert.InRange(tilt, 15f, 20f);
        game.Do("hold Horizontal -1", "wait 0.3");
        // A left tilt reads as 340° to 345° in eulerAngles, so 360 is taken off.
        Assert.InRange(cart.rotation.eulerAngles.z - 360f, -20f, -15f);
        Assert.Contains(" screen (", game.Show().Split('\n').Single(line => line.StartsWith("cart ")));
        game.Do("release Horizontal", "release Vertical", "press f", "wait 5");
        // Five seconds after f the cart holds Ground + FlightHeight, and five after q it is back
        // at Ground, each rounded to whole units.
        Assert.Equal(Game.Ground + Game.FlightHeight, cart.position.y, 0);
        Assert.Contains("flying", game.Show());
        game.Do("press q", "wait 5");
        Assert.Equal(Game.Ground, cart.position.y, 0);
        Assert.Contains("driving", game.Show());
    }

    [Fact]
    public void TheBeamShootsASombreroWhichPaysItsPriceAndLeavesACollectable()
    {
        var game = Play.Start();
        // A probability of 100 makes every shot hat leave a Pilz.
        game.prefabs["Pilz"].GetComponent<Collectable>().spawnProbability = 100f;
        game.Do("click NewGame", "wait 0.2");
        var hat = NearestHat(game);
        ShootAt(game, hat);
        Assert.False(hat.GetComponent<Renderer>().enabled);
        // The beam may hit other hats than the target, so each hidden one counts for 5 points and
        // one Pilz.
        int shot = Play.Live("Sombrero").Count(h => !h.GetComponent<Renderer>().enabled);
        Assert.Equal(100 + 5 * shot, game.manager.score);
        Assert.True(game.manager.waterReserve < 100f);
        var screen = game.Show();
        Assert.Contains("Cloud", screen);
        Assert.Contains("\nPilz (", screen);
        Assert.Equal(shot, Play.Live("Pilz").Length);
        Assert.Contains(Play.Live("Pilz"), p => (p.transform.position - hat.transform.position).magnitude < 0.01f);
        game.Do("wait 3.1");
        // 3.1 s later the hat is destroyed, compares equal to null through the engine's object
        // equality, and is gone from sombreroList.
        Assert.True(hat == null);
        Assert.DoesNotContain(hat, game.manager.sombreroList);
    }

    /// <summary>
    /// Holding space one second spends 12 water, 100 to 88; mouse1 does nothing on land, while in
    /// the sea it fills to 100 with at most 0.4 over, and at (15, Ground, 28) it adds 20 a second,
    /// 50 to 60 in 0.5 s.
    /// </summary>
    [Fact]
    public void ShootingSpendsWaterAndMouse1RefillsOnlyInTheSeaOrAtAWell()
    {
        var game = Play.Start();
        game.Do("click NewGame", "mouse 640 700", "hold space", "wait 1", "release space");
        Assert.Equal(88f, game.manager.waterReserve, 1);
        game.Do("hold mouse1", "wait 0.5", "release mouse1");
        Assert.Equal(88f, game.manager.waterReserve, 1);
        // Backing up for one second brings the cart down to sea level.
        game.Do("hold Vertical -1", "wait 1", "release Vertical", "wait 0.2");
        Assert.Equal(Game.Sea, game.player.transform.position.y, 1);
        game.Do("hold mouse1", "wait 1", "release mouse1");
        Assert.InRange(game.manager.waterReserve, 100f, 100.4f);
        Assert.Contains("Water: 100", game.Show());
        game.manager.waterReserve = 50f;
        game.player.transform.position = new Vector3(15, Game.Ground, 28);
        game.Do("hold mouse1", "wait 0.5", "release mouse1");
        Assert.Equal(60f, game.manager.waterReserve, 1);
    }

    /// <summary>
    /// A flying sombrero lands on the head within 5 s and costs 5 in the next second; a second one
    /// stacks 15 units up in local z and more than 0.5 higher, the landing costs no heart, and
    /// driving into the sea hides both.
    /// </summary>
    [Fact]
    public void FlyingSombrerosStackOnTheHeadCostEachTickAndTheSeaShedsThem()
    {
        var game = Play.Start();
        game.Do("click NewGame", "press 1", "wait 0.2");
        var spawner = game.manager.GetComponent<Spawner>();
        spawner.SpawnFlyingSombrero();
        Assert.Contains("Sombrero green flying price 25", game.Show());
        game.Do("wait 5");
        Assert.Contains("hats on head 1", game.Show());
        int score = game.manager.score;
        game.Do("wait 1");
        Assert.Equal(score - 5, game.manager.score);
        spawner.SpawnFlyingSombrero();
        game.Do("wait 5");
        var hats = game.manager.hatOnSombreros;
        Assert.Equal(2, hats.Count);
        Assert.Equal(15f, hats[1].transform.localPosition.z, 1);
        Assert.True(hats[1].transform.position.y > hats[0].transform.position.y + 0.5f);
        Assert.Equal(1, game.manager.playerLifes);
        game.Do("hold Vertical -1", "wait 1", "release Vertical", "wait 0.2");
        Assert.Contains("hats on head 0", game.Show());
        Assert.All(game.player.GetComponentsInChildren<SombreroBehaviour>(), h => Assert.False(h.GetComponent<Renderer>().enabled));
    }

    /// <summary>
    /// In the Second Level the one sombrero with zero green is red and pays 50, and a normal one 5,
    /// so 55; a flying one adds 25 more, 80 in all.
    /// </summary>
    [Fact]
    public void PriceDependsOnTheSombrero()
    {
        var game = Play.Start();
        game.Do("click NewGame", "press 2", "wait 0.2");
        var red = Play.Live("Sombrero").Single(h => h.GetComponent<Renderer>().material.color.g == 0);
        var normal = Play.Live("Sombrero").First(h => h != red);
        int score = game.manager.score;
        red.GetComponent<SombreroBehaviour>().GetShot();
        normal.GetComponent<SombreroBehaviour>().GetShot();
        Assert.Equal(score + 55, game.manager.score);
        game.manager.GetComponent<Spawner>().SpawnFlyingSombrero();
        Play.Live("Sombrero").Last().GetComponent<SombreroBehaviour>().GetShot();
        Assert.Equal(score + 80, game.manager.score);
    }

    /// <summary>
    /// Shots within a second of a hit are ignored, so the second GetShot does nothing and the third
    /// kills; 105 shows the price of 5 was paid once.
    /// </summary>
    [Fact]
    public void ASombreroNeedingTwoShotsIgnoresShotsForOneSecond()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.2");
        game.manager.currentLevel.normalSombreroMaxShots = 2;
        var hat = NearestHat(game).GetComponent<SombreroBehaviour>();
        hat.GetShot();
        hat.GetShot();
        Assert.True(hat.GetComponent<Renderer>().enabled);
        game.Do("wait 1");
        hat.GetShot();
        Assert.False(hat.GetComponent<Renderer>().enabled);
        Assert.Equal(105, game.manager.score);
    }

    /// <summary>
    /// Four units from its destination the hat arrives within a second and costs 5, 100 to 95; the
    /// Dokument pickup costs another 5, then locks the score for 20 s so the next arrival costs
    /// nothing.
    /// </summary>
    [Fact]
    public void ASombreroReachingItsVillageCostsItsPriceUnlessTheScoreIsLocked()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        var hats = Play.Live("Sombrero").Take(2).ToArray();
        var agent = hats[0].GetComponent<UnityEngine.AI.NavMeshAgent>();
        hats[0].transform.position = agent.destination + new Vector3(4, 0, 0);
        game.Do("wait 1");
        Assert.False(hats[0].GetComponent<Renderer>().enabled);
        Assert.Equal(95, game.manager.score);
        game.Drop("Dokument", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Contains("DokumentPanel\n      DokumentTime: 20", game.Show());
        Assert.Equal(90, game.manager.score);
        hats[1].GetComponent<SombreroBehaviour>().Arrive();
        Assert.Equal(90, game.manager.score);
        game.Do("wait 21");
        Assert.False(game.manager.scoreLock);
        Assert.DoesNotContain("DokumentPanel", game.Show());
    }

    /// <summary>
    /// A sombrero 4 units ahead does not touch; one on the cart takes a heart, and the next one
    /// dropped during immunity takes none while blinking shows in 3 of 7 samples 0.2 s apart.
    /// </summary>
    [Fact]
    public void TouchingASombreroCostsALifeThenSevenTicksOfBlinkingImmunity()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        game.manager.playerLifes = 3;
        game.Drop("Sombrero", game.player.transform.position + new Vector3(0, 0, 4));
        game.Do("wait 0.1");
        Assert.Equal(3, game.manager.playerLifes);
        game.Drop("Sombrero", game.player.transform.position);
        game.Do("wait 0.05");
        Assert.Equal(2, game.manager.playerLifes);
        Assert.Contains("Pain", game.Show());
        var blinks = new System.Collections.Generic.List<bool>();
        game.Drop("Sombrero", game.player.transform.position);
        for (int tick = 0; tick < 7; tick++)
        {
            game.Do("wait 0.2");
            blinks.Add(game.Show().Contains("blinking"));
        }
        Assert.Equal(3, blinks.Count(b => b));
        Assert.DoesNotContain("blinking", game.Show());
        Assert.Equal(2, game.manager.playerLifes);
        Assert.Equal(0, game.manager.playerImmunityTime);
        // Once immunity is back at 0, a fresh touch costs a heart again.
        game.Drop("Sombrero", game.player.transform.position);
        game.Do("wait 0.05");
        Assert.Equal(1, game.manager.playerLifes);
    }

    /// <summary>
    /// The pickup costs 5, 100 to 95; under Tequila, running a sombrero over keeps the heart,
    /// raises the score to 110, hides the hat and shows a FlatHat, and the tilt factor is 100
    /// instead of 20 until the effect ends.
    /// </summary>
    [Fact]
    public void UnderTequilaTheCartRunsSombrerosOverWithStarsAndStrongTilt()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        game.Drop("Tequila", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Equal(95, game.manager.score);
        Assert.Contains("stars", game.Show());
        game.Do("wait 1");
        Assert.Contains("TequilaPanel\n      TequilaTime: 10", game.Show());
        Assert.Equal(100f, game.player.GetComponent<PlayerControl>().zRotFactor);
        var hat = game.Drop("Sombrero", game.player.transform.position);
        game.Do("wait 0.05");
        Assert.Equal(1, game.manager.playerLifes);
        Assert.Equal(110, game.manager.score);
        Assert.False(hat.GetComponent<Renderer>().enabled);
        Assert.Contains("FlatHat", game.Show());
        Assert.Contains("Plop", game.Show());
        game.Do("wait 10.5");
        Assert.DoesNotContain("stars", game.Show());
        Assert.False(game.manager.agentDisable);
        Assert.Equal(20f, game.player.GetComponent<PlayerControl>().zRotFactor);
    }

    /// <summary>
    /// No game is started, yet the dropped Pilz turns 40° a second and after about 10 s leaves a
    /// Cloud one unit above where it stood.
    /// </summary>
    [Fact]
    public void CollectablesTurnAndVanishInACloudAfterTheirLifetime()
    {
        var game = Play.Start();
        var pilz = game.Drop("Pilz", new Vector3(60, 7.5f, 60));
        game.Do("wait 1");
        Assert.Equal(40f, pilz.transform.rotation.eulerAngles.y, 0);
        game.Do("wait 9.1");
        Assert.True(pilz == null);
        Assert.Contains("Cloud (60.0, 8.5, 60.0)", game.Show());
    }

    /// <summary>
    /// With steering reversed, Horizontal -1 turns the cart the way Horizontal 1 does when driving;
    /// a second Pilz raises the time left to between 18 and 20 s, and after 21 s steering and
    /// aberration are back to normal.
    /// </summary>
    [Fact]
    public void PilzReversesSteeringWithAColourFadeInAndOutAndAddsUp()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        var control = game.player.GetComponent<PlayerControl>();
        game.Drop("Pilz", game.player.transform.position);
        game.Do("wait 0.5");
        Assert.Equal(-1f, control.inverseFactor);
        Assert.Contains("color grading on", game.Show());
        Assert.Contains("chromatic aberration on (1.00)", game.Show());
        Assert.Contains("PilzPanel\n      PilzTime: 10", game.Show());
        game.Do("hold Vertical 1", "hold Horizontal -1", "wait 0.3", "release Horizontal", "release Vertical");
        Assert.InRange(game.player.transform.rotation.eulerAngles.y, 20f, 90f);
        game.Drop("Pilz", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.InRange(game.manager.collectableEffects.pilzTime, 18f, 20f);
        game.Do("wait 21");
        Assert.Equal(1f, control.inverseFactor);
        Assert.Contains("chromatic aberration off (0.00)", game.Show());
        Assert.DoesNotContain("PilzPanel", game.Show());
    }

    /// <summary>
    /// Kraut slows to 0.7 with depth of field for 6 s, and Zucker speeds to 1.5 for 10 s;
    /// PermanentButtReaction then NewGame resets Zucker's factor at once and removes its panel
    /// within 1.1 s.
    /// </summary>
    [Fact]
    public void KrautSlowsAndBlursZuckerSpeedsUpAndNewGameResetsThem()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        var control = game.player.GetComponent<PlayerControl>();
        game.Drop("Kraut", game.player.transform.position);
        game.Drop("Zucker", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Equal(0.7f, control.krautSpeedFactor);
        Assert.Equal(1.5f, control.zuckerSpeedFactor);
        Assert.Contains("depth of field on", game.Show());
        Assert.Contains("KrautPanel\n      KrautTime: 6", game.Show());
        Assert.Contains("ZuckerPanel\n      ZuckerTime: 10", game.Show());
        game.Do("wait 7");
        Assert.Equal(1f, control.krautSpeedFactor);
        Assert.Contains("depth of field off", game.Show());
        Assert.Equal(1.5f, control.zuckerSpeedFactor);
        game.Do("click PermanentButtReaction", "click NewGame");
        Assert.Equal(1f, control.zuckerSpeedFactor);
        game.Do("wait 1.1");
        Assert.DoesNotContain("ZuckerPanel", game.Show());
    }

    /// <summary>
    /// Nacho adds a heart but not past 7; Wasser fills half of what is missing, 40 + (100 - 40) / 2
    /// = 70; three pickups at 5 each leave 85.
    /// </summary>
    [Fact]
    public void NachoAddsALifeUpToSevenAndWasserRefillsHalfTheGap()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        game.Drop("Nacho", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Contains("Hearts: 2", game.Show());
        game.manager.playerLifes = 7;
        game.Drop("Nacho", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Equal(7, game.manager.playerLifes);
        game.manager.waterReserve = 40f;
        game.Drop("Wasser", game.player.transform.position);
        game.Do("wait 0.1");
        Assert.Equal(70f, game.manager.waterReserve);
        Assert.Equal(100 - 15, game.manager.score);
        Assert.Contains("Cash", game.Show());
    }

    /// <summary>
    /// Only Wasser can drop, so three deaths give three; with every probability at 0 a death drops
    /// nothing and the list stays at 3.
    /// </summary>
    [Fact]
    public void TheDropIsPickedByTheCollectablesProbabilityRanges()
    {
        var game = Play.Start();
        foreach (var name in new[] { "Pilz", "Nacho", "Tequila", "Dokument", "Kraut", "Zucker", "Wasser" })
            game.prefabs[name].GetComponent<Collectable>().spawnProbability = name == "Wasser" ? 100f : 0f;
        game.Do("click NewGame", "wait 0.1");
        foreach (var hat in Play.Live("Sombrero").Take(3)) hat.GetComponent<SombreroBehaviour>().Die();
        Assert.Equal(3, Play.Live("Wasser").Length);
        Assert.Equal(3, game.manager.collectableList.Count);
        game.prefabs["Wasser"].GetComponent<Collectable>().spawnProbability = 0f;
        game.Do("press 1", "wait 0.2");
        game.manager.GetComponent<Spawner>().SpawnSombreros(1);
        Play.Live("Sombrero").Last().GetComponent<SombreroBehaviour>().Die();
        Assert.Equal(3, game.manager.collectableList.Count);
    }

    /// <summary>
    /// Six units from the cart counts as near, with high quality avoidance; one placed near under
    /// Tequila gets none, and once moved 20 units further out it goes back to medium quality and
    /// leaves the near list, while the first stays.
    /// </summary>
    [Fact]
    public void TheNearZoneTurnsAvoidanceOffUnderTequilaAndOnAgainWhenTheyLeave()
    {
        var game = Play.Start();
        game.Do("click NewGame", "wait 0.1");
        var near = game.player.transform.position + new Vector3(6, 0, 0);
        var calm = game.Drop("Sombrero", near).GetComponent<UnityEngine.AI.NavMeshAgent>();
        game.Do("wait 0.05");
        Assert.Contains(calm.gameObject, game.manager.nearSombreros);
        Assert.Equal(UnityEngine.AI.ObstacleAvoidanceType.HighQualityObstacleAvoidance, calm.obstacleAvoidanceType);
        game.Drop("Tequila", game.player.transform.position);
        var wild = game.Drop("Sombrero", near).GetComponent<UnityEngine.AI.NavMeshAgent>();
        game.Do("wait 0.05");
        Assert.Equal(UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance, wild.obstacleAvoidanceType);
        wild.transform.position = near + new Vector3(20, 0, 0);
        game.Do("wait 0.05");
        Assert.Equal(UnityEngine.AI.ObstacleAvoidanceType.MedQualityObstacleAvoidance, wild.obstacleAvoidanceType);
        Assert.DoesNotContain(wild.gameObject, game.manager.nearSombreros);
        Assert.Contains(calm.gameObject, game.manager.nearSombreros);
    }
}
