/*
 * Shows fake player labels along the level. Awake builds a pool of labelsBufferLength labels from
 * child 0. The labels are hidden when a level starts loading, and each gets a random name and flag
 * once loading is done.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour {

	public	TextAsset namesFile;
	string[] names;
	public	Sprite[] flagSprites;

	public	int labelsBufferLength = 10;
	MultiplayerLabel[] labels;

	[System.Serializable]
	public class FixedFlagID
	{ 
		public int fromNameID;
		public int toNameID;
		public int flagID;
	}

	public FixedFlagID[] fixedFlagID;


	void	Awake()
	{ 
		names = namesFile.text.Split('\n');
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		labels = new MultiplayerLabel[labelsBufferLength];
		GameObject mLabel = transform.GetChild(0).gameObject;
		for(int i=0; i<labelsBufferLength; i++)
		{
			if(i == 0)
			{
				labels[i] = mLabel.GetComponent<MultiplayerLabel>();
			}
			else
			{
				GameObject m = Instantiate(mLabel);
				m.transform.parent = transform;
				labels[i] = m.GetComponent<MultiplayerLabel>();
			}
		}
	}

	void	HandleLevelLoadStarts()

	{ 
		for(int i=0; i<labels.Length; ++i)
		{ 
			labels[i].Disable();
		}
	}

	void	HandleLevelLoadIsDone()
	{ 
		GenerateRandomLabels();
	}

	void	GenerateRandomLabels()
	{ 
		ParkIt.Platform[] places = FindObjectOfType<ScenePrefabsManager>().levelPlatforms;
		for(int i=0; i<labels.Length; ++i)
		{ 
			int nameID = Random.Range(0, names.Length);
			int flagID = Random.Range(0, flagSprites.Length);
			for(int f=0; f<fixedFlagID.Length; ++f)
				if(nameID >= fixedFlagID[f].fromNameID && nameID <= fixedFlagID[f].toNameID) flagID = fixedFlagID[f].flagID;
			// Each label lands at a random point on the line from the first to the last level
			// platform.
			labels[i].InitLabel(names[nameID], flagSprites[flagID], Vector3.Lerp(places[0].transform.position, places[places.Length-1].transform.position, Random.value));
		}
	}
}
