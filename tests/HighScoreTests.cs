using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using Xunit;

public class HighScoreTests : IDisposable
{
    readonly WebApplication server;
    readonly string url;

    public HighScoreTests()
    {
        // Port 0 lets the system pick a free port; the listener is closed again so the server can
        // bind to it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        listener.Stop();
        server = ScoreServer.Build(new[] { "--urls", url });
        server.StartAsync().GetAwaiter().GetResult();
    }

    public void Dispose() => server.StopAsync().GetAwaiter().GetResult();

    void Store(params ScoreEntry[] entries)
    {
        var xml = new MemoryStream();
        // Seeds the server: the list is serialized to XML and posted as the file ScoreList.xml,
        // and any error fails the test at once.
        new XmlSerializer(typeof(HighScoreList)).Serialize(xml, new HighScoreList { scoreEntries = entries.ToList() });
        var form = new WWWForm();
        form.AddBinaryData("file", xml.ToArray(), "ScoreList.xml", "text/xml");
        Assert.Null(new WWW(url + "Upload", form).error);
    }

    /// <summary>
    /// score holds the played time in seconds, shown as mm:ss.
    /// </summary>
    static ScoreEntry Entry(string name, int seconds) => new ScoreEntry { timeStamp = "1.1.2026 10:00", playerName = name, score = seconds, comment = "" };

    /// <summary>
    /// Takes the text between the List: and Warning: lines of the screen.
    /// </summary>
    static string List(Game game) => game.Show().Split("\n    List: ")[1].Split("\n    Warning:")[0];

    /// <summary>
    /// The player's own row is red, #CC0000, while the same row seen from a fresh game gets the
    /// usual #336666; the comment field is cleared after sending.
    /// </summary>
    [Fact]
    public void AGoodEntryIsUploadedAndShownInRedWithThePlayedTimeAndDate()
    {
        var game = Play.Start(scoreUrl: url);
        game.Do("click NewGame", "wait 20", "click ShowHighScoreScreen");
        var screen = game.Show();
        Assert.Contains("PlayedTime: 00:20", screen);
        Assert.Contains("Date: " + DateTimeOffset.Now.ToString("d/M/yyyy "), screen);
        // An empty list shows only the line-height tag.
        Assert.Equal("<line-height=150%>", List(game));
        game.Do("type name Ann", "type comment olé", "click SaveScoreList", "wait 1");
        string stamp = game.manager.GetComponent<ScoreStore>().entryTime;
        Assert.Equal("<line-height=150%><color=#CC0000><size=70%>" + stamp + "<pos=20%><size=100%>Ann<pos=39%>00:20<size=70%><pos=49%>olé\n", List(game));
        Assert.Contains("Comment: []", game.Show());
        var reloaded = Play.Start(scoreUrl: url);
        reloaded.Do("click ShowHighScoreScreen");
        Assert.Contains("<color=#336666><size=70%>" + stamp + "<pos=20%><size=100%>Ann<pos=39%>00:20", List(reloaded));
    }

    /// <summary>
    /// Sending is refused before any game is played, for a two-letter name, and for a second send
    /// until 100 s have passed; an empty Warning line marks success.
    /// </summary>
    [Fact]
    public void SaveRefusesAShortNameNoGameAndASecondSendWithin100Seconds()
    {
        var game = Play.Start(scoreUrl: url);
        game.Do("click ShowHighScoreScreen", "type name Ann", "click SaveScoreList");
        Assert.Contains("Warning: Erst spielen, dann eintragen!", game.Show());
        game.Do("click ShowStartScreen", "click NewGame", "wait 3", "click ShowHighScoreScreen", "type name An", "click SaveScoreList");
        Assert.Contains("Warning: Bitte gib deinen Spielernamen ein.", game.Show());
        game.Do("type name Ann", "click SaveScoreList", "wait 0.1");
        Assert.Contains("Warning: \n", game.Show());
        game.Do("type name Bob", "click SaveScoreList");
        Assert.Contains("Warning: Dein Eintrag ist bereits gesendet.", game.Show());
        Assert.DoesNotContain("Bob", List(game));
        game.Do("wait 100", "click SaveScoreList", "wait 0.1");
        Assert.Contains("Bob", List(game));
    }

