/*
 * Runs the audience help. It pauses the game, slides in a panel with a waiting message and draws
 * 100 simulated votes weighted toward the correct answer. Once the help sound has finished it
 * shows one percentage bar per answer and the letter with most votes. The OK button goes through
 * ButtonClickOk to Hide, which slides the panel away and resumes the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HelpAuditorePanel : MonoBehaviour
{
    #region VARIAVEIS OBJETOS
    public GameObject PleaseWaitMessage;
    public GameObject percentangeTemplate;
    public GameObject percentangePanel;
    public GameObject txtTheAuditoreAnswer;
    public GameObject txtTheAuditoreAnswerLetter;
    public GameObject ButtonOK;
    #endregion

    #region INSTANCIA
    static private HelpAuditorePanel _instance;
    /// <summary>
    /// Percentage bars are created lazily, at most 10 per Show call, and reused on later calls.
    /// </summary>
    private List<GameObject> percentageList = new List<GameObject>();
    #endregion

    private void Awake()
    {
        _instance = this;
    }

    static public HelpAuditorePanel Instance { get { return _instance; } }

    public void InitConfig()
    {
        this.gameObject.SetActive(false);
    }
    public IEnumerator Show(float velocity, Action processAction)
    {
        GameManager.Instance.PauseGame();

        ButtonOK.gameObject.SetActive(false);
        txtTheAuditoreAnswer.SetActive(false);
        txtTheAuditoreAnswerLetter.SetActive(false);


        this.gameObject.SetActive(true);
        PleaseWaitMessage.SetActive(true);
        foreach (GameObject percent in this.percentageList)
        {
            percent.SetActive(false);
        }
        iTween.MoveTo(this.gameObject, GameManager.CenterScreenPoint, velocity);
        // The end time is taken before the sound and the slide-in wait, so the later wait only
        // covers what remains of the sound.
        DateTime soundEndTime = DateTime.Now.AddSeconds(GameManager.Instance.Sound_HelpAuditore.length);
        GameManager.Instance.PlaySound(GameManager.Instance.Sound_HelpAuditore);
        yield return new WaitForSeconds(velocity);



        Question question = GameManager.Instance.GetCurrentQuestion();

        int max = 0;
        while (this.percentageList.Count() < question.Answers.Count() && max < 10)
        {
            GameObject obj = Instantiate(percentangeTemplate);
            obj.transform.SetParent(percentangePanel.transform);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.SetActive(false);
            percentageList.Add(obj);
            max++;
        }

        foreach (GameObject percent in this.percentageList)
        {
            percent.SetActive(false);
        }

        // Each letter enters the pool once and the correct one 5 more times, so with 4 answers the
        // correct letter holds 6 of 9 entries, about 67% per vote. Exactly 100 votes are drawn, so
        // counts read directly as percentages. Letters must be unique because Dictionary.Add
        // throws on a repeated key.
        Dictionary<string, int> resp = new Dictionary<string, int>();
        List<string> random = new List<string>();
        foreach (var answer in question.Answers)
        {
            random.Add(answer.Letter);
            resp.Add(answer.Letter, 0);
            if (answer.IsCorrect)
            {
                for (int i = 0; i < 5; i++)
                {
                    random.Add(answer.Letter);
                }
            }
        }
        for (int i = 1; i <= 100; i++) {
            string letter = random[GameManager.Instance.GetRandom().Next(random.Count())];
            resp[letter]++;
        }

        if (soundEndTime > DateTime.Now)
        {
            yield return new WaitForSeconds((float)(soundEndTime - DateTime.Now).TotalSeconds);
        }
        PleaseWaitMessage.SetActive(false);

        int idxCount = 0;
        string correctLetter = "A";
        int lastMax = 0;
        // Bars are filled in the dictionary's enumeration order. The strict > keeps the first
        // letter reached on a tie, and 100 votes always leave some count above zero, so the
        // default "A" is replaced.
        foreach (var key in resp)
        {
            var percent = this.percentageList[idxCount];
            percent.SetActive(true);
            percent.GetComponent<Percentage>().SetPercentage(key.Key, key.Value);
            if(key.Value > lastMax)
            {
                lastMax = key.Value;
                correctLetter = key.Key;
            }
            idxCount++;
        }


        txtTheAuditoreAnswer.SetActive(true);
        txtTheAuditoreAnswerLetter.SetActive(true);
        txtTheAuditoreAnswerLetter.GetComponent<Text>().text = string.Format(ITSGI8NProperties.Instance.GetText("txt_help_auditore_correct_letter_format"), correctLetter);

        ButtonOK.SetActive(true);
        ButtonOK.transform.SetAsLastSibling();

        if (processAction != null)
        {
            processAction();
        }
    }

    /// <summary>
    /// Waits, slides the panel left over one second, hides OK and resumes the game before running
    /// processAction.
    /// </summary>
    public IEnumerator Hide(float waitForSeconds, Action processAction)
    {
        yield return new WaitForSeconds(waitForSeconds);
        iTween.MoveTo(this.gameObject, GameManager.HideScreenLeftPoint, 1);
        yield return new WaitForSeconds(1);

        ButtonOK.SetActive(false);

        GameManager.Instance.ResumeGame();
        if (processAction != null)
        {
            processAction();
        }
    }

    /// <summary>
    /// OK is hidden first so a second press cannot start another Hide.
    /// </summary>
    public void ButtonClickOk()
    {
        Debug.Log("ButtonClickOk");
        ButtonOK.SetActive(false);
        this.StartCoroutine(this.Hide(0, () =>
        {
        }));
    }
}
