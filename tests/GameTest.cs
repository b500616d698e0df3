using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine and a fresh PlayerPrefs file; no engine error may be left.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".playerprefs");

    protected GameTest()
    {
        Host.Reset();
        Host.PlayerPrefsPath = PrefsPath;
    }

    /// <summary>
    /// Frames run until the condition holds, failing after the given count.
    /// </summary>
    protected static void RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; !condition(); ++i)
        {
            Assert.True(i < maxFrames, "condition not reached");
            Host.Step();
        }
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
        Host.Reset();
        File.Delete(PrefsPath);
    }
}
