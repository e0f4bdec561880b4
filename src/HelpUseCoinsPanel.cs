/*
 * Coin panel: Show pauses the game and slides the panel to centre; while enabled it shows the coin
 * balance and, every 31 fixed steps, shows the video button only if a rewarded ad is ready. Hide
 * slides it off left, deactivates it and resumes the game; callers must start both coroutines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;

public class HelpUseCoinsPanel : MonoBehaviour {
	private static HelpUseCoinsPanel _instance;

	public GameObject TextCoinsAvailable;
	public Button WatchSmallVideoButton;

	/// <summary>
	/// Not reset on enable, so the first ad check may come sooner than 31 steps.
	/// </summary>
	private int frameCount;

	private void Awake() {
		_instance = this;
	}

	public static HelpUseCoinsPanel Instance
	{
		get { return _instance; }
	}

	public void InitConfig() {
		// The near-zero duration parks the panel off screen before it is deactivated.
		iTween.MoveTo(gameObject, GameManager.HideScreenLeftPoint, 0.001f);
		gameObject.SetActive(false);
	}

	void OnEnable() {
		// Stays hidden until a poll confirms an ad is ready.
		WatchSmallVideoButton.gameObject.SetActive(false);
		UpdateCoinsAvailable();
	}

	void FixedUpdate() {
		frameCount++;
		if (frameCount > 30) {
			if (SOLRATIAAds.Instance.IsRewardedAdReady()) {
				WatchSmallVideoButton.gameObject.SetActive(true);
			}else {
				WatchSmallVideoButton.gameObject.SetActive(false);
			}
			frameCount = 0;
		}
	}

	void UpdateCoinsAvailable() {
		if (CoinManager.Instance != null) {
			int available = CoinManager.Instance.GetCoinsAvailable();
			TextCoinsAvailable.GetComponent<Text>().text = string.Format(ITSGI8NProperties.Instance.GetText("txt_coins_available_format"), available);
		}
	}

	public void ButtonClickWatchSmallVideo() {
		SOLRATIAAds.Instance.ShowRewaredVideo(delegate {
				// Coins are granted only in the callback handed to the ad service.
				CoinManager.Instance.AddCoins(CoinManager.CoinEarningRuleEnum.WATCH_A_SMALL_VIDEO);
				UpdateCoinsAvailable();
		});
	}

	public IEnumerator Show(float waitForSeconds, Action processAction)
	{
		GameManager.Instance.PauseGame();
		gameObject.SetActive(true);
		iTween.MoveTo(gameObject, GameManager.CenterScreenPoint, 0.5f);
		yield return new WaitForSeconds(waitForSeconds);

		if (processAction != null) { processAction(); }
	}

	public IEnumerator Hide(float waitForSeconds, Action processAction)
	{
		yield return new WaitForSeconds(waitForSeconds);
		iTween.MoveTo(gameObject, GameManager.HideScreenLeftPoint, 1f); 
		// Waits out the one-second tween so the panel is off screen before deactivation.
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false); 
		GameManager.Instance.ResumeGame();
		if (processAction != null) { processAction(); }
	}

	public void ButtonClickOk() {
		Debug.Log("ButtonClickOk");
		StartCoroutine(this.Hide(0f, delegate
			{
			})
		);
	}
}
