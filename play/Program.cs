/*
 * Reads commands from standard input, one per line, until input ends, and prints a reply after
 * each. A frame count with optional button and direction words runs the Scene for that many frames
 * and prints a status line. "gizmos" collects what the behaviours draw and summarises it. "menu"
 * invokes the matching context-menu methods on a named object. Anything else prints the hint. The
 * Scene is built once, so state carries over from one command to the next.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The start: builds the level (Scene) and runs it on commands read from standard input, one a line.
const string Hint = "commands: N [Jump] [Dash] [Left|Right] [Up|Down] | gizmos | menu OBJECT ITEM";
var scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Every word after the count must be one of the six names, matched case-sensitively, or the
    // line falls through to the hint. "10 Jump Right" runs, while "10 jump" does not. A count of 0
    // runs no frames but still prints the status.
    if (words.Length > 0 && int.TryParse(words[0], out int frames) && frames >= 0
        && words.Skip(1).All(w => "Jump Dash Left Right Up Down".Split(' ').Contains(w))) {
        // Right beats Left and Up beats Down when both are given, so "5 Left Right" holds the
        // horizontal axis at 1.
        scene.Run(frames, words.Contains("Jump"), words.Contains("Dash"),
            words.Contains("Right") ? 1 : words.Contains("Left") ? -1 : 0,
            words.Contains("Up") ? 1 : words.Contains("Down") ? -1 : 0);
        Console.WriteLine(Status());
    }
    else if (words.Length == 1 && words[0] == "gizmos") {
        // Clearing first keeps only this call's drawings, because Debug.DrawLine calls made while
        // frames ran also land in Gizmos.drawn.
        Gizmos.drawn.Clear();
        Loop.Send("OnDrawGizmos");
        // Prints one line per kind-and-colour pair, then the end points of at most the first three
        // rays.
        foreach (var group in Gizmos.drawn.GroupBy(d => (d.kind, d.color)))
            Console.WriteLine($"{group.Count()} {group.Key.kind}s in {group.Key.color}");
        foreach (var ray in Gizmos.drawn.Where(d => d.kind == "ray").Take(3))
            Console.WriteLine($"ray {ray.from} -> {ray.to}");
    }
    else if (words.Length >= 3 && words[0] == "menu") {
        // The words after the object name are rejoined with single spaces, so multi-word item
        // names match even when typed with extra spaces.
        string item = string.Join(" ", words.Skip(2));
        // Takes only the first object with that exact name. If none matches, no methods are
        // called.
        var target = Loop.Objects.FirstOrDefault(o => o.name == words[1]);
        // GetMethods without binding flags lists public methods only, so a non-public method with
        // a ContextMenu item is never found here.
        var calls = target == null ? new (Component, MethodInfo)[0] : target.GetComponents<Component>()
            .SelectMany(c => c.GetType().GetMethods().Where(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item)
                .Select(m => (c, m))).ToArray();
        foreach (var (component, method) in calls)
            method.Invoke(component, null);
        // After any match the reply shows the player material's two colours, whichever object was
        // named.
        Console.WriteLine(calls.Length == 0 ? $"no menu item '{item}' on '{words[1]}'"
            : $"_ColorA {scene.colors.mat.GetColor("_ColorA")} _ColorB {scene.colors.mat.GetColor("_ColorB")}");
    }
    else {
        Console.WriteLine(Hint);
    }
}

string Status() {
    var p = scene.player.transform;
    var t = scene.tracker;
    // Color is a struct compared field by field, so the dash reads ready only when _ColorA exactly
    // equals the dark border colour.
    bool dashReady = scene.colors.mat.GetColor("_ColorA").Equals(scene.colors.darkBorder);
    string status = $"t={Time.timeSinceLevelLoad:F2} pos={(Vector2)p.position} angle={scene.PlayerAngle():F1}"
        + $" height={scene.PlayerHeight():F2} vel={scene.body.velocity} control={(scene.control.enableUserControl ? "on" : "off")}"
        + $" InAir={scene.animator.GetBool("InAir")} Running={scene.animator.GetBool("Running")} dash={(dashReady ? "ready" : "spent")}"
        + $" menu={Shown(scene.mainMenu)} tutorial={Shown(scene.tutorial)} scoreboard={Shown(scene.scoreBoard)}"
        + $" music={scene.music.volume:F2}{(scene.music.isPlaying ? " playing" : " stopped")}"
        + $" camera={(Vector2)scene.cameraRig.transform.position} shake={scene.shake.shakeMagnitude:F2}"
        + $" Easy={t.foundEasy}/{t.totalEasy} Medium={t.foundMedium}/{t.totalMedium} Hard={t.foundHard}/{t.totalHard}"
        + $" complete={t.GetCompleteTime()} full={t.GetFullCompleteTime()}";
    // The scoreboard texts are printed only while the scoreboard object is active. Line breaks in
    // the times text become " | " so they stay on one extra line.
    if (scene.scoreBoard.activeSelf) {
        var s = scene.scoreboard;
        status += $"\n  {s.displayPercent.text} | Easy {s.displayEasy.text} | Medium {s.displayNormal.text}"
            + $" | Hard {s.displayHard.text} | {s.displayTimes.text.Replace("\n", " | ")}";
    }
    return status;
}

// Checks the object's own flag only, not whether a parent is inactive.
static string Shown(GameObject gameObject) => gameObject.activeSelf ? "shown" : "hidden";
