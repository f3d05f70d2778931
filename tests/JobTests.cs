using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets GameScene as the start builds it, then runs the stand-in's frames.</summary>
public class JobTests
{
    /// <summary>
    /// Collects everything written to the console, such as the "sound: " lines from
    /// AudioSource.PlayOneShot, so a test can count them.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly GameObject johnny;
    readonly playerCtrl player;

    /// <summary>
    /// Register must come before LoadScene, since LoadScene looks the scene up in
    /// SceneManager.builders. LoadScene first unloads every object, so nothing from an earlier test
    /// stays.
    /// </summary>
    public JobTests()
    {
        System.Console.SetOut(output);
        Game.Register();
        SceneManager.LoadScene("GameScene");
        johnny = GameObject.Find("Johnny");
        player = johnny.GetComponent<playerCtrl>();
    }

    /// <summary>
    /// The keys stay held for all count frames and are cleared afterwards, so later frames read no
    /// keys.
    /// </summary>
    static void Frames(int count, params string[] keys)
    {
        Input.held = keys;
        for (int i = 0; i < count; i++) FrameLoop.Step();
        Input.held = new string[0];
    }

    static List<GameObject> Named(string name) => FrameLoop.objects.Where(o => o.name == name).ToList();
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static UIlogic Ui => GameObject.Find("UI").GetComponent<UIlogic>();
    static GameObject Put(GameObject prefab, float x, float y) => GameObject.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
    /// <summary>
    /// Puts a copy of the prefab on Johnny's centre. Their boxes then meet in the next physics
    /// step, since a centre distance of 0 is below any positive sum of half sizes.
    /// </summary>
    GameObject Touch(GameObject prefab) => Put(prefab, johnny.transform.position.x, johnny.transform.position.y);
    Vector3 At => johnny.transform.position;
    Vector2 Size => johnny.GetComponent<BoxCollider2D>().size;
    Vector2 Velocity => johnny.GetComponent<Rigidbody2D>().velocity;
    string Sprite => johnny.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void JohnnyRunsSlimFacingHisWayWithPopUpHidden()
    {
        Frames(1);
        Assert.Equal(0.1f, At.x, 4);
        Assert.Equal("Johnny_0_slim", Sprite);
        Assert.Equal(0.8294172f, Size.x, 5);
        Assert.Equal(1.347545f, Size.y, 5);
        Assert.Null(GameObject.Find("popUp"));
        player.speed = -0.1f;
        Frames(1);
        Assert.Equal((0f, -1f), (At.x, johnny.transform.localScale.x));
        player.speed = 0.1f;
        Frames(1);
        Assert.Equal(1f, johnny.transform.localScale.x);
    }

    [Fact]
    public void JumpsOnlyFromTheGround()
    {
        // Johnny starts in the air (the floor's top is at -2.5 + 0.5 = -2), so space does nothing
        // and one step of gravity leaves his velocity at -9.81 × 0.02 ≈ -0.196.
        Frames(1, "space");
        Assert.True(Velocity.y < 0);
        Frames(40);
        Frames(1, "space");
        Assert.Equal((0f, 8f), (Velocity.x, Velocity.y));
        Frames(90);
        // After two frames at 0.1 he is at x 50.5, which is 30.5 from the floor's centre. That is
        // more than the 30 + 0.41 half widths, so he has left the floor and space no longer jumps.
        johnny.transform.position = new Vector3(50.3f, At.y, 0);
        Frames(2);
        Frames(1, "space");
        Assert.True(Velocity.y < 0);
        Assert.Single(output.ToString().Split('\n'), "sound: smb_jump-super");
        // Ground met before the last ground is left keeps him grounded.
        Put(player.platform_prefab, 51.5f, -2.25f);
        // The platform spans x 50 to 53 with its top at -2. Walking from 49, Johnny meets it at x
        // 49.59, before he leaves the floor at x 50.41.
        johnny.transform.position = new Vector3(49f, -1.3f, 0);
        Frames(20);
        Frames(1, "space");
        Assert.Equal(8f, Velocity.y);
    }

    [Fact]
    public void FatterJohnnyJumpsWeaker()
    {
        // Each pass eats one more burger, so the expected jump falls from 8 to about 6.667 and
        // then to about 5.714.
        foreach (var force in new[] { 8 * 5 / 6f, 8 * 5 / 7f })
        {
            // Ninety frames give Johnny time to land before each burger.
            Frames(90);
            Touch(player.burger_prefab);
            Frames(1);
            Frames(1, "space");
            Assert.Equal(force, Velocity.y, 4);
        }
    }

