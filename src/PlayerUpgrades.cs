/*
 * One of the player's four upgrades: its level out of MaxLevel and the cost of the next level.
 */
public class PlayerUpgrades
{
	public enum PlayerUpgradesTypes
	{
		SHIELD,
		MAGNET,
		ROLLERBLADES,
		INVISIBILITY
	}

	private PlayerUpgradesTypes upgradeType;
	private int currentLevel;
	private int maxLevel = 5;
	private int currentUpgradeCost;

	public PlayerUpgrades(PlayerUpgradesTypes _upgradeType, int _currentUpgradeCost)
	{
		upgradeType = _upgradeType;
		currentUpgradeCost = _currentUpgradeCost;
	}

	public PlayerUpgradesTypes UpgradeType { get { return upgradeType; } }
	public int MaxLevel { get { return maxLevel; } }
	public int CurrentLevel { get { return currentLevel; } set { currentLevel = value; } }
	public int CurrentUpgradeCost { get { return currentUpgradeCost; } set { currentUpgradeCost = value; } }
}
