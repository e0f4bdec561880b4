/*
 * Runs the phone-a-friend help. Show pauses the game, resets three friend buttons to their anchor
 * positions and asks the player to pick one. After the pick the other two are hidden, the chosen
 * button moves to ButtonPosition, and a weighted random letter is announced once the call sound
 * ends. OK hides the panel and resumes the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HelpCallPanel : MonoBehaviour
{
    #region VARIAVEIS OBJETOS
    public GameObject ButtonHelpPerson1;
    public GameObject ButtonHelpPerson2;
    public GameObject ButtonHelpPerson3;
    public GameObject TextYourFriendAnswered;
    public GameObject TextChooseOneOfYourFriends;
    public GameObject TextChooseOne;
    public Text PersonText;
    public Button ButtonOK;

    public GameObject ButtonHelpPerson1Position;
    public GameObject ButtonHelpPerson2Position;
    public GameObject ButtonHelpPerson3Position;

    private bool IsHelpUsed;

    public GameObject ButtonPosition;
    #endregion

    #region INSTANCIA
    static private HelpCallPanel _instance;
    #endregion

    private void Awake()
    {
        _instance = this;
    }

    static public HelpCallPanel Instance { get { return _instance; } }

    public void InitConfig()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Punches the panel only if it is visible, then deactivates it. processAction runs before
    /// ResumeGame, so the callback still sees the game paused.
    /// </summary>
    public IEnumerator Hide(float velocity, Action processAction)
    {
        Debug.Log("Hide: " + this.gameObject.name);
        if (this.gameObject.activeInHierarchy)
        {
            iTween.PunchScale(this.gameObject, new Vector3(2f, 2f, 2f), velocity);
            yield return new WaitForSeconds(velocity);
        }
        this.gameObject.SetActive(false);
        if (processAction != null)
        {
            processAction();
        }

        GameManager.Instance.ResumeGame();
    }
    /// <summary>
    /// The panel is reused, so every part that a previous use changed is reset before it is punched
    /// into view. processAction runs velocity seconds later.
    /// </summary>
    public IEnumerator Show(float velocity, Action processAction)
    {
        GameManager.Instance.PauseGame();
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }
        IsHelpUsed = false;
        ButtonHelpPerson1.transform.position = ButtonHelpPerson1Position.transform.position;
        ButtonHelpPerson2.transform.position = ButtonHelpPerson2Position.transform.position;
        ButtonHelpPerson3.transform.position = ButtonHelpPerson3Position.transform.position;

        PersonText.text = String.Empty;
        ButtonOK.gameObject.SetActive(false);
        TextYourFriendAnswered.SetActive(false);

        ButtonHelpPerson1.SetActive(true);
        ButtonHelpPerson2.SetActive(true);
        ButtonHelpPerson3.SetActive(true);
        TextChooseOneOfYourFriends.SetActive(true);
        TextChooseOne.SetActive(true);
        iTween.PunchPosition(this.gameObject, GameManager.CenterScreenPoint, 0.5f);
        yield return new WaitForSeconds(velocity);

        if (processAction != null)
        {
            processAction();
        }
    }

    IEnumerator StartPersonHelp(GameObject bt)
    {
        float velocity = 1f;
        iTween.MoveTo(bt, ButtonPosition.transform.position, velocity);
        // Each letter enters the pool once and the correct one 15 more times, so with 4 answers it
        // holds 16 of 19 entries, about 84%. That is a stronger bias than the audience help's.
        List<string> random = new List<string>();
        foreach (QuestionAnswer answer in GameManager.Instance.GetCurrentQuestion().Answers)
        {
            random.Add(answer.Letter);
            if (answer.IsCorrect)
            {
                for (int i = 0; i < 15; i++)
                {
                    random.Add(answer.Letter);
                }
            }
        }
        // The letter is chosen at once but only shown after the call sound has played through.
        string helpAnswer = string.Format(ITSGI8NProperties.Instance.GetText("txt_help_call_im_sure_letter_is_correct_format"), random[GameManager.Instance.GetRandom().Next(random.Count())]);
        TextChooseOneOfYourFriends.SetActive(false);
        TextChooseOne.SetActive(false);
        GameManager.Instance.PlaySound(GameManager.Instance.Sound_HelpCall);
        yield return new WaitForSeconds(GameManager.Instance.Sound_HelpCall.length);
        TextYourFriendAnswered.SetActive(true);
        PersonText.text = helpAnswer;
        ButtonOK.gameObject.SetActive(true);
    }
    /// <summary>
    /// The three handlers differ only in which button is kept. IsHelpUsed, reset by Show, drops
    /// every click after the first.
    /// </summary>
    public void ButtonClickHelpPerson1()
    {
        if (IsHelpUsed)
        {
            return;
        }
        IsHelpUsed = true;
        ButtonHelpPerson2.SetActive(false);
        ButtonHelpPerson3.SetActive(false);
        Debug.Log("ButtonClickHelpPerson1");
        StartCoroutine(StartPersonHelp(ButtonHelpPerson1));
    }
    public void ButtonClickHelpPerson2()
    {
        if (IsHelpUsed)
        {
            return;
        }
        IsHelpUsed = true;
        ButtonHelpPerson1.SetActive(false);
        ButtonHelpPerson3.SetActive(false);
        Debug.Log("ButtonClickHelpPerson2");
        StartCoroutine(StartPersonHelp(ButtonHelpPerson2));
    }
    public void ButtonClickHelpPerson3()
    {
        if (IsHelpUsed)
        {
            return;
        }
        IsHelpUsed = true;
        ButtonHelpPerson1.SetActive(false);
        ButtonHelpPerson2.SetActive(false);
        Debug.Log("ButtonClickHelpPerson3");
        StartCoroutine(StartPersonHelp(ButtonHelpPerson3));
    }

    /// <summary>
    /// Hides OK first, then starts Hide with no delay and an empty callback.
    /// </summary>
    public void ButtonClickOk()
    {
        Debug.Log("ButtonClickOk");
        ButtonOK.gameObject.SetActive(false);
        this.StartCoroutine(this.Hide(0, () =>
        {
        }));
    }
}
