using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's saved wallet, and the coins and near misses of the current run.
/// </summary>
public class CurrencyManager : MonoBehaviour {

	private static CurrencyManager instance;
	public System.Action<int> OnCoinsChange;
	public ObscuredInt currentCoins;
	public ObscuredInt currentMisses;

	public static CurrencyManager Instance { get {
		if(instance == null) {
			instance = GameObject.FindObjectOfType<CurrencyManager>();
		}
		return instance;
	}}

	public int coinsValue {
		get { return ObscuredPrefs.GetInt("coins", 0); }
		private set {
			ObscuredPrefs.SetInt("coins", value);
			if(OnCoinsChange != null) OnCoinsChange(value);
		}
	}

	/// <summary>
	/// Adds to the wallet; a coin picked up in a run also counts towards that run.
	/// </summary>
	public void AddCoin(int value, bool countInRun = true) {
		coinsValue += value;
		if(countInRun) currentCoins = currentCoins + value;
	}

	public void SpendCoint(int value) {
		coinsValue -= value;
	}

	public void AddNearMiss(int value) {
		currentMisses = currentMisses + value;
	}
}
