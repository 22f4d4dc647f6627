/*
 * Connects the game to the platform game services through NPBinding.GameServices. It reports
 * achievements and leaderboard scores, authenticates the local user, and keeps the high score and
 * Scuba Diver progress in step between PlayerPrefs and the server. Awake fills in missing
 * PlayerPrefs keys, then Start authenticates unless UseGC is 0. A successful authentication stores
 * the player name, loads friends' scores for ScoreLines and the high-score comparison, and loads
 * achievement descriptions followed by achievements. Achievement names double as PlayerPrefs keys,
 * most holding a 1 once reported. Service results arrive in callbacks, and caught exceptions are
 * only logged.
 */
using UnityEngine;
using System.Linq;

using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public class APGameCenterManager : MonoBehaviour 
{
	/// <summary>
	/// Names of the achievements
	/// </summary>
	private const string achievementFashionista = "Fashionista";
	private const string achievementGoldFish = "Gold Fish";
	private const string achievementPwn = "Pwn";
	private const string achievementScubaDiver = "Scuba Diver";
	private const string achievementHighRoller = "High Roller";
	public const string BigCoinAchievement1 = "Treasure Diver 1";
	public const string BigCoinAchievement2 = "Treasure Diver 2";
	public const string BigCoinAchievement3 = "Treasure Diver 3";
	/// <summary>
	/// PlayerPrefs scores.
	/// </summary>
	private const string coinPrefs = "Coins";
	/// <summary>
	/// Cap on Scuba Diver progress, compared with the stored int count, so the count stops growing
	/// at 20.
	/// </summary>
	private const float scubaUsesMaximum = 20;
	private const string playerHighScore						= "HighScore";
	private const string playerHighScoreID						= "High Score";
	private const string playerHighScoreCoinsID					= "Coins";

	private const string achievementsID							= "Achievements";
	 

	public const string leaderboardID						= "High Score";
	private const string leaderboardCoinsID					= "Coins";

	/// <summary>
	/// PlayerPrefs key deciding whether Start authenticates: seeded to 1 and set to 0 after a
	/// failed authentication.
	/// </summary>
	public const string UseGC									= "UseGC";

	/// <summary>
	/// Per-round coin counter: StartDive sets it to 0 and CoinTaken increments it.
	/// </summary>
	private int coinsThisRound = 0;

	public string PlayerName;
	private ScoreLines scoreLines;
	private	Gameplay gameplay;
	
	/// <summary>
	/// Carries the caller's request across the asynchronous authentication so ProcessAuthentication
	/// knows whether to open the services menu.
	/// </summary>
	private bool showBoard = false;

	static Dictionary<string, int> reportedAchievementData = new Dictionary<string, int> ();

	#region Game Services - Achievements
	/// <summary>
	/// Button labels for the services dialog; GooglePlayUIClosed switches on the pressed label, so
	/// these must stay the same strings as its case labels.
	/// </summary>
	private readonly string[] androidGameServices = {
		achievementsID,
		leaderboardID,
		leaderboardCoinsID
	};
	#endregion
	#region Achievement Award Functions
	/// <param name="value">Value.</param>
	public void ReportAchievementTreasureDive(int value) {
		// Only exact values report, e.g. 25 reports Treasure Diver 1 and 30 reports nothing; there
		// is no PlayerPrefs check, so reaching the value again reports again.
		if (value == 25) {
			ReportAchievement (BigCoinAchievement1, 1, false);
		} else if (value == 50) {
			ReportAchievement (BigCoinAchievement2, 1, false);
		} else if (value == 100) {
			ReportAchievement (BigCoinAchievement3, 1, false);
		}
	}

	public void ReportAchievementPwn () {
		// ReportAchievement sets the PlayerPrefs flag once the report succeeds, so a failed report
		// is tried again.
		if (PlayerPrefs.GetInt (achievementPwn) != 1) {
			ReportAchievement (achievementPwn, 1, false);
		}
	}

	public void ReportAchievementHighRoller () {
		// Needs a stored coin total of at least 200 as well as an unset flag.
		if (PlayerPrefs.GetInt (coinPrefs) >= 200 && PlayerPrefs.GetInt (achievementHighRoller) != 1) {
			ReportAchievement (achievementHighRoller, 1, false);
		}
	}

	public void ReportAchievementFashionista () {
		if (PlayerPrefs.GetInt (achievementFashionista) != 1 && gameplay.Points >= 50) {
			ReportAchievement (achievementFashionista, 1, false);
			// The flag is written right away whatever the report's outcome, so a failed report is
			// not retried here.
			PlayerPrefs.SetInt (achievementFashionista, 1);
		}
	}

	public void ReportAchievementScubaDiver () {
		
		// Incremental: with 7 stored, the call reports 8 and stores 8; once 20 is stored nothing
		// more is sent.
		if (PlayerPrefs.GetInt (achievementScubaDiver) < scubaUsesMaximum) {

			int report = PlayerPrefs.GetInt (achievementScubaDiver) + 1;
			
			ReportAchievement (achievementScubaDiver, report, true);
			// Stored without waiting for the callback; LoadAchievements later raises it if the
			// server holds a higher count.
			PlayerPrefs.SetInt (achievementScubaDiver, report);

		}
		
	}

	public void CoinTaken () {
		coinsThisRound++;

		// From the tenth coin on, every coin reports again until a successful callback sets the
		// flag to 1.
		if (coinsThisRound >= 10 && PlayerPrefs.GetInt (achievementGoldFish) != 1) {
			ReportAchievement (achievementGoldFish, 1, false);
		}
	}

	/// <summary>
	/// Writes defaults only for missing keys, so saved values are never reset. The three Treasure
	/// Diver keys are seeded together when the first is missing. UseGC starts at 1 so the first
	/// launch tries to authenticate.
	/// </summary>
	private void SetPlayerPrefs () {
		if (!PlayerPrefs.HasKey (playerHighScore)) {
			PlayerPrefs.SetInt (playerHighScore, 0);
		}

		if (!PlayerPrefs.HasKey (coinPrefs)) {
			PlayerPrefs.SetInt (coinPrefs, 0);
		}

		if (!PlayerPrefs.HasKey (UseGC)) {
			PlayerPrefs.SetInt (UseGC, 1);
		}

		if (!PlayerPrefs.HasKey (BigCoinAchievement1)) {
			PlayerPrefs.SetInt (BigCoinAchievement1, 0);
			PlayerPrefs.SetInt (BigCoinAchievement2, 0);
			PlayerPrefs.SetInt (BigCoinAchievement3, 0);
		}

		if (!PlayerPrefs.HasKey (achievementScubaDiver)) {
			PlayerPrefs.SetInt (achievementScubaDiver, 0);
		}

		if (!PlayerPrefs.HasKey (achievementGoldFish)) {
			PlayerPrefs.SetInt (achievementGoldFish, 0);
		}

		if (!PlayerPrefs.HasKey (achievementFashionista)) {
			PlayerPrefs.SetInt (achievementFashionista, 0);
		}

		if (!PlayerPrefs.HasKey (achievementPwn)) {
			PlayerPrefs.SetInt (achievementPwn, 0);
		}
	}

	/// <summary>
	/// For non-incremental reports the service is always sent 1 whatever points holds, while the
	/// log still prints points. A successful one sets the achievement's PlayerPrefs flag to 1.
	/// </summary>
	public void ReportAchievement(string id, int points, bool incremental)
	{
		int reportPoints;
		if (incremental) {
			reportPoints = points;
		} else {
			reportPoints = 1;
		}
		
		NPBinding.GameServices.ReportProgressWithGlobalID(id, reportPoints, 
		                                                  (bool success, string error) =>
		 {
				 
			if (success)
			{
				// Incremental reports leave the key untouched because for Scuba Diver it holds the
				// running count, which writing 1 would reset.
				if (!incremental)
					PlayerPrefs.SetInt(id, 1);
				Debug.Log("Successfully reported points="+points
				          +" to achievement with ID="+ id + ".");
			}
			else
			{
				Debug.Log("Failed reporting points="+ points + " to achievement with ID="+ id + ". Error: " + error);
			}
		});
	}
	#endregion
	#region Awake&Start

	void Awake () {
		gameplay = FindObjectOfType<Gameplay>();

		// Runs in Awake so every key, UseGC included, exists before Start reads it.
		SetPlayerPrefs ();
	}

	void Start () {
		// Looked up before Authenticate is called, because ProcessAuthentication's failure path
		// uses it.
		scoreLines = FindObjectOfType<ScoreLines>();

		if (PlayerPrefs.GetInt (UseGC) != 0) {
			Authenticate (false);
		}
	}
	#endregion
	#region Authentication
	public void Authenticate(bool showTheBoard)
	{
		//Authenticate the local user
		showBoard = showTheBoard;
		// The outcome arrives in ProcessAuthentication.
		NPBinding.GameServices.LocalUser.Authenticate(ProcessAuthentication);
		return;
	}
	
	private void ProcessAuthentication (bool success, string error)
	{
		try {
			// Requires both the callback's success flag and LocalUser.IsAuthenticated.
			if (success == true && PlayerAuthenticated()) {
				//Our player has authenticated, continue as normal
				Debug.Log ("Authenticated, checking scores");
				PlayerName = NPBinding.GameServices.LocalUser.Name;
				// Starts two independent asynchronous loads, scores and achievements.
				GetScores();
				LoadAchievementDescriptions ();
				PlayerPrefs.SetInt(UseGC, 1);

				if (showBoard) {
					ShowScores();
					// Cleared so a later Authenticate(false) does not open the menu.
					showBoard = false;
				}
			} else {
				Debug.Log ("Failed to authenticate: " + error);
				// With 0 stored, later Starts skip authentication until Authenticate is called
				// again.
				PlayerPrefs.SetInt(UseGC, 0);
				scoreLines.MakeSingleLine();
			}
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}
	#endregion
	#region Scores
	public void GetScores()
	{
		if (PlayerAuthenticated()) {
			//Load a leaderboard
			//NOTE: You first need to create a leaderboard on your itunes connect dashboard 
			//and then only you can use it in your game.

			Leaderboard highScore = NPBinding.GameServices.CreateLeaderboardWithGlobalID(leaderboardID);
			// Friends only, at most 25 entries, centred on the player; results go to
			// ProcessScores.
			highScore.UserScope = eLeaderboardUserScope.FRIENDS_ONLY;
			highScore.MaxResults = 25;
			//Load scores for the leaderboard
			try {
				highScore.LoadPlayerCenteredScores(ProcessScores);
			} catch (System.SystemException e) {
				Debug.Log(e.Message);
			}
		}
	}
	#endregion
	#region GameServiceUI
	private void GooglePlayUI() {
		// The label of the pressed button is passed to GooglePlayUIClosed.
		NPBinding.UI.ShowAlertDialogWithMultipleButtons("Play Games", "\nSelect a leaderboard or achievements!\n", androidGameServices, GooglePlayUIClosed);
	}

	void GooglePlayUIClosed(string buttonPressed)
	{
		switch (buttonPressed) {
		case (leaderboardID):
			NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardID, eLeaderboardTimeScope.ALL_TIME,( string error ) => 
			{
				Debug.Log("Closed High Score UI.");
			});
			break;
		case (leaderboardCoinsID):
			NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardCoinsID, eLeaderboardTimeScope.ALL_TIME,( string error ) => 
			{
				Debug.Log("Closed Coins UI.");
			});
			break;
		case (achievementsID):
			NPBinding.GameServices.ShowAchievementsUI(( string error ) => 
			{
				if (error == null) {
					Debug.Log ("Closed achievements UI.");
				} else {
					Debug.Log ("Error = " + error);
				}
			});
			break;
		// Reached for any label not among the three services.
		default:
			Debug.Log ("Failed to select a UI for the Game Services");
			break;
		}
		
		Debug.Log("Alert dialog closed");
		Debug.Log("ButtonPressed=" + buttonPressed);
	}

	public void ShowScores()
	{
		try {
			GooglePlayUI();
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}
	private void ProcessScores (Score[] scores, Score playerScore, string error)
	{
		try {
			// Scores are only used when authenticated and at least one score came back; otherwise
			// ScoreLines shows a single line.
			if(PlayerAuthenticated() && scores != null && scores.Length > 0 )
			{
				Debug.Log("Received " + scores.Length + " friendly + player scores");
				
				if(playerScore != null)
				{
					// The high-score sync needs the player's own entry, so it is skipped when that
					// is null.
					CompareLocalHighScore(playerScore);
				}
				else
				{
					Debug.Log("Could not compare local and server high score due to getting a null value from the server");
				}
				
				if (scores != null && scores.Length > 0) {
					//PlaceScoresInLines
					scoreLines.MakeLines(scores);
				} else {
					scoreLines.MakeSingleLine();
				}
			}
			else
			{
				scoreLines.MakeSingleLine();
			}
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}
	private void CompareLocalHighScore(Score serverPlayerScore)
	{
		try {
			if (PlayerAuthenticated()) {
				int serverScore = (int)serverPlayerScore.Value;
				
				int localScore = 0;
				
				if (PlayerPrefs.HasKey (playerHighScore)) {
					localScore = PlayerPrefs.GetInt (playerHighScore);
				}
				
				// Local 120 and server 150: local becomes 150 and the menu score is refreshed.
				// Local 150 and server 120: 150 is reported to the leaderboard.
				if (serverScore > localScore) {
					Debug.Log("Local High Score :" + localScore + " < Server High Score: " + serverScore +", Retrieved local score from server");
					PlayerPrefs.SetInt(playerHighScore, serverScore); //If the server score is greater then report it
					gameplay.UpdateMenuScore();
				} else if (localScore > serverScore) {
					ReportScore (localScore); //If local score is greater then report it
					Debug.Log ("Local High Score :" + localScore + " > Server High Score: " + serverScore + ", Reported local score to server");
				} else {
					Debug.Log ("Local High Score :" + localScore + " = Server High Score: " + serverScore + ", Scores matching");
				}
			}
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}
	#endregion
	#region Score Reporting
	public void ReportScore(long score)
	{
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardID);
		//Report a score
		NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardID, score,MyReportScoreCompletion);
	}

	public void ReportCoins(long score)
	{
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardCoinsID);
		//Report a score
		NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardCoinsID, score,MyReportScoreCompletion);
	}
	
	private void MyReportScoreCompletion(bool success, string error)
	{
		if (success)
		{
			Debug.Log ("Reported a score");
		}
		else
		{
			Debug.Log (error);
		}
	}
	#endregion
	#region Functions
	public bool PlayerAuthenticated()
	{
		// A null LocalUser counts as not authenticated.
		if(NPBinding.GameServices.LocalUser != null)
		{
			return NPBinding.GameServices.LocalUser.IsAuthenticated;
		}
		return false;
	}
	#endregion
	#region LoadingAchievements
	private void LoadAchievementDescriptions()
	{
			//This will load the achievements data from our cloud server, then we will give the player the achievements he has.
		try {
			// Achievements are loaded only after a non-empty description list arrives, so a
			// failure here also skips the Scuba Diver sync.
			NPBinding.GameServices.LoadAchievementDescriptions((AchievementDescription[] descriptions, string error) => {
				if (descriptions != null && descriptions.Length > 0) {
					int achievementCount = descriptions.Length;
					
					Debug.Log(string.Format("Successfully loaded achievement description list. Count={0}.", 
					                        achievementCount));
					for (int iter = 0; iter < achievementCount; iter++) {
						Debug.Log(string.Format("[Index {0}]: {1}", iter, descriptions[iter]));
					}

					LoadAchievements ();
				} else {
					Debug.Log("Couldn't load achievement description list with error = " + error);
				}
			});
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}

	private void LoadAchievements()
	{
		try {
			NPBinding.GameServices.LoadAchievements((Achievement[] achievements, string error) => {
				if (achievements != null && achievements.Length > 0) {
					int achievementCount = achievements.Length;
					
					Debug.Log(string.Format("Successfully loaded achievement list. Count={0}.", achievementCount));
					for (int iter = 0; iter < achievementCount; iter++) {
						Debug.Log(string.Format("[Index {0}]: {1}", iter, achievements[iter]));
							//checks saved achievements
						if(achievements[iter].GlobalIdentifier == achievementScubaDiver && PlayerPrefs.GetInt(achievementScubaDiver) < scubaUsesMaximum) {
							int reportScore = achievements[iter].PointsScored;
							int localScore = PlayerPrefs.GetInt(achievementScubaDiver);

							if(reportScore > localScore) {

								Debug.Log("Got uncompleted Scuba Diver Progress. Local: "+ localScore 
								          + " vs Online: "+ reportScore + " of 20 total.");
								PlayerPrefs.SetInt(achievementScubaDiver, reportScore);
							}

						}
					}	
				} else {
					Debug.Log("Couldn't load achievement list with error = " + error);
				}
			});
		} catch (System.SystemException e) {
			Debug.Log(e.Message);
		}
	}
	#endregion
	#region Others
	public void StartDive () {
		// Resets the count CoinTaken checks for Gold Fish.
		coinsThisRound = 0;
	}
	#endregion
}
