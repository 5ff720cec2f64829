/*
 * Runs the example program end to end. Each test resets shared game state, feeds newline-joined
 * commands through a reader and checks the captured text output. The tests cover a scripted first
 * level, an unknown command, a given-up level and the falling-ceiling level.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using KittyPawp.Example;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Scene.Reset runs first so that static save, prefs and random state from an earlier test do
    /// not carry into this run. Joining with newlines turns each command into one input line.
    /// </summary>
    static string Run(string[] args, params string[] commands)
    {
        Scene.Reset();
        StringWriter output = new StringWriter();
        Program.Run(args, new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    [Fact]
    public void ScriptedLevelOneEndsInAResult()
    {
        // Twenty identical shots are followed by GiveUp. The regex accepts either a win or a loss,
        // so the test only requires that a result line is printed.
        string output = Run(new string[0], Enumerable.Repeat("shoot 0 7.5", 20).Concat(new[] { "click GiveUp" }).ToArray());

        Assert.Contains("state Aim", output);
        Assert.Matches(@"Result: (win, score \d+, \d stars|loss, score \d+)", output);
    }

    [Fact]
    public void ABadCommandIsReportedAndPlayGoesOn()
    {
        string output = Run(new string[0], "jump", "shoot 0 7.5");

        Assert.Contains("Cannot do \"jump\"", output);
        // The shot counter is expected to read 19 after the one valid shoot, which shows that play
        // went on past the rejected command.
        Assert.Contains("shots 19", output);
    }

    [Fact]
    public void AGivenUpLevelPrintsALoss()
    {
        string output = Run(new[] { "Game", "2" }, "wait 60", "click GiveUp");

        Assert.Contains("state SecondChance", output);
        Assert.EndsWith("Result: loss, score 0", output.Trim());
    }

    [Fact]
    public void GameThreePlaysTheFallingCeilingLevel()
    {
        string output = Run(new[] { "Game", "3" }, "wait 2");

        Assert.Contains("Rs", output);
        // The values are parsed with the invariant culture so decimal points read the same in any
        // locale.
        float[] topRows = Regex.Matches(output, @"top row at y ([-\d.]+)").Cast<Match>().Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        // The second reported top row must be more than 0.9 below the first; for example, a first
        // value of 5.0 needs a second below 4.1. The joined list serves as the failure message.
        Assert.True(topRows[1] < topRows[0] - 0.9f, string.Join(", ", topRows));
    }
}
