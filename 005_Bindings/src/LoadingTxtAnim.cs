/*
 * Every changeInterval unscaled seconds, sets the Text to txt plus the next suffix in turn,
 * wrapping back to the first; suffixes needs at least one entry, since the first ChangeText reads
 * index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTxtAnim : MonoBehaviour {

	private Text text;

	public string txt;
	public string[] suffixes;
	public float changeInterval = .25f;

	private int currentSuffixIndex;
	private float nextChangeTime;

	void	Start()
	{
		text = GetComponent<Text>();
		ChangeText();
	}

	void	Update()
	{
		if(nextChangeTime < Time.unscaledTime)
			ChangeText();
	}

	void	ChangeText()
	{
		text.text = txt + suffixes[currentSuffixIndex];

		currentSuffixIndex++;
		if(currentSuffixIndex >= suffixes.Length)
			currentSuffixIndex = 0;

		nextChangeTime = Time.unscaledTime + changeInterval;
	}
}
