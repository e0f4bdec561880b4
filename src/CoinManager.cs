using UnityEngine;

/// <summary>
/// Singleton that holds the player's coins. Instance stays null until its Awake.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public enum CoinEarningRuleEnum
    {
        WATCH_A_SMALL_VIDEO
    }

    #region VARIAVEIS
    public int CoinsForSmallVideo = 10;
    private int coinsAvailable;
    #endregion

    #region INSTANCIA
    static private CoinManager _instance;
    #endregion

    private void Awake()
    {
        _instance = this;
    }

    static public CoinManager Instance { get { return _instance; } }

    public int GetCoinsAvailable()
    {
        return coinsAvailable;
    }

    /// <summary>
    /// Credits what the rule earns.
    /// </summary>
    public void AddCoins(CoinEarningRuleEnum rule)
    {
        switch (rule)
        {
            case CoinEarningRuleEnum.WATCH_A_SMALL_VIDEO:
                coinsAvailable += CoinsForSmallVideo;
                break;
        }
        Debug.Log("CoinManager.AddCoins: " + coinsAvailable);
    }
}
