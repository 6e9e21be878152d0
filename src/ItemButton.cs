/*
 * A list-entry button that keeps the store reference and product ID given by SetBillingInfo;
 * OnClick logs its label and requests that purchase, but only when a non-empty ID has been set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour {
	private Button button;
	private Text text;

	private BillingStore store;
	private string productId = string.Empty;

	// Use this for initialization
	public void Start() {
		if (button == null) {
			button = GetComponent<Button>();
		}
		if (text == null) {
			text = GetComponentInChildren<Text>();
		}
	}

	public void SetBillingInfo(BillingStore bs, string str) {
		store = bs;
		productId = str;
	}

	public void OnClick() {
		Debug.Log("Text = " + text.text);
		Debug.Log(string.Format("Store = {0}, ProductId = {1}", store, productId));

		if (0 < productId.Length) {
			store.RequestPurchase(productId);
		}
	}
}
