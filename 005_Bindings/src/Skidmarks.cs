using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the skid marks the cars' wheels leave; each mark links to the one before it in its trail.
/// </summary>
public class Skidmarks : MonoBehaviour {

	public int maxMarks = 1024;

	struct Mark {
		public Vector3 pos;
		public float intensity;
		public int lastIndex;
	}

	private readonly List<Mark> marks = new List<Mark>();
	private int nextIndex;

	private static Skidmarks instance;
	public static Skidmarks Instance { get {
		if(instance == null) {
			instance = GameObject.FindObjectOfType<Skidmarks>();
		}
		return instance;
	}}

	/// <summary>
	/// Returns the new mark's index; lastIndex -1 starts a new trail. Past maxMarks the oldest mark is overwritten.
	/// </summary>
	public int AddSkidMark(Vector3 pos, float intensity, int lastIndex) {
		Mark mark = new Mark { pos = pos, intensity = Mathf.Clamp01(intensity), lastIndex = lastIndex };
		int index = nextIndex;
		if(index < marks.Count) marks[index] = mark;
		else marks.Add(mark);
		nextIndex = (nextIndex + 1) % maxMarks;
		return index;
	}

	public void ClearSkidmarks() {
		marks.Clear();
		nextIndex = 0;
	}
}
