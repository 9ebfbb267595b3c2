// Does the player's part: loads a scene and takes one command a line (click, drag, type, key, tap, wait, screen, quit).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Launch";
        string data = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
        if (args.Length > 1) data = args[1];
        typeof(Launch).Assembly.GetTypes();
        Engine.LogSink = line => Console.Error.WriteLine(line);
        Engine.Start(scene, Path.GetFullPath(data));
        Engine.Wait(1);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "": break;
                case "click": Engine.Click(rest); break;
                case "drag":
                    var d = rest.Split(' ');
                    Engine.Drag(string.Join(' ', d[..^2]), float.Parse(d[^2], CultureInfo.InvariantCulture), float.Parse(d[^1], CultureInfo.InvariantCulture));
                    break;
                case "type": var tt = rest.Split(' ', 2); Engine.Type(tt[0], tt.Length > 1 ? tt[1] : ""); break;
                case "key": Engine.Key(Enum.Parse<KeyCode>(rest)); break;
                case "tap": Engine.Tap(); break;
                case "wait":
                    var start = DateTime.Now;
                    var seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                    Engine.Wait(seconds);
                    var left = TimeSpan.FromSeconds(seconds) - (DateTime.Now - start);
                    if (left > TimeSpan.Zero) System.Threading.Thread.Sleep(left);
                    Engine.Step();
                    break;
                case "screen": Console.Write(Engine.ScreenText()); break;
                case "quit": Engine.Quit(); break;
                default: Console.Error.WriteLine("unknown command: " + parts[0]); break;
            }
        }
        if (!Engine.QuitRequested) Engine.Quit();
        return 0;
    }
}
