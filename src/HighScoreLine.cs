/*
 * Fills one row of the high-score table. The row turns red when it is the current player's own
 * entry, matched by timestamp and name against ScoreStore.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HighScoreLine : MonoBehaviour
{
  public TextMeshProUGUI timeStampField;
  public TextMeshProUGUI playerNameField;
  public TextMeshProUGUI scoreField;
  public TextMeshProUGUI commentField;

  public void Fill(string timeStamp, string playerName, int score, string comment) {
    ScoreStore scoreStore = GameManager.instance.GetComponent<ScoreStore>();
    if (timeStamp == scoreStore.entryTime && playerName == scoreStore.playerName) {
      timeStampField.color = Color.red;
      playerNameField.color = Color.red;
      scoreField.color = Color.red;
      commentField.color = Color.red;
    }
    timeStampField.text = timeStamp;
    playerNameField.text = playerName;
    // The score is in seconds and is shown as mm:ss, so 125 gives 02:05. From 100 minutes on, the
    // minute part has three digits.
    int minutes = score/60;
    int seconds = score%60;
    scoreField.text = minutes.ToString ("00") +":"+ seconds.ToString ("00");
    commentField.text = comment;
  }
}
