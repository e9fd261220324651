/*
 * Checks the ball side of play. Play.Collide sends collisions straight to a ball, so block hits,
 * pickups and walls run without physics. The assertions read the block text, the shape colour, the
 * score and gold labels, and the ball state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BallTests
{
	static GeoCtrl[] Blocks() { return Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>(); }
	static Collider2D Shap(GeoCtrl geo) { return geo.transform.FindChild("shap").GetComponent<Collider2D>(); }
	static Color32 Colour(GeoCtrl geo) { return geo.transform.FindChild("shap").GetComponent<Image>().color; }

	[Fact]
	public void AHitTakesTheBallTypeOffTheBlockAndAddsItToScoreAndGold()
	{
		// With 10 gold, a block at 10 and a ball of type 5, the first hit leaves 10 - 5 = 5 on the
		// block, adds 5 to the score and 1 to the gold. The second hit takes the block to 0, which
		// removes it after one frame and plays a Boom.
		Play.Load("GoldNum=10\nPlayDate=" + System.DateTime.Now);
		BallCtrl ball = Play.Balls()[0];
		ball.ballType = 5;
		GeoCtrl geo = Blocks()[0];
		geo.SetNum(10);
		Play.Collide(ball, Shap(geo));
		Assert.Equal("5", geo.txtNum.text);
		Assert.Equal(new Color32(230, 190, 0, 255), Colour(geo));
		Assert.Equal("5", Play.Text("TextR"));
		Assert.Equal("11", Play.Text("TextL"));
		Play.Collide(ball, Shap(geo));
		Play.Frames(1);
		Assert.True(geo == null);
		Assert.Contains(Play.Find("root").transform.GetComponentsInChildren<Boom>(), b => b.bPlay);
		Assert.Equal("10", Play.Text("TextR"));
		Assert.Equal("12", Play.Text("TextL"));
	}

	[Fact]
	public void SetNumColoursTheShapeByItsBand()
	{
		Play.Load();
		GeoCtrl geo = Blocks()[0];
		// Each tuple is a number and the colour it should give. 115 and 116 differ, so a band edge
		// lies between them.
		var bands = new (int num, byte r, byte g, byte b)[] { (6, 230, 190, 0), (12, 230, 226, 0), (24, 2, 230, 0), (36, 0, 230, 228), (60, 0, 14, 230), (90, 210, 0, 230), (115, 230, 0, 5), (116, 230, 0, 0) };
		foreach (var band in bands)
		{
			geo.SetNum(band.num);
			Assert.Equal(new Color32(band.r, band.g, band.b, 255), Colour(geo));
		}
	}

	[Theory]
	[InlineData(9, "zoom1", 2)]
	[InlineData(1, "zoom2", 1)]
	public void APickupAddsABallThatCountsForItsSize(int seed, string pickup, int added)
	{
		// The seed fixes which pickup the scene spawns: seed 9 gives zoom1, which counts as two,
		// and seed 1 gives zoom2, which counts as one. Either way only one ball object is added.
		Random.InitState(seed);
		Play.Load();
		ZoomCtrl zoom = Play.Find("root").transform.GetComponentsInChildren<ZoomCtrl>().Single();
		Assert.Equal(pickup, zoom.name);
		Play.Collide(Play.Balls()[0], zoom.GetComponent<Collider2D>());
		Play.Frames(8);
		Assert.True(zoom == null);
		Assert.Equal(2, Play.Balls().Length);
		Assert.Equal((1 + added).ToString(), Play.Text("TextT"));
		Assert.Equal("+" + added, Play.Text("TextAdd"));
	}

	[Fact]
	public void BottomStopsOnlyAFiredBallGateAndTopOnlyAnEndedOneAndATypeFiveBallKeepsItsColour()
	{
		Play.Load();
		BallCtrl ball = Play.Balls()[0];
		// Bottom leaves an unfired ball at state 0. Only after the launch and gate0 does bottom
		// move the ball from 1 to 2 and turn it yellow.
		Play.Collide(ball, Play.Collider("bottom"));
		Assert.Equal(0, ball.state);
		Play.Aim(0);
		Play.Release();
		Play.Frames(5);
		Play.Collide(ball, Play.Collider("gate0"));
		Assert.Equal(1, ball.state);
		Play.Collide(ball, Play.Collider("bottom"));
		Assert.Equal(2, ball.state);
		Assert.Equal(Color.yellow, ball.render.color);
		ball.ballType = 5;
		ball.render.color = new Color(1, 0, 0);
		Play.Collide(ball, Play.Collider("end"));
		Play.Collide(ball, Play.Collider("top"));
		Assert.Equal(4, ball.state);
		Assert.Equal(new Color(1, 0, 0), ball.render.color);
	}
}
