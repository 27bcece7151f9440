// The Unity player's part, as a console program: builds the scene (SceneBuilder), runs frames and
// takes one typed command a line on stdin (HostSession). Options: --panel KEY (repeatable).
using System;
using System.Collections.Generic;

public static class Program
{
    public static void Main(string[] args)
    {
        var panels = new List<string>();
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--panel" && i + 1 < args.Length) panels.Add(args[++i]);
        }

        var session = new HostSession(panels);
        string line;
        while (!session.quit && (line = Console.ReadLine()) != null)
        {
            var output = session.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!session.quit) session.Execute("quit");
    }
}
