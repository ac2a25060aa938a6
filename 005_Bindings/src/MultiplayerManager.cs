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
		// One name per line. Files with CRLF line endings keep a trailing '\r' on each name.
		names = namesFile.text.Split('\n');
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		labels = new MultiplayerLabel[labelsBufferLength];
		GameObject mLabel = transform.GetChild(0).gameObject;
		// The first child is the template and becomes slot 0. The other slots are clones parented
		// under this object.
		for(int i=0; i<labelsBufferLength; i++)
		{
			if(i == 0)
			{
				labels[i] = mLabel.GetComponent<MultiplayerLabel>();
			}
			else
			{
				GameObject m = (GameObject)Instantiate(mLabel);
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
	}
}
