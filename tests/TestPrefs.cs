using System;
using System.IO;
using UnityEngine;
using Xunit;

// Singletons and PlayerPrefs are shared by the whole process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Gives each test PlayerPrefs of its own, in a file that does not exist yet.
public abstract class TestPrefs
{
    protected TestPrefs()
    {
        // A new GUID for each test means the file never holds values from an earlier run.
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "flakdefense-test-" + Guid.NewGuid() + ".txt");
    }
}
