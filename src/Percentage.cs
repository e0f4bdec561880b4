using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One bar of the audience poll: the letter with its share of the votes, and a bar sized to it.
/// </summary>
public class Percentage : MonoBehaviour
{
    #region VARIAVEIS OBJETOS
    public Text PercentageText;
    public Image PercentageBar;
    #endregion

    public void SetPercentage(string letter, int value)
    {
        PercentageText.text = string.Format("{0}: {1}%", letter, value);
        PercentageBar.fillAmount = value / 100f;
    }
}
