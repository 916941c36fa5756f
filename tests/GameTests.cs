/*
 * Checks the game through the stub engine one frame at a time, across the title and round scenes.
 * Each test reaches the round the way a player does, with one key frame on the title. It then sets
 * counters, positions or input directly, advances frames and asserts on positions, counters and
 * scene membership.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One class, so tests sharing the statics and the scene never run in parallel.</summary>
public class GameTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every one.
    /// </summary>
    public GameTests() {
        Program.RegisterScenes();
        Input.horizontal = 0f;
    }

    /// <summary>The round as a player reaches it: a key on the title.</summary>
    static GameController Round() {
        SceneManager.LoadScene(0);
        Input.anyKey = true;
        Engine.Frame();
        Input.anyKey = false;
        return Program.Find<GameController>();
    }

    static Ball FirstBall() {
        Engine.Frame();
        return Program.Find<Ball>();
    }

    [Fact]
    public void TitleWaitsForAKey() {
        Input.anyKey = false;
        SceneManager.LoadScene(0);
        Program.Frames(3);
        Assert.Null(Program.Find<GameController>());
        Assert.NotNull(Round());
    }

    [Fact]
    public void ReplayStartsClean() {
        Round();
        // One B against thirty N tips the balance, so a single frame ends the round. The next
        // Round must then show zeroed counters and a hidden death object.
        GameController.ballBCount = 1;
        GameController.ballNCount = 30;
        Engine.Frame();
        Assert.True(GameController.endGame);
        GameObject death = Round().yinYangDeath;
        Assert.Equal((0, 0, false), (GameController.ballBCount, GameController.ballNCount, GameController.endGame));
        Assert.False(death.GetComponent<Renderer>().enabled || death.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void BallsSpawnHeadingForTheCentre() {
        for (int i = 0; i < 8; i++) {
            GameController controller = Round();
            Ball ball = FirstBall();
            Vector3 p = ball.transform.position;
            Assert.Equal(90f, System.Math.Abs(p.y));
            Assert.InRange(p.x, -60f, 60f);
            // The sign check means the ball heads for y 0: at y 90 its speed must be negative, and
            // at -90 positive.
            Assert.True(ball.speed * p.y < 0f);
            GameObject prefab = ball.ballColor == GameController.BallColor.B ? controller.ballB : controller.ballN;
            Assert.Same(prefab.GetComponent<Ball>().impact, ball.impact);
        }
    }

    [Fact]
    public void BallMovesAndLeavesPastTwiceTheSpawnHeight() {
        Round();
        Ball ball = FirstBall();
        float y = ball.transform.position.y;
        Engine.Frame();
        Assert.Equal(y + ball.speed, ball.transform.position.y);
        ball.speed = 1f;
        // With speed 1 the next frame puts the ball at 180.5, just past twice the spawn height of
        // 90, and it is gone by the end of that frame.
        ball.transform.position = new Vector3(50f, 179.5f, 0f);
        Engine.Frame();
        Assert.DoesNotContain(ball.gameObject, Engine.scene);
    }

    [Fact]
    public void CaughtBallCountsOnceAndGoesAfterItsDeathAnimation() {
        Round();
        Ball ball = FirstBall();
        // At y 0 the ball overlaps the yinYang, at 50 it is clear, and then it overlaps again.
        // That gives two trigger entries that must count only once.
        foreach (float y in new[] { 0f, 50f, 0f }) {
            ball.transform.position = new Vector3(0f, y, 0f);
            Engine.Frame();
        }
        var expected = ball.ballColor == GameController.BallColor.B ? (1, 0) : (0, 1);
        Assert.Equal(expected, (GameController.ballBCount, GameController.ballNCount));
        // The stub animator reports 0.5 s, which is thirty frames at 1/60 s each. So the ball
        // should still be there after 20 frames and gone by 30.
        Program.Frames(20);
        Assert.Contains(ball.gameObject, Engine.scene);
        Program.Frames(10);
        Assert.DoesNotContain(ball.gameObject, Engine.scene);
    }

    [Fact]
    public void SteeringStopsAtTheWalls() {
        GameController controller = Round();
        Transform yinYang = controller.yinYang.transform, background = controller.background.transform;
        // Each tuple is axis, frames, yinYang x, background x. The yinYang moves 2 per unit of
        // axis each frame and the background moves half that the other way. So axis 1 for 40
        // frames stops at 60 and -30 instead of 81 and -40.5.
        foreach (var (axis, frames, x, bgX) in new[] { (0f, 1, 0f, 0f), (0.5f, 1, 1f, -0.5f), (1f, 40, 60f, -30f), (-0.5f, 1, 59f, -29.5f), (-1f, 80, -60f, 30f) }) {
            Input.horizontal = axis;
            Program.Frames(frames);
            Assert.Equal((x, bgX), (yinYang.position.x, background.position.x));
        }
    }

    [Fact]
    public void BalanceMultiplierGrowsEachSpawnUpTo17() {
        GameController controller = Round();
        // Far from every ball, no catch changes the counters. One N gives a background y of 6
        // after a frame, and twenty seconds of spawns bring it to 17.
        controller.yinYang.transform.position = new Vector3(1000f, 0f, 0f);
        GameController.ballNCount = 1;
        Engine.Frame();
        Assert.Equal(6f, controller.background.transform.position.y);
        Program.Frames(60 * 20);
        Assert.Equal(17f, controller.background.transform.position.y);
    }

    [Theory]
    [InlineData(30, 0, 130f)]
    [InlineData(0, 30, -130f)]
    public void TippedBalanceEndsTheRound(int n, int b, float y) {
        GameController controller = Round();
        Ball ball = FirstBall();
        // Moving the yinYang to x 20 lets the test see the death object take over that position.
        controller.yinYang.transform.position = new Vector3(20f, 0f, 0f);
        (GameController.ballNCount, GameController.ballBCount) = (n, b);
        Engine.Frame();
        GameObject death = controller.yinYangDeath;
        Assert.Equal((y, true), (controller.background.transform.position.y, GameController.endGame));
        Assert.DoesNotContain(controller.yinYang, Engine.scene);
        Assert.True(death.GetComponent<Renderer>().enabled && death.GetComponent<Animator>().enabled);
        Assert.Equal(20f, death.transform.position.x);
        Program.Frames(40);
        Assert.DoesNotContain(ball.gameObject, Engine.scene);
    }

    [Fact]
    public void LoadSceneNumberLoadsTheTitle() {
        Round();
        Program.Find<LoadSceneNum>().gameObject.SendMessage("LoadSceneNumber", 0);
        Assert.NotNull(Program.Find<StartController>());
    }
}
