/*
 * A lazily created shared instance through which the scripts raise and hear the game's events.
 * Each Dispatch method calls the event's subscribers when there are any.
 */
using System;
using UnityEngine;

/// <summary>
/// EventManager is a plain class rather than a component, so its single instance is not destroyed
/// with a scene, and subscribers have to remove their own handlers.
/// </summary>
public class EventManager
{
	/// <summary>
	/// This field stays null until the first GetInstance call.
	/// </summary>
	private static EventManager instance;

	/// <summary>
	/// The first call creates the instance, and every later call returns that same object, so all
	/// scripts share one set of subscribers.
	/// </summary>
	public static EventManager GetInstance()
	{
		if (instance == null) {
			instance = new EventManager ();
		}
		return instance;
	}

	#region EVENTS

	/// <summary>
	/// Only this class can invoke its events, so other scripts subscribe with += and raise an event
	/// through the matching Dispatch method below.
	/// </summary>
	public event Action OnGameOver;
	public event Action OnRevive;
	public event Action OnReviveClose;
	public event Action OnStateChange;
	public event Action OnPlayerTransformChange;
	public event Action OnObjectsCreated;
	public event Action OnCollectRollerBlades;
	public event Action OnCollectJetPack;
	public event Action OnCollectRocket;
	public event Action OnCollectMagnet;
	public event Action OnCollectShield;
	public event Action OnCollectInvisibility;
	/// <summary>
	/// These events cover generation: the requests to generate things and the notices that they
	/// were generated.
	/// </summary>
	public event Action OnGenerateDroplet;
	public event Action OnGeneratePowerUp;
	public event Action OnPowerUpGenerated;
	public event Action OnSpacePowerUpGenerated;
	public event Action OnUpgradeCloseInGame;
	public event Action OnMissionsCloseInGame;
	/// <summary>
	/// Account, ad and leaderboard results arrive as events without data.
	/// </summary>
	public event Action OnSignedUp;
	public event Action OnWatchADSuccess;
	public event Action OnWatchADSuccessRevive;
	public event Action OnLeaderBoard;
	public event Action OnLeaderBoardPlayerProfile;
	/// <summary>
	/// The typed events pass their arguments unchanged to every subscriber.
	/// </summary>
	public event Action<BaseProceduralObject> OnElevatorPlaced;
	public event Action<Vector2, BaseProceduralObject> OnGenerateDrops;
	public event Action<Vector2, BaseProceduralObject> OnGenerateObstacles;
	public event Action<Vector2> OnSpaceLevel;
	public event Action<Vector2> OnSpaceLevelEnd;
	/// <summary>
	/// The region string is passed through as it was given.
	/// </summary>
	public event Action<string> OnGhostRegion;
	public event Action<int> OnPlayTutorial;
	/// <summary>
	/// The two ints reach subscribers in the order droplets, then cost.
	/// </summary>
	public event Action<int, int> OnBankBuy;
	public event Action<int, int> OnBankBuyFail;
	/// <summary>
	/// Each flag is the new on or off state.
	/// </summary>
	public event Action<bool> OnSoundToggle;
	public event Action<bool> OnMusicToggle;
	/// <summary>
	/// Login failures and photo requests carry a string: the exception text or a Facebook id.
	/// </summary>
	public event Action<string> OnLoginException;
	public event Action<string> OnFBPhoto;

	#endregion

	#region DISPATCHERS

