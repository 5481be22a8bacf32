using System;

public static class Program {

    // dotnet run --project example -- LEVEL OBJECTIVES, then one command a line on standard input.
    public static void Main(string[] args) {
        if (args.Length != 2) {
            Console.WriteLine("usage: dotnet run --project example -- LEVEL OBJECTIVES");
            return;
        }
        Scene.Start(int.Parse(args[0]), int.Parse(args[1]));
        for (string line; (line = Console.ReadLine()) != null;) Scene.Do(line);
    }
}
