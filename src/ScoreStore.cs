/*
 * Keeps an online high-score list and lets a player add a score to it. Start downloads the list as
 * XML from the server into scoreEntries and renders it as TextMeshPro rich text. SaveScoreList
 * takes the name and comment from the input fields and the score from GameManager's showTime, and
 * checks the entry. If allowed, it inserts the entry, sorts the list, trims it and uploads it back
 * as XML. A successful upload triggers a fresh download, which highlights the entry just sent.
 * After a send, further sends are blocked for 100 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class ScoreStore : MonoBehaviour
{
    /// <summary>
    /// Time stamp of the most recent entry, in the same text form stored in the list.
    /// </summary>
    public string entryTime;
    /// <summary>
    /// Base address; the download appends "ScoreList" and the upload appends "Upload".
    /// </summary>
    public string path = "https://projects.example/Projekte/TrumpRider/StreamingAssets/";

    public InputField playerNameInputField;
    public InputField playerCommentInputField;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI warnText;

    public string playerName;
    private int score;
    private string comment;

    private HighScoreList highScore;
    /// <summary>
    /// One entry object is reused for each send; LoadScoreOnline compares its time stamp and name
    /// to find the player's own row.
    /// </summary>
    private ScoreEntry currentStoreEntry;
    private List<ScoreEntry> scoreEntries;

    /// <summary>
    /// Cleared by CleanWindow for 100 seconds after each successful send.
    /// </summary>
    private bool timePermission = true;
    /// <summary>
    /// Maximum number of entries kept; also the rank a new score must reach once the list is full.
    /// </summary>
    private int scoreListLimit = 100;

    private Color highscoreTextColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    private void Start()
    {
        currentStoreEntry = new ScoreEntry();
        LoadHighScoreList();
    }

    public void LoadHighScoreList()
    {
        StartCoroutine(LoadScoreOnline());
    }

    public void SaveScoreList()
    {
        // While the cooldown runs, no input is read and only a notice is shown.
        if (timePermission)
        {
            CachePlayerInput();

            // The time stamp together with the player name is what later marks this entry as the
            // player's own in the rendered list.
            currentStoreEntry.timeStamp = DateTimeOffset.Now.ToString("d.M.yyyy H:mm");
            entryTime = currentStoreEntry.timeStamp;
            currentStoreEntry.playerName = playerName;
            // Fractional seconds are cut off by the int cast, so 83.9 is stored as 83.
            currentStoreEntry.score = (int)GameManager.instance.showTime;
            currentStoreEntry.comment = comment;

            if (CheckEntryPermission())
            {
                // Adds the shared entry object itself, so later edits to currentStoreEntry also
                // change this list item.
                scoreEntries.Add(currentStoreEntry);

                // Sortierung der Highscore Liste

                scoreEntries.Sort((x, y) => y.score.CompareTo(x.score));

                // Beschneiden der Highscore Liste auf die definierte Limitgrenze

                for (int i = scoreListLimit; i < scoreEntries.Count; i++)
                {
                    scoreEntries.Remove(scoreEntries[i]);
                }

                // Upload and cooldown start together; the cooldown does not wait for the upload to
                // succeed.
                StartCoroutine(UploadScoreList());

                StartCoroutine(CleanWindow());
            }
        }
        else
        {
            ShowMessage("Dein Eintrag ist bereits gesendet.");
            return;
        }
    }

    /// <summary>
    /// Checks run in order: name of at least three characters, a positive play time, and then, only
    /// if the list is full, a score that beats an existing entry. Each failure shows its own
    /// message and returns false.
    /// </summary>
    private bool CheckEntryPermission()
    {
        if (playerName.Length >= 3)
        {
            if (GameManager.instance.showTime > 0)
            {
                // Aussetzen des Permission falls die Gesamtanzahl der Einträge bereits den Limit entspricht

                if (scoreEntries.Count >= scoreListLimit)
                {
                    if (CheckBetterScore())
                    {
                        return true;
                    }

                    ShowMessage("Du bist leider nicht unter den Top " + scoreListLimit + "!");
                }
                else
                {
                    return true;
                }
            }
            else
            {
                ShowMessage("Erst spielen, dann eintragen!");
            }
        }
        else
        {
            ShowMessage("Bitte gib deinen Spielernamen ein.");
        }
        return false;
    }

    private void ShowMessage(string message)
    {
        warnText.text = message;
    }

    public void CachePlayerInput()
    {
        playerName = playerNameInputField.text;
        comment = playerCommentInputField.text;
    }

    /// <summary>
    /// True if any stored score is lower than the new one; because the list is kept sorted in
    /// descending order, this comes down to beating the last entry.
    /// </summary>
    private bool CheckBetterScore()
    {
        for (int i = 0; i < scoreEntries.Count; i++)
        {
            if (scoreEntries[i].score < currentStoreEntry.score)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the comment field and the warning, then holds the send permission off for 100
    /// seconds.
    /// </summary>
    private IEnumerator CleanWindow()
    {
        playerCommentInputField.text = string.Empty;
        ShowMessage(string.Empty);

        timePermission = false;
        yield return new WaitForSeconds(100f);
        timePermission = true;       
    }

    /// <summary>
    /// Wraps the current entries in a HighScoreList and serializes it to an XML string with no
    /// declaration line, which is the format LoadScoreOnline reads back.
    /// </summary>
    private string ScoreListToXML()
    {
        HighScoreList scoreList = new HighScoreList();
        scoreList.scoreEntries = scoreEntries;

        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreList));
        XmlWriterSettings settings = new XmlWriterSettings() { OmitXmlDeclaration = true };

        using (TextWriter writer = new StringWriter())
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
            {
                serializer.Serialize(xmlWriter, scoreList);
                return writer.ToString();
            }
        }
    }

    /// <summary>
    /// Downloads and deserializes the list. On a network error it shows the error instead of a
    /// list. If the XML has no entries element, the previous scoreEntries are kept. Each row is
    /// time stamp, name, formatted time and comment, placed in columns with pos tags at 20%, 39%
    /// and 49% of the width.
    /// </summary>
    private IEnumerator LoadScoreOnline()
    {
        WWW www = new WWW(path + "ScoreList");
        yield return www;
        if (www.error != null)
        {
            infoText.text = "Error: " + www.error;
            www.Dispose();
        }
        else
        {
            using (var ms = new MemoryStream(www.bytes))

            {
                XmlSerializer serializer = new XmlSerializer(typeof(HighScoreList));
                HighScoreList highScore = serializer.Deserialize(ms) as HighScoreList;
                if (highScore.scoreEntries != null)
                {
                    scoreEntries = highScore.scoreEntries;
                }
            }

            www.Dispose();

            // Resets the text to a single line-height tag, so each reload replaces the old rows
            // instead of adding to them.
            infoText.text = "<line-height=150%>";

            for (int i = 0; i < scoreEntries.Count; i++)
            {
                // Matches on both time stamp and name, because the time stamp only has minute
                // resolution.
                if (scoreEntries[i].timeStamp == currentStoreEntry.timeStamp &&
                    scoreEntries[i].playerName == currentStoreEntry.playerName)
                {
                    infoText.text += "<color=#CC0000>" + "<size=70%>" + EscapeRichText(scoreEntries[i].timeStamp) + "<pos=20%>"
                                                                                              + "<size=100%>" + EscapeRichText(scoreEntries[i].playerName) + "<pos=39%>"
                                                                                              + TimeFormat(scoreEntries[i].score) + "<size=70%><pos=49%>"
                                                                                              + EscapeRichText(scoreEntries[i].comment) + "\n";
                }
                else
                {
                    infoText.text += "<color=#336666>" + "<size=70%>" + EscapeRichText(scoreEntries[i].timeStamp) + "<pos=20%>"
                                                                                              + "<size=100%>" + EscapeRichText(scoreEntries[i].playerName) + "<pos=39%>" +
                                                                                              TimeFormat(scoreEntries[i].score) + "<size=70%><pos=49%>"
                                                                                              + EscapeRichText(scoreEntries[i].comment) + "\n";
                }
            }
        }
    }

    /// <summary>
    /// Posts the XML as a file field named ScoreList.xml with a text/xml type. When the request
    /// finishes without an error, it reloads the list so the display shows the server's copy.
    /// </summary>
    private IEnumerator UploadScoreList()//Liste wird auf dem Webserver geupdatet
    {
        byte[] scoreData = System.Text.Encoding.UTF8.GetBytes(ScoreListToXML());
        string fileName = "ScoreList.xml";

        WWWForm form = new WWWForm();

        form.AddField("action", "level upload");
        form.AddField("file", "file");

        form.AddBinaryData("file", scoreData, fileName, "text/xml");

        WWW w = new WWW(path + "Upload", form);

        yield return w;

        if (w.error != null)
        {
            ShowMessage("UploadError: " + w.error);
        }
        else
        {
            if (w.uploadProgress == 1 || w.isDone)
            {
                StartCoroutine(LoadScoreOnline());

                
            }
        }

        w.Dispose();
    }

    /// <summary>
    /// Player-typed text is shown inside rich text, so every "&lt;" is wrapped in noparse to stop
    /// it being read as a tag; null becomes an empty string.
    /// </summary>
    private static string EscapeRichText(string value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        return value.Replace("<", "<noparse><</noparse>");
    }

    /// <summary>
    /// Seconds to mm:ss with two digits each: 125 gives "02:05", and 3600 gives "60:00".
    /// </summary>
    private string TimeFormat(int value)
    {
        int minutes = value / 60;
        int seconds = value % 60;

        return minutes.ToString("00") + ":" + seconds.ToString("00");
    }
}
