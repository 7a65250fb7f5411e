/*
 * Drives the game through clicks, key presses, held axes and waits, then reads the indented text
 * dump from Show() to check the start, how-to-play and credits screens, pausing and continuing,
 * quitting, the camera zoom and the minimap. Each test starts its own game with Play.Start. The
 * dump indents children by two spaces under their parent, and names in brackets are the entries
 * the tests click by name. Running a game changes what the permanent button and the m key do.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void LaunchShowsTheStartImageAndMenuWithoutContinueOrGamePanel()
    {
        var screen = Play.Start().Show();
        // MainMenu sits two spaces deep with NewGame directly under it, and there is no Play entry
        // before any game has run.
        Assert.Contains("  StartImage\n  MainMenu\n    [NewGame]\n", screen);
        Assert.DoesNotContain("[Play]", screen);
        Assert.DoesNotContain("GamePanel", screen);
        Assert.Contains("cursor: default", screen);
    }

    [Fact]
    public void PermanentButtonPausesAndPlayContinues()
    {
        var game = Play.Start();
        // Pressing 1 after NewGame and waiting 8.2 seconds leaves the clock at 00:08 because it
        // shows whole seconds.
        game.Do("click NewGame", "press 1", "wait 8.2");
        Assert.Contains("Flap", game.Show());
        game.Do("click PermanentButtReaction", "wait 2");
        var screen = game.Show();
        Assert.Contains("  StartImage\n  MainMenu\n    [NewGame]\n    [Play]\n", screen);
        // The pause came at 8.2 seconds and two more seconds have passed, yet the clock still
        // reads 00:08, so time stops while the game is paused.
        Assert.Contains("GamePanel\n    Time: 00:08\n", screen);
        Assert.Contains("cursor: default", screen);
        Assert.Contains("sounds: none", screen);
        // Visiting the how-to-play picture and returning must not drop the paused game, so Play is
        // still offered.
        game.Do("click ShowHowToPlayScreen", "click ShowStartScreen");
        Assert.Contains("[Play]", game.Show());
        game.Do("click Play", "wait 1");
        screen = game.Show();
        // One second of play after continuing moves the clock from 00:08 to 00:09.
        Assert.Contains("Time: 00:09", screen);
        Assert.Contains("Flap", screen);
        Assert.DoesNotContain("MainMenu", screen);
        // A continue right after the pause runs one status loop: the clock counts one second a second.
        game.Do("click PermanentButtReaction", "wait 0.1", "click Play", "wait 4");
        Assert.Contains("Time: 00:13", game.Show());
    }

    [Fact]
    public void PermanentButtonOutsideAGameShowsTheStartScreen()
    {
        var game = Play.Start();
        // With no game running, the permanent button leaves the credits and returns to the start
        // image, and it offers no Play entry.
        game.Do("click ShowCreditsText", "click PermanentButtReaction");
        var screen = game.Show();
        Assert.Contains("StartImage", screen);
        Assert.DoesNotContain("  CreditsText\n", screen);
        Assert.DoesNotContain("[Play]", screen);
    }

    [Fact]
    public void HowToPlayPictureTextAndCreditsScreens()
    {
        var game = Play.Start();
        game.Do("click ShowHowToPlayScreen");
        Assert.Contains("  HowToPlayImage\n    [ShowStartScreen]\n", game.Show());
        Assert.DoesNotContain("MainMenu", game.Show());
        game.Do("click ShowStartScreen", "click ShowHowToPlayText");
        var text = game.canvas.transform.Find("HowToPlayText");
        string shown = text.Find("Text").GetComponent<TMP_Text>().text;
        // The how-to-play text opens with the Briefing heading, and its Steuerung section comes
        // before its Regeln section.
        Assert.StartsWith("<size=150%><b>Briefing</b></size>", shown);
        Assert.True(shown.IndexOf("<b>Steuerung:</b>") < shown.IndexOf("<b>Regeln:</b>"));
        // The dump also prints the contents of a Text child, rich-text tags included.
        Assert.Contains("  HowToPlayText\n    Text: <size=150%><b>Briefing", game.Show());
        game.Do("click ShowStartScreen", "click ShowCreditsText");
        var screen = game.Show();
        Assert.Contains("  CreditsText\n    Text: <size=120%><b>Idee, Leveldesign", screen);
        Assert.Contains("<b>Musik:</b>", screen);
        Assert.DoesNotContain("HowToPlayText", screen);
    }

    [Fact]
    public void EscapeQuits()
    {
        var game = Play.Start();
        game.Do("press escape");
        // Escape sets Engine.quitRequested, so the test can check the quit request without closing
        // anything.
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void CameraFollowsTheCartAndTheWheelZoomsBetween3And12()
    {
        var game = Play.Start();
        game.Do("click NewGame", "hold Vertical 1", "wait 0.5", "release Vertical", "wait 0.5");
        var cart = game.player.transform.position;
        // Holding Vertical for half a second and coasting for another half moves the cart more
        // than 3 units forward in z.
        Assert.True(cart.z > Game.CartStart.z + 3);
        var camera = game.camera.transform.position;
        // At the start the camera follows the cart from 7 units above it and 10.5 units behind it.
        Assert.Equal(cart.y + 7, camera.y, 1);
        Assert.Equal(cart.z - 10.5f, camera.z, 1);
        // A negative wheel value zooms out until the zoom stops at 12, and a positive value zooms
        // in until it stops at 3.
        game.Do("hold Mouse ScrollWheel -1", "wait 0.5");
        Assert.Contains("zoom 12", game.Show());
        game.Do("hold Mouse ScrollWheel 1", "wait 0.5", "release Mouse ScrollWheel");
        Assert.Contains("zoom 3", game.Show());
        // At the smallest zoom the camera sits exactly 3 units above the cart.
        Assert.Equal(game.player.transform.position.y + 3, game.camera.transform.position.y, 1);
    }

    [Fact]
    public void MinimapTogglesWithMWhilePlayingAndItsIconsFollow()
    {
        var game = Play.Start();
        // Pressing m before a game starts does not switch the minimap off, since it shows once
        // NewGame is clicked.
        game.Do("press m");
        game.Do("click NewGame", "wait 0.1");
        var screen = game.Show();
        Assert.Contains("Minimap: you (35.0, 10.0) facing 0 sombrero", screen);
        // Splitting the minimap line on " sombrero (" gives 9 pieces, so the line lists 8
        // sombreros with their positions.
        Assert.Equal(9, screen.Split("Minimap:")[1].Split('\n')[0].Split(" sombrero (").Length);
        game.Do("hold Horizontal 1", "hold Vertical 1", "wait 0.4", "release Horizontal", "release Vertical");
        var cart = game.player.transform;
        // The minimap prints x and z to one decimal, and the facing as 360 minus the cart's y
        // angle, rounded to whole degrees.
        Assert.Contains(string.Format(System.Globalization.CultureInfo.InvariantCulture, "you ({0:0.0}, {1:0.0}) facing {2:0}",
            cart.position.x, cart.position.z, 360 - cart.rotation.eulerAngles.y), game.Show());
        game.Do("press m");
        Assert.DoesNotContain("Minimap", game.Show());
        game.Do("press m");
        Assert.Contains("Minimap", game.Show());
        // The ToggleVisibility button hides the minimap just as m does.
        game.Do("click ToggleVisibility");
        Assert.DoesNotContain("Minimap", game.Show());
    }
}