    [Fact]
    public void EachTenUnitsSpawnsPlatforms45And50Ahead()
    {
        johnny.transform.position = new Vector3(10, 0, 0);
        Frames(1);
        Assert.Empty(Named("platform"));
        Frames(1);
        Assert.Equal(10f, GameObject.Find("bg_move").transform.position.x);
        // After the two frames he is at x 10.1, so the platforms sit 45 and 50 ahead, at 55.1 and
        // 60.1.
        var platforms = Named("platform").Select(p => p.transform.position.x).ToList();
        Assert.Equal(2, platforms.Count);
        Assert.Equal(55.1f, platforms[0], 4);
        Assert.Equal(60.1f, platforms[1], 4);
    }

    [Fact]
    public void SpawnedPlatformIsRemovedAfter15Seconds()
    {
        johnny.transform.position = new Vector3(10.05f, 0, 0);
        Frames(1);
        var platform = Named("platform")[0];
        // Removal is expected exactly 750 frames after the spawning frame. FrameLoop.Remove turns
        // 15 s into ceil(15 / 0.02 - 0.001) = 750 frames, and the 0.001 keeps float error from
        // adding a frame.
        Frames(749);
        Assert.Contains(platform, FrameLoop.objects);
        Frames(1);
        Assert.DoesNotContain(platform, FrameLoop.objects);
    }

    [Fact]
    public void PickupsFattenAddCoinsGiveWingsAndBridgesGo()
    {
        var burger = Touch(player.burger_prefab);
        Frames(1);
        Assert.Equal(1.552452f, Size.x, 5);
        Assert.Equal("Johnny_1_medium", Sprite);
        Assert.DoesNotContain(burger, FrameLoop.objects);
        Touch(player.apple_prefab);
        // The bridge has a box but no body, so only Johnny's own physics step can meet it.
        var bridge = new GameObject("bridge") { tag = "bridge" };
        bridge.AddComponent<BoxCollider2D>();
        bridge.transform.position = At;
        Frames(1);
        Assert.Equal(1, UIlogic.coin);
        Assert.DoesNotContain(bridge, FrameLoop.objects);
        Touch(player.wings_prefab);
        Frames(1);
        Assert.Equal(0.3f, player.speed, 5);
    }

    [Fact]
    public void FatnessStopsAtTwoAndAidMakesJohnnySlim()
    {
        // The third burger does not fatten him past the fat size.
        for (int i = 0; i < 3; i++)
        {
            Touch(player.burger_prefab);
            Frames(1);
        }
        Assert.Equal(2.692151f, Size.x, 5);
        Assert.Equal("Johnny_2_fat", Sprite);
        Touch(player.basketball_prefab);
        Frames(1);
        Assert.Equal(0.8294172f, Size.x, 5);
        Assert.Equal("Johnny_0_slim", Sprite);
    }

    [Fact]
    public void WingsShieldAndSpeedUpForTheirSteps()
    {
        Touch(player.wings_prefab);
        // The pickup frame counts: speed stays 0.3 for 60 frames, drops on the 61st, and the
        // sprite is shown again 40 frames after that.
        Frames(1);
        Touch(player.disk_prefab);
        var burger = Touch(player.burger_prefab);
        var moreWings = Touch(player.wings_prefab);
        Frames(1);
        Assert.Null(GameObject.Find("popUp"));
        Assert.Contains(burger, FrameLoop.objects);
        Assert.Contains(moreWings, FrameLoop.objects);
        Assert.Equal(0.8294172f, Size.x, 5);
        Frames(58);
        Assert.Equal(0.3f, player.speed, 5);
        Frames(1);
        Assert.Equal(0.1f, player.speed, 5);
        Frames(39);
        Assert.False(johnny.GetComponent<SpriteRenderer>().enabled);
        Frames(1);
        Assert.True(johnny.GetComponent<SpriteRenderer>().enabled);
    }

    [Theory]
    [InlineData(3, true, true)]
    [InlineData(5, false, false)]
    public void TrapOrFallEndsTheRunAndOnlyABeatenBestIsSaved(int best, bool trap, bool newRecord)
    {
        // The best ends at 5 either way: a best of 3 is beaten and replaced, while a best of 5 is
        // only equalled, so it stays and is no new record.
        PlayerPrefs.SetInt("highest", best);
        johnny.transform.position = new Vector3(5, 0, 0);
        Frames(1);
        if (trap) Touch(player.disk_prefab);
        else johnny.transform.position = new Vector3(5, -11, 0);
        Frames(1);
        Assert.NotNull(GameObject.Find("popUp"));
        Assert.Null(GameObject.Find("Johnny"));
        Assert.Equal(5, PlayerPrefs.GetInt("highest", 0));
        Assert.Equal(newRecord, UIlogic.isNewRecord);
    }

