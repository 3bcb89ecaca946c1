using System;
using System.Collections.Generic;
using Stubs;
using Xunit;

/// <summary>
/// The game booted inside the test process for one returning player, as the start program does,
/// for tests that read the scripts' objects and the controllers directly. A process holds one game,
/// so every test that uses it is in the one collection below.
/// </summary>
public sealed class InProcessGame
{
    public readonly GameRun Files;

    public InProcessGame()
    {
        Files = GameRun.ExistingPlayer();
        foreach (KeyValuePair<string, string> setting in Files.Settings) Environment.SetEnvironmentVariable(setting.Key, setting.Value);
        Host.Start();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "RadarScene" && MainDatabase.getInstance().isReady(), 10));
        Host.Run(1);
    }

    /// <summary>Runs the code as a script does, then lets its database events arrive.</summary>
    public T Do<T>(Func<T> code)
    {
        T result = default(T);
        Host.Call(() => result = code());
        Host.Run(0.2f);
        return result;
    }

    public void Do(Action code)
    {
        Host.Call(code);
        Host.Run(0.2f);
    }
}

[CollectionDefinition("in-process game")]
public class InProcessGameCollection : ICollectionFixture<InProcessGame>
{
}
