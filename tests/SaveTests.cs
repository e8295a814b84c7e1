/*
 * Checks DataManager's binary save against Score.Save and against the load's list of allowed
 * types, reading the file back through Game.Saved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveWritesWhatLoadReadsBack()
    {
        Game.Start();
        Score.best = 700;
        Score.point = 12345;
        Score.coin = 9;
        Score.dodgeUp = 4;
        Score.score = 55;
        Score.Save();

        PlayerData saved = Game.Saved();
        // Fields never set keep their launch values, so atkUp saves as 1; Score.score is not among
        // the values checked.
        Assert.Equal((700, 12345, 9, 1, 4), (saved.best, saved.point, saved.coin, saved.atkUp, saved.dodgeUp));
        Assert.Equal(1, PlayerPrefs.GetInt("Save", 0));
    }

    [Fact]
    public void LoadTakesOnlyTheAllowedTypes()
    {
        Game.Start();
        string path = Application.persistentDataPath + "Other";
        DataManager.BinarySerialize(new Dictionary<string, int[]> { ["a"] = new[] { 1 } }, path);
        Assert.Equal(1, DataManager.BinaryDeserialize<Dictionary<string, int[]>>(path)["a"][0]);

        // A Version, a list of them and an array of them are each refused on load, even when read
        // back as object.
        foreach (object refused in new object[] { new Version(1, 0), new List<Version>(), new Version[0] })
        {
            DataManager.BinarySerialize(refused, path);
            Assert.Throws<SerializationException>(() => DataManager.BinaryDeserialize<object>(path));
        }
    }
}
