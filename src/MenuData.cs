/*
 * MenuScene's shared instance: the menu's sound manager, analytics, main menu and time bonus
 * handler, set in the scene. Awake registers it, so GetInstance works in every other script's Awake
 * and Start when it comes first in the scene.
 */
using UnityEngine;

public class MenuData : MonoBehaviour
{
	private static MenuData instance;

	[SerializeField]
	private SoundManager soundManager;

	[SerializeField]
	private GoogleAnalyticsV4 googleAnalytics;

	[SerializeField]
	private MainMenu mMenu;

	[SerializeField]
	private TimeBonusHandler timeBonusHandler;

	public static MenuData GetInstance()
	{
		return instance;
	}

	public SoundManager SoundManager { get { return soundManager; } }
	public GoogleAnalyticsV4 GoogleAnalytics { get { return googleAnalytics; } }
	public MainMenu MMenu { get { return mMenu; } }
	public TimeBonusHandler TimeBonusHandler { get { return timeBonusHandler; } }

	private void Awake()
	{
		instance = this;
	}
}
