/*
 * Builds a fresh scene for one game: the GameManager with its audio source and its coin and score
 * managers, the question panel, the lifeline bar, the pop-up panels and the ranking. Each object
 * is named so that TextScreen can draw it and the host can click its buttons by name. Small
 * helpers make plain objects, labels, buttons with a handler and a label, and sprite overlays.
 * Templates are left inactive, so they are neither drawn nor woken. Load must run before any Draw
 * or Click, because it sets Root and then runs frames until no coroutine is waiting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as the Unity scene would: every object under an inactive canvas with
/// its fields wired, then the canvas is activated, so that Awake and OnEnable find them set.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The canvas that every object hangs under. TextScreen walks the tree from here, and each Load
    /// replaces it.
    /// </summary>
    public static GameObject Root;

    public static void Load(string userName)
    {
        // This clears the objects, coroutines and clock of any earlier scene, so later frames step
        // only the new objects.
        Engine.Reset();
        Root = new GameObject("Canvas");
        // While Root is inactive, AddComponent does not call Awake or OnEnable. Those calls wait
        // for the activation at the end of Load.
        Root.SetActive(false);

        var manager = Make("GameManager", Root);
        // Placeholders fills GameManager's public Sprite and AudioClip fields, so PlaySound prints
        // a clip's field name instead of failing on null.
        var game = Placeholders(manager.AddComponent<GameManager>());
        game.UserName = userName;
        manager.AddComponent<AudioSource>();
        manager.AddComponent<CoinManager>();
        manager.AddComponent<ScoreManager>();

        var gamePanelObj = Make("GamePanel", Root);
        var gamePanel = Placeholders(gamePanelObj.AddComponent<GamePanel>());
        gamePanel.pnQuestionObj = Make("pnQuestion", gamePanelObj);
        Label("txtQuestion", gamePanel.pnQuestionObj, "");
        gamePanel.pnAnswerChoice = Make("pnAnswerChoice", gamePanelObj);
        // A RectTransform's rect is read from sizeDelta, which is zero by default. This gives the
        // answer panel a 400 by 400 rect.
        gamePanel.pnAnswerChoice.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
        gamePanel.pnQuestionAnswerTemplate = MakeButton("btAnswerTemplate", gamePanel.pnAnswerChoice, "", null);
        // Shown skips inactive objects, so the template is not drawn and Click cannot find its
        // button.
        gamePanel.pnQuestionAnswerTemplate.SetActive(false);
        gamePanel.pnTimer = Label("pnTimer", gamePanelObj, "");

        var helpPanelObj = Make("HelpPanel", Root);
        var helpPanel = helpPanelObj.AddComponent<HelpPanel>();
        // The lifeline buttons sit under HelpPanel and click into HelpPanel's handlers. GamePanel
        // only holds references to them.
        gamePanel.btHelpCall = MakeButton("btHelpCall", helpPanelObj, "Phone a friend", helpPanel.ClickHelpCall);
        gamePanel.btHelpAskAuditore = MakeButton("btHelpAuditore", helpPanelObj, "Ask the audience", helpPanel.ClickHelpAuditore);
        gamePanel.btHelpFifthFifth = MakeButton("btHelpFifthFifth", helpPanelObj, "50:50", helpPanel.ClickHelpFifthFifth);
        gamePanel.btHelpReload = MakeButton("btHelpReload", helpPanelObj, "Reload", helpPanel.ClickHelpReload);
        var btHelpUseCoins = MakeButton("btHelpUseCoins", helpPanelObj, "Coins", helpPanel.ClickHelpUseCoins);
        // Each overlay is an image child of its button, so when active it is drawn as an indented
        // "<name>" line under that button.
        helpPanel.negativeHelpCall = Overlay("negativeHelpCall", gamePanel.btHelpCall);
        helpPanel.negativeAskAuditore = Overlay("negativeAskAuditore", gamePanel.btHelpAskAuditore);
        helpPanel.negativeFifthFifth = Overlay("negativeFifthFifth", gamePanel.btHelpFifthFifth);
        helpPanel.negativeReload = Overlay("negativeReload", gamePanel.btHelpReload);
        helpPanel.negativeUseCoins = Overlay("negativeUseCoins", btHelpUseCoins);
        helpPanel.negativeUseCoins.SetActive(false);

        // Pop-ups are direct children of Root with a BringToFront component. Coins, winner,
        // ranking and both help panels are all made this way.
        var callObj = PopUp("HelpCallPanel");
        var call = callObj.AddComponent<HelpCallPanel>();
        call.TextChooseOneOfYourFriends = Label("txtChooseOneOfYourFriends", callObj, "Phone a friend.");
        call.TextChooseOne = Label("txtChooseOne", callObj, "Choose one:");
        call.ButtonHelpPerson1 = MakeButton("btFriend1", callObj, "Ann", call.ButtonClickHelpPerson1);
        call.ButtonHelpPerson2 = MakeButton("btFriend2", callObj, "Bob", call.ButtonClickHelpPerson2);
        call.ButtonHelpPerson3 = MakeButton("btFriend3", callObj, "Eve", call.ButtonClickHelpPerson3);
        call.ButtonHelpPerson1Position = Make("friend1Position", callObj);
        call.ButtonHelpPerson2Position = Make("friend2Position", callObj);
        call.ButtonHelpPerson3Position = Make("friend3Position", callObj);
        call.ButtonPosition = Make("friendCallingPosition", callObj);
        call.TextYourFriendAnswered = Label("txtYourFriendAnswered", callObj, "Your friend answered:");
        // PersonText and ButtonOK are typed as components, not objects, so the component is
        // fetched from the object just made.
        call.PersonText = Label("txtPerson", callObj, "").GetComponent<Text>();
        call.ButtonOK = MakeButton("btCallOk", callObj, "OK", call.ButtonClickOk).GetComponent<Button>();

        var auditoreObj = PopUp("HelpAuditorePanel");
        var auditore = auditoreObj.AddComponent<HelpAuditorePanel>();
        auditore.PleaseWaitMessage = Label("txtPleaseWait", auditoreObj, "The audience is voting...");
        auditore.percentangePanel = Make("pnPercentages", auditoreObj);
        auditore.percentangeTemplate = Make("pnPercentageTemplate", auditore.percentangePanel);
        var percentage = auditore.percentangeTemplate.AddComponent<Percentage>();
        percentage.PercentageText = Label("txtPercentage", auditore.percentangeTemplate, "").GetComponent<Text>();
        // This image has no sprite, so Draw shows it as a row of '#'. For example, a fillAmount of
        // 0.45 gives Math.Round(9.0), which is 9 marks, out of 20 at a full bar.
        percentage.PercentageBar = Make("imgPercentageBar", auditore.percentangeTemplate).AddComponent<Image>();
        auditore.percentangeTemplate.SetActive(false);
        auditore.txtTheAuditoreAnswer = Label("txtTheAuditoreAnswer", auditoreObj, "The audience answered:");
        auditore.txtTheAuditoreAnswerLetter = Label("txtTheAuditoreAnswerLetter", auditoreObj, "");
        auditore.ButtonOK = MakeButton("btAuditoreOk", auditoreObj, "OK", auditore.ButtonClickOk);

        var coinsObj = PopUp("HelpUseCoinsPanel");
        var coins = coinsObj.AddComponent<HelpUseCoinsPanel>();
        coins.TextCoinsAvailable = Label("txtCoinsAvailable", coinsObj, "");
        coins.WatchSmallVideoButton = MakeButton("btWatchVideo", coinsObj, "Watch a video", coins.ButtonClickWatchSmallVideo).GetComponent<Button>();
        // No field keeps this button. Its click handler is its only link.
        MakeButton("btCoinsOk", coinsObj, "OK", coins.ButtonClickOk);

        var winnerObj = PopUp("WinnerPanel");
        var winner = winnerObj.AddComponent<WinnerPanel>();
        Label("txtWinner", winnerObj, "You won one million!");
        MakeButton("btWinnerOk", winnerObj, "OK", winner.ButtonClick_Ok);

        // The ranking starts out drawn, and GameManager.Start hides it.
        game.pnRanking = PopUp("RankingPanel");
        Label("txtRanking", game.pnRanking, "Ranking");
        game.pnUserScoreItemTemplate = Make("pnUserScoreItem", game.pnRanking);
        var item = Placeholders(game.pnUserScoreItemTemplate.AddComponent<UserScoreItemPanel>());
        item.TrofeuImage = Make("imgTrofeu", game.pnUserScoreItemTemplate);
        item.TrofeuImage.AddComponent<Image>();
        item.UserNameText = Label("txtUserName", game.pnUserScoreItemTemplate, "");
        item.UserScoreText = Label("txtUserScore", game.pnUserScoreItemTemplate, "");
        game.pnUserScoreItemTemplate.SetActive(false);

        // This activation walks the active tree and calls Awake and then OnEnable on each
        // behaviour. Inactive templates are skipped until a copy of them is activated.
        Root.SetActive(true);
        // The first frame calls every Start, and GameManager.Start asks the first question. Frames
        // then continue until 50 steps pass with no coroutine waiting.
        Engine.Run();
    }

    /// <summary>
    /// Each new object already carries a RectTransform. The order children are added in is the
    /// order they are drawn in.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static GameObject PopUp(string name)
    {
        var obj = Make(name, Root);
        obj.AddComponent<BringToFront>();
        return obj;
    }

    static GameObject Label(string name, GameObject parent, string text)
    {
        var obj = Make(name, parent);
        obj.AddComponent<Text>().text = text;
        return obj;
    }

    /// <summary>
    /// The button's sprite is named after the button, and Draw prints that name in parentheses. The
    /// label child supplies the button's text through GetComponentInChildren, and its own line is
    /// suppressed because its parent is a Button. A null click, as for the answer template, adds no
    /// listener.
    /// </summary>
    static GameObject MakeButton(string name, GameObject parent, string label, UnityAction click)
    {
        var obj = Make(name, parent);
        obj.AddComponent<Image>().sprite = new Sprite(name);
        var button = obj.AddComponent<Button>();
        if (click != null) button.onClick.AddListener(click);
        Label(name + "Label", obj, label);
        return obj;
    }

    static GameObject Overlay(string name, GameObject button)
    {
        var obj = Make(name, button);
        obj.AddComponent<Image>().sprite = new Sprite(name);
        return obj;
    }

    /// <summary>
    /// Sprites and sound clips are blank placeholders named after their fields.
    /// </summary>
    static T Placeholders<T>(T component)
    {
        // GetFields with no flags returns public fields of the static type T. Only fields of
        // exactly Sprite or AudioClip type are replaced, and any value they already hold is
        // overwritten. Each clip gets a length of 2 seconds.
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) field.SetValue(component, new Sprite(field.Name));
            if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip(field.Name, 2f));
        }
        return component;
    }
}
