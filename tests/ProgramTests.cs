using System.IO;
using System.Linq;
using KittyPawp.Example;
using Xunit;

public class ProgramTests
{
    static string Run(params string[] commands)
    {
        Scene.Reset();
        StringWriter output = new StringWriter();
        Program.Run(new string[0], new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    [Fact]
    public void ScriptedLevelOneEndsInAResult()
    {
        string output = Run(Enumerable.Repeat("shoot 0 7.5", 20).Concat(new[] { "click GiveUp" }).ToArray());

        Assert.Contains("state Aim", output);
        Assert.Matches(@"Result: (win, score \d+, \d stars|loss, score \d+)", output);
    }

    [Fact]
    public void ABadCommandIsReportedAndPlayGoesOn()
    {
        string output = Run("jump", "shoot 0 7.5");

        Assert.Contains("Cannot do \"jump\"", output);
        Assert.Contains("shots 19", output);
    }
}