    /// <summary>
    /// The seed holds 10 s to 1000 s, longest first with P100 at 16:40; a 5 s game is worse than
    /// the last 10 s and is refused, while 15 s pushes P1 out and lands in the last row, under P2's
    /// 20 s.
    /// </summary>
    [Fact]
    public void AFullListTakesOnlyABetterTimeAndKeepsTheTop100SortedByTime()
    {
        Store(Enumerable.Range(1, 100).Select(i => Entry("P" + i, 10 * i)).ToArray());
        var game = Play.Start(scoreUrl: url);
        game.Do("click NewGame", "wait 5", "click ShowHighScoreScreen", "type name Ann", "click SaveScoreList", "wait 0.1");
        Assert.Contains("Warning: Du bist leider nicht unter den Top 100!", game.Show());
        // The refused attempt does not count as sent, so this second save within 100 s is taken.
        game.Do("click ShowStartScreen", "wait 0.2", "click NewGame", "wait 15", "click ShowHighScoreScreen", "click SaveScoreList", "wait 0.1");
        var rows = List(game).Split('\n');
        // The last row also ends in a newline, so splitting leaves one empty extra element.
        Assert.Equal(100, rows.Length - 1);
        Assert.StartsWith("<line-height=150%><color=#336666><size=70%>1.1.2026 10:00<pos=20%><size=100%>P100<pos=39%>16:40", rows[0]);
        Assert.Contains("Ann<pos=39%>00:15", rows[99]);
        Assert.StartsWith("<color=#CC0000>", rows[99]);
        Assert.Contains("P2<pos=39%>00:20", rows[98]);
        Assert.DoesNotContain(rows, r => r.Contains(">P1<"));
    }

    /// <summary>
    /// A &lt; in a stored name is wrapped in noparse tags, so TextMeshPro shows it as text instead
    /// of reading a bold tag.
    /// </summary>
    [Fact]
    public void NamesAndCommentsCannotBringTheirOwnRichText()
    {
        Store(Entry("<b>Bo", 30));
        var game = Play.Start(scoreUrl: url);
        game.Do("click ShowHighScoreScreen");
        Assert.Contains("<size=100%><noparse><</noparse>b>Bo<pos=39%>00:30", List(game));
    }

    /// <summary>
    /// With the server stopped, the list line shows the request's error instead of rows.
    /// </summary>
    [Fact]
    public async System.Threading.Tasks.Task WithTheServerDownTheScreenShowsTheError()
    {
        await server.StopAsync();
        var game = Play.Start(scoreUrl: url);
        game.Do("click ShowHighScoreScreen");
        Assert.StartsWith("Error: ", List(game));
    }

    /// <summary>
    /// With the same stamp, Bob stays white and Ann, the name typed before saving, turns red, so
    /// the name counts and not the stamp alone; 6000 s prints as 100:00, with minutes going past
    /// 99.
    /// </summary>
    [Fact]
    public void AHighScoreLineFillsItsRowRedForThePlayersOwnEntry()
    {
        var game = Play.Start(scoreUrl: url);
        game.Do("click NewGame", "wait 1", "click ShowHighScoreScreen", "type name Ann", "click SaveScoreList");
        var row = new GameObject("Row");
        var line = row.AddComponent<HighScoreLine>();
        var fields = new[] { row.AddComponent<TextMeshProUGUI>(), row.AddComponent<TextMeshProUGUI>(), row.AddComponent<TextMeshProUGUI>(), row.AddComponent<TextMeshProUGUI>() };
        (line.timeStampField, line.playerNameField, line.scoreField, line.commentField) = (fields[0], fields[1], fields[2], fields[3]);
        string stamp = game.manager.GetComponent<ScoreStore>().entryTime;
        line.Fill(stamp, "Bob", 6000, "hi");
        Assert.Equal(new[] { stamp, "Bob", "100:00", "hi" }, fields.Select(f => f.text));
        Assert.All(fields, f => Assert.Equal(Color.white, f.color));
        line.Fill(stamp, "Ann", 135, "");
        Assert.Equal("02:15", fields[2].text);
        Assert.All(fields, f => Assert.Equal(Color.red, f.color));
    }
}
