/*
 * Central game controller, reached through the static instance. It holds the shared sombrero and
 * collectable lists, the score, lives, water and level state, and switches between the menu, info
 * and game screens. Play enables the player, camera and sombreros and starts a loop that runs
 * CheckGameStatus every 0.2 seconds. Freeze disables them and stops that loop, and each screen
 * method except ShowGameScreen calls Freeze first. Start must run before any screen method,
 * because it caches the sibling components those methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour {

	public TextMeshProUGUI testText;


	public static GameManager instance = null;

	public GameObject fucktusPrefab;
	public GameObject player;
	public Transform sombreroStack;
	public Transform sombreroStackCollider;
	private LevelDefs levelDefs;
	private AudioManager audioManager;
	private Spawner spawner;
	private ScoreStore scoreStore;
	private PostprocessingEffectControl postprocessingEffectControl;
	public CollectableEffects collectableEffects;

	public GameObject permanentButtons;

	public Texture2D mousePointer;
	private Vector2 hotspot;

	public TextMeshProUGUI timeText;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI scoreText;
	public TextMeshProUGUI sombreroText;
	public UnityEngine.UI.Text highScoreScreenTimeField;
	public UnityEngine.UI.Text highScoreScreenScoreField;
	public UnityEngine.UI.Slider waterBar;
	public LifeDisplay lifeDisplay;

	public GameObject startImage;
	public GameObject gameOverImage;
	public GameObject howToPlayImage;
	public GameObject howToPlayText;
	public GameObject creditsText;
	public GameObject messageBoard;
	public GameObject mainMenue;
	public GameObject continueButton;
	public GameObject gamePanel;
	public GameObject miniMap;
	public GameObject highScoreScreen;

	/// <summary>
	/// Recreated in Start and in NewGame. Other scripts read these lists through instance, and
	/// NewGame destroys every object in sombreroList and collectableList before replacing them.
	/// </summary>
	public List<GameObject> sombreroList;
	public List<GameObject> collectableList;
	public List<GameObject> nearSombreros;
	public List<GameObject> hatOnSombreros;


	public Level currentLevel;

	/// <summary>
	/// Counted down by one per status tick (five per second). The player blinks until the value
	/// reaches 0.
	/// </summary>
	public int playerImmunityTime;

	private bool gamePlaying;
	private bool paused;
	private float elapsedTime;
	public float showTime;
	private WaitForSeconds checkDelay;

	public int maxSombreros = 100;
	public int hatOnPrice = 1;
	public int score = 100;
	public int playerLifes = 3;

	public float waterReserve = 100.0f;
	/// <summary>
	/// Length of one status tick in seconds. It is both the loop's wait and the amount added to
	/// showTime. checkDelay is built from it once in Start, so a later change alters only the clock
	/// step.
	/// </summary>
	private float timeTick = 0.2f;
	public bool scoreLock;
	public bool agentDisable = true;

	/// <summary>
	/// Decremented once per status tick, so a value of 40 gives 8 seconds before flying sombreros
	/// may spawn.
	/// </summary>
	public float flyingSombreroSiesta = 10.0f;





	void Awake () {
		// The first GameManager to wake becomes the instance. Any later one destroys its own
		// GameObject.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	void Start () {
		spawner = GetComponent <Spawner> ();
		levelDefs = GetComponent <LevelDefs> ();
		audioManager = GetComponent <AudioManager> ();
		collectableEffects = GetComponent<CollectableEffects> ();
		postprocessingEffectControl = GetComponent<PostprocessingEffectControl> ();
		scoreStore = GetComponent<ScoreStore> ();
		checkDelay = new WaitForSeconds (timeTick);
		sombreroList = new List<GameObject> ();
		collectableList = new List<GameObject> ();
		nearSombreros = new List<GameObject> ();
		hatOnSombreros = new List<GameObject> ();

		// Centres the cursor hotspot. Integer division turns a 32 by 32 texture into (16, 16).
		hotspot = new Vector2 (mousePointer.width / 2, mousePointer.height / 2);

		ShowStartScreen ();
	}

	public void NewGame () {
		foreach (GameObject so in sombreroList) {
			Destroy (so);
		}
		sombreroList = new List<GameObject> ();
		foreach (GameObject c in collectableList) {
			Destroy (c);
		}
		collectableList = new List<GameObject> ();
		nearSombreros = new List<GameObject> ();
		hatOnSombreros = new List<GameObject> ();
		currentLevel = levelDefs.level0;
		score = 100;
		// A new game starts with one life, not with the field's initial 3.
		playerLifes = 1;
		playerImmunityTime = 0;
		waterReserve = 100.0f;
		flyingSombreroSiesta = 40.0f;
		audioManager.StopSounds ();
		elapsedTime = Time.realtimeSinceStartup;
		showTime = 0.0f;
		collectableEffects.ResetAllEffects ();
		postprocessingEffectControl.Reset ();
		Play ();
	}

	IEnumerator CheckGameStatLoop () {
		while (gamePlaying) {
			CheckGameStatus ();
			yield return checkDelay;
		}
	}

	private void CheckGameStatus () {
		// showTime advances only while the loop runs, so time spent paused or in menus is not
		// counted.
		showTime += timeTick;
		// Finishing the level is triggered by reaching the points goal or by running out of time.
		// The rest of the tick is skipped, so no sombreros spawn behind the message board.
		if (score >= currentLevel.minPointsForResolve || showTime >= currentLevel.levelMaxTime) {
			ShowMessageBoard (currentLevel.levelCompletedMessage);
			ShowGameStatus ();
			return;
		}

		// At most one sombrero spawns per tick, and only until the count reaches the level's
		// normalSombreroSpawnRate.
		if (sombreroList.Count < currentLevel.normalSombreroSpawnRate) {
			spawner.Spawn ();
		}
		// Each sombrero in hatOnSombreros costs hatOnPrice per tick. For example, three of them at
		// price 1 take 3 points per tick, or 15 per second. The score is clamped at 0, which then
		// ends the game below.
		score -= hatOnPrice * hatOnSombreros.Count;
		if (score < 0) {
			score = 0;
		}

		// Below height 6, Disappear is called on every sombrero in hatOnSombreros and the list is
		// replaced with an empty one, which stops the score drain.
		if (player.transform.position.y < 6.0f) {
			for (int i = 0; i < hatOnSombreros.Count; i++) {
				hatOnSombreros [i].GetComponent<SombreroBehaviour> ().Disappear ();
			}
			hatOnSombreros = new List<GameObject> ();
		}

		if (playerImmunityTime > 0) {
			playerImmunityTime--;
			// The alternating parity makes the player blink on each tick. The last call, with 0,
			// restores the player's own materials.
			player.GetComponent<Blink>().ChangeMaterial (playerImmunityTime);
		}

		flyingSombreroSiesta--;
		// Once the delay reaches 0 and the level has flying sombreros, a flying sombrero spawns on
		// each tick where the value is still at or below 0.
		if (flyingSombreroSiesta <= 0.0f && currentLevel.flyingSombreros) {
			spawner.SpawnFlyingSombrero ();
		}

		// GameOver freezes the game and so ends this loop. The display is still updated for this
		// final tick.
		if (score <= 0 || playerLifes <= 0) {
			GameOver ();
		}
		ShowGameStatus ();
	}

	public void ShowGameStatus () {
		// Example: a showTime of 125.4 gives 2 minutes and 5 seconds, shown as "02:05".
		int minutes = (int)(showTime / 60);
		int seconds = (int)(showTime % 60);
		timeText.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
		levelText.text = currentLevel.levelName;
		scoreText.text = score.ToString ();
		sombreroText.text = sombreroList.Count.ToString ();
		waterBar.value = waterReserve;
		lifeDisplay.ShowLifes (playerLifes);
	}

	private void SetNextLevel () {
		// Takes the entry after the current level's levelNumber. The levels must therefore be
		// ordered by levelNumber and have a following entry.
		currentLevel = levelDefs.levels [currentLevel.levelNumber + 1];
	}

	public void ContinueWithNextLevel () {
		SetNextLevel ();
		Play ();
	}

	/// <summary>
	/// Starts the status loop again; Freeze stops it by its name.
	/// </summary>
	public void Play () {
		Cursor.SetCursor (mousePointer, hotspot, CursorMode.Auto);

		Camera.main.GetComponent<CameraFollow> ().enabled = true;
		player.GetComponent<PlayerControl> ().enabled = true;
		player.GetComponent<GunAnimations> ().enabled = true;
		// The player's AudioSource restarts from the beginning, because Freeze stops it rather
		// than pausing it.
		player.GetComponent<AudioSource> ().Play ();
		ShowGameScreen ();
		audioManager.UnPauseSounds ();
		foreach (GameObject g in sombreroList) {
			g.GetComponent<SombreroBehaviour> ().Play ();
		}
		gamePlaying = true;
		// paused returns to false only here. Until then, the menus keep offering the continue
		// button.
		paused = false;
		StartCoroutine ("CheckGameStatLoop");

	}

	private void Freeze () {
		// A null texture restores the system cursor while menus are shown.
		Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);

		Camera.main.GetComponent<CameraFollow> ().enabled = false;
		player.GetComponent<PlayerControl> ().enabled = false;
		player.GetComponent<GunAnimations> ().enabled = false;
		player.GetComponent<AudioSource> ().Stop ();
		StopCoroutine ("CheckGameStatLoop");
		foreach (GameObject g in sombreroList) {
			g.GetComponent<SombreroBehaviour> ().Freeze ();
		}
		audioManager.PauseSounds ();
		gamePlaying = false;
	}

	public void PermanentButtReaction () {
		// The permanent button pauses a running game and otherwise returns to the start screen.
		if (gamePlaying) {
			Pause ();
		} else {
			ShowStartScreen ();
		}
	}
	
	public void Pause () {
		Freeze ();
		// Set after Freeze, so that ShowPauseScreen shows the continue button and keeps the game
		// panel visible.
		paused = true;
		ShowPauseScreen ();
	}

	private void GameOver () {
		Freeze ();
		// Played after PauseSounds, on the next AudioSource in the audio manager's rotation.
		audioManager.PlayDrunkTrumpetSound ();
		SetFucktus ();
		// Invoking by method name leaves the spawned figure on screen for 2 seconds before the
		// game-over menu appears.
		Invoke ("ShowGameOverScreen", 2.0f);
	}

	private void SetFucktus () {
		// 10 units in front of the player along its facing, and 0.3 units below it.
		Vector3 pos = player.transform.position + new Vector3 (0.0f, -0.3f, 0.0f) + 10.0f * player.transform.forward;
		GameObject fucktus = Instantiate (fucktusPrefab);
		// Warp moves the NavMeshAgent to pos. The transform is then set as well and turned to face
		// the player.
		fucktus.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp (pos);
		fucktus.transform.position = pos;
		fucktus.transform.LookAt (player.transform, Vector3.up);
	}

	public void ShowStartScreen () {
		Freeze ();
		mainMenue.SetActive (true);
		continueButton.SetActive (false);
		gamePanel.SetActive (false);
		// While paused, the start screen also offers the continue button and keeps the game panel
		// behind the menu.
		if (paused) {
			continueButton.SetActive (true);
			gamePanel.SetActive (true);
		}
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (true);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
	}

	public void ShowHowToPlayScreen () {
		Freeze ();
		mainMenue.SetActive (false);
		continueButton.SetActive (false);
		if (paused) {
			continueButton.SetActive (true);
		}
		howToPlayImage.SetActive (true);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		gamePanel.SetActive (false);
		messageBoard.SetActive (false);
	}

	public void ShowHowToPlayText () {
		Freeze ();
		mainMenue.SetActive (false);
		continueButton.SetActive (false);
		if (paused) {
			continueButton.SetActive (true);
		}
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (true);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		gamePanel.SetActive (false);
		messageBoard.SetActive (false);
	}

	public void ShowCreditsText () {
		Freeze ();
		mainMenue.SetActive (false);
		continueButton.SetActive (false);
		if (paused) {
			continueButton.SetActive (true);
		}
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (true);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		gamePanel.SetActive (false);
		messageBoard.SetActive (false);
	}

	public void ShowGameScreen () {
		mainMenue.SetActive (false);
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		gamePanel.SetActive (true);
		messageBoard.SetActive (false);
	}

	public void ShowPauseScreen () {
		Freeze ();
		mainMenue.SetActive (true);
		continueButton.SetActive (false);
		gamePanel.SetActive (false);
		if (paused) {
			continueButton.SetActive (true);
			gamePanel.SetActive (true);
		}
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (true);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		messageBoard.SetActive (false);
	}

	public void ShowHighScoreScreen () {
		Freeze ();
		scoreStore.LoadHighScoreList ();
		mainMenue.SetActive (false);
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		// Uses the same minutes-and-seconds format as ShowGameStatus, written into the score
		// field. The time field gets the current local date and time as day/month/year with
		// 24-hour hours:minutes.
		int minutes = (int)(showTime / 60);
		int seconds = (int)(showTime % 60);
		highScoreScreenScoreField.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
		highScoreScreenTimeField.text = System.DateTimeOffset.Now.ToString("d/M/yyyy H:mm");
		highScoreScreen.SetActive (true);
		messageBoard.SetActive (false);
	}

	public void ShowGameOverScreen () {
		Freeze ();
		mainMenue.SetActive (true);
		continueButton.SetActive (false);
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (true);
		highScoreScreen.SetActive (false);
		messageBoard.SetActive (false);
	}

	public void ShowMessageBoard (GameObject currentMessage) {
		Freeze ();
		mainMenue.SetActive (false);
		continueButton.SetActive (false);
		howToPlayImage.SetActive (false);
		howToPlayText.SetActive (false);
		creditsText.SetActive (false);
		startImage.SetActive (false);
		gameOverImage.SetActive (false);
		highScoreScreen.SetActive (false);
		messageBoard.SetActive (true);
		// Freeze runs before the board is shown, so the level clock and spawning stay stopped
		// while the message is up.
		messageBoard.GetComponent<MessageBoard> ().ShowMessage (currentMessage);
	}
	
	private void ToggleMinimapVisibility () {
		miniMap.SetActive (!miniMap.activeSelf);
	}

	void Update () {
		// Number keys 0 to 4 set currentLevel directly at any time. The new level's goal and time
		// limit apply from the next status tick.
		if (Input.GetKeyDown ("0")) {
			currentLevel = levelDefs.level0;
		}
		if (Input.GetKeyDown ("1")) {
			currentLevel = levelDefs.level1;
		}
		if (Input.GetKeyDown ("2")) {
			currentLevel = levelDefs.level2;
		}
		if (Input.GetKeyDown ("3")) {
			currentLevel = levelDefs.level3;
		}
		if (Input.GetKeyDown ("4")) {
			currentLevel = levelDefs.level4;
		}
		// The minimap toggles only while a game is playing.
		if (Input.GetKeyDown ("m") && gamePlaying) {
			ToggleMinimapVisibility ();
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape quits from any screen, including during play.
			Application.Quit ();
		}
	}
}
