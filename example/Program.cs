using System;
using System.Collections.Generic;
using NaughtyAttributes;

// A dropdown's entries, a display name twice among them, and the same entries after the cast.
var speeds = new DropdownList<int>();
speeds.Add("Slow", 4);
speeds.Add("Normal", 8);
speeds.Add("Fast", 50);
speeds.Add("Normal", 9);

Print("DropdownList<int>", speeds);
Print("DropdownList<object>", (DropdownList<object>)speeds);

static void Print(string title, IEnumerable<KeyValuePair<string, object>> list) {
    Console.WriteLine(title + ":");
    foreach (var entry in list)
        Console.WriteLine($"  {entry.Key} = {entry.Value}");
}
