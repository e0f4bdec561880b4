using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

string seen = null, shown = null;
int stableFrames = 0;
Scene.Load(args.Length > 0 ? args[0] : "Player");
Show();
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    // Each screen that stays a simulated second is printed, so the steps between show too.
    string refused = TextScreen.Click(line.Trim(), () =>
    {
        string screen = TextScreen.Draw();
        stableFrames = screen == seen ? stableFrames + 1 : 0;
        seen = screen;
        if (stableFrames == 50) Show();
    });
    if (refused != null) Console.WriteLine(refused);
    Show();
}

// Prints the screen unless it is the one printed last.
void Show()
{
    string screen = TextScreen.Draw();
    if (screen != shown) Console.Write(shown = screen);
}

/// <summary>
/// The host's screen: what a player would see, as text, and typed button names turned into clicks.
/// </summary>
public static class TextScreen
{
    /// <summary>
    /// Active objects on screen in draw order, with their depth; a panel slid off screen is not drawn.
    /// </summary>
    static IEnumerable<(GameObject obj, int depth)> Shown(GameObject obj, int depth)
    {
        float x = obj.transform.position.x;
        if (!obj.activeSelf || x < 0 || x > UnityEngine.Screen.width) yield break;
        yield return (obj, depth);
        for (int i = 0; i < obj.transform.childCount; i++)
            foreach (var shown in Shown(obj.transform.GetChild(i).gameObject, depth + 1)) yield return shown;
    }

    public static string Draw()
    {
        var screen = new StringBuilder("----\n");
        foreach (var (obj, depth) in Shown(Scene.Root, 0))
        {
            var button = obj.GetComponent<Button>();
            var text = obj.GetComponent<Text>();
            var image = obj.GetComponent<Image>();
            string line = null;
            if (button != null)
                line = string.Format("[{0}] {1} ({2}){3}", obj.name, button.GetComponentInChildren<Text>().text, image.sprite.name, button.interactable ? "" : " - can't be clicked");
            else if (text != null && obj.transform.parent.GetComponent<Button>() == null)
                line = text.text;
            else if (image != null)
                line = image.sprite != null ? "<" + image.sprite.name + ">" : new string('#', (int)Math.Round(image.fillAmount * 20));
            if (!string.IsNullOrEmpty(line)) screen.AppendLine(new string(' ', 2 * depth) + line);
        }
        return screen.ToString();
    }

    /// <summary>
    /// Clicks the shown button of that name and runs the frames that follow; says why not, if not.
    /// </summary>
    public static string Click(string name, Action afterFrame = null)
    {
        var shown = Shown(Scene.Root, 0).Select(s => s.obj.GetComponent<Button>()).FirstOrDefault(b => b != null && b.gameObject.name == name);
        if (shown == null) return "No button " + name + " is shown.";
        if (!shown.interactable) return name + " can't be clicked now.";
        shown.onClick.Invoke();
        Engine.Run(afterFrame);
        return null;
    }
}
