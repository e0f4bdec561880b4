/*
 * Drives the help buttons: one method shows a marker over each help already used and decides which
 * buttons can be pressed, while the click handlers forward presses to GameManager. Each marker
 * must be a direct child of an object carrying a Button, because interactability is set through
 * the marker's parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpPanel : MonoBehaviour {
	/// <summary>
	/// Set by whichever instance ran Awake last; null until one has.
	/// </summary>
	private static HelpPanel _instance;

	public GameObject negativeHelpCall;
	public GameObject negativeAskAuditore;
	public GameObject negativeFifthFifth;
	public GameObject negativeReload;
	public GameObject negativeUseCoins;

	private void Awake() {
		_instance = this;
	}
		
	public static HelpPanel Instance
	{
		get { return _instance; }
	}

	public void SetHasEnoughCoinsToUseHelpAndHelpUseStatus(bool userCanclick, 
		bool hasEnough, 
		bool isHelpCallUsed,
		bool isAuditoreUsed,
		bool isFifthFifthUsed, 
		bool isReloadUsed) {
		
		negativeHelpCall.SetActive(isHelpCallUsed);
		negativeAskAuditore.SetActive(isAuditoreUsed);
		negativeFifthFifth.SetActive(isFifthFifthUsed);
		negativeReload.SetActive(isReloadUsed);

		// Placing each marker last among its siblings makes it draw above the button's other
		// children.
		negativeHelpCall.transform.SetAsLastSibling();
		negativeAskAuditore.transform.SetAsLastSibling();
		negativeFifthFifth.transform.SetAsLastSibling();
		negativeReload.transform.SetAsLastSibling();

		// When input is blocked, every button, including use-coins, is disabled whatever its use
		// status.
		if (!userCanclick) {
			negativeHelpCall.transform.parent.GetComponent<Button>().interactable = false;
			negativeAskAuditore.transform.parent.GetComponent<Button>().interactable = false;
			negativeFifthFifth.transform.parent.GetComponent<Button>().interactable = false;
			negativeReload.transform.parent.GetComponent<Button>().interactable = false;
			negativeUseCoins.transform.parent.GetComponent<Button>().interactable = false;
		} else
		{
			// activeInHierarchy also depends on ancestors, so a marker under an inactive parent
			// counts as hidden and leaves its button clickable.
			negativeHelpCall.transform.parent.GetComponent<Button>().interactable = !negativeHelpCall.activeInHierarchy;
			negativeAskAuditore.transform.parent.GetComponent<Button>().interactable = !negativeAskAuditore.activeInHierarchy;
			negativeFifthFifth.transform.parent.GetComponent<Button>().interactable = !negativeFifthFifth.activeInHierarchy;
			negativeReload.transform.parent.GetComponent<Button>().interactable = !negativeReload.activeInHierarchy;
		
			negativeUseCoins.transform.parent.GetComponent<Button>().interactable = true;
		}
	}

	public void ClickHelpCall() {
		GameManager.Instance.ShowHelpCallPanel();
	}

	public void ClickHelpAuditore() {
		GameManager.Instance.ShowHelpAuditorePanel();
	}

	public void ClickHelpFifthFifth() {
		GameManager.Instance.ShowHelpFifthFifth();
	}

	public void ClickHelpUseCoins() {
		GameManager.Instance.ShowHelpUseCoinsPanel();
	}

	public void ClickHelpReload() {
		GameManager.Instance.ShowHelpReloadedQuestion();
	}
}
