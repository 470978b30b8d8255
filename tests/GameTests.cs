/*
 * Tests the game as a separate Player process. Each test writes a command script to the process's
 * standard input, passes a fresh temporary folder as its data folder, and then checks the printed
 * output in order with Seen. Some tests also check the PlayerPrefs.txt file saved in that folder.
 * Seeding the folder with prefs such as "roomId=2" unlocks a room before play. One test instead
 * drives the engine in-process through SceneManager and Engine.Frame.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test runs the Player on its own commands and data folder, as a user does, and reads what
// it printed and what `show` says of the objects.
public class GameTests
{
    /// <summary>
    /// Script from startup into the room: Play, pick card 2, touch the screen at 540 960 to place
    /// the portal, walk through it, then close the intro. One test wraps the touch in tracking
    /// off/on with Replace, so the touch text must stay exactly as written.
    /// </summary>
    const string IntoRoom = "wait 0.2\nclick PlayButton\nwait 0.1\nclick RoomCard2\nwait 0.2\ntouch 540 960\nwait 0.1\nwalk 0 1.5 -1\nclick IntroCloseButton\n";
    /// <summary>
    /// Picks up the fuse charger, selects it in its inventory slot and uses it on the fuse box.
    /// </summary>
    const string Charger = "tap fuse_charger\nclick Board0Charger\ntap fuse_box\n";
    /// <summary>
    /// The point sequence the code panel accepts; the code panel test shows that ending on Point0
    /// instead is rejected.
    /// </summary>
    const string Code = "trace Point1 Point4 Point5 Point8 Point7 Point6 Point3 Point4\n";

    /// <summary>
    /// A new Guid folder per call keeps tests that run in parallel from sharing prefs. With null
    /// prefs no file is written, so the player starts from its defaults.
    /// </summary>
    static string NewFolder(string prefs = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "room-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        if (prefs != null)
        {
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), prefs);
        }
        return folder;
    }

    static string Play(string commands, string folder)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        start.ArgumentList.Add(folder);
        using Process player = Process.Start(start);
        // Closing standard input marks the end of the script. Reading all output before
        // WaitForExit keeps a full output pipe from blocking both processes.
        player.StandardInput.Write(commands);
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }

    static string Prefs(string folder) { return File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")); }

    // Each expected text is seen, in this order.
    static void Seen(string output, params string[] expected)
    {
        // Each search starts just past the previous match, so a text listed twice must be printed
        // twice. For example, "A","A" fails on output holding one "A".
        int at = 0;
        foreach (string e in expected)
        {
            int i = output.IndexOf(e, at, StringComparison.Ordinal);
            Assert.True(i >= 0, "not seen after " + at + ": " + e + "\n" + output);
            at = i + e.Length;
        }
    }

    [Fact]
    public void StartupGoesToTheMenu()
    {
        // The 0.2 s wait lets the startup scene hand over to the main menu before anything is
        // shown.
        string output = Play("wait 0.2\nshow MenuBody\nshow MenuButton\nshow AdManager\n", NewFolder());
        Seen(output, ">>> MainMenu: Start", "MenuBody active", "MenuButtonText: \"Exit\"", "AdManager active");
    }

    [Fact]
    public void MenuOpensEachBodyAndQuitSavesThePrefs()
    {
        string folder = NewFolder();
        string output = Play("wait 0.2\nclick HelpButton\nshow Title\nshow AuxButton\nshow HelpPage1\nclick AuxButton\nshow AuxButton\nshow HelpPage2\n"
            + "click MenuButton\nshow MenuBody\nclick OptionsButton\nshow Title\nshow MenuButton\nclick MenuButton\nclick CreditsButton\nshow CreditsBody\n"
            + "click MenuButton\nclick MenuButton\nshow MenuBody\n", folder);
        Seen(output, "Title: \"Help\"", "AuxButtonText: \"Next\"", "HelpPage1 active", "AuxButtonText: \"Previous\"", "HelpPage2 active",
            "MenuBody active", "Title: \"Options\"", "MenuButtonText: \"Menu\"", "CreditsBody active", ">>> Quit game");
        // Nothing about MenuBody may be printed after the quit, so the last MenuButton click must
        // quit rather than reopen the menu.
        Assert.DoesNotContain("MenuBody", output.Substring(output.IndexOf(">>> Quit game")));
        // Quitting with no prefs file still saves roomId=1.
        Assert.Contains("roomId=1", Prefs(folder));
    }

    [Fact]
    public void VolumesAreSavedWhenARoomLoadsAndReadBack()
    {
        string folder = NewFolder();
        // Room 1 fails to load, yet the volumes are saved when loading starts. The second Play
        // reuses the same folder to read them back into the sliders.
        string output = Play("wait 0.2\nclick OptionsButton\nslide MusicSlider 0.3\nslide EffectsSlider 0.6\nshow Music\nshow Effects\n"
            + "click MenuButton\nclick PlayButton\nwait 0.1\nclick RoomCard1\nwait 0.1\n", folder);
        Seen(output, "Music: volume 0.3", "Effects: volume 0.6", "couldn't be loaded");
        Assert.Contains("VolumeMusic=0.3", Prefs(folder));
        output = Play("wait 0.2\nclick OptionsButton\nshow OptionsBody\n", folder);
        Seen(output, "MusicSlider: value 0.3", "EffectsSlider: value 0.6");
    }

    [Fact]
    public void RoomCardsAboveTheUnlockedRoomAreLockedAndTheCarouselSwipes()
    {
        string output = Play("wait 0.2\nclick PlayButton\nwait 0.1\nshow CardWindow\nshow Padlock2\nshow Padlock1\nclick RoomCard2\nwait 0.1\n"
            + "drag 900 960 300 960\nshow RoomsBody\ndrag 540 960 560 960\nwait 1\nshow RoomsBody\n", NewFolder());
        Seen(output, "CardWindow active", "RoomCard2: not interactable", "Padlock2 active", "no object Padlock1", "Circle1: sprite circle_unselected", "Circle2: sprite circle_selected",
            "Circle1: sprite circle_unselected", "Circle2: sprite circle_selected");
        // Clicking the locked card 2 must start no level.
        Assert.DoesNotContain("level_start", output);
    }

    [Fact]
    public void LoadingARoomShowsItsBackgroundThenTheRoom()
    {
        string output = Play("wait 0.2\nclick PlayButton\nwait 0.1\nclick RoomCard2\nshow LoadingBody\nwait 0.1\nshow Portal\n", NewFolder("roomId=2"));
        Seen(output, "LoadingBody active", "LoadingBody: sprite background_future", ">>> State INIT", "Portal inactive");
        // Splitting on "level_start" into two parts means it was printed exactly once.
        Assert.Equal(2, output.Split("level_start").Length);
    }

    [Fact]
    public void AnEmptySceneNameLoadsNothing()
    {
        // Runs the engine inside the test process. Three frames take Startup on to Main, and the
        // empty name is passed to LoadScene inside a frame.
        Application.persistentDataPath = NewFolder();
        Player.Register();
        SceneManager.LoadScene("Startup");
        for (int i = 0; i < 3; i++)
        {
            Engine.Frame();
        }
        Engine.Frame(() => Engine.objects.Single(o => o.name == "Main").GetComponent<Main>().LoadScene(""));
        Engine.Frame();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // The loading screen must not stay up for a load that never starts.
        Assert.False(Engine.objects.Single(o => o.name == "LoadingBody").activeSelf);
    }

    [Fact]
    public void PortalIsPlacedEnteredPausedAndResumed()
    {
        // The tracking is lost while the placed portal's room waits for it.
        string output = Play(IntoRoom.Replace("touch 540 960", "tracking off\ntouch 540 960\ntracking on")
            + "show SnackBar\nclick RoomMenuButton\nwait 0.1\nclick ResumeButton\nwalk 0 1.5 1.5\nwalk 0 1.5 -1\n"
            + "tracking off\nwait 0.1\ntracking on\nwalk 0 1.5 1.5\nwalk 0 1.5 -1\n", NewFolder("roomId=2"));
        // RoomController RUN is expected three times: after entering, after Resume and after
        // tracking comes back.
        Seen(output, "Portal placed", "Start after AR Achor set", "Start STATE: OUTSIDE", "RoomController ENTER", "RoomController RUN", "SnackBar inactive",
            "PAUSE Adjustments applied", "RoomController RUN", "PAUSE Adjustments applied", "RoomController RUN");
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void FutureRoomIsWonFromTheIntroToTheExit()
    {
        string folder = NewFolder("roomId=2");
        string output = Play(IntoRoom + Charger + "event fuse_charger TurnOn\ntap fluorescent_light_lift_base\nclick Board0Light\ntap socle_light_lift\n"
            + "tap metallic_stick\nclick Board0Stick\ntap glass_box_glasses\ntap night_glasses\nclick NightVisionButton\n" + Code + "tap DownLiftButton\n"
            + "tap screwdriver\nclick Board1Screwdriver\ntap Breather\nevent ScrewdriverHolder OnAnimationFinish\ntap battery\ntap antenna\n"
            + "click Board1Battery\ntap chassis\nclick Board1Screws\ntap chassis\nclick Board1Antenna\ntap chassis\ntap chip\ntap chassis\n"
            + "click Board2Chassis\ntap pedestal\nclick Board2Chip\ntap chassis_base\nevent chip_base OnAnimationFinish\nshow ForceFieldHum\nshow LaboratoryFloor\n"
            + "click RoomMenuButton\nwait 0.1\nclick ResumeButton\nwalk 0 1.5 1.5\nwalk 0 1.5 -1\nwalk 0 1.5 -2.8\nwait 0.1\nshow CompletePopup\n", folder);
        Seen(output, ">>> State GLASSES", ">>> Crumb 5", "codeIsCorrect True", ">>> Crumb 8", ">>> Crumb 14", ">>> Crumb 15", ">>> Crumb 17",
            ">>> State WIN", "ForceFieldHum: volume 1 stopped", "LaboratoryFloor active", ">>> State EXIT", "CompletePopup active");
        // The force field's name must never be printed during the win sequence.
        Assert.DoesNotContain("Force_Field", output);
        // Winning room 2 unlocks room 3 in the saved prefs.
        Assert.Contains("roomId=3", Prefs(folder));
    }

    [Fact]
    public void CodePanelTakesOnlyTheCodeAndShowsEachFloor()
    {
        string output = Play(IntoRoom + Charger + "trace Point1 Point4 Point5 Point8 Point7 Point6 Point3 Point0\nshow DownLiftButton\n" + Code
            + "show DownLiftButton\nshow LiftPanel\ntap DownLiftButton\nshow LaboratoryFloor\nshow UpLiftButton\nshow DownLiftButton\nshow LiftPanel\n"
            + "tap UpLiftButton\nshow BaseFloor\nshow DownLiftButton\nshow LiftPanel\n", NewFolder("roomId=2"));
        // The wrong trace gives False and a reset and leaves DownLiftButton hidden. Each floor
        // change then swaps which lift button is shown and the panel texture.
        Seen(output, "codeIsCorrect False", "CodePanel3D Reset", "DownLiftButton inactive", "codeIsCorrect True", "DownLiftButton active",
            "LiftPanel: texture panel_base", "LaboratoryFloor active", "UpLiftButton active", "DownLiftButton inactive", "LiftPanel: texture panel_laboratory",
            "BaseFloor active", "DownLiftButton active", "LiftPanel: texture panel_base");
    }

    [Fact]
    public void InventoryHoldsOneSelectedItemAndDropsUsedOnes()
    {
        string output = Play(IntoRoom + "click Board0Stick\nshow Board0Stick\ntap fuse_charger\nclick Board0Charger\nshow Board0Charger\n"
            + "tap fluorescent_light_lift_base\nshow Board0Charger\ntap fuse_box\nclick Board0Charger\nclick Board0Light\nshow ItemsBoard0\n"
            + "click Board0Charger\ntap fuse_box\nclick Board0Charger\nshow ItemsBoard0\n", NewFolder("roomId=2"));
        // The trailing newline keeps "sprite charger" from matching the "charger_selected" line.
        // Tapping the light base drops the charger's selection, selecting the light also deselects
        // the charger, and using the charger on the fuse box empties its slot.
        Seen(output, "Board0Stick: sprite slot_empty", "Board0Charger: sprite charger_selected", "Board0Charger: sprite charger\n",
            "Board0Charger: sprite charger\n", "Board0Light: sprite light_selected", ">>> Crumb 3", "Board0Charger: sprite slot_empty", "Board0Light: sprite light\n");
    }

    [Fact]
    public void GameIsOverByTheGeodefenseAfterItsAlertAndByTheCountdown()
    {
        // Walking to x = 3 raises the alert, and stepping back to x = 0 clears it without a game
        // over. Staying out after the second walk ends the game. After returning to the menu, wait
        // 601 runs the countdown out in a new run of the room.
        string output = Play(IntoRoom + "walk 3 1.5 -1\nwait 3\nshow AlertPopup\nwalk 0 1.5 -1\nshow AlertPopup\nwalk 3 1.5 -1\nwait 3\nshow GameOverPopup\nwait 3\nshow GameOverPopup\n"
            + "show RoomMenuButton\nclick GameOverMainButton\nwait 0.2\n" + IntoRoom + "wait 601\nshow GameOverPopup\n", NewFolder("roomId=2"));
        Seen(output, "Handheld.Vibrate", "AlertPopup active", "AlertPopup inactive", "GameOverPopup inactive", "GAME_OVER (geodefense)", "GameOverText: \"The geodefense caught you!\"",
            "RoomMenuButton inactive", ">>> MainMenu: Start", "GAME_OVER (countdown)", "GameOverText: \"Time is up!\"");
    }
}
