/*
 * Debug overlay that recomputes every frame the instant FPS, statistics over FPS samples that stay
 * valid for one second of game time, and the longest of the last 200 frame times. It also tints
 * bgImage by PluginManager game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayDebugInfo : MonoBehaviour {

	/// <summary>
	/// Sets the size of both the FPS sample table and the frame-time ring.
	/// </summary>
	const int BUFOR_LENGTH = 200;

	private float[] fpsVals = new float[BUFOR_LENGTH];
	private float[] fpsValsValidityTime = new float[BUFOR_LENGTH];

	private Text txt;
	float[] updateTimes = new float[BUFOR_LENGTH];
	int updateTimesIndex=0;
	float maxUpdateTime;
	string parseParam = "F1";
	// Use this for initialization
	void Start () {
		txt = GetComponent<Text>();
	}

	float fps;
	float minFps;
	float maxFps;
	float averageFps;
	int averageFpsCounter;
	bool enterFps;
	// Update is called once per frame
	void Update () 
	{
		// Lets only the first expired slot this frame take the new sample; if all 200 slots are
		// still valid, this frame's FPS is not stored.
		enterFps = true;
		fps = 1f/Time.deltaTime;
		minFps = float.MaxValue;
		maxFps = float.MinValue;
		averageFps = 0f;
		averageFpsCounter=0;

		// Frame time in milliseconds; the wrapping index means maxUpdateTime covers the last 200
		// frames.
		updateTimes[updateTimesIndex] = Time.deltaTime * 1000f;
		updateTimesIndex++;
		if (updateTimesIndex >= updateTimes.Length)
			updateTimesIndex = 0;

		maxUpdateTime = 0;
		for(int i=0; i<BUFOR_LENGTH; i++)
		{
			if (enterFps)
			{
				if (fpsValsValidityTime[i] < Time.time)
				{
					fpsValsValidityTime[i] = Time.time + 1f;
					fpsVals[i] = fps;
					enterFps = false;
				}
			}
			else if (fpsValsValidityTime[i] < Time.time)
			{
				fpsVals[i] = 0f;
			}
			if (fpsVals[i] != 0f)
			{
				averageFps += fpsVals[i];
				averageFpsCounter ++;

				if (minFps > fpsVals[i])
					minFps = fpsVals[i];
				if (maxFps < fpsVals[i])
					maxFps = fpsVals[i];
			}
			if (maxUpdateTime < updateTimes[i])
				maxUpdateTime = updateTimes[i];
		}

		// States other than these three leave bgImage's colour unchanged.
		Color bgColor = Color.green;
		switch (PluginManager.GetGameState ()) 
		{
		case PMGameState.PlayGame:
			{
				bgColor.a = 0.5f;
				bgImage.color = bgColor;
				break;
			}
		case PMGameState.MainMenu:
			{
				bgColor = Color.red;
				bgColor.a = 0.5f;
				bgImage.color = bgColor;
				break;
			}
		case PMGameState.Board:
			{
				bgColor = Color.yellow;
				bgColor.a = 0.5f;
				bgImage.color = bgColor;
				break;
			}
		}

		txt.text = "PM game state: "+PluginManager.GetGameState () +"\nFPS: "+fps.ToString(parseParam)+"\nCOUNTED FPS: "+averageFpsCounter+"\nAVERAGE FPS: "+(averageFps/averageFpsCounter).ToString(parseParam)+"\nMIN FPS: "+minFps.ToString(parseParam)+"\nMAX FPS: "+maxFps.ToString(parseParam)+"\nmaxUpdTime = "+maxUpdateTime.ToString(parseParam);

	}

	public Image bgImage;
}
