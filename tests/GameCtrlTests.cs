/*
 * Checks the controller's turn cycle: the opening three rows and shop, aiming and launch, the
 * delay before a second ball fires, what happens when every ball is back, game over and replay,
 * and the speed-up button. All input goes through Play's mouse, collision and trigger helpers, so
 * each volley is a fixed sequence of frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameCtrlTests
{
	[Fact]
	public void StartBuildsThreeRowsAndSetsTheShopByTheSavedGold()
	{
		Play.Load("GoldNum=70\nBuyFreeCoin=1\nBestScore=12\nPlayDate=" + System.DateTime.Now);
		GeoCtrl[] blocks = Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>();
		Assert.Equal(new[] { 0, 1, 2 }, blocks.Select(b => b.LineNo).Distinct().OrderBy(n => n));
		Assert.All(blocks, b => Assert.Equal(b.Num.ToString(), b.txtNum.text));
		Assert.Equal("70", Play.Text("TextL"));
		// With 70 gold, B1 at 60 is enabled while B2 at 80 and B3 at 350 are not. B4 stays enabled
		// and, after one earlier purchase, costs 60.
		Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(1, 4).Select(i => Play.Button("BtB" + i).enabled));
		Assert.Equal("60", Play.Find("BtB4").transform.FindChild("num").GetComponent<Text>().text);
		Assert.Equal(new[] { "BannerHome|1" }, AndroidJavaObject.answers);
	}

	[Fact]
	public void PressDragAndReleaseLaunchesEveryBallAlongTheArrow()
	{
		BallCtrl[] balls = Play.AimTwoBalls(100);
		Transform arrow = Play.Find("objArr").transform;
		// A drag of 100 to the right turns the arrow to 30 degrees.
		Assert.Equal(30, arrow.eulerAngles.z, 3);
		Play.Release();
		// Only the first ball leaves at release. Its velocity is parallel to the arrow's up vector
		// with y below zero. The second ball follows once the first passes gate1.
		Assert.Equal(new[] { 1, 0 }, balls.Select(b => b.state));
		Assert.Equal(arrow.up.x / arrow.up.y, balls[0].rig.velocity.x / balls[0].rig.velocity.y, 3);
		Assert.True(balls[0].rig.velocity.y < 0);
		Play.Trigger(balls[1], "gate1");
		Play.Frames(4);
		Assert.Equal(1, balls[1].state);
	}

	[Fact]
	public void AimIgnoresTheBottomStripAndTurnsNoFurtherThanItsLimits()
	{
		Play.Load();
		Player.Mouse(540, 300, true);
		Player.Frame();
		Assert.Null(Play.Find("objArr"));
		foreach (int step in new[] { 20, -20 })
		{
			Play.Load();
			Play.Aim(0);
			for (int i = 1; i <= 30; i++)
			{
				Player.Mouse(540 + step * i, 1000, true);
				Player.Frame();
			}
			// Thirty steps of 20 in either direction stop at 72 or 288 degrees, which is 72 either
			// side of zero.
			Assert.Equal(step > 0 ? 72 : 288, Play.Find("objArr").transform.eulerAngles.z, 2);
		}
	}

	[Fact]
	public void WithoutABallThroughGate1TheNextBallFiresAfterAHundredFrames()
	{
		BallCtrl waiting = Play.AimTwoBalls(0)[1];
		Play.Release();
		// With no ball through gate1, the waiting ball fires on its own somewhere between frame 95
		// and frame 105.
		Play.Frames(95);
		Assert.Equal(0, waiting.state);
		Play.Frames(10);
		Assert.Equal(1, waiting.state);
	}

	[Fact]
	public void WhenEveryBallIsBackTheGoldAndBestScoreAreSavedAndARowComesIn()
	{
		BallCtrl[] balls = Play.AimTwoBalls(0);
		Play.Release();
		Play.Trigger(balls[1], "gate1");
		Play.Frames(4);
		Play.Collide(balls[0], Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>()[0].transform.FindChild("shap").GetComponent<Collider2D>());
		Play.Collide(balls[0], Play.Collider("end"));
		GameCtrl.GetGameCtrl().OneBallEnd(balls[0]);
		Play.Frames(10);
		// One ball home is not enough. Row 3 comes in only after the second ball reaches the
		// ground, which also saves best score and gold and sets both balls to state 3.
		Assert.DoesNotContain(Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>(), b => b.LineNo == 3);
		Play.Trigger(balls[1], "ground");
		Play.Frames(10);
		Assert.Contains(Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>(), b => b.LineNo == 3);
		Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(0, PlayerPrefs.GetInt("GoldNum"));
		Assert.All(balls, b => Assert.Equal(3, b.state));
	}

	[Fact]
	public void RowsShakeAtAgeSevenAndEndTheGameAtAgeEightKeepingTheBestScore()
	{
		Play.Load("BestScore=50\nPlayDate=" + System.DateTime.Now);
		for (int i = 0; i < 4; i++)
			Play.Volley();
		GeoCtrl[] blocks = Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>();
		// After four volleys only row 0 shakes. The fifth volley vibrates once, and within 150
		// frames the replay panel shows score 0 and the saved best of 50, unchanged.
		Assert.All(blocks, b => Assert.Equal(b.LineNo == 0, b.GetComponent<shake>() != null));
		Assert.Equal(0, Handheld.vibrations);
		Play.Volley();
		Assert.Equal(1, Handheld.vibrations);
		Assert.Null(Play.Find("BtReplay"));
		Play.Frames(150);
		Assert.Equal("0", Play.Find("BtReplay").transform.FindChild("CurScore").GetComponent<Text>().text);
		Assert.Equal("最高分数 50", Play.Find("BtReplay").transform.FindChild("BestScore").GetComponent<Text>().text);
		Assert.Equal(50, PlayerPrefs.GetInt("BestScore"));
	}

	[Fact]
	public void ReplayStartsANewGameInAFreshScene()
	{
		Play.Load();
		for (int i = 0; i < 5; i++)
			Play.Volley();
		Play.Frames(150);
		GameCtrl old = GameCtrl.GetGameCtrl();
		Player.Click(Play.Button("BtReplay"));
		Play.Frames(2);
		// The old controller is gone after two frames, so replay loads a new scene rather than
		// resetting the old one.
		Assert.True(old == null);
		Assert.Equal(new[] { 0, 1, 2 }, Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>().Select(b => b.LineNo).Distinct().OrderBy(n => n));
		Assert.Contains("NextLevel|1", AndroidJavaObject.answers);
		Play.Aim(0);
		Assert.NotNull(Play.Find("objArr"));
	}

	[Fact]
	public void SpeedUpShowsSixRealSecondsAfterTheLaunchAndEndsWithTheVolley()
	{
		Play.Load();
		Play.Aim(0);
		Play.Release();
		Play.Frames(350);
		// The button is absent 350 frames after release and present by 380. Clicking it runs time
		// at 4× until the volley ends.
		Assert.Null(Play.Find("BtFlash"));
		Play.Frames(30);
		Assert.True(Player.Click(Play.Button("BtFlash")));
		Assert.Equal(4, Time.timeScale);
		Play.Collide(Play.Balls()[0], Play.Collider("end"));
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Play.Find("BtFlash"));
	}
}
