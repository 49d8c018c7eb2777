// What the game does, from title to ending, played through the start's scene building and commands.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]  // the game's statics are shared

public class JobTests
{
    /// <summary>
    /// The stub prints sounds, logs and quits, so each check counts lines in this captured output.
    /// </summary>
    readonly StringWriter output = new();

    public JobTests()
    {
        Console.SetOut(output);
        // A quit in an earlier test leaves this set, and Main's loop would then end at once.
        Application.hasQuit = false;
    }

    /// <summary>
    /// Space and then five seconds is enough for the title to hand over to STAGE1.
    /// </summary>
    static void Stage()
    {
        Host.Load(true);
        Host.Do("space");
        Host.Do("wait 5");
    }

    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    int Count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void TitleShowsScoresBlinksAndSpins()
    {
        Host.Load(true);
        // Scores show as six digits; at 0.75 s the message is on and at 1.25 s it is off again.
        Assert.Matches(@"^TitleScene \| t_SCORE \d{6}, t_HISCORE \d{6} \|", Host.Do("wait 0.25"));
        Assert.Contains("mess PUSH SPACE KEY", Host.Do("wait 0.5"));
        Assert.DoesNotContain("mess", Host.Do("wait 0.5"));
        // Child 1 of the cloned monster has turned past 100 degrees about y within 1.25 seconds.
        Assert.True(Find("MONSTER3(Clone)").transform.GetChild(1).rotation.eulerAngles.y > 100);
    }

    [Fact]
    public void SpaceStartsTheGameOnce()
    {
        Host.Load(true);
        Host.Do("space");
        Host.Do("space");
        Host.Do("wait 1");
        Assert.False(Find("PANEL1").activeSelf);
        Assert.True(Find("PANEL2").activeSelf);
        Assert.Equal(60, Engine.objects.Count(o => o.name == "BLOCK(Clone)"));
        Assert.Equal(1, Count("sound: sound_start"));
        Assert.Equal(1, Count("sound: sound_game_start"));
        Host.Do("wait 1");
        Assert.True(Find("PAC(Clone)").transform.position.x > -2.5f);
        Assert.True(Find("MONSTER0(Clone)").transform.position.x < Find("PAC(Clone)").transform.position.x);
        Assert.StartsWith("TitleScene", Host.Do("wait 2.9"));
        // Twenty objects: GameMain, twelve monster models, PACMAN and six dots and fruit; prefabs
        // are not counted. Dots 4 is five dots less one.
        Assert.StartsWith("STAGE1 |  | objects 20 | score 0 dots 4 modes 0,0,0,0", Host.Do("wait 0.2"));
    }

