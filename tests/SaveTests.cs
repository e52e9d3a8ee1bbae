/*
 * Tests SaveLoadController's binary save file in a fresh data folder. One test writes GameData and
 * reads it back, one tests GameController building new data for an old version or a reset, and one
 * shows that a foreign type, plain text or a removed file all read back as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// A serializable type that is not GameData, used to write a save holding a foreign type.
/// </summary>
[Serializable]
public class NotGameData
{
    public int level = 3;
}

public class SaveTests
{
    [Fact]
    public void GameDataWithItsSkinTableIsSavedAndReadBack()
    {
        Play.NewData();
        var data = new GameData { level = 4, money = 120, currentSkin = SkinType.Ninja };
        data.unlockedSkins = new Dictionary<SkinType, bool> { { SkinType.Default, true }, { SkinType.Ninja, true }, { SkinType.Robot, false } };
        data.skinAwards = new List<SkinType> { SkinType.Robot };
        SaveLoadController.SaveData(data);

        var read = SaveLoadController.LoadData();

        Assert.Equal(4, read.level);
        Assert.Equal(120, read.money);
        Assert.Equal(SkinType.Ninja, read.currentSkin);
        // The skin table is compared entry by entry.
        Assert.Equal(data.unlockedSkins, read.unlockedSkins);
        Assert.Equal(new[] { SkinType.Robot }, read.skinAwards);
    }

    [Fact]
    public void DataMadeAnewForAnOldVersionsSaveOrAResetHasTheSkinTableAndTheVersion()
    {
        Play.NewData();
        // A save made with version "0.9".
        SaveLoadController.SaveData(new GameData { version = "0.9", level = 4 });
        var holder = new GameObject("GameController");
        // The object stays inactive until clearDataForOldVersions is set, so the controller's
        // setup only runs on activation, after the flag is in place.
        holder.SetActive(false);
        var game = holder.AddComponent<GameController>();
        game.clearDataForOldVersions = true;
        holder.SetActive(true);
        // The old save is dropped, so the new data starts at level 0 with the current version.
        Assert.Equal(0, game.GetLevel());
        Assert.Equal(Application.version, game.GetGameData().version);
        Assert.True(game.IsSkinUnlocked(SkinType.Default));

        game.GetGameData().level = 4;
        // A reset builds and saves new data, so level 4 in memory does not reach the file.
        game.CreateNewGameData();
        Assert.Equal(0, SaveLoadController.LoadData().level);
        Assert.Equal(Application.version, game.GetGameData().version);
        Assert.False(game.IsSkinUnlocked(SkinType.Police));
    }

    [Fact]
    public void ASaveHoldingATypeOutsideTheGameOrNoDataIsRefused()
    {
        Play.NewData();
        var file = Path.Combine(Application.persistentDataPath, SaveLoadController.saveFileName);
        using (var stream = File.Create(file))
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, new NotGameData());
#pragma warning restore SYSLIB0011
        // A file holding a foreign type reads back as null.
        Assert.Null(SaveLoadController.LoadData());

        // Plain text in place of a binary save also gives null.
        File.WriteAllText(file, "not a save");
        Assert.Null(SaveLoadController.LoadData());

        SaveLoadController.RemoveGameData();
        Assert.Null(SaveLoadController.LoadData());
    }
}
