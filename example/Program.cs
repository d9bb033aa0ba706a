// The start: plays the game's scenes from commands typed one a line, in place of Unity's player.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// With no argument the game opens on the title scene; Play ends with a zero-length frame, and that
// frame builds the requested scene.
Scenes.Play(args.Length > 0 ? args[0] : "Title");

string line;
// Stops at end of input, or once the game has set Engine.quit through Application.Quit, so a
// command that quits ends the loop before the next line is read.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so a blank or all-space line gives no words and is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string command = words.FirstOrDefault();
    if (command == null) { continue; }

    // For example, "wait 0.5 d space" holds d and space for 30 frames and releases every other
    // key; the invariant culture keeps the period as the decimal point on any locale.
    if (command == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        Scenes.Wait(seconds, words.Skip(2).ToArray());
    }
    else if ((command == "touch" || command == "enter" || command == "leave") && words.Length == 2)
    {
        // The player side is always the object named Player; only the other side is named here.
        if (!Scenes.Contact(command, words[1])) { Console.WriteLine("no live object named " + words[1]); }
    }
    else if (command == "screen" && words.Length == 3 && int.TryParse(words[1], out int width) && int.TryParse(words[2], out int height))
    {
        Screen.width = width;
        Screen.height = height;
    }
    else if (command == "show" && words.Length == 1)
    {
        Show();
    }
    else
    {
        Console.WriteLine("unknown command: " + line);
    }
}

// What the renderer would draw: a line for each live, active object.
static void Show()
{
    Console.WriteLine($"{SceneManager.GetActiveScene().name} t={Time.time:F2}");
    // Inactive objects, the prefab templates among them, are left out.
    foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
    {
        string text = o.name + " " + o.transform.position;
        SpriteRenderer rend = o.GetComponent<SpriteRenderer>();
        if (rend && rend.enabled && rend.sprite) { text += " sprite=" + rend.sprite.name; }
        TextMeshPro tmp = o.GetComponent<TextMeshPro>();
        if (tmp && tmp.enabled) { text += " text=\"" + tmp.text.Replace("\n", "\\n") + "\""; }
        Animator anim = o.GetComponent<Animator>();
        if (anim && anim.state != null) { text += " anim=" + anim.state; }
        if (o.transform.eulerAngles.z != 0.0f) { text += $" rot={o.transform.eulerAngles.z:F1}"; }
        if (o.transform.localScale.x != 1.0f) { text += $" scale={o.transform.localScale.x:F1}"; }
        Rigidbody2D body = o.GetComponent<Rigidbody2D>();
        if (body && (body.velocity.x != 0.0f || body.velocity.y != 0.0f)) { text += " v=" + body.velocity; }
        Camera camera = o.GetComponent<Camera>();
        if (camera) { text += " rect=" + camera.rect; }
        Console.WriteLine(text);
    }
}
