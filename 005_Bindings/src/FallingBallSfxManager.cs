/*
 * Plays sound effects through one AudioSource per clip, indexed by the ClipType value. It stores
 * the sound and vibration on/off switches in PlayerPrefs and shows the matching on or off objects
 * for each.
 */
using UnityEngine;

public class FallingBallSfxManager : MonoBehaviour {
	public enum ClipType{
		scoreUp = 0,
		switchSound = 1,
		loose = 2,
		fireworks1 = 3,
		fireworks2 = 4,
		fireworks3 = 5,
		trainHorn1 = 6,
		trainHorn2 = 7,
		trainHorn3 = 8,
		carDrift = 9,
		explosion = 10,
		shootCar = 11,
		levelWin = 12,
		coin = 13,
		lotteryBlink = 14,
		/// <summary>
		/// Takes the value 15 implicitly, so clips needs 16 entries for every type to have a
		/// source.
		/// </summary>
		dailyBonusReward
	};

	private static FallingBallSfxManager instance;
	public static FallingBallSfxManager Instance{
		get{
			if(instance == null){
				instance = FindObjectOfType<FallingBallSfxManager>();
			}
			return instance;
		}
	}

	public AudioClip[] clips;
	private bool sfxEnabled{
		// Read from PlayerPrefs on every access and defaults to 1, so sound stays on until it is
		// first switched off.
		get { return PlayerPrefs.GetInt("sfxEnabled", 1) == 1; }
		set { if(value) PlayerPrefs.SetInt("sfxEnabled", 1); else PlayerPrefs.SetInt("sfxEnabled", 0); }
	}

	private AudioSource[] audioSources;

	public GameObject[] sfxOnGameObject;
	public GameObject[] sfxOffGameObject;

	void Start(){
		audioSources = new AudioSource[clips.Length];
		for( int i = 0; i < clips.Length; i++){
			// A source per clip lets different effects overlap, while playing the same type again
			// restarts it.
			audioSources[i] = gameObject.AddComponent<AudioSource>();
			audioSources[i].clip = clips[i];
		}

		UpdateSfxObject();
		UpdateVibrationObject();
	}

	/// <summary>
	/// A call with only a clip binds to this overload, since C# prefers the candidate that needs no
	/// default arguments; it always resets volume and pitch to 1.
	/// </summary>
	public void PlaySound(ClipType clip){
		if(!sfxEnabled) return;
		audioSources[(int)clip].volume = 1;
		audioSources[(int)clip].pitch = 1;
		audioSources[(int)clip].Play();
	}

	public void PlaySound(ClipType clip, float volume = 1, float pitch = 1){
		if(!sfxEnabled) return;
		audioSources[(int)clip].volume = volume;
		audioSources[(int)clip].pitch = pitch;
		audioSources[(int)clip].Play();
	}

	public void SwitchSoundEnabled(){
		// The click plays before the toggle, so it is heard when switching sound off but not when
		// switching it on.
		PlaySound(ClipType.switchSound);
		sfxEnabled = !sfxEnabled;
		UpdateSfxObject();
	}

	private void UpdateSfxObject(){
		bool soundEnabled = sfxEnabled;
		for(int i = 0; i < sfxOnGameObject.Length; i++){
			sfxOnGameObject[i].SetActive(soundEnabled);
		}
		for(int i = 0; i < sfxOffGameObject.Length; i++){
			sfxOffGameObject[i].SetActive(!soundEnabled);
		}
	}

	public GameObject[] vibrationOnGameObject;
	public GameObject[] vibrationOffGameObject;
	
    public void SwitchVibrationEnabled(){
		PlaySound(ClipType.switchSound);
		vibrationEnabled = !vibrationEnabled;
		UpdateVibrationObject();
        // Gives a short vibration as feedback only when vibration has just been turned on.
        if(vibrationEnabled){
            ParkIt.Vibration.PlaySlightVibe();
        }
	}

	private void UpdateVibrationObject(){
		bool vibrationEnabled = this.vibrationEnabled;
		for(int i = 0; i < vibrationOnGameObject.Length; i++){
			vibrationOnGameObject[i].SetActive(vibrationEnabled);
		}
		for(int i = 0; i < vibrationOffGameObject.Length; i++){
			vibrationOffGameObject[i].SetActive(!vibrationEnabled);
		}
	}

    public bool vibrationEnabled{
        get { return PlayerPrefs.GetInt("vibrationEnabled", 1) == 1; }
        set { if(value) PlayerPrefs.SetInt("vibrationEnabled", 1); else PlayerPrefs.SetInt("vibrationEnabled", 0); }
    }
}
