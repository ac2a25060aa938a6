using UnityEngine;

namespace ParkIt
{
	/// <summary>
	/// One platform of a level: its barrier, parking ring, trains on their rails, car organizer and
	/// coin places. ScenePrefabsManager sets it up from the level's values.
	/// </summary>
	public class Platform : MonoBehaviour
	{
		public Szlaban szlaban;
		public Parking parking;
		public PlatformParticles platformParticles;
		public CarOrganizer carOrganizer;
		public MovingParking movingParking;
		public Transform carSpawnPoint;
		public Transform roadIn;
		/// <summary>
		/// One train a rail; a rail past the level's rail count is removed with its train.
		/// </summary>
		public Train[] trains1;
		public Transform[] winCoinPlaces;

		private bool isLastChunk;

		/// <summary>
		/// Each rail up to railsCount carries chain A of its train, and chain B while trains are left
		/// over; a rail that gets no chain is removed. Speeds and fills are drawn between the given
		/// bounds, the direction at random.
		/// </summary>
		public void Initialize(int chunkID, int railsCount, int trainsCount, float minTrainFill, float maxTrainFill, float minSpeed, float maxSpeed, bool movingPlatform, float parkingFill)
		{
			carOrganizer.myChunk = chunkID;
			parking.InitParking(parkingFill);

			for (int i = 0; i < trains1.Length; i++)
			{
				bool chainA = i < railsCount && i < trainsCount;
				bool chainB = i < railsCount && railsCount + i < trainsCount;
				if (!chainA)
				{
					trains1[i].InitTrain(chunkID, 0f, 0f, 0f, -1);
					continue;
				}
				float speed = Random.Range(minSpeed, maxSpeed) * (Random.value < 0.5f ? -1f : 1f);
				float fillA = Random.Range(minTrainFill, maxTrainFill);
				float fillB = chainB ? Random.Range(minTrainFill, maxTrainFill) : 0f;
				int trainTypeID = Random.Range(0, trains1[i].transform.childCount);
				trains1[i].InitTrain(chunkID, speed, fillA, fillB, trainTypeID);
			}

			if (movingPlatform && movingParking != null)
				movingParking.Init();
		}

		public void SetAsLastPrefab()
		{
			isLastChunk = true;
		}

		public bool IsLastChunk()
		{
			return isLastChunk;
		}

		public void EnableObjects()
		{
			foreach (Train train in trains1)
				if (train != null) train.EnableTrainObject();
		}

		public void DisableObjects()
		{
			foreach (Train train in trains1)
				if (train != null) train.DisableTrainObject();
		}
	}
}