    [Fact]
    public void HudShowsScoreCoinsAndRecord()
    {
        PlayerPrefs.SetInt("highest", 42);
        Touch(player.apple_prefab);
        Frames(10);
        Assert.Equal("Score: " + ((int)At.x + 10), Text("Score"));
        Assert.Equal(": 1", Text("Coin"));
        Assert.Equal("Record: 42", Text("Record"));
    }

    [Fact]
    public void EscapeEndsTheRun() => Assert.Equal(2, Game.Run("GameScene", new StringReader("\nescape\n\n\n")));

    [Fact]
    public void RestartResetsAndMenuButtonsLoadTheMenu()
    {
        // Falling first ends the run, so the popUp is shown before Restart is clicked.
        johnny.transform.position = new Vector3(5, -11, 0);
        Frames(1);
        UIlogic.coin = 2;
        Ui.OnRestartBtnClicked();
        Frames(1);
        Assert.Equal((0, 0), (UIlogic.score, UIlogic.coin));
        Assert.NotNull(GameObject.Find("Johnny"));
        Ui.OnMainMenuBtnClicked();
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        // Game keeps the instruction control in a static field, so Back reaches the
        // InstructionCtrl that this scene built.
        Game.Run("InstructionScene", new StringReader("Back\n"));
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CameraFollowsAndBackgroundAndCloudWrap()
    {
        // Camera.main is the first Camera component on an active object.
        var camera = Camera.main.transform;
        Frames(1);
        Assert.Equal((At.x + 6, At.y, -10f), (camera.position.x, camera.position.y, camera.position.z));
        johnny.transform.position = new Vector3(36, -8, 0);
        Frames(1);
        Assert.Equal((42.1f, -4.08f), (camera.position.x, camera.position.y));
        Assert.Equal(80f, GameObject.Find("background").transform.position.x);
        Assert.Equal(49.96f, GameObject.Find("cloud").transform.position.x, 4);
    }

    [Fact]
    public void CannonFiresEvery70FramesDownLeft()
    {
        // Zero speed keeps Johnny still, so what happens depends only on the frame count.
        player.speed = 0;
        Put(player.cannon_prefab, 20, 3);
        Frames(69);
        Assert.Empty(Named("burger"));
        Frames(1);
        var shot = Assert.Single(Named("burger")).transform;
        Assert.Equal(19.9f, shot.position.x, 4);
        Assert.Equal(2.9f, shot.position.y, 4);
        Frames(70);
        Assert.Equal(2, Named("burger").Count);
        // The burger prefab has a box but no Rigidbody2D, so gravity never acts on it. The shot
        // moves 0.1 down-left each frame: 19.9 - 70 × 0.1 = 12.9.
        Assert.Equal(12.9f, shot.position.x, 4);
        Assert.Equal(-4.1f, shot.position.y, 4);
    }

    [Fact]
    public void ShotBelowTheViewIsRemoved()
    {
        player.speed = 0;
        Put(player.cannon_prefab, 5, 3);
        Frames(70);
        var shot = Assert.Single(Named("burger"));
        // With the camera's orthographic size of 5, 5.1 below its centre is just under the view.
        shot.transform.position = new Vector3(5, Camera.main.transform.position.y - 5.1f, 0);
        Frames(1);
        Assert.DoesNotContain(shot, FrameLoop.objects);
    }

    [Fact]
    public void DiskSpinsAndSweepsTwoUnitsEitherSide()
    {
        player.speed = 0;
        // At y -8.93 the disk lies well below the floor's bottom of -3, so Johnny never meets it.
        var disk = Put(player.disk_prefab, 20, -8.93f).transform;
        var xs = new List<float>();
        for (int i = 0; i < 200; i++)
        {
            Frames(1);
            xs.Add(disk.position.x);
        }
        // 200 frames of 0.02 s at 360 degrees a second come to 1440 degrees.
        Assert.Equal(200 * 0.02f * 360, disk.eulerAngles.z, 1);
        Assert.InRange(xs.Max(), 22f, 22.07f);
        Assert.InRange(xs.Min(), 17.93f, 18f);
    }
}
