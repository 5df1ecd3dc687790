/*
 * Lets a platform request obstacles or drops at its placeholder transforms through EventManager,
 * with itself as parent. Both requests are skipped before 10 units of distance travelled and near
 * elevators.
 */
using UnityEngine;

public class Platform : BaseProceduralObject
{
		// Data members

	[SerializeField] private Transform obstaclePlaceHolder;
	[SerializeField] private Transform dropsPlaceHolder;

		// Functions

	public void GenerateObstacles()
	{
		float distanceTravelled = GameData.GetInstance ().DistanceTravelled;

		if (distanceTravelled < 10)
			return;
		
		// A platform connected to any "Elevator" gets no obstacles.
		for (int i = 0; i < connectingObjects.Count; ++i)
		{
			if (connectingObjects [i].ObjectType == "Elevator")
				return;
		}

		if (GameData.GetInstance ().NearestElevator != null)
		{
			Vector2 elevatorPos = GameData.GetInstance ().NearestElevator.transform.position;

			// Also skipped within 150 units of the nearest elevator.
			if (Vector2.Distance (elevatorPos, transform.position) < 150.0f)
				return;
		}

		EventManager.GetInstance ().DispatchOnGenerateObstacles (obstaclePlaceHolder.position, this);
	}

	public void GenerateDrops()
	{
		float distanceTravelled = GameData.GetInstance ().DistanceTravelled;

		if (distanceTravelled < 10)
			return;

		float height = GameData.GetInstance ().LevelBaseHeight;
		for (int i = 0; i < connectingObjects.Count; ++i)
		{
			// At positive heights only the last connected object is tested; otherwise any
			// connected "Elevator" blocks drops.
			if (height > 0) {
				if (connectingObjects [connectingObjects.Count - 1].ObjectType == "Elevator")
					return;
			} else {
				if (connectingObjects [i].ObjectType == "Elevator")
					return;
			}
		}

		EventManager.GetInstance().DispatchOnGenerateDrops(dropsPlaceHolder.position, this);
	}
}
