/*
 * Checks saving and loading through files in the per-test save folder, audio volume settings and
 * playback of sounds by name, the intro scene's sequence, and the quest list together with its
 * debug buttons.
 */
using System.IO;
using System.Linq;
using Quest;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SystemTests : GameTest
{
    [Fact]
    public void SavingKeepsThePlayerItemsAndInventoryAndLoadsThemBack()
    {
        StartHouse();
        // Picking up the head before saving lets the reload show position, the removed pickup and
        // the inventory all restored. The scene save is written as Save_Scene1.json, and the
        // inventory uses its own path.
        Place(new Vector3(0, 0, 7));
        Host.Press("e");
        GameSaveManager.Instance.Save();
        Assert.True(File.Exists(Path.Combine(SaveDir, "Save_Scene1.json")));
        Assert.True(File.Exists(InventorySaver.SavePath));

        StartHouse();
        AssertNear(new Vector3(0, 0, 7), Player.position, 0.01f);
        Assert.Null(Find<PickupItem>("head"));
        Assert.Equal("head", Inventory.GetCurrentItem().StandItemKey);
    }

    [Fact]
    public void SettingsDefaultToFullVolumeAndDeleteAllScenesWipesSceneAndInventoryFiles()
    {
        // With no settings file, all three volumes load as 1. DeleteAllScenes must remove scene
        // files 1 and 3 and the inventory file, leaving the folder empty.
        AudioSettingsData settings = SaveSystem.LoadSettings();
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { settings.MasterVolume, settings.MusicVolume, settings.SfxVolume });
        SaveSystem.SaveScene(1, new GameSaveData());
        SaveSystem.SaveScene(3, new GameSaveData());
        File.WriteAllText(InventorySaver.SavePath, "{}");
        SaveSystem.DeleteAllScenes();
        Assert.Empty(Directory.GetFiles(SaveDir));
    }

    [Fact]
    public void FileStorageServiceSavesLoadsAndDeletesOneSaveFile()
    {
        // FileStorageService keeps a single save.json. After Delete, Load returns data with a
        // DayCount of 0.
        var storage = new FileStorageService();
        storage.Save(new GameSaveData { DayCount = 3 });
        Assert.True(File.Exists(Path.Combine(SaveDir, "save.json")));
        Assert.Equal(3, storage.Load().DayCount);
        storage.Delete();
        Assert.Equal(0, storage.Load().DayCount);
    }

    [Fact]
    public void AudioManagerAppliesSavedVolumesAndAudioManagerDNPlaysWarnsAndStopsByName()
    {
        // The volumes are saved before the scene loads so the audio manager applies them at start:
        // master goes to AudioListener.volume, and music and sfx go to their sources.
        SaveSystem.SaveSettings(new AudioSettingsData { MasterVolume = 0.5f, MusicVolume = 0.25f, SfxVolume = 0.75f });
        StartHouse();
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(0.25f, Find<AudioSource>("Music").volume);
        Assert.Equal(0.75f, Find<AudioSource>("Sfx").volume);
        AudioManager.Instance.UpdateSfxVolume(1f);
        Assert.Equal(1f, Find<AudioSource>("Sfx").volume);

        AudioManagerDN.Instance.PlayMusic("hor_audio", null);
        Assert.Contains("♪ hor_audio", Host.Log);
        AudioManagerDN.Instance.PlaySFX("nothing", null);
        Assert.Contains("Warning: Аудиоклип с именем 'nothing' не найден!", Host.Log);
        AudioManagerDN.Instance.PlaySFX("cultist_scream", null);
        // Each effect plays on a cloned source. Stopping it by name destroys the clone by the next
        // frame, which Unity's overloaded == reports as null.
        AudioSource scream = Find<AudioSource>("SfxSource(Clone)");
        AudioManagerDN.Instance.StopSFX("cultist_scream");
        Host.Step();
        Assert.True(scream == null);

        // A played-out effect is removed, and stopping its name afterwards forgets it.
        AudioManagerDN.Instance.PlaySFX("hor_audio", null);
        Host.Step();
        Assert.Null(Find<AudioSource>("SfxSource(Clone)"));
        AudioManagerDN.Instance.StopSFX("hor_audio");
        // The sfxClips map is read by reflection to confirm that no entry is left behind.
        Assert.Empty(Get<System.Collections.IDictionary>(AudioManagerDN.Instance, "sfxClips"));
    }

    [Fact]
    public void TheIntroPlaysItsSoundsRevealsTheDisclaimerWordByWordThenShowsFramePairsAndEnterStartsTheGame()
    {
        // Scene 0 is loaded directly rather than through StartHouse, as the intro comes before the
        // house.
        Host.LoadScene(0);
        Host.Wait(0.5f);
        Assert.Contains("♪ disclamer", Host.Log);
        Assert.Contains("♪ intro_music", Host.Log);
        var disclamer = Find<TextMeshProUGUI>("Disclamer");
        // The disclaimer is revealed through vertex alpha. Half a second in, the first character
        // is visible while the last is still transparent.
        Color32[] colors = disclamer.textInfo.meshInfo[0].colors32;
        Assert.True(colors[0].a > 0 && colors[^1].a == 0);
        Host.Wait(3f);
        Assert.Null(Find<TextMeshProUGUI>("Disclamer"));

        // By 7 s the first pair of frames and the key prompt show. Two space presses and a 4 s
        // wait bring the second pair, after which the prompt asks for Enter, and Enter loads scene
        // 1.
        Host.Wait(3.5f);
        Assert.Equal("frame1b", Find<Image>("SecondFrame").sprite.name);
        var prompt = Find<TextMeshProUGUI>("PressAnyKey");
        Assert.NotNull(prompt);
        Host.Press("space");
        Host.Press("space");
        Host.Wait(4f);
        Assert.Equal("frame2a", Find<Image>("FirstFrame").sprite.name);
        Assert.Equal("Нажмите Enter, чтобы начать игру", prompt.text);
        Host.Press("enter");
        Assert.Equal(1, Host.Scene);
    }

    [Fact]
    public void QuestsShowOneEntryAKeyWarnOnUnknownKeysAndTheDebugButtonsWork()
    {
        StartHouse();
        // Reads the text of every QuestObject in the scene, one object for each quest shown.
        string[] Hints() => UnityEngine.Object.FindObjectsByType<QuestObject>(FindObjectsSortMode.None)
            .Select(q => q.GetComponentInChildren<TMP_Text>().text).ToArray();
        Assert.Equal(new[] { "Осмотрите дом" }, Hints());
        QuestManager.Instance.AddQuest("find_statue");
        // Adding the same key twice still shows only one entry, and an unknown key only logs a
        // warning.
        QuestManager.Instance.AddQuest("find_statue");
        Assert.Equal(new[] { "Осмотрите дом", "Найдите статую в подвале" }, Hints());
        QuestManager.Instance.AddQuest("nothing");
        Assert.Contains("Warning: [QuestManager] Quest key not found: nothing", Host.Log);
        QuestManager.Instance.RemoveQuest("find_statue");
        // The removal is checked after a step, so the entry is expected to be gone by the next
        // frame.
        Host.Step();
        Assert.Single(Hints());

        // The debug buttons are clicked by their labels: add, remove last and clear all.
        Host.Click("Добавить квест");
        Assert.Contains("Обыщите комнату", Hints());
        Host.Click("Удалить последний");
        Assert.DoesNotContain("Обыщите комнату", Hints());
        Host.Click("Очистить все");
        Assert.Empty(Hints());
    }
}
