/*
 * A lazily created shared instance for the player's online profile: joining the leaderboard by
 * name or through Facebook, submitting scores, and reading the leaderboard and the higher scores
 * from the App42 backend. Answers arrive later through App42 callbacks and reach the scripts
 * through PlayerData and EventManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;
using Soomla.Profile;
using UnityEngine;

public class ProfileManager
{
	/// <summary>
	/// Scoreboard calls name GameName, and storage calls name DbName and CollectionName; changing
	/// one of these makes every later read and write go to a different board or collection.
	/// </summary>
	private const string GameName = "Runners";
	private const string DbName = "GAMEDB";
	private const string CollectionName = "Players";
	private const int TopRankersCount = 10;
	/// <summary>
	/// OnCreateUserException takes this App42 error code to mean the name is taken, and then starts
	/// a suggestion instead of reporting an error.
	/// </summary>
	private const int UserAlreadyExists = 2001;

	private static ProfileManager instance;

	private UserService userService;
	private ScoreBoardService scoreBoardService;
	private StorageService storageService;
	/// <summary>
	/// Holds the latest candidate that SuggestUsername tried. Each retry overwrites it, and
	/// SuggestedUsername exposes it.
	/// </summary>
	private string suggestedUsername = string.Empty;

	/// <summary>The document kept in App42 storage for each player.</summary>
	[Serializable]
	private class StoredPlayer
	{
		/// <summary>
		/// JsonUtility uses the field names as the JSON keys, and the lookups search by the key
		/// "name", so renaming this field stops a player's document from being found.
		/// </summary>
		public string name;
		public int distance;
		public string fbId;
	}

	/// <summary>An App42 callback that hands the answer or the error on.</summary>
	private class App42Answer : App42CallBack
	{
		private Action<object> onSuccess;
		private Action<Exception> onException;

		public App42Answer(Action<object> _onSuccess, Action<Exception> _onException)
		{
			onSuccess = _onSuccess;
			onException = _onException;
		}

		public void OnSuccess(object response) { onSuccess(response); }
		public void OnException(Exception e) { onException(e); }
	}

	private ProfileManager()
	{
		// App42API.Initialize has to run before the services are built. Each service is built once
		// and reused by every request this instance makes.
		Constant constant = new Constant();
		App42API.Initialize(constant.apiKey, constant.secretKey);
		userService = App42API.BuildUserService();
		scoreBoardService = App42API.BuildScoreBoardService();
		storageService = App42API.BuildStorageService();
	}

	public static ProfileManager GetInstance
	{
		get
		{
			if (instance == null) {
				instance = new ProfileManager();
			}
			return instance;
		}
	}

	public string SuggestedUsername { get { return suggestedUsername; } }

	public bool IsUserLoggedIn()
	{
		// Being logged in means only that a name is stored locally; nothing is checked against
		// App42.
		return !string.IsNullOrEmpty(PlayerData.GetInstance().UserName);
	}

	#region JOIN

	public void OnCreateUser(string _userName)
	{
		// The device's unique identifier is passed as the password, and a mail address is made
		// from the name. Both callbacks capture _userName, so the answer knows which name it was
		// for.
		userService.CreateUser(_userName, SystemInfo.deviceUniqueIdentifier, _userName + "@players.invalid", new App42Answer(
			_response => OnUserCreated(_userName),
			_exception => OnCreateUserException(_userName, _exception)));
	}

	private void OnUserCreated(string _userName)
	{
		PlayerData playerData = PlayerData.GetInstance();
		playerData.UserName = _userName;
		// Rank stays "-" until ShowPlayer fetches the real ranking. FbID is copied from
		// PlayerData, so a Facebook join must set it first, as OnFacebookLoginFinished does.
		playerData.LeaderBoardPlayer = new LeaderBoardPlayer { Name = _userName, Rank = "-", FbID = playerData.FbID };
		// The name is saved before listeners hear of the sign-up, and LoadProgress rebuilds this
		// same entry from the saved name on a later start.
		SaveData.SaveProgress();
		EventManager.GetInstance().DispatchOnSignedUp();
	}

	private void OnCreateUserException(string _userName, Exception _exception)
	{
		App42Exception app42Exception = _exception as App42Exception;
		// An exception that is not an App42Exception, or that carries any other code, is passed on
		// as a login error with its message.
		if (app42Exception != null && app42Exception.GetAppErrorCode() == UserAlreadyExists) {
			SuggestUsername(_userName);
			return;
		}
		EventManager.GetInstance().DispatchOnLoginException(_exception.Message);
	}

	/// <summary>
	/// The taken name with a number added, asked of App42 until it is not found; the not-found
	/// answer goes to the join panel, which offers the suggestion.
	/// </summary>
	private void SuggestUsername(string _userName)
	{
		// Random.Range with ints excludes its upper bound, so the suffix runs from 1 to 999, and
		// "runner" may become "runner417". Every retry draws a new number and sends a new request.
		suggestedUsername = _userName + UnityEngine.Random.Range(1, 1000);
		userService.GetUser(suggestedUsername, new App42Answer(
			_response => SuggestUsername(_userName),
			_exception => EventManager.GetInstance().DispatchOnLoginException(_exception.Message)));
	}

	public void OnFacebookConnect()
	{
		// The handlers are added just before Login, and each of the three outcomes removes all of
		// them. This way, a later connect does not stack a second set on top of the first.
		ProfileEvents.OnLoginFinished += OnFacebookLoginFinished;
		ProfileEvents.OnLoginFailed += OnFacebookLoginFailed;
		ProfileEvents.OnLoginCancelled += OnFacebookLoginCancelled;
		SoomlaProfile.Login(Provider.FACEBOOK);
	}

	private void StopListeningToFacebook()
	{
		ProfileEvents.OnLoginFinished -= OnFacebookLoginFinished;
		ProfileEvents.OnLoginFailed -= OnFacebookLoginFailed;
		ProfileEvents.OnLoginCancelled -= OnFacebookLoginCancelled;
	}

	private void OnFacebookLoginFinished(UserProfile _userProfile, string _payload)
	{
		StopListeningToFacebook();
		// FbID is set before the App42 user is created so that OnUserCreated copies it into the
		// entry and the save. The Facebook username becomes the App42 name, and a taken one goes
		// down the suggestion path.
		PlayerData.GetInstance().FbID = _userProfile.ProfileId;
		OnCreateUser(_userProfile.Username);
	}

	private void OnFacebookLoginFailed(Provider _provider, string _message, string _payload)
	{
		StopListeningToFacebook();
		EventManager.GetInstance().DispatchOnLoginException(_message);
	}

	private void OnFacebookLoginCancelled(Provider _provider, string _payload)
	{
		StopListeningToFacebook();
		EventManager.GetInstance().DispatchOnLoginException("Facebook login cancelled");
	}

	public void Logout()
	{
		// Only local data is cleared and saved; nothing is sent to App42, so the user, scores and
		// stored document stay as they are there.
		PlayerData playerData = PlayerData.GetInstance();
		playerData.UserName = string.Empty;
		playerData.FbID = string.Empty;
		playerData.LeaderBoardPlayer = null;
		SaveData.SaveProgress();
		SoomlaProfile.Logout(Provider.FACEBOOK);
	}

	#endregion

	#region SCORES

	public void SubmitScore(int _score)
	{
		// On success the local entry's distance is only raised, never lowered: with 800 held and
		// 600 submitted, it stays 800. Failures are only logged.
		scoreBoardService.SaveUserScore(GameName, PlayerData.GetInstance().UserName, _score, new App42Answer(
			_response => {
				Debug.Log("Score submitted: " + _score);
				LeaderBoardPlayer player = PlayerData.GetInstance().LeaderBoardPlayer;
				if (player != null)
					player.Distance = Math.Max(player.Distance, _score);
			},
			_exception => Debug.Log(_exception.Message)));
	}

	public void SubmitScoreInStorage(int _score)
	{
		PlayerData playerData = PlayerData.GetInstance();
		string userName = playerData.UserName;
		// The document carries this score, not the best one, and an update replaces the stored
		// JSON whole.
		string json = JsonUtility.ToJson(new StoredPlayer { name = userName, distance = _score, fbId = playerData.FbID });
		App42Answer logAnswer = new App42Answer(
			_response => Debug.Log("Score stored: " + _score),
			_exception => Debug.Log(_exception.Message));

		// A document found by name is updated. The lookup's failure callback inserts a new
		// document instead, which is how a player's first stored score is added.
		storageService.FindDocumentByKeyValue(DbName, CollectionName, "name", userName, new App42Answer(
			_response => storageService.UpdateDocumentByKeyValue(DbName, CollectionName, "name", userName, json, logAnswer),
			_exception => storageService.InsertJSONDocument(DbName, CollectionName, json, logAnswer)));
	}

	/// <summary>
	/// The stored players ahead of the player's best, nearest first, each with their rank among
	/// all stored players.
	/// </summary>
	public void GetHigherScoresStorage()
	{
		storageService.FindAllDocuments(DbName, CollectionName, new App42Answer(
			_response => {
				// Ranks come from positions in the full descending list, before filtering. Only
				// players strictly above the local high score are then kept, sorted ascending.
				// With stored 900, 700 and 400 and a best of 500, the result is 700 (rank 2) and
				// then 900 (rank 1); an equal score is left out.
				List<StoredPlayer> ranking = StoredPlayers((Storage)_response).OrderByDescending(p => p.distance).ToList();
				int highScore = PlayerData.GetInstance().HighScore;
				PlayerData.GetInstance().HigherleaderBoardPlayers = ranking
					.Select((p, i) => new LeaderBoardPlayer { Name = p.name, Distance = p.distance, FbID = p.fbId, Rank = (i + 1).ToString() })
					.Where(p => p.Distance > highScore)
					.OrderBy(p => p.Distance)
					.ToList();
			},
			_exception => Debug.Log(_exception.Message)));
	}

	public void ShowPlayer()
	{
		scoreBoardService.GetUserRanking(GameName, PlayerData.GetInstance().UserName, new App42Answer(
			_response => {
				// The first score in the answer is taken as the player's own. FbID comes from
				// PlayerData because scoreboard scores carry none.
				Game.Score score = ((Game)_response).GetScoreList()[0];
				PlayerData.GetInstance().LeaderBoardPlayer = new LeaderBoardPlayer {
					Name = score.GetUserName(), Rank = score.GetRank(), Distance = (int)score.GetValue(), FbID = PlayerData.GetInstance().FbID
				};
				EventManager.GetInstance().DispatchOnLeaderBoardPlayerProfile();
			},
			_exception => Debug.Log(_exception.Message)));
	}

	public void ShowLeaderBoardPlayers()
	{
		scoreBoardService.GetTopNRankers(GameName, TopRankersCount, new App42Answer(
			_response => {
				// These rows get no FbID; FindFBIDByUserName fills it in per name afterwards.
				PlayerData.GetInstance().LeaderBoardPlayers = ((Game)_response).GetScoreList()
					.Select(s => new LeaderBoardPlayer { Name = s.GetUserName(), Rank = s.GetRank(), Distance = (int)s.GetValue() })
					.ToList();
				EventManager.GetInstance().DispatchOnLeaderBoard();
			},
			_exception => Debug.Log(_exception.Message)));
	}

	/// <summary>That player's stored Facebook id, given to their leaderboard row, for the row's photo.</summary>
	public void FindFBIDByUserName(string _userName)
	{
		storageService.FindDocumentByKeyValue(DbName, CollectionName, "name", _userName, new App42Answer(
			_response => {
				// The first matching document is used. If it has no Facebook id, nothing changes
				// and no event is raised; otherwise every row carrying that name gets the id.
				StoredPlayer stored = StoredPlayers((Storage)_response).First();
				if (string.IsNullOrEmpty(stored.fbId))
					return;
				foreach (LeaderBoardPlayer player in PlayerData.GetInstance().LeaderBoardPlayers.Where(p => p.Name == _userName))
					player.FbID = stored.fbId;
				EventManager.GetInstance().DispatchOnFBPhoto(stored.fbId);
			},
			_exception => Debug.Log(_exception.Message)));
	}

	private static IEnumerable<StoredPlayer> StoredPlayers(Storage _storage)
	{
		// JsonUtility maps each document onto StoredPlayer by field name. The sequence is lazy, so
		// parsing happens only when the caller enumerates it.
		return _storage.GetJsonDocList().Select(d => JsonUtility.FromJson<StoredPlayer>(d.GetJsonDoc()));
	}

	#endregion
}
