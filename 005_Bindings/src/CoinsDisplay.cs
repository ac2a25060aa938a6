/*
 * Shows the coin count in a UI Text, set at Start from CurrencyManager and rewritten on each
 * coin-change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsDisplay : MonoBehaviour {

	private Text text;

	void Start () {
		text = GetComponent<Text>();
		CurrencyManager.Instance.OnCoinsChange += HandleCoinsChange;
		this.text.text = CurrencyManager.Instance.coinsValue.ToString();
	}

    private void HandleCoinsChange(int coinsValue) {
		this.text.text = coinsValue.ToString();
	}
}
