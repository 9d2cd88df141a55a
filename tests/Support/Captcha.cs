using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Tests;

/// <summary>
/// Reads the code off the captcha picture (/checkcode.aspx) as a visitor does, with Mono/ReadCode.cs,
/// built once with mcs. The page keeps the code in the visitor's session.
/// </summary>
public static class Captcha
{
    static readonly Lazy<string> reader = new(() =>
    {
        string exe = Path.Combine(Path.GetTempPath(), "ReadCode.exe");
        Run("mcs", $"-nologo -r:System.Drawing -out:{exe} {Path.Combine(Here(), "Mono/ReadCode.cs")}");
        return exe;
    });

    public static string Read(Browser b)
    {
        string picture = Path.GetTempFileName();
        File.WriteAllBytes(picture, b.GetBytes("/checkcode.aspx"));
        try { return Run("mono", $"{reader.Value} {picture}"); }
        finally { File.Delete(picture); }
    }

    static string Run(string file, string args)
    {
        var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        if (p.ExitCode != 0) throw new InvalidOperationException($"{file} {args} exited with {p.ExitCode}");
        return output;
    }

    static string Here([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
}
