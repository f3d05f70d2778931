using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets GameScene as the start builds it, then runs the stand-in's frames.</summary>
public class JobTests
{
    readonly StringWriter output = new StringWriter();
    readonly GameObject johnny;
    readonly playerCtrl player;

    public JobTests()
    {
        System.Console.SetOut(output);
        Game.Register();
        SceneManager.LoadScene("GameScene");
        johnny = GameObject.Find("Johnny");
        player = johnny.GetComponent<playerCtrl>();
    }

    static void Frames(int count, params string[] keys)
    {
        Input.held = keys;
        for (int i = 0; i < count; i++) FrameLoop.Step();
        Input.held = new string[0];
    }

    Vector3 At => johnny.transform.position;
    Vector2 Size => johnny.GetComponent<BoxCollider2D>().size;
    string Sprite => johnny.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void Job1_JohnnyRunsSlimFacingHisWayWithPopUpHidden()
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
}
