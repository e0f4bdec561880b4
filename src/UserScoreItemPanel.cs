/*
 * Fills one row of a score list from a rank and a ScoreManager.UserScore. SetUserScore stores
 * both, picks the trophy sprite by rank and writes the name and formatted score into the Text
 * components on the referenced objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class UserScoreItemPanel:MonoBehaviour
{
	#region Members and Properties

	static UserScoreItemPanel _instance;

    public GameObject UserNameText;
    public GameObject UserScoreText;
    public GameObject TrofeuImage;

    public Sprite ScoreFirst;
    public Sprite ScoreSecond;
    public Sprite ScoreThird;
    public Sprite ScoreElse;

    private int Position;
    private ScoreManager.UserScore Score;

    #endregion

	#region Methods
    
    public void InitConfig()
    {
          
    }

    public void SetUserScore(int position, ScoreManager.UserScore score)
    {
        this.Position = position;
        this.Score    = score;

        // Ranks 1 to 3 each get their own sprite; any other value, including 0 or a negative,
        // falls through to ScoreElse, so position 7 shows ScoreElse.
        switch (position)
        {
            case 1:
                this.TrofeuImage.GetComponent<Image>().sprite = this.ScoreFirst;
                break;
            case 2:
                this.TrofeuImage.GetComponent<Image>().sprite = this.ScoreSecond;
                break;
            case 3:
                this.TrofeuImage.GetComponent<Image>().sprite = this.ScoreThird;
                break;
            default:
                this.TrofeuImage.GetComponent<Image>().sprite = this.ScoreElse;
                break;
        }

        this.UserNameText.GetComponent<Text>().text  = score.UserName;
        // The display pattern is looked up by a text key, so the score lands wherever that text
        // places its format placeholder.
        this.UserScoreText.GetComponent<Text>().text = String.Format(ITSGI8NProperties.Instance.GetText("format_user_score_format"), score.Score);
    }
    #endregion
}
