using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton with the scores of the games played.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public class UserScore
    {
        public string UserName;
        public int Score;
    }

    #region INSTANCIA
    static private ScoreManager _instance;
    private List<UserScore> userScores = new List<UserScore>();
    #endregion

    private void Awake()
    {
        _instance = this;
    }

    static public ScoreManager Instance { get { return _instance; } }

    public void AddUserScore(UserScore score)
    {
        userScores.Add(score);
    }

    /// <summary>
    /// Best first; equal scores keep the order in which they were added.
    /// </summary>
    public List<UserScore> GetUserScores()
    {
        return userScores.OrderByDescending(s => s.Score).ToList();
    }
}
