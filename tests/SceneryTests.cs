/*
 * Drops a Cloud at the cart start and checks that it still exists at 0.9 seconds, is destroyed by
 * 1.1 seconds and leaves the screen dump, and that the Sea turns about one degree a second around
 * y.
 */
using UnityEngine;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void CloudRemovesItselfAfterItsLiveTimeAndTheWaterTurns()
    {
        var game = Play.Start();
        var cloud = game.Drop("Cloud", Game.CartStart);
        var sea = game.scene.transform.Find("Sea");
        game.Wait(0.9f);
        Assert.True(cloud != null);
        game.Wait(0.2f);
        Assert.True(cloud == null);
        Assert.DoesNotContain("Cloud", game.Show());
        float turned = sea.rotation.eulerAngles.y;
        game.Wait(2f);
        Assert.Equal(turned + 2f, sea.rotation.eulerAngles.y, 1);
        Assert.Equal(0, Engine.errors);
    }
}
