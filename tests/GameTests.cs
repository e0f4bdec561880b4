/*
 * Plays the quiz in a loaded scene the way a player would, through xUnit facts. Each fact loads a
 * scene for a player named Ann. It then clicks answers and lifelines, either by name through
 * TextScreen.Click or by invoking a Button's onClick directly. It checks the drawn text screen,
 * sprite names, button interactability and the status held by GameManager. Since the facts share
 * singletons such as GameManager.Instance and ScoreManager.Instance, test parallelization is
 * disabled for the assembly, so facts run one at a time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays through the scene that example/ builds, clicking as a player does.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Depth-first search that starts from Scene.Root when no object is given. It tests a node
    /// before its children, in child index order, so it returns the first match in that order, or
    /// null if nothing in the subtree has the name.
    /// </summary>
    static GameObject Find(string name, GameObject obj = null)
    {
        obj = obj ?? Scene.Root;
        if (obj.name == name) return obj;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            var found = Find(name, obj.transform.GetChild(i).gameObject);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>The name of a shown answer button that is right, or wrong.</summary>
    static string Answer(bool correct)
    {
        // The bool's text, True or False, ends the button name, and Groups[1] of the first match
        // is returned. When several wrong answers are drawn, the first one on the screen is
        // picked.
        return Regex.Match(TextScreen.Draw(), @"\[(btAnswer_\d_isCorrect_" + correct + @")\]").Groups[1].Value;
    }

    /// <summary>
    /// Facts read an answer's state only from this name's suffix, for example
    /// _answeredAnswerBackground or _wrongAnswerBackground.
    /// </summary>
    static string Sprite(string name)
    {
        return Find(name).GetComponent<Image>().sprite.name;
    }

    static bool Clickable(string name)
    {
        return Find(name).GetComponent<Button>().interactable;
    }

    static void AssertTheCurrentQuestionCanBeAnswered()
    {
        string screen = TextScreen.Draw();
        Assert.Contains(GameManager.Instance.GetCurrentQuestion().Text, screen);
        // Exactly four answer lines must show the unanswered background. An answer already marked,
        // or one hidden by a lifeline, makes this count fail.
        Assert.Equal(4, Regex.Matches(screen, @"\[btAnswer_\d_isCorrect_\w+\] .+ \(\w_unansweredAnswerBackground\)\n").Count);
        Assert.True(GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.PLAYING));
    }

    [Fact]
    public void StartShowsTheFirstQuestionWithClickableAnswers()
    {
        Scene.Load("Ann");
        AssertTheCurrentQuestionCanBeAnswered();
    }

    [Fact]
    public void RightAnswerIsMarkedThenTheNextQuestionFollows()
    {
        Scene.Load("Ann");
        var first = GameManager.Instance.GetCurrentQuestion();
        string right = Answer(true);
        // The click goes through onClick rather than TextScreen.Click. This lets the answered
        // sprite be checked before Engine.Run, since the next question only shows up after
        // Engine.Run.
        Find(right).GetComponent<Button>().onClick.Invoke();
        Assert.EndsWith("_answeredAnswerBackground", Sprite(right));
        Engine.Run();
        Assert.NotSame(first, GameManager.Instance.GetCurrentQuestion());
        Assert.Contains(GameManager.Instance.GetCurrentQuestion().Text, TextScreen.Draw());
    }

    [Fact]
    public void WrongAnswerShowsEveryAnswerRightOrWrongAndEndsTheGame()
    {
        Scene.Load("Ann");
        string wrong = Answer(false), right = Answer(true);
        TextScreen.Click(wrong);
        Assert.EndsWith("_wrongAnswerBackground", Sprite(wrong));
        Assert.EndsWith("_correctAnswerBackground", Sprite(right));
        Assert.True(GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.END_OF_GAME));
    }

    [Fact]
    public void AnAnswerClickedAfterTheFirstIsIgnored()
    {
        Scene.Load("Ann");
        string wrong = Answer(false);
        // Both clicks happen before Engine.Run, so the wrong one arrives while the right answer is
        // still pending. Its sprite staying unanswered, and the status staying PLAYING, show the
        // second click was ignored.
        Find(Answer(true)).GetComponent<Button>().onClick.Invoke();
        Find(wrong).GetComponent<Button>().onClick.Invoke();
        Assert.EndsWith("_unansweredAnswerBackground", Sprite(wrong));
        Engine.Run();
        Assert.True(GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.PLAYING));
    }

    [Fact]
    public void RightAnswersUpTheLadderShowTheWinnerWhoseOkEndsTheGame()
    {
        Scene.Load("Ann");
        // Gives one right answer per rung of PrizeLadder. Only the number of rungs matters.
        foreach (int prize in GameManager.Instance.PrizeLadder) TextScreen.Click(Answer(true));
        Assert.Contains("You won one million!", TextScreen.Draw());
        // Click returns null for a shown button it clicked, and returns a message for a name that
        // is not shown, as a later fact checks.
        Assert.Null(TextScreen.Click("btWinnerOk"));
        Assert.Matches(@"<ScoreFirst>\s+Ann\s+\$ 1000000\s", TextScreen.Draw());
    }

    [Fact]
    public void EndOfGameHidesTheQuestionAndRanksTheScoresBestFirst()
    {
        Scene.Load("Ann");
        // These scores are added before the game ends, in the order 500, 64000, 200. Ann's wrong
        // answer leaves her with $ 0. The expected order Cid, Bob, Dan, Ann is highest score
        // first, not the order of insertion.
        ScoreManager.Instance.AddUserScore(new ScoreManager.UserScore { UserName = "Bob", Score = 500 });
        ScoreManager.Instance.AddUserScore(new ScoreManager.UserScore { UserName = "Cid", Score = 64000 });
        ScoreManager.Instance.AddUserScore(new ScoreManager.UserScore { UserName = "Dan", Score = 200 });
        TextScreen.Click(Answer(false));
        Assert.False(GamePanel.Instance.gameObject.activeSelf);
        Assert.Matches(@"<ScoreFirst>\s+Cid\s+\$ 64000\s+<ScoreSecond>\s+Bob\s+\$ 500\s+<ScoreThird>\s+Dan\s+\$ 200\s+<ScoreElse>\s+Ann\s+\$ 0\s", TextScreen.Draw());
    }

    [Fact]
    public void AnEnabledPopUpDrawsAboveItsSiblings()
    {
        Scene.Load("Ann");
        TextScreen.Click("btHelpUseCoins");
        // The last child of Scene.Root is treated as the one drawn above its siblings.
        Assert.Same(HelpUseCoinsPanel.Instance.transform, Scene.Root.transform.GetChild(Scene.Root.transform.childCount - 1));
    }

    [Fact]
    public void ANameThatIsNoShownButtonChangesNothing()
    {
        Scene.Load("Ann");
        string screen = TextScreen.Draw();
        Assert.Equal("No button btWinnerOk is shown.", TextScreen.Click("btWinnerOk"));
        Assert.Equal(screen, TextScreen.Draw());
    }

    [Fact]
    public void HelpBarDisablesAUsedLifelineAndAllWhileAHelpPanelIsOpen()
    {
        Scene.Load("Ann");
        // negativeFifthFifth is inactive before the lifeline is used and active after.
        Assert.False(Find("negativeFifthFifth").activeSelf);
        TextScreen.Click("btHelpFifthFifth");
        Assert.True(Find("negativeFifthFifth").activeSelf);
        Assert.False(Clickable("btHelpFifthFifth"));
        Assert.True(Clickable("btHelpCall"));
        TextScreen.Click("btHelpCall");
        // While the call panel is open, none of the four remaining lifeline buttons can be
        // clicked.
        Assert.All(new[] { "btHelpCall", "btHelpAuditore", "btHelpReload", "btHelpUseCoins" }, name => Assert.False(Clickable(name)));
    }

    [Fact]
    public void FiftyFiftyShowsTwoWrongAnswersWrong()
    {
        Scene.Load("Ann");
        TextScreen.Click("btHelpFifthFifth");
        string screen = TextScreen.Draw();
        // Exactly two wrong answers turn wrong, and the right answer keeps the unanswered
        // background.
        Assert.Equal(2, Regex.Matches(screen, @"isCorrect_False\] .+_wrongAnswerBackground").Count);
        Assert.Matches(@"isCorrect_True\] .+_unansweredAnswerBackground", screen);
    }

    [Fact]
    public void AudienceCastsAHundredVotesIgnoresAnswersAndOkResumes()
    {
        Scene.Load("Ann");
        TextScreen.Click("btHelpAuditore");
        // Maps each drawn letter to its percentage. ToDictionary throws if a letter appears twice.
        // For the check below, a tie goes to the letter drawn first, because OrderByDescending
        // keeps the input order among equal values.
        var votes = Regex.Matches(TextScreen.Draw(), @"([A-D]): (\d+)%").ToDictionary(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));
        Assert.Equal(100, votes.Values.Sum());
        Assert.Contains("The audience says: " + votes.OrderByDescending(v => v.Value).First().Key, TextScreen.Draw());
        // Clicking an answer while the audience panel is open does not answer it, and the status
        // stays PAUSED.
        TextScreen.Click(Answer(true));
        Assert.True(GameManager.Instance.IsInGameStatus(GameManager.CURRENT_GAME_STATUS.PAUSED));
        TextScreen.Click("btAuditoreOk");
        AssertTheCurrentQuestionCanBeAnswered();
    }

    [Fact]
    public void PhoneAFriendHearsTheFirstFriendChosenOnly()
    {
        Scene.Load("Ann");
        TextScreen.Click("btHelpCall");
        TextScreen.Click("btFriend2");
        // Picking friend 1 directly after friend 2 has been clicked checks that only the first
        // choice is heard.
        HelpCallPanel.Instance.ButtonClickHelpPerson1();
        Engine.Run();
        Assert.False(Find("btFriend1").activeSelf);
        Assert.Matches(@"\[btFriend2\][^\[]+I'm sure the answer is [A-D]!", TextScreen.Draw());
        TextScreen.Click("btCallOk");
        AssertTheCurrentQuestionCanBeAnswered();
    }

    [Fact]
    public void ReloadSwapsTheQuestionForAnotherShownTheSameWay()
    {
        Scene.Load("Ann");
        var first = GameManager.Instance.GetCurrentQuestion();
        TextScreen.Click("btHelpReload");
        Assert.NotSame(first, GameManager.Instance.GetCurrentQuestion());
        AssertTheCurrentQuestionCanBeAnswered();
        Assert.False(Clickable("btHelpReload"));
    }

    [Fact]
    public void CoinsPanelCreditsEachVideoWatchedAndOkResumes()
    {
        Scene.Load("Ann");
        // Read before any clicks so the expected totals are video and then 2 * video, starting
        // from the 0 coins shown.
        int video = CoinManager.Instance.CoinsForSmallVideo;
        TextScreen.Click("btHelpUseCoins");
        Assert.Contains("Coins available: 0", TextScreen.Draw());
        Assert.Null(TextScreen.Click("btWatchVideo"));
        Assert.Contains("Coins available: " + video, TextScreen.Draw());
        Assert.Null(TextScreen.Click("btWatchVideo"));
        Assert.Contains("Coins available: " + 2 * video, TextScreen.Draw());
        TextScreen.Click("btCoinsOk");
        AssertTheCurrentQuestionCanBeAnswered();
    }
}