    [Fact]
    public void EatDot()
    {
        Stage();
        Assert.EndsWith("score 60 dots 3 modes 0,0,0,0", Host.Do("touch DOT"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("DOT").Length);
        Assert.Equal(1, Count("sound: sound_pac"));
        // An unknown tag changes nothing: no frame runs and the score stays 60.
        Assert.Equal("nothing tagged XYZ to touch", Host.Do("touch XYZ"));
        Assert.Equal(60, GameMain.score);
    }

    [Fact]
    public void PowerDotFrightensForEightSeconds()
    {
        Stage();
        Assert.EndsWith("score 200 dots 3 modes 1,1,1,1", Host.Do("touch DOTB"));
        Assert.True(GameMain.MONSTER[1, 2].activeSelf);
        Assert.False(GameMain.MONSTER[0, 2].activeSelf);
        Assert.Equal(270, GameMain.MONSTER[1, 2].transform.rotation.eulerAngles.y);
        Assert.Equal(1, Count("sound: sound_kowai"));
        // Frightened lasts eight seconds: still mode 1 at 7.9 s, back to 0 by 8.1 s.
        Assert.EndsWith("modes 1,1,1,1", Host.Do("wait 7.9"));
        Assert.EndsWith("modes 0,0,0,0", Host.Do("wait 0.2"));
        Assert.True(GameMain.MONSTER[0, 2].activeSelf);
    }

    [Fact]
    public void SecondPowerDotKeepsMonstersFrightened()
    {
        Stage();
        Host.Do("touch DOTB");
        Host.Do("wait 4");
        Host.Do("touch DOTB");
        // The second power dot at 4 s restarts the eight seconds: still frightened at 8.1 s,
        // normal by 12.1 s.
        Assert.EndsWith("modes 1,1,1,1", Host.Do("wait 4.1"));
        Assert.EndsWith("modes 0,0,0,0", Host.Do("wait 4"));
    }

    [Fact]
    public void EatFrightenedMonstersInARow()
    {
        Stage();
        Host.Do("touch DOTB");
        // Tags "0" to "3" are the frightened models, so each touch eats one monster and puts it in
        // mode 2.
        foreach (var no in "0123") Host.Do("touch " + no);
        Assert.EndsWith("score 10050 dots 3 modes 2,2,2,2", Host.Do("wait 1"));
        Assert.Equal(4, Count("sound: sound_MONEAT"));
        // The last score popup has turned past 150 degrees after a second and is removed within
        // 2.1 more.
        Assert.True(Find("MON_SCORE3(Clone)").transform.rotation.eulerAngles.y > 150);
        Host.Do("wait 2.1");
        Assert.DoesNotContain(Engine.objects, o => o.name.StartsWith("MON_SCORE"));
        GameMain.MON_MODE[0] = 0;  // monster 0 back home, as the monsters' own script (not in this project) sets it
        Host.Do("touch DOTB");
        // 10450 is 10050 plus 200 for the power dot and 200 for monster 0, the first eat of a new
        // row.
        Assert.EndsWith("score 10450 dots 2 modes 2,2,2,2", Host.Do("touch 0"));
    }

    [Fact]
    public void EatRowRestartsAfterPowerUp()
    {
        Stage();
        Host.Do("touch DOTB");
        Host.Do("touch 0");
        Host.Do("wait 8.1");
        Host.Do("touch DOTB");
        // 800 is 200 for each power dot and 200 for each monster, so the row begun by the first
        // power dot did not carry over.
        Assert.EndsWith("score 800 dots 2 modes 2,2,1,1", Host.Do("touch 1"));
    }

    [Fact]
    public void EatFruit()
    {
        Stage();
        Assert.True(GameMain.ON_DSP_FRUIT);
        Assert.Contains("score 1000 ", Host.Do("touch FRUIT"));
        Assert.False(GameMain.ON_DSP_FRUIT);
        Assert.Empty(GameObject.FindGameObjectsWithTag("FRUIT"));
        Assert.NotNull(Find("FRUIT_SCORE0(Clone)"));
        Host.Do("wait 3.1");
        Assert.Null(Find("FRUIT_SCORE0(Clone)"));
    }

    [Fact]
    public void CaughtOnceThenEnding()
    {
        Stage();
        Host.Do("touch DOT");
        Host.Do("touch MONSTER");
        Host.Do("touch MONSTER");
        Assert.True(Find("PACMAN").GetComponent<Animator>().GetBool("isDETH"));
        Assert.True(GameMain.stop && GameMain.isDETH);
        Assert.Equal(1, Count("sound: sound_pac_DOWN"));
        Assert.StartsWith("EndingScene | t_SCORE 000060", Host.Do("wait 3.1"));
    }

    [Fact]
    public void ClearStageThenEnding()
    {
        Stage();
        // Four of the five dots leave the count at 0 without stopping the sound; the fifth takes
        // it to -1 and stops it once.
        foreach (var tag in new[] { "DOT", "DOT", "DOT", "DOTB" }) Host.Do("touch " + tag);
        Assert.Equal(0, Count("sound stopped"));
        Assert.Contains("dots -1", Host.Do("touch DOTB"));
        Assert.Equal(1, Count("sound stopped"));
        // 580 is three dots at 60 plus two power dots at 200.
        Assert.StartsWith("EndingScene | t_SCORE 000580", Host.Do("wait 3.1"));
    }

    [Fact]
    public void EndingKeepsHiScoreAndNextGameStartsClean()
    {
        GameController.HI_SCORE = 0;
        Stage();
        Host.Do("touch DOTB");
        Host.Do("touch 0");
        Host.Do("wait 8.1");
        Host.Do("touch MONSTER");
        // Frightened time is over, so this contact catches PACMAN; 400 is the power dot plus one
        // monster and becomes the high score.
        Assert.StartsWith("EndingScene | t_SCORE 000400, t_HISCORE 000400", Host.Do("wait 3.1"));
        Assert.Equal(1, Count("sound: END2"));
        Assert.NotNull(Find("PAC(Clone)"));
        Host.Do("space");
        Assert.Equal(1, Count("sound stopped"));
        Assert.StartsWith("TitleScene | t_SCORE 000400, t_HISCORE 000400", Host.Do("wait 1"));
        Host.Do("space");
        // A new game starts at score 0 with five dots again, while the high score of 400 is kept
        // through the next ending.
        Assert.EndsWith("score 0 dots 4 modes 0,0,0,0", Host.Do("wait 5"));
        Host.Do("touch MONSTER");
        Assert.StartsWith("EndingScene | t_SCORE 000000, t_HISCORE 000400", Host.Do("wait 3.1"));
    }

    [Fact]
    public void EscQuitsTitleAndEnding()
    {
        // The first run quits on the title at esc, so its space is never read.
        Console.SetIn(new StringReader("esc\nspace\n"));
        Host.Main(new string[0]);
        // The second run plays through to the ending and quits there; its space is the only one
        // that starts a game.
        Console.SetIn(new StringReader("space\nwait 5\ntouch MONSTER\nwait 3.1\nesc\nspace\n"));
        Application.hasQuit = false;
        Host.Main(new string[0]);
        Assert.Equal(2, Count("quit"));
        Assert.Equal(1, Count("sound: sound_start"));
        Assert.Equal(0, Count("sound stopped"));
    }

    [Fact]
    public void MuteSilencesEveryScene()
    {
        Host.Load(false);
        foreach (var command in new[] { "space", "wait 5", "touch DOT", "touch DOTB", "touch 0", "touch FRUIT", "wait 8.1", "touch MONSTER", "wait 3.1", "space", "wait 1" })
            Host.Do(command);
        // Muted, nothing prints a sound line, not even a stop, while POWER OFF is still logged.
        Assert.DoesNotContain("sound", output.ToString());
        Assert.Contains("log: POWER OFF", output.ToString());
    }
}
