/*
 * A mission: met when one of the run's counters that GameData keeps reaches its target during a
 * single run, and then rewarded with droplets.
 */
public class Mission
{
	public enum MissionTypes
	{
		DISTANCE,
		FORKLIFTS,
		MISSILES,
		POWERUPS,
		ROLLERBLADES,
		SHIELDS,
		INVISIBILITIES,
		MAGNETS
	}

	private string content;
	private MissionTypes missionType;
	private int target;
	private int dropletReward;
	private bool isUnlocked;

	public Mission(string _content, MissionTypes _missionType, int _target, int _dropletReward)
	{
		content = _content;
		missionType = _missionType;
		target = _target;
		dropletReward = _dropletReward;
	}

	public string Content { get { return content; } }
	public MissionTypes MissionType { get { return missionType; } }
	public int Target { get { return target; } }
	public int DropletReward { get { return dropletReward; } }
	public bool IsUnlocked { get { return isUnlocked; } set { isUnlocked = value; } }
}
