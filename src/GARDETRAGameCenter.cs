/*
 * Connects the game's achievement and leaderboard items and its save data to Google Play Games
 * through Unity's Social API. Start activates the Play Games platform and may sign in. The Show*UI
 * methods sign in when needed and then load remote state once, pushing local progress up before
 * opening the native UI. From then on, item event handlers keep the remote side in step.
 * IsAuthenticated watches for sign-out and then unhooks those handlers and resets the cached
 * state, so the next UI request reloads everything.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;



public class GARDETRAGameCenter : MonoBehaviour
{
	/// <summary>
	/// Forced to false in debug builds by Start, whatever the Inspector value.
	/// </summary>
	public bool signInOnAwake = true;
	public bool debugLogEnabled = true;
	public bool enableAchievement = true;
	public bool enableLeaderboard = true;
	public bool enableSavedGames;
	/// <summary>
	/// Name of the cloud save slot; both LoadFromCloud and InternalSaveToCloud open this same slot.
	/// </summary>
	public string savedGamesName = "saveddata.sd";

	/// <summary>
	/// Remote achievements keyed by platform id, filled by the LoadAchievements callback; only
	/// meaningful while achievementState is not None.
	/// </summary>
	private Dictionary<string, UnityEngine.SocialPlatforms.IAchievement> IAchievements;
	private Dictionary<string, UnityEngine.SocialPlatforms.ILeaderboard> ILeaderboards;
	private ContentState achievementState;
	private ContentState leaderboardState;
	/// <summary>
	/// Last seen sign-in state, so the getter can tell when the user has just signed out.
	/// </summary>
	private bool _authenticated;

	void Start()
	{
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder builder
			= new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder();
		// The instance must be initialized before Activate so that Unity's Social calls are routed
		// to Play Games.
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(builder.Build());
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = debugLogEnabled;
		GooglePlayGames.PlayGamesPlatform.Activate();
		if (Debug.isDebugBuild) signInOnAwake = false;
		if (signInOnAwake) StartCoroutine(SignIn());
	}

	void OnDestroy()
	{
		RemoveAllContents();
	}

	public bool IsAuthenticated
	{
		get
		{
			// Only a change in state does work here; on a change to signed out, handlers and
			// caches are dropped, which resets both states to None.
			if (_authenticated != UnityEngine.Social.localUser.authenticated)
			{
				_authenticated = UnityEngine.Social.localUser.authenticated;
				if (_authenticated == false) RemoveAllContents();
			}
			return _authenticated;
		}
	}

	IEnumerator SignIn()
	{
		// Waits a tenth of a second before checking sign-in, so authentication does not start in
		// the same frame as activation.
		yield return new WaitForSeconds(0.1f);
		if (IsAuthenticated == false)
		{
			UnityEngine.Social.localUser.Authenticate((bool result, string errormessage) =>
			{
				if (result) Debug.Log("GARDETRAGameCenter.SignIn - success");
				else Debug.Log("[error]" + errormessage);
			});
		}
	}

	public void SignOut()
	{
		if (IsAuthenticated)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		}
	}

	private void RemoveAllContents()
	{
		// Handlers are removed by event name and this component's type, matching the +=
		// subscriptions made when loading.
		var type = GetType();
		for (var items = SfItemFactory.GetEnumerator(); items.MoveNext();)
		{
			var item = items.Current;
			if (item.Data.Type.Index == (int)WelteDor.ItemType.Achievement)
			{
				item.RemoveEvent("onLvup", type);
				item.RemoveEvent("onChangedState", type);
			}
			else if (item.Data.Type.Index == (int)WelteDor.ItemType.Leaderboard)
			{
				item.RemoveEvent("onChangedState", type);
			}
		}

		// The state guard keeps Clear from running on a dictionary that was never created, because
		// the dictionaries are only built when a state leaves None.
		if (achievementState != ContentState.None)
		{
			IAchievements.Clear();
			achievementState = ContentState.None;
		}
		if (leaderboardState != ContentState.None)
		{
			ILeaderboards.Clear();
			leaderboardState = ContentState.None;
		}
	}



	public void ShowAchievementUI()
	{
		if (enableAchievement == false)
			return;

		if (IsAuthenticated == false)
		{
			// When not signed in, the UI opens only if this sign-in succeeds; a failure does
			// nothing.
			UnityEngine.Social.localUser.Authenticate((bool success) =>
			{
				if (success) StartCoroutine(InternalShowAchievementUI());
			});
		}
		else StartCoroutine(InternalShowAchievementUI());
	}

	IEnumerator InternalShowAchievementUI()
	{
		yield return null;
		// Loading runs once per sign-in; later calls skip straight to showing the UI until
		// RemoveAllContents resets the state.
		if (achievementState == ContentState.None)
		{
			IAchievements = new Dictionary<string, UnityEngine.SocialPlatforms.IAchievement>();
			for (var items = SfItemFactory.GetEnumerator(); items.MoveNext();)
			{
				var item = items.Current;
				if (item.Data.Type.Index == (int)WelteDor.ItemType.Achievement)
				{
					var achi = item as SfQAchievement;
					achi.onChangedState += OnAchievementChangedState;
					achi.onLvup += OnAchievementLvup;
				}
			}

			achievementState = ContentState.InLoading;
			// Starts at 1 for the pending LoadAchievements callback; each ReportProgress adds one
			// and its callback takes one away, so the wait below ends at zero.
			int waitingCount = 1;
			// Load achievement
			UnityEngine.Social.LoadAchievements((UnityEngine.SocialPlatforms.IAchievement[] achievements) =>
			{
				--waitingCount;

				// IAchievements can be null here if a sign-out cleared things while the load was
				// in flight.
				if (achievements != null && IAchievements != null)
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < achievements.Length; ++i)
					{
						var achievement = achievements[i];
						IAchievements.Add(achievement.id, achievement);

						if (Debug.isDebugBuild)
						{
							sb.Append(achievement.id);
							sb.Append(' ');
							sb.Append(achievement.percentCompleted);
							sb.Append(' ');
							sb.Append(achievement.completed);
							sb.Append(' ');
							sb.Append(achievement.hidden);
							sb.Append(' ');
							sb.Append(achievement.lastReportedDate);
							sb.Append('\n');
						}

						// Links the remote id to a local item; achievements with no matching
						// record or item are cached but never reported.
						var rdAchi = WelteDor.RDQAchievement.GetByGOGSID(achievement.id);
						if (rdAchi != null)
						{
							var qAchi = SfItemFactory.Find(rdAchi) as SfQAchievement;
							if (qAchi != null)
							{
								// When the item's InitLevel is above the record's, the achievement
								// is pushed to 100 percent. Equal levels push the item's current
								// percentage. A lower level resets a visible, partly done
								// achievement to 0.
								if (qAchi.Data.InitLevel > rdAchi.InitLevel)
								{
									// A hidden achievement is first reported at 0 to reveal it,
									// then at its target value; the count is taken only after the
									// second report returns.
									if (achievement.hidden)
									{
										++waitingCount;
										achievement.percentCompleted = 0.0d;
										achievement.ReportProgress((success) =>
										{
											achievement.percentCompleted = 100.0d;
											achievement.ReportProgress(success1 =>
											{
												--waitingCount;
											});
										});
									}
									else if (achievement.percentCompleted != 100.0d)
									{
										++waitingCount;
										achievement.percentCompleted = 100.0d;
										achievement.ReportProgress((success1) =>
										{
											--waitingCount;
										});
									}
								}
								else if (qAchi.Data.InitLevel == rdAchi.InitLevel)
								{
									if (achievement.hidden)
									{
										++waitingCount;
										achievement.percentCompleted = 0.0d;
										achievement.ReportProgress((success) =>
										{
											achievement.percentCompleted = qAchi.GetPercentages();
											achievement.ReportProgress(success1 =>
											{
												--waitingCount;
											});
										});
									}
									else if (achievement.percentCompleted != qAchi.GetPercentages())
									{
										++waitingCount;
										achievement.percentCompleted = qAchi.GetPercentages();
										achievement.ReportProgress((success1) =>
										{
											--waitingCount;
										});
									}
								}
								else if (!achievement.hidden && achievement.percentCompleted > 0.0d)
								{
									++waitingCount;
									achievement.percentCompleted = 0.0d;
									achievement.ReportProgress((success1) =>
									{
										--waitingCount;
									});
								}
							}
						}
					}
					Debug.Log(sb.ToString());
				}
			});

			float elapsedTime = 0.0f;
			// Waits at most about 3 seconds of frame time. After that the state becomes InLoaded
			// anyway, and any late callbacks still fill the dictionary.
			while (waitingCount > 0 && elapsedTime < 3.0f)
			{
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			achievementState = ContentState.InLoaded;
		}

		yield return null;
		// Any exception from the native UI call is swallowed.
		try
		{
			UnityEngine.Social.ShowAchievementsUI();
		}
		catch (Exception)
		{
		}
	}

	void OnAchievementLvup(SfItem item)
	{
		if (IsAuthenticated)
		{
			var achi = item as SfQAchievement;
			var data = achi.Data as WelteDor.RDQAchievement;

			// Reports 0 first and then the item's current percentage, so the remote achievement
			// restarts from the new level's progress.
			UnityEngine.Social.ReportProgress(data.GPGSID, 0.0d, result =>
			{
				UnityEngine.Social.ReportProgress(data.GPGSID, achi.GetPercentages(), null);
			});
		}
	}

	void OnAchievementChangedState(SfQuest item)
	{
		if (IsAuthenticated)
		{
			var achi = item as SfQAchievement;
			var data = achi.Data as WelteDor.RDQAchievement;

			UnityEngine.SocialPlatforms.IAchievement ach;
			// Does nothing until the achievements have been loaded into the dictionary; the item's
			// id must match a loaded one.
			if (IAchievements.TryGetValue(data.GPGSID, out ach))
			{
				int per = achi.GetPercentages();
				// Reports only positive values that differ from the cache: a value of 40 against a
				// cached 25 updates and reports, while 0 never does.
				if (per > 0 && ach.percentCompleted != per)
				{
					ach.percentCompleted = per;
					ach.ReportProgress(null);
				}
			}
		}
	}

	public void ShowLeaderboardUI()
	{
		if (enableLeaderboard == false)
			return;

		if (IsAuthenticated == false)
		{
			UnityEngine.Social.localUser.Authenticate((bool success) =>
			{
				if (success)
				{
					// A fresh sign-in forces a reload, so scores are compared again for the new
					// user.
					leaderboardState = ContentState.None;
					StartCoroutine(InternalShowLeaderboardUI());
				}
			});
		}
		else StartCoroutine(InternalShowLeaderboardUI());
	}

	IEnumerator InternalShowLeaderboardUI()
	{
		yield return null;

		if (leaderboardState == ContentState.None)
		{
			ILeaderboards = new Dictionary<string, UnityEngine.SocialPlatforms.ILeaderboard>();
			leaderboardState = ContentState.InLoading;
			// Starts at 0 and counts one per leaderboard before LoadScores; with no leaderboard
			// items the wait below ends at once.
			int waitingCount = 0;
			for (var items = SfItemFactory.GetEnumerator(); items.MoveNext();)
			{
				var item = items.Current;
				if (item.Data.Type.Index == (int)WelteDor.ItemType.Leaderboard)
				{
					// Declared inside the loop, so each LoadScores callback captures its own
					// leaderboard and lb.
					var leaderboard = UnityEngine.Social.CreateLeaderboard();
					var lb = item as SfQLeaderboard;
					lb.onChangedState += OnLeaderboardChangedState;
					leaderboard.id = (lb.Data as WelteDor.RDQLeaderboard).GPGSID;
					++waitingCount;
					leaderboard.LoadScores((result) =>
					{
						--waitingCount;

						if (result && ILeaderboards != null)
						{
							ILeaderboards.Add(leaderboard.id, leaderboard);
							var score = leaderboard.localUserScore;
							// If the remote score for the local user differs from local progress,
							// local progress is reported; remote scores are never copied back into
							// the game.
							if (score.value != lb.GetProgress())
							{
								score.value = lb.GetProgress();
								++waitingCount;
								score.ReportScore((result2) =>
								{
									--waitingCount;
								});
							}
						}
					});
				}
			}

			float elapsedTime = 0.0f;
			while (waitingCount > 0 && elapsedTime < 3.0f)
			{
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			leaderboardState = ContentState.InLoaded;
		}

		yield return null;
		try
		{
			UnityEngine.Social.ShowLeaderboardUI();
		}
		catch (Exception)
		{
		}
	}

	void OnLeaderboardChangedState(SfQuest item)
	{
		if (IsAuthenticated)
		{
			var lb = item as SfQLeaderboard;
			var data = lb.Data as WelteDor.RDQLeaderboard;
			// Every state change reports the current progress, with no comparison to the remote
			// score.
			UnityEngine.Social.ReportScore(lb.GetProgress(), data.GPGSID, null);
		}
	}

	public void ReportProgressTest()
	{
		string achievementId = "YOUR_ACHIEVEMENT_ID";
		int percentComplete = 0;
		// Reports only after the achievements have finished loading.
		if (achievementState == ContentState.InLoaded)
			UnityEngine.Social.ReportProgress(achievementId, percentComplete,
				(bool success) => { Debug.Log(achievementId + " " + success); });
	}

	public void ReportScoreTest()
	{
		string leaderboardId = "YOUR_LEADERBOARD_ID";
		int score = 0;
		// Reports only after the leaderboards have finished loading.
		if (leaderboardState == ContentState.InLoaded)
			UnityEngine.Social.ReportScore(score, leaderboardId, (bool success) =>
			   { Debug.Log(leaderboardId + " " + success); });
	}

	public void LoadFromCloud()
	{
		if (IsAuthenticated)
		{
			GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGameClient
				= GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			// UseLongestPlaytime keeps the copy with the larger played time. Since saving stores
			// the save time's ticks as played time, this favours the most recent save.
			savedGameClient.OpenWithAutomaticConflictResolution(savedGamesName,
				GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
				GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
				(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
					GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata meta) =>
				{
					if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
					{
						savedGameClient.ReadBinaryData(meta,
							(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus s, byte[] savedData) =>
						   {
							   ActionSavedGameLoaded(s, meta, savedData);
						   }
						);
					}
					else
					{
						// Failures pass null data on, and ActionSavedGameLoaded ignores anything
						// that is not Success.
						ActionSavedGameLoaded(status, meta, null);
					}
				}
			);
		}
		else
		{
			UnityEngine.Social.localUser.Authenticate((bool success) =>
			{
				// Retries the whole load after sign-in; a failed sign-in is reported as
				// AuthenticationError with no metadata.
				if (success) LoadFromCloud();
				else ActionSavedGameLoaded(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.AuthenticationError,
					null, null);
			});
		}
	}

	void ActionSavedGameLoaded(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
		GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata meta,
		byte[] savedData)
	{
		Debug.Log("ActionSavedGameLoaded : " + status);
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
		{
			// TotalTimePlayed holds DateTime.Now ticks written by InternalSaveToCloud, so
			// rebuilding a DateTime from them gives back the time of the save.
			var lastSaveDate = new DateTime(meta.TotalTimePlayed.Ticks);
			var sb = new System.Text.StringBuilder();
			sb.Append(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.LastSaveDate).ToString());
			sb.Append('\n');
			sb.Append(lastSaveDate.ToString("MM/dd/yyyy H:mm:ss"));
			MsgPopup.Show(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.LoadGameData).ToString(),
				WelteDor.RDMsgPopupStyle.GetAt(WelteDor.MsgPopupStyle.LoadAndSaveCloud),
				WelteDor.RDMsgPopupButtons.GetAt(WelteDor.MsgPopupButtons.OkCancel),
				WelteDor.RDStringWord.GetAt(WelteDor.StringWord.MpLoadCloudDesc).ToString(),
				sb.ToString());
			// The loaded data is applied only if the user confirms the popup.
			MsgPopup.onClick += (flag) =>
			{
				if (flag)
				{
					// Game systems are reset before the cloud text is applied, so no state from
					// the current session mixes into the loaded data.
					MainApp.Initialize();
					Vitalitys.Initialize();
					GameMoney.Initialize();
					SfItemFactory.Initialize();

					string saveText = Encoding.UTF8.GetString(savedData);
					var savedGame = transform.GetComponent<SavedGame>();
					// The text is both applied in memory and written to local storage; the loading
					// scene then restarts the game from it.
					savedGame.SetData(saveText);
					savedGame.Save(saveText);
					UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
				}
			};
		}
	}

	public void SaveToCloud()
	{
		var sb = new System.Text.StringBuilder();
		sb.Append(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.LastSaveDate).ToString());
		sb.Append('\n');
		// Shows the last successful cloud save time, or "-" if this device has never saved.
		sb.Append(PlayerPrefs.HasKey("lastSavedDateToCloud")
			? PlayerPrefs.GetString("lastSavedDateToCloud") : "-");
		MsgPopup.Show(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.SaveGameData).ToString(),
			WelteDor.RDMsgPopupStyle.GetAt(WelteDor.MsgPopupStyle.LoadAndSaveCloud),
			WelteDor.RDMsgPopupButtons.GetAt(WelteDor.MsgPopupButtons.OkCancel),
			WelteDor.RDStringWord.GetAt(WelteDor.StringWord.MpSaveCloudDesc).ToString(), sb.ToString());
		MsgPopup.onClick += (flag) => { if (flag) InternalSaveToCloud(); };
	}

	/// <summary>
	/// Runs only after the user confirms the save popup.
	/// </summary>
	void InternalSaveToCloud()
	{
		if (IsAuthenticated)
		{
			GooglePlayGames.BasicApi.SavedGame.ISavedGameClient savedGameClient
				= GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution(savedGamesName,
				GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
				GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
				(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
					GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata meta) =>
				{
					if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
					{
						var savedGame = transform.GetComponent<SavedGame>();
						// Without a SavedGame component on this object, nothing is saved and no
						// result popup appears.
						if (savedGame != null)
						{
							var saveDesc = DateTime.Now;
							// Stored before the commit finishes, so the date shown next time is
							// the time of the attempt.
							PlayerPrefs.SetString("lastSavedDateToCloud", saveDesc.ToString("MM/dd/yyyy H:mm:ss"));
							GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder builder
								= new GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder();
							builder = builder
								.WithUpdatedPlayedTime(TimeSpan.FromTicks(saveDesc.Ticks))
								.WithUpdatedDescription("Saved game at " + saveDesc);

							// The data is written as UTF-8 bytes, the same encoding used to decode
							// it on load.
							byte[] savedData = Encoding.UTF8.GetBytes(savedGame.GetData(false));
							savedGameClient.CommitUpdate(meta,
								builder.Build(), savedData, ActionSavedGameSaved);
						}
					}
					else
					{
						ActionSavedGameSaved(status, meta);
					}
				}
			);
		}
		else
		{
			UnityEngine.Social.localUser.Authenticate((bool success) =>
			{
				// Retries after sign-in; a failed sign-in shows the failure message.
				if (success) InternalSaveToCloud();
				else ActionSavedGameSaved(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.AuthenticationError, null);
			});
		}
	}

	void ActionSavedGameSaved(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
		GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata meta)
	{
		Debug.Log("ActionSavedGameSaved : " + status);
		MsgPopup.Show(WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Notice).ToString(),
			WelteDor.RDMsgPopupStyle.GetAt(WelteDor.MsgPopupStyle.Normal),
			WelteDor.RDMsgPopupButtons.GetAt(WelteDor.MsgPopupButtons.Ok),
			WelteDor.RDStringWord.GetAt(status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success ?
				WelteDor.StringWord.MpSaveCloudSuccess : WelteDor.StringWord.MpSaveCloudFailure).ToString());
	}

	/// <summary>
	/// Loading lifecycle for each content kind: it goes None, then InLoading during the wait, then
	/// InLoaded, and RemoveAllContents returns it to None.
	/// </summary>
	enum ContentState
	{
		None,
		InLoading,
		InLoaded,
	}
}
