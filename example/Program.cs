// The start: does the engine's part for the game's scripts in a terminal. It loads MainMenu, builds
// each scene from the table in Scenes.cs, runs about 60 frames a second, passes keys and clicks in
// and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Engine.SceneBuilder = Scenes.Build;
SceneManager.LoadScene("MainMenu");
Console.WriteLine("Letters, Space, Backspace and Enter type; a digit clicks that button or fills that field; Ctrl+C ends.");
string shownScene = null;
Dictionary<string, string> shown = new Dictionary<string, string>();
Stopwatch clock = Stopwatch.StartNew();
double lastFrame = 0;
while (!Engine.QuitRequested)
{
    while (Console.KeyAvailable) Press(Console.ReadKey(true));
    double now = clock.Elapsed.TotalSeconds;
    Engine.Step((float)(now - lastFrame));
    lastFrame = now;
    Show();
    Thread.Sleep(15);
}

// The scene's buttons and input fields, numbered from 1 in the order they were made.
List<MonoBehaviour> Items() => Object.FindObjectsOfType<MonoBehaviour>().Where(item => item is Button || item is TMP_InputField).ToList();

void Press(ConsoleKeyInfo key)
{
    if (char.IsAsciiLetter(key.KeyChar)) Engine.PressKey(KeyCode.A + (char.ToLower(key.KeyChar) - 'a'));
    else if (key.Key == ConsoleKey.Spacebar) Engine.PressKey(KeyCode.Space);
    else if (key.Key == ConsoleKey.Backspace) Engine.PressKey(KeyCode.Backspace);
    else if (key.Key == ConsoleKey.Enter) Engine.PressKey(KeyCode.Return);
    else if (key.KeyChar >= '1' && key.KeyChar <= '9')
    {
        List<MonoBehaviour> items = Items();
        int index = key.KeyChar - '1';
        if (index >= items.Count) return;
        if (items[index] is TMP_InputField field)
        {
            Console.Write(field.name + ": ");
            field.text = Console.ReadLine() ?? "";
        }
        else if (items[index] is Button button && button.interactable)
        {
            button.onClick.Invoke();
        }
    }
}

// Prints the scene's name when it loads, then each line of the screen when it changes.
void Show()
{
    string scene = SceneManager.GetActiveScene().name;
    if (scene != shownScene)
    {
        Console.WriteLine($"=== {scene} ===");
        shownScene = scene;
        shown.Clear();
        return;
    }
    foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>())
    {
        if (text.GetComponent<Button>() == null) Line(text.name, $"{text.name}: {text.text}");
    }
    Line("items", string.Join("   ", Items().Select((item, i) => $"[{i + 1}] " + (item is TMP_InputField field
        ? $"{field.name}: {field.text}"
        : item.GetComponent<TMP_Text>().text + (((Button)item).interactable ? "" : " (disabled)")))));
    foreach (UserDataFetcher fetcher in Object.FindObjectsOfType<UserDataFetcher>())
    {
        GameObject[] badges = { fetcher.badge1Image, fetcher.badge2Image, fetcher.badge3Image, fetcher.badge4Image };
        Line("badges", "badges: " + string.Join(" ", badges.Select(badge => badge.activeSelf ? "[*]" : "[ ]")));
    }
    GameObject runner = GameObject.Find("corredor"), rival = GameObject.Find("rival");
    if (runner != null && rival != null)
    {
        Line("x", $"x: corredor {(int)Math.Round(runner.transform.position.x)}, rival {(int)Math.Round(rival.transform.position.x)}");
    }
}

void Line(string key, string line)
{
    if (shown.TryGetValue(key, out string old) && old == line) return;
    shown[key] = line;
    Console.WriteLine(line);
}
