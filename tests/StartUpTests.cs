using System.Linq;
using Xunit;

/// <summary>Job 1 (start-up), 2 (status gate), 3 (copyright consent), 5, 6, 7 and 27.</summary>
public class StartUpTests
{
    [Fact]
    public void StartUpLoadsTheDatabaseAndShowsTheRadarWithTheHud()
    {
        GameRun run = new GameRun();
        run.Play("wait 1\nscreen\nwait 3\n");
        Assert.Contains("== screen: SplashScene", run.Output);
        Assert.Equal("RadarScene", run.Output.Split('\n').Last(l => l.StartsWith("== screen:")).Split(' ')[2]);
        Assert.Equal(new[] { "100%" }, run.Texts("TextIndicator"));
        Assert.Equal(new[] { "1000/1000" }, run.Texts("HPText"));
        Assert.Equal(new[] { "0" }, run.Texts("CoinText"));
    }
}
