/*
 * Checks the game end to end. Each test rebuilds the example's scene and drives it only through
 * Engine.RunFrame frames, taps and OnTriggerEnter2D messages sent to the player. It then reads the
 * scene objects, PlayerPrefs and the console. The constructor resets the shared static state: the
 * scene list, kept objects, PlayerPrefs, the music flag and the editor switch. The assembly
 * attribute stops tests from running in parallel because that state is global. Helpers build the
 * common sequence: Wait advances time, Touch delivers a contact, and PlayAndHit starts play,
 * scores, then records what the hits print.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's jobs, each through the example's scene and the stand-in's frames.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a fresh instance per test, so this runs before each one; the scene, PlayerPrefs
    /// and the scripts' statics are shared, which is also why parallel runs are switched off.
    /// </summary>
    public GameTests()
    {
        Engine.UnloadScene();
        // UnloadScene keeps objects marked DontDestroyOnLoad, so a bgMusic kept by an earlier test
        // is destroyed here.
        foreach (GameObject kept in GameObject.FindGameObjectsWithTag("bgmusic")) UnityEngine.Object.Destroy(kept);
        // Statics outlive a test, so music's private isPlay is put back to true by reflection.
        typeof(music).GetField("isPlay", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        // This also rewrites PlayerPrefs.txt, so no saved setting leaks into the next test.
        PlayerPrefs.DeleteAll();
        Application.isEditor = true;
        Program.BuildScene();
    }

    /// <summary>
    /// The first frame carries the tap and the rest make up the time: Wait(0) runs one frame, and
    /// Wait(5) runs 1 + 299 = 300.
    /// </summary>
    static void Wait(float seconds, bool tap = false)
    {
        Engine.RunFrame(1 / 60f, tap);
        for (int i = 1; i < Math.Round(seconds * 60); i++) Engine.RunFrame(1 / 60f);
    }

    static void Touch(GameObject other) =>
        Engine.RunFrame(1 / 60f, false, () => Find("player").SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>()));

    static GameObject Find(string name) => GameObject.Find(name);
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
    static AudioSource Music => Find("bgMusic").GetComponent<AudioSource>();
    static Rigidbody2D Body => Find("player").GetComponent<Rigidbody2D>();

    /// <summary>
    /// The extra frame lets the rebuilt scene's Start methods run.
    /// </summary>
    static void Reload()
    {
        Program.Reload();
        Wait(0);
    }

    /// <summary>
    /// The tap and five seconds give walls and score lines to touch. Each crossing touches the
    /// oldest score line, and only what the hits print is captured. Any hit word but "wall" means
    /// bottomWall1.
    /// </summary>
    static string PlayAndHit(int crossings, params string[] hits)
    {
        Wait(5, tap: true);
        for (int i = 0; i < crossings; i++) Touch(Tagged("scoreline")[0]);
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        foreach (string hit in hits) Touch(hit == "wall" ? Tagged("wall")[0] : Find("bottomWall1"));
        Console.SetOut(output);
        return log.ToString();
    }

    [Fact]
    public void Music_PlaysAndTheFirstObjectOutlivesReloads()
    {
        PlayerPrefs.SetInt("KEY_MUSIC", 1);
        Wait(0);
        GameObject first = Find("bgMusic");
        Assert.True(Music.isPlaying);
        Reload();
        Assert.Equal(new[] { first }, Tagged("bgmusic"));
        Assert.True(Music.isPlaying);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(7, true)]
    public void Music_ZeroPausesAndOtherValuesLeavePlayback(int setting, bool playing)
    {
        PlayerPrefs.SetInt("KEY_MUSIC", setting);
        Music.Play();
        Wait(0);
        Assert.Equal(playing, Music.isPlaying);
    }

    [Theory]
    [InlineData(null, "main_bg_day")]
    [InlineData(1, "main_bg_night")]
    public void Background_DayUnlessTheTimeSettingSaysOtherwise(int? time, string sprite)
    {
        if (time != null) PlayerPrefs.SetInt(helper.GAME_TIME, time.Value);
        Wait(0);
        Assert.Equal(sprite, Find("background").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Tap_StartsPlayAndFlapsUntilAHit()
    {
        Wait(0);
        Assert.False(helper.isGamePlay);
        Assert.True(Body.isKinematic);
        Wait(0, tap: true);
        Assert.True(helper.isGamePlay);
        Assert.False(Body.isKinematic);
        // A tap sets the upward velocity to 6; after a wall hit a tap leaves it at 0.
        Assert.Equal(6, Body.velocity.y);
        PlayAndHit(0, "wall");
        Wait(0, tap: true);
        Assert.Equal(0, Body.velocity.y);
    }

    [Fact]
    public void Walls_FirstSpawnPastTheRightEdgeThenMoveLeftWithTheGround()
    {
        Wait(0, tap: true);
        while (Tagged("wall").Length == 0) Wait(0);
        float right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).x;
        Assert.Equal(2, Tagged("wall").Length);
        Assert.Single(Tagged("scoreline"));
        // With the camera at x 0 the right edge is 5 * 720 / 1280 = 2.8125, so spawns stand at
        // 3.515625.
        Assert.All(Tagged("wall").Concat(Tagged("scoreline")), o => Assert.Equal(right * 1.25f, o.transform.position.x, 3));
        Wait(8);
        Assert.True(Tagged("wall")[0].transform.position.x < right);
        Assert.True(Tagged("wall").Length > 2);
        // bottomWall1 has gone its width past the left edge and now stands behind bottomWall2.
        Assert.Equal(Find("bottomWall2").transform.position.x + 20, Find("bottomWall1").transform.position.x, 3);
    }

    [Fact]
    public void Walls_NoneBeforePlayStartsOrAfterGameOver()
    {
        // Ten seconds with no tap spawn nothing.
        Wait(10);
        Assert.Empty(Tagged("wall"));
        PlayAndHit(0, "wall");
        int walls = Tagged("wall").Length;
        float x = Tagged("wall")[0].transform.position.x, ground = Find("bottomWall1").transform.position.x;
        Wait(10);
        Assert.Equal(walls, Tagged("wall").Length);
        Assert.Equal(x, Tagged("wall")[0].transform.position.x);
        Assert.Equal(ground, Find("bottomWall1").transform.position.x);
    }

    [Fact]
    public void PlayCount_CountsEachGameStarted()
    {
        Wait(0);
        Reload();
        // The first build and the rebuilt scene each count one game.
        Assert.Equal(2, PlayerPrefs.GetInt("playCount"));
    }

    [Fact]
    public void PlayCount_TheTwentyFifthSetsTheAchievementAndCountingStops()
    {
        // One more game brings the count to 25, which sets the flag; after the reload it stays at
        // 25.
        PlayerPrefs.SetInt("playCount", 24);
        Wait(0);
        Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_ID_25"));
        Reload();
        Assert.Equal(25, PlayerPrefs.GetInt("playCount"));
    }

    [Fact]
    public void Scoring_EachScoreLineAddsAPointWithItsSound()
    {
        PlayerPrefs.SetInt("KEY_SOUND", 1);
        PlayAndHit(2);
        Assert.Equal("2", Text("scoreTextChange"));
        Assert.True(Find("player").GetComponent<PlayerScript>().ac[0].isPlaying);
    }

    [Fact]
    public void GameOver_StoresShowsAndBringsThePanelJustOverASecondAfterTheFloorHit()
    {
        PlayerPrefs.SetInt("KEY_SOUND", 1);
        PlayAndHit(2, "wall");
        Animator anim = Find("player").GetComponent<Animator>();
        Assert.True(anim.GetBool("isFalling"));
        Assert.True(Find("player").GetComponent<PlayerScript>().ac[1].isPlaying);
        Assert.Equal(("2", "2"), (Text("scoreTextChangeDialog"), Text("maxscoreTextChangeDialog")));
        Assert.Equal((2, 2, 0, 0), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("maxScore"),
            PlayerPrefs.GetInt("ACHIEVEMENT_ID_100"), PlayerPrefs.GetInt("ACHIEVEMENT_ID_BOSS")));
        // The wall hit has removed particle1 from the scene.
        Assert.Null(Find("particle1"));
        Touch(Find("bottomWall1"));
        Assert.True(anim.GetBool("isHurt"));
        Assert.True(Body.isKinematic);
        // The touch plus 54 frames is about 0.92 s and the panel is still at -50; after 12 more
        // frames, about 1.12 s, it is at 0.
        Wait(0.9f);
        Assert.Equal(-50, Find("GameOver").transform.position.y);
        Wait(0.2f);
        Assert.Equal(0, Find("GameOver").transform.position.y);
    }

    [Theory]
    [InlineData(5, 0, 0)]
    [InlineData(101, 1, 0)]
    [InlineData(1001, 1, 1)]
    public void GameOver_BestScoreIsNeverLoweredAndSetsItsFlags(int best, int flag100, int flagBoss)
    {
        PlayerPrefs.SetInt("maxScore", best);
        // A score of 1 never beats these bests, so maxScore stays as set: 101 raises the 100 flag,
        // and 1001 raises both.
        PlayAndHit(1, "floor");
        Assert.Equal((1, best), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("maxScore")));
        Assert.Equal("" + best, Text("maxscoreTextChangeDialog"));
        Assert.Equal((flag100, flagBoss), (PlayerPrefs.GetInt("ACHIEVEMENT_ID_100"), PlayerPrefs.GetInt("ACHIEVEMENT_ID_BOSS")));
    }

    [Fact]
    public void PlayGames_PostsTheBestScoreAndUnlocksFlaggedAchievementsOnce()
    {
        PlayerPrefs.SetInt("ACHIEVEMENT_ID_25", 1);
        // Three hits still give one post and one unlock. Lines are compared up to the colon, so
        // the client's note is left out.
        string log = PlayAndHit(2, "wall", "wall", "floor");
        Assert.Equal(new[] { "DummyClient.SubmitScore(LEADERBOARD_ID, 2)", "DummyClient.UnlockAchievement(ACHIEVEMENT_ID_25)" },
            log.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(':')[0]));
        Assert.Equal("2", Text("scoreTextChangeDialog"));
    }

    [Fact]
    public void PlayGames_OnADeviceGoesToTheAndroidClient()
    {
        // The test expects the client factory to give AndroidClient outside the editor.
        Application.isEditor = false;
        Assert.StartsWith("AndroidClient.SubmitScore", PlayAndHit(0, "floor"));
    }
}
