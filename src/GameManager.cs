/*
 * Drives one game. Awake reads the question pool from XML, and Start prepares the panels and asks
 * a random unasked question. Answers, lifelines and the end of the game each set the status, and
 * every status change redraws the lifeline bar. A question is shown through a chain of callbacks
 * and coroutines (preload, slide in, reveal) whose last step sets PLAYING. Recording an answer
 * only stores the prize and the status; moving on is left to the public ShowNextQuestion or
 * ShowEndOfGame, which this class does not call itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Singleton that starts and runs the game. Start calls every panel's InitConfig and asks the
/// first question; each right answer climbs the prize ladder, a wrong one ends the game. It keeps
/// the game status and the lifelines used, and refreshes the lifeline bar when either changes.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Only PLAYING enables the lifelines, as UpdateHelpPanel passes status == PLAYING.
    /// </summary>
    public enum CURRENT_GAME_STATUS
    {
        LOADING_QUESTION,
        PLAYING,
        USER_ANSWERED_QUESTION,
        PAUSED,
        END_OF_GAME
    }

    #region VARIAVEIS SONS
    public AudioClip Sound_QuestionAppear;
    public AudioClip Sound_ShowAnsweredAnswer;
    public AudioClip Sound_ShowCorrectAnswer;
    public AudioClip Sound_ShowWrongAnswer;
    public AudioClip Sound_HelpAuditore;
    public AudioClip Sound_HelpCall;
    public AudioClip Sound_GotOneMillion;
    #endregion

    #region VARIAVEIS OBJETOS
    public GameObject pnRanking;
    public GameObject pnUserScoreItemTemplate;
    public string UserName = "Player";

    /// <summary>
    /// The prize reached with each right answer; a right answer to the last question wins the game.
    /// </summary>
    public int[] PrizeLadder = { 100, 200, 300, 500, 1000, 2000, 4000, 8000, 16000, 32000, 64000, 125000, 250000, 500000, 1000000 };
    #endregion

    #region INSTANCIA
    static private GameManager _instance;
    /// <summary>
    /// One generator is shared through GetRandom, so question picks and other random draws come
    /// from the same sequence.
    /// </summary>
    private System.Random random = new System.Random();
    private List<Question> questions;
    /// <summary>
    /// Reloads add to this list too. Except compares by reference, so a question is never asked
    /// twice in a game.
    /// </summary>
    private List<Question> askedQuestions = new List<Question>();
    private Question currentQuestion;
    /// <summary>
    /// This is the index into PrizeLadder of the question being asked. It starts at 0, which is
    /// worth 100.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// This holds the last prize reached. It stays 0 until the first right answer, and a wrong
    /// answer leaves it unchanged.
    /// </summary>
    private int score;
    private CURRENT_GAME_STATUS status;
    private CURRENT_GAME_STATUS statusBeforePause;
    private bool isHelpCallUsed;
    private bool isAuditoreUsed;
    private bool isFifthFifthUsed;
    private bool isReloadUsed;
    #endregion

    static public GameManager Instance { get { return _instance; } }
    /// <summary>
    /// With the 800 by 600 screen, these points are (400, 300), (-400, 300) and (1200, 300). The
    /// hide points lie off screen, with x below 0 or above the width.
    /// </summary>
    static public Vector3 CenterScreenPoint { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
    static public Vector3 HideScreenLeftPoint { get { return new Vector3(CenterScreenPoint.x - Screen.width, CenterScreenPoint.y, 0); } }
    static public Vector3 HideScreenRightPoint { get { return new Vector3(CenterScreenPoint.x + Screen.width, CenterScreenPoint.y, 0); } }

    private void Awake()
    {
        _instance = this;
        // The XML root must be named Questions, and its array items take the default element name
        // Question.
        var serializer = new XmlSerializer(typeof(Question[]), new XmlRootAttribute("Questions"));
        questions = ((Question[])serializer.Deserialize(new StringReader(Resources.Load<TextAsset>("questions").text))).ToList();
    }

    private void Start()
    {
        // Start runs in the first frame, after the canvas activation has run Awake on every active
        // behaviour. The panels are configured before ShowQuestion uses them.
        GamePanel.Instance.InitConfig();
        HelpCallPanel.Instance.InitConfig();
        HelpAuditorePanel.Instance.InitConfig();
        HelpUseCoinsPanel.Instance.InitConfig();
        WinnerPanel.Instance.InitConfig();
        pnRanking.SetActive(false);
        ShowQuestion();
    }

    #region STATUS
    public bool IsInGameStatus(CURRENT_GAME_STATUS gameStatus)
    {
        return status == gameStatus;
    }

    private void SetGameStatus(CURRENT_GAME_STATUS gameStatus)
    {
        Debug.Log("GameManager.SetGameStatus: " + gameStatus);
        status = gameStatus;
        UpdateHelpPanel();
    }

    /// <summary>
    /// Lifelines can be clicked only while the player can answer.
    /// </summary>
    private void UpdateHelpPanel()
    {
        // The coins argument is always passed as true here.
        HelpPanel.Instance.SetHasEnoughCoinsToUseHelpAndHelpUseStatus(status == CURRENT_GAME_STATUS.PLAYING, true, isHelpCallUsed, isAuditoreUsed, isFifthFifthUsed, isReloadUsed);
    }

    public void PauseGame()
    {
        statusBeforePause = status;
        SetGameStatus(CURRENT_GAME_STATUS.PAUSED);
    }

    public void ResumeGame()
    {
        SetGameStatus(statusBeforePause);
    }
    #endregion

    public System.Random GetRandom()
    {
        return random;
    }

    public void PlaySound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }

    #region QUESTIONS
    public Question GetCurrentQuestion()
    {
        return currentQuestion;
    }

    /// <summary>
    /// Picks a question that the game has not asked yet; the panel slides in, then the question,
    /// and the player can answer once its answers are clickable.
    /// </summary>
    private void ShowQuestion()
    {
        // This needs at least one unasked question. Fifteen levels plus one reload call
        // ShowQuestion at most 16 times in a game.
        var notAsked = questions.Except(askedQuestions).ToList();
        currentQuestion = notAsked[random.Next(notAsked.Count)];
        askedQuestions.Add(currentQuestion);
        // LOADING_QUESTION disables the lifelines while the panel slides in.
        SetGameStatus(CURRENT_GAME_STATUS.LOADING_QUESTION);
        // PLAYING is set only after the panel has appeared and the question has been revealed, 0.5
        // seconds each.
        GamePanel.Instance.PreLoadQuestion(currentQuestion, () =>
            StartCoroutine(GamePanel.Instance.Appear(0.5f, () =>
                StartCoroutine(GamePanel.Instance.ShowQuestion(0.5f, () => SetGameStatus(CURRENT_GAME_STATUS.PLAYING))))));
    }

    public void SetUserAnswerForCurrentQuestion(Question question, QuestionAnswer answer)
    {
        Debug.Log("GameManager.SetUserAnswerForCurrentQuestion: " + answer.Letter);
        if (answer.IsCorrect)
        {
            // For example, a right answer at currentLevel 2 sets the score to 300. The level
            // itself moves only in ShowNextQuestion.
            score = PrizeLadder[currentLevel];
        }
        SetGameStatus(CURRENT_GAME_STATUS.USER_ANSWERED_QUESTION);
    }

    public void ShowNextQuestion()
    {
        currentLevel++;
        // After the fifteenth right answer, currentLevel becomes 15, which equals
        // PrizeLadder.Length, so the winner panel appears instead of another question.
        if (currentLevel >= PrizeLadder.Length)
        {
            StartCoroutine(WinnerPanel.Instance.Appear(1f, null));
            return;
        }
        StartCoroutine(GamePanel.Instance.Hide(0.5f, ShowQuestion));
    }

    /// <summary>
    /// The prize reached joins the scores, and the ranking shows once the question panel is gone.
    /// </summary>
    public void ShowEndOfGame()
    {
        SetGameStatus(CURRENT_GAME_STATUS.END_OF_GAME);
        // This files the last prize reached, so a wrong answer at level 5 after four right ones
        // records 500.
        ScoreManager.Instance.AddUserScore(new ScoreManager.UserScore { UserName = UserName, Score = score });
        StartCoroutine(GamePanel.Instance.Hide(0.5f, ShowRanking));
    }

    /// <summary>
    /// Rows are numbered from 1 in ScoreManager's best-first order. Each row is a copy of the
    /// template, activated before InitConfig so that its Awake has run.
    /// </summary>
    private void ShowRanking()
    {
        pnRanking.SetActive(true);
        int position = 1;
        foreach (var userScore in ScoreManager.Instance.GetUserScores())
        {
            GameObject row = Instantiate(pnUserScoreItemTemplate);
            row.transform.SetParent(pnRanking.transform);
            row.SetActive(true);
            var item = row.GetComponent<UserScoreItemPanel>();
            item.InitConfig();
            item.SetUserScore(position++, userScore);
        }
    }
    #endregion

    #region HELPS
    public void ShowHelpCallPanel()
    {
        // The status does not change here, so the bar shows this flag at the next status change.
        isHelpCallUsed = true;
        StartCoroutine(HelpCallPanel.Instance.Show(0.5f, null));
    }

    public void ShowHelpAuditorePanel()
    {
        isAuditoreUsed = true;
        StartCoroutine(HelpAuditorePanel.Instance.Show(1f, null));
    }

    public void ShowHelpFifthFifth()
    {
        isFifthFifthUsed = true;
        // The status stays PLAYING here, so the bar is refreshed directly to show the lifeline as
        // used.
        GamePanel.Instance.AnimateHelpFifthFifth();
        UpdateHelpPanel();
    }

    public void ShowHelpReloadedQuestion()
    {
        isReloadUsed = true;
        SetGameStatus(CURRENT_GAME_STATUS.LOADING_QUESTION);
        // currentLevel is unchanged, so the replacement question is asked for the same prize. The
        // old question stays in askedQuestions.
        StartCoroutine(GamePanel.Instance.Hide(0.5f, ShowQuestion));
    }

    public void ShowHelpUseCoinsPanel()
    {
        // This lifeline sets no used flag, so it can be opened repeatedly.
        StartCoroutine(HelpUseCoinsPanel.Instance.Show(0.5f, null));
    }
    #endregion
}
