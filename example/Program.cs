using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

Scene.Load(args.Length > 0 ? args[0] : "Player");
Console.Write(TextScreen.Draw());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    Console.WriteLine(TextScreen.Click(line.Trim()));
    Console.Write(TextScreen.Draw());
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

    public static string Click(string name)
    {
        var shown = Shown(Scene.Root, 0).Select(s => s.obj.GetComponent<Button>()).FirstOrDefault(b => b != null && b.gameObject.name == name);
        if (shown == null) return "No button " + name + " is shown.";
        if (!shown.interactable) return name + " can't be clicked now.";
        shown.onClick.Invoke();
        Engine.Run();
        return "Clicked " + name + ".";
    }
}