	/// <summary>
	/// The null check is needed because an event with no subscribers is null, and invoking it would
	/// throw a NullReferenceException; subscribers run in the order they were added, and one that
	/// throws stops the ones after it.
	/// </summary>
	public void DispatchOnGameOver() { if (OnGameOver != null) OnGameOver(); }
	public void DispatchOnRevive() { if (OnRevive != null) OnRevive(); }
	public void DispatchOnReviveClose() { if (OnReviveClose != null) OnReviveClose(); }
	public void DispatchOnPlayerTransformChange() { if (OnPlayerTransformChange != null) OnPlayerTransformChange(); }
	public void DispatchOnObjectsCreated() { if (OnObjectsCreated != null) OnObjectsCreated(); }
	public void DispatchOnCollectRollerBlades() { if (OnCollectRollerBlades != null) OnCollectRollerBlades(); }
	public void DispatchOnCollectJetPack() { if (OnCollectJetPack != null) OnCollectJetPack(); }
	public void DispatchOnCollectRocket() { if (OnCollectRocket != null) OnCollectRocket(); }
	public void DispatchOnCollectMagnet() { if (OnCollectMagnet != null) OnCollectMagnet(); }
	public void DispatchOnCollectShield() { if (OnCollectShield != null) OnCollectShield(); }
	public void DispatchOnCollectInvisibility() { if (OnCollectInvisibility != null) OnCollectInvisibility(); }
	public void DispatchOnGenerateDroplet() { if (OnGenerateDroplet != null) OnGenerateDroplet(); }
	public void DispatchOnGeneratePowerUp() { if (OnGeneratePowerUp != null) OnGeneratePowerUp(); }
	public void DispatchOnPowerUpGenerated() { if (OnPowerUpGenerated != null) OnPowerUpGenerated(); }
	public void DispatchOnSpacePowerUpGenerated() { if (OnSpacePowerUpGenerated != null) OnSpacePowerUpGenerated(); }
	public void DispatchOnUpgradeCloseInGame() { if (OnUpgradeCloseInGame != null) OnUpgradeCloseInGame(); }
	public void DispatchOnMissionsCloseInGame() { if (OnMissionsCloseInGame != null) OnMissionsCloseInGame(); }
	public void DispatchOnSignedUp() { if (OnSignedUp != null) OnSignedUp(); }
	public void DispatchOnWatchADSuccess() { if (OnWatchADSuccess != null) OnWatchADSuccess(); }
	public void DispatchOnWatchADSuccessRevive() { if (OnWatchADSuccessRevive != null) OnWatchADSuccessRevive(); }
	public void DispatchOnLeaderBoard() { if (OnLeaderBoard != null) OnLeaderBoard(); }
	public void DispatchOnLeaderBoardPlayerProfile() { if (OnLeaderBoardPlayerProfile != null) OnLeaderBoardPlayerProfile(); }
	/// <summary>
	/// The procedural object is passed on to the elevator listeners.
	/// </summary>
	public void DispatchOnElevatorPlaced(BaseProceduralObject _object) { if (OnElevatorPlaced != null) OnElevatorPlaced(_object); }
	/// <summary>
	/// Drops and obstacles get both a position and the procedural object they belong to.
	/// </summary>
	public void DispatchOnGenerateDrops(Vector2 _position, BaseProceduralObject _parent) { if (OnGenerateDrops != null) OnGenerateDrops(_position, _parent); }
	public void DispatchOnGenerateObstacles(Vector2 _position, BaseProceduralObject _parent) { if (OnGenerateObstacles != null) OnGenerateObstacles(_position, _parent); }
	/// <summary>
	/// The start and the end of the space level each carry a position.
	/// </summary>
	public void DispatchOnSpaceLevel(Vector2 _position) { if (OnSpaceLevel != null) OnSpaceLevel(_position); }
	public void DispatchOnSpaceLevelEnd(Vector2 _position) { if (OnSpaceLevelEnd != null) OnSpaceLevelEnd(_position); }
	public void DispatchOnGhostRegion(string _region) { if (OnGhostRegion != null) OnGhostRegion(_region); }
	/// <summary>
	/// The int selects which tutorial to play.
	/// </summary>
	public void DispatchOnPlayTutorial(int _type) { if (OnPlayTutorial != null) OnPlayTutorial(_type); }
	public void DispatchOnBankBuy(int _droplets, int _cost) { if (OnBankBuy != null) OnBankBuy(_droplets, _cost); }
	public void DispatchOnBankBuyFail(int _droplets, int _cost) { if (OnBankBuyFail != null) OnBankBuyFail(_droplets, _cost); }
	public void DispatchOnSoundToggle(bool _isOn) { if (OnSoundToggle != null) OnSoundToggle(_isOn); }
	public void DispatchOnMusicToggle(bool _isOn) { if (OnMusicToggle != null) OnMusicToggle(_isOn); }
	public void DispatchOnLoginException(string _exception) { if (OnLoginException != null) OnLoginException(_exception); }
	/// <summary>
	/// The Facebook id is passed to whoever loads the photo.
	/// </summary>
	public void DispatchOnFBPhoto(string _fbID) { if (OnFBPhoto != null) OnFBPhoto(_fbID); }

	#endregion
}
