/*
 * Shows and hides a win panel, exposing the last awakened instance through a static property.
 * InitConfig starts it hidden. Appear activates it at screen center if needed, punches its scale,
 * plays a sound and runs a callback after the wait. The OK button hides it and asks GameManager to
 * show the end of game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinnerPanel : MonoBehaviour
{
	#region Members and Properties

	static WinnerPanel _instance;

    #endregion

    #region Properties
    public static WinnerPanel Instance {
        get{
            return _instance;
        }
    }

    #endregion

	#region Unity Calls

	void Awake() {
        Debug.Log("WinnerPanel.Awake");

		_instance = this;
	}	
	#endregion

	#region Methods
    public void InitConfig()
    {
        Debug.Log("WinnerPanel.InitConfig");

        this.gameObject.SetActive(false);
    }

    public IEnumerator Appear(float speed, Action processAction)
    {
        //never got to appear... just activate
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
            this.gameObject.transform.position = GameManager.CenterScreenPoint;
        }

        iTween.PunchScale(this.gameObject, new Vector3(1f, 1f, 1f), speed);
        GameManager.Instance.PlaySound(GameManager.Instance.Sound_GotOneMillion);
        
        // Waiting the same duration passed to the punch lets the callback run once the animation
        // has had that time.
        yield return new WaitForSeconds(speed);

        if (processAction != null)
            processAction();
    }


    public IEnumerator Hide(float speed, Action processAction)
    {
        this.gameObject.SetActive(false);
        
        yield return new WaitForSeconds(speed);
        
        if (processAction != null)
            processAction();
    }

        

    #endregion

    #region EventHandlers

    public void ButtonClick_Ok()
    {
        Debug.Log("WinnerPanel.ButtonClick_Ok");

        // StartCoroutine runs Hide up to its first yield at once, so the panel is already inactive
        // when ShowEndOfGame is called.
        StartCoroutine(Hide(0.1f, () => {}));
        GameManager.Instance.ShowEndOfGame();

    }
    #endregion
}
