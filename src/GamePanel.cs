/*
 * Drives the question screen of a multiple-choice quiz. It lays out one pooled answer button per
 * answer, slides the question and buttons on and off screen, takes the player's click and then
 * reveals the right and wrong answers. A round runs PreLoadQuestion first, which parks everything
 * off screen with clicks disabled, then Appear and ShowQuestion, which slide the items in and only
 * at the end make the buttons clickable. A click goes through QuestionButtonListener to
 * GameManager and then to WaitAndContinue, which colours every answer and asks GameManager for the
 * next question or the end of the game.
 */
using Extenstions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : MonoBehaviour
{
    #region VARIAVEIS IMAGENS
    /// <summary>
    /// There are four sprites per answer letter, one for each BUTTON_STATE, and GetButtonBackground
    /// picks among them by letter and state.
    /// </summary>
    public Sprite a_correctAnswerBackground;
    public Sprite a_wrongAnswerBackground;
    public Sprite a_unansweredAnswerBackground;
    public Sprite a_answeredAnswerBackground;
    public Sprite b_correctAnswerBackground;
    public Sprite b_wrongAnswerBackground;
    public Sprite b_unansweredAnswerBackground;
    public Sprite b_answeredAnswerBackground;
    public Sprite c_correctAnswerBackground;
    public Sprite c_wrongAnswerBackground;
    public Sprite c_unansweredAnswerBackground;
    public Sprite c_answeredAnswerBackground;
    public Sprite d_correctAnswerBackground;
    public Sprite d_wrongAnswerBackground;
    public Sprite d_unansweredAnswerBackground;
    public Sprite d_answeredAnswerBackground;
    #endregion

    #region VARIAVEIS OBJETOS
    public GameObject btHelpCall;
    public GameObject btHelpAskAuditore;
    public GameObject btHelpFifthFifth;
    public GameObject btHelpReload;
    public GameObject pnAnswerChoice;
    public GameObject pnTimer;
    public GameObject pnQuestionObj;
    /// <summary>
    /// Cloned once for each answer button. The clones are kept in questionButtonList and reused for
    /// later questions.
    /// </summary>
    public GameObject pnQuestionAnswerTemplate;
    #endregion

    #region INSTANCIA
    static private GamePanel _instance;

    /// <summary>
    /// Pool of answer buttons. It only grows, so buttons beyond the current question's answer count
    /// are left inactive.
    /// </summary>
    private List<GameObject> questionButtonList = new List<GameObject>();
    #endregion
    private enum BUTTON_STATE {
        UNANSWERED,
        ANSWERED,
        WRONG,
        CORRECT
    }

    /// <summary>
    /// The button name carries the answer id and whether it is correct. WaitAndContinue and
    /// AnimateHelpFifthFifth find a button by rebuilding this name, so the format has to stay the
    /// same everywhere it is used.
    /// </summary>
    private string answerButtonNameFormat = "btAnswer_{0}_isCorrect_{1}";
    private void Awake()
    {
        _instance = this;
        pnTimer.SetActive(false);
    }

    public void InitConfig()
    {
        this.gameObject.transform.position = GameManager.HideScreenLeftPoint;
    }
    static public GamePanel Instance { get { return _instance; } }

    /// <summary>
    /// Fills the panel with a question without showing it. The question text is parked off screen
    /// left and each answer button off screen right with clicks disabled, ready for ShowQuestion,
    /// and processAction then runs synchronously.
    /// </summary>
    public void PreLoadQuestion(Question question, Action processAction)
    {
        this.gameObject.SetActive(true);
        pnQuestionObj.transform.position = new Vector3(GameManager.HideScreenLeftPoint.x, pnQuestionObj.transform.position.y, pnQuestionObj.transform.position.z);
        pnQuestionObj.GetComponentInChildren<Text>().text = question.Text;


        // Grows the pool until it has a button per answer, creating at most 10 clones per call. A
        // question with fewer answers reuses the existing pool.
        for (int i = 0; question.Answers.Length > questionButtonList.Count() && i < 10; i++)
        {
            GameObject bt = Instantiate(pnQuestionAnswerTemplate, pnQuestionAnswerTemplate.transform.position, Quaternion.identity);
            questionButtonList.Add(bt);
        }
        // Every pooled button is reparented, reset to unit scale, stretched to its parent and
        // hidden. Only the first Answers.Length buttons are reactivated in the loop below.
        for (int i = 0; i < questionButtonList.Count(); i++)
        {
            questionButtonList[i].gameObject.transform.SetParent(pnAnswerChoice.transform);
            questionButtonList[i].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            questionButtonList[i].GetComponent<RectTransform>().SetPivotAndAnchors(new Vector2(0.5f, 0.5f), new Vector2(0, 0), new Vector2(1, 1));
            questionButtonList[i].SetActive(false);
        }

        float width = pnAnswerChoice.GetComponent<RectTransform>().GetWidth();
        float height = pnAnswerChoice.GetComponent<RectTransform>().GetHeight();
        // Each answer gets an equal slice of the panel height, and the button uses 90% of that
        // slice and 80% of the panel width. Example: a 400-high, 500-wide panel with 4 answers
        // gives slices of 100 and buttons 90 high and 400 wide. For idx 0 the top position is 400
        // - 100 - 100 - 10/3, about 196.7.
        float incHeight = height / question.Answers.Length;
        float hAnsHeight = incHeight * 0.9f;
        float incWidth = width * 0.8f;


        int idx = 0;
        foreach (var answer in question.Answers)
        {
            var bt = questionButtonList[idx];
            bt.SetActive(true);

            var answerBtRect = bt.GetComponent<RectTransform>();
            var btMain = bt.GetComponentInChildren<Button>();

            answerBtRect.SetRightTopPosition(new Vector2(incWidth / 2, height - incHeight - (incHeight * (idx + 1)) - ((incHeight - hAnsHeight) / 3)));
            answerBtRect.SetSize(new Vector2(incWidth, hAnsHeight));
            answerBtRect.SetRightTopPosition(new Vector2(incWidth / 2, height - incHeight - (incHeight * (idx + 1)) - ((incHeight - hAnsHeight) / 3)));
            answerBtRect.SetSize(new Vector2(incWidth, hAnsHeight));

            // Only x changes, so the button keeps its laid-out height while ShowQuestion slides it
            // in from the right.
            bt.transform.position = new Vector3(GameManager.HideScreenRightPoint.x, bt.transform.position.y, bt.transform.position.z);
            btMain.image.sprite = GetButtonBackground(answer.Letter, BUTTON_STATE.UNANSWERED);

            btMain.GetComponentInChildren<Text>().text = string.Format("{0}", answer.Text);
            // Clicks stay disabled until ShowQuestion has finished sliding the buttons in.
            btMain.interactable = false;
            btMain.onClick.RemoveAllListeners();
            bt.name = string.Format(answerButtonNameFormat, answer.Id, answer.IsCorrect);
            // Listeners are cleared and rebound here, so a reused button reports the answer it was
            // last loaded with.
            AddQuestionButtonListener(question, answer, btMain);
            idx++;
        }
        if (processAction != null)
        {
            processAction();
        }
    }

    private Sprite GetButtonBackground(string letter, BUTTON_STATE state)
    {
        // Letters other than A to D fall back to the A unanswered sprite.
        Sprite bg = a_unansweredAnswerBackground;
        switch (state)
        {
            case BUTTON_STATE.ANSWERED:
                switch (letter)
                {
                    case "A":
                        bg = a_answeredAnswerBackground;
                        break;
                    case "B":
                        bg = b_answeredAnswerBackground;
                        break;
                    case "C":
                        bg = c_answeredAnswerBackground;
                        break;
                    case "D":
                        bg = d_answeredAnswerBackground;
                        break;
                }
                break;
            case BUTTON_STATE.UNANSWERED:
                switch (letter)
                {
                    case "A":
                        bg = a_unansweredAnswerBackground;
                        break;
                    case "B":
                        bg = b_unansweredAnswerBackground;
                        break;
                    case "C":
                        bg = c_unansweredAnswerBackground;
                        break;
                    case "D":
                        bg = d_unansweredAnswerBackground;
                        break;
                }
                break;

            case BUTTON_STATE.WRONG:
                switch (letter)
                {
                    case "A":
                        bg = a_wrongAnswerBackground;
                        break;
                    case "B":
                        bg = b_wrongAnswerBackground;
                        break;
                    case "C":
                        bg = c_wrongAnswerBackground;
                        break;
                    case "D":
                        bg = d_wrongAnswerBackground;
                        break;
                }
                break;

            case BUTTON_STATE.CORRECT:
                switch (letter)
                {
                    case "A":
                        bg = a_correctAnswerBackground;
                        break;
                    case "B":
                        bg = b_correctAnswerBackground;
                        break;
                    case "C":
                        bg = c_correctAnswerBackground;
                        break;
                    case "D":
                        bg = d_correctAnswerBackground;
                        break;
                }
                break;
        }

        return bg;
    }
    /// <summary>
    /// iTween takes velocity as the move time in seconds. processAction runs once that time has
    /// passed.
    /// </summary>
    public IEnumerator Appear(float velocity, Action processAction)
    {
        iTween.MoveTo(this.gameObject, GameManager.CenterScreenPoint, velocity);
        yield return new WaitForSeconds(velocity);

        if (processAction != null)
        {
            processAction();
        }
    }

    /// <summary>
    /// Buttons leave to the right one by one, each started velocity/10 after the previous one.
    /// After a further half velocity they are deactivated, then the panel slides left and is
    /// deactivated before processAction runs. With 4 buttons and velocity 1 this takes 0.4 + 0.5 +
    /// 1 = 1.9 seconds.
    /// </summary>
    public IEnumerator Hide(float velocity, Action processAction)
    {
        foreach (var questionButton in this.questionButtonList)
        {
            iTween.MoveTo(questionButton, new Vector3(GameManager.HideScreenRightPoint.x, questionButton.transform.position.y, questionButton.transform.position.z), velocity);
            yield return new WaitForSeconds(velocity / 10f);
        }
        yield return new WaitForSeconds(velocity / 2f);
        foreach (var questionButton in this.questionButtonList)
        {
            questionButton.SetActive(false);
        }
        iTween.MoveTo(this.gameObject, GameManager.HideScreenLeftPoint, velocity);
        yield return new WaitForSeconds(velocity);
        this.gameObject.SetActive(false);
        if (processAction != null)
        {
            processAction();
        }
    }

    /// <summary>
    /// Plays the appear sound and slides the question text and each active button to screen centre,
    /// with buttons staggered by velocity/2. Buttons become clickable only after a further quarter
    /// of the sound's length.
    /// </summary>
    public IEnumerator ShowQuestion(float velocity, Action processAction)
    {
        GameManager.Instance.PlaySound(GameManager.Instance.Sound_QuestionAppear);
        Debug.Log("GamePanel.ShowQuestion");
        iTween.MoveTo(pnQuestionObj, new Vector3(GameManager.CenterScreenPoint.x, pnQuestionObj.transform.position.y, pnQuestionObj.transform.position.z), velocity);
        foreach (var questionButton in this.questionButtonList)
        {
            Debug.Log("GamePanel.ShowQuestion: " + questionButton.activeInHierarchy);
            // Pooled buttons that PreLoadQuestion left hidden for a question with fewer answers
            // are skipped.
            if (questionButton.activeInHierarchy)
            {
                iTween.MoveTo(questionButton, new Vector3(GameManager.CenterScreenPoint.x, questionButton.transform.position.y, questionButton.transform.position.z), velocity);
                yield return new WaitForSeconds(velocity / 2f);
            }
        }
        yield return new WaitForSeconds(GameManager.Instance.Sound_QuestionAppear.length / 4f);
        UpdateDisplayTime();
        foreach (var questionButton in this.questionButtonList)
        {
            if (questionButton.activeInHierarchy)
            {
                var bt = questionButton.GetComponentInChildren<Button>();
                bt.interactable = true;
            }
        }

        if (processAction != null)
        {
            processAction();
        }
    }

    private void AddQuestionButtonListener(Question question, QuestionAnswer answer, Button bt)
    {
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(() =>
        {
            QuestionButtonListener(question, answer, bt);
        });
    }
    /// <summary>
    /// Clicks are ignored unless GameManager reports PLAYING. The second check drops clicks once it
    /// reports USER_ANSWERED_QUESTION. The chosen button gets the answered sprite and a punch
    /// before WaitAndContinue reveals the result.
    /// </summary>
    private void QuestionButtonListener(Question question, QuestionAnswer answer, Button bt)
    {
        Debug.Log("ButtonClickedEvent: " + answer.Text);
        if (!GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.PLAYING))
        {
            return;
        }
        if (GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.USER_ANSWERED_QUESTION))
        {
            return;
        }
        GameManager.Instance.SetUserAnswerForCurrentQuestion(question, answer);
        bt.image.sprite = GetButtonBackground(answer.Letter, BUTTON_STATE.ANSWERED);
        iTween.PunchScale(bt.gameObject, new Vector3(1f, 1f, 1f), 1);
        GameManager.Instance.PlaySound(GameManager.Instance.Sound_ShowAnsweredAnswer);
        StartCoroutine(WaitAndContinue(1f, answer.IsCorrect));
    }

    /// <summary>
    /// Waits waitForSeconds plus one more second, plays the correct or wrong sound and colours
    /// every active answer button. After another 2 seconds it moves to the next question on a
    /// correct answer, or otherwise to the end of the game. QuestionButtonListener passes 1, so the
    /// reveal comes 2 seconds after the click and the move on comes 4 seconds after it.
    /// </summary>
    public IEnumerator WaitAndContinue(float waitForSeconds, bool isAnswerCorrect)
    {
        yield return new WaitForSeconds(waitForSeconds);
        yield return new WaitForSeconds(1f);
        if (isAnswerCorrect)
        {
            GameManager.Instance.PlaySound(GameManager.Instance.Sound_ShowCorrectAnswer);

        }
        else
        {
            GameManager.Instance.PlaySound(GameManager.Instance.Sound_ShowWrongAnswer);
        }

        QuestionAnswer[] answers = GameManager.Instance.GetCurrentQuestion().Answers;
        foreach (GameObject questionButton in this.questionButtonList)
        {
            if (questionButton.activeInHierarchy)
            {
                foreach (QuestionAnswer answer in answers)
                {
                    var btName = string.Format(answerButtonNameFormat, answer.Id, answer.IsCorrect);
                    // Rebuilding the name from id and correctness ties each button to its answer,
                    // so every answer is shown as correct or wrong, not only the clicked one.
                    if (btName.Equals(questionButton.name))
                    {
                        animateButtonAnswerClick(answer, questionButton.GetComponent<Button>(), answer.IsCorrect);
                    }
                }
            }
        }

        yield return new WaitForSeconds(2);

        if (isAnswerCorrect)
        {
            GameManager.Instance.ShowNextQuestion();
        }
        else
        {
            GameManager.Instance.ShowEndOfGame();
        }
    }

    /// <summary>
    /// Sets the correct or wrong sprite and punches the button's scale for one second. Used both
    /// for the final reveal and for the fifty-fifty help.
    /// </summary>
    private void animateButtonAnswerClick(QuestionAnswer answer, Button bt, bool isCorrect)
    {
        if (isCorrect)
        {
            bt.image.sprite = GetButtonBackground(answer.Letter, BUTTON_STATE.CORRECT);
        }
        else
        {
            bt.image.sprite = GetButtonBackground(answer.Letter, BUTTON_STATE.WRONG);
        }
        iTween.PunchScale(bt.gameObject, new Vector3(1f, 1f, 1f), 1);

    }
    private void FixedUpdate()
    {
    }

    private void UpdateDisplayTime()
    {
    }


    /// <summary>
    /// Marks half of the answers as wrong, after rounding the total down to an even number, taking
    /// wrong answers in array order. Example: 4 answers gives 2 marked, 5 gives (5-1)/2 = 2, and 3
    /// gives 1. Only answers with IsCorrect false are searched, so the correct one is never marked.
    /// </summary>
    public void AnimateHelpFifthFifth()
    {
        int idx = 1;
        QuestionAnswer[] answers = GameManager.Instance.GetCurrentQuestion().Answers;
        int wrongAnswerCount = answers.Count();
        if (wrongAnswerCount % 2 != 0)
        {
            wrongAnswerCount--;
        }
        wrongAnswerCount /= 2;
        foreach (QuestionAnswer answer in answers)
        {
            if (!answer.IsCorrect)
            {
                // idx counts buttons actually marked, so a wrong answer with no matching button
                // does not use up the quota.
                if (idx <= wrongAnswerCount)
                {

                    var searchName = string.Format(answerButtonNameFormat, answer.Id, answer.IsCorrect);
                    foreach (GameObject questionButton in this.questionButtonList)
                    {
                        if (searchName.Equals(questionButton.name))
                        {
                            animateButtonAnswerClick(answer, questionButton.GetComponent<Button>(), answer.IsCorrect);
                            idx++;
                            break;
                        }
                    }
                }
            }
        }
    }
}
