/*
 * Gives a power-up its active time by mapping the inspector-chosen type to the matching duration
 * held in GameData.
 */
using UnityEngine;

public class PowerUp : BaseProceduralObject
{
	// Data members

	[SerializeField] private PowerUpType powerUpType;

	private enum PowerUpType
	{
		ROLLERBLADES,
		JETPACK,
		ROCKET,
		MAGNET,
		SHIELD,
		INVISIBILITY
	};

	// Functions

	public float Delay()
	{
		float delay = 0;
		// Each enum value reads its own GameData duration; an unmatched value gives 0.
		switch (powerUpType) {
		case PowerUpType.ROCKET:
			delay = GameData.GetInstance ().RocketDuration;
			break;
		case PowerUpType.JETPACK:
			delay = GameData.GetInstance ().JetPackDuration;
			break;
		case PowerUpType.ROLLERBLADES:
			delay = GameData.GetInstance ().RollerBladesDuration;
			break;
		case PowerUpType.MAGNET:
			delay = GameData.GetInstance ().MagnetDuration;
			break;
		case PowerUpType.SHIELD:
			delay = GameData.GetInstance ().ShieldDuration;
			break;
		case PowerUpType.INVISIBILITY:
			delay = GameData.GetInstance ().InvisibilityDuration;
			break;
		default:
			break;
		}
		return delay;
	}
}
