// Stand-in for the add-in's updater.exe (it downloads and installs a new version): it only says that
// it was started, on its output and in updater.log in its working folder.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} updater started in {Environment.CurrentDirectory}";
        Console.WriteLine(line);
        File.AppendAllText("updater.log", line + Environment.NewLine);
    }
}
