/*
 * Checks the four shop buttons through real clicks, waiting eight frames per purchase and reading
 * the gold, ball count and price labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	static Text Price(int button) { return Play.Find("BtB" + button).transform.FindChild("num").GetComponent<Text>(); }

	static void Buy(int button)
	{
		Assert.True(Player.Click(Play.Button("BtB" + button)));
		Play.Frames(8);
	}

	[Fact]
	public void EachButtonBuysItsUpgradeAndGreysOutWhatTheGoldNoLongerCovers()
	{
		Play.Load("GoldNum=600\nPlayDate=" + System.DateTime.Now);
		Buy(1);
		// Starting from 600: B1 costs 60 (540, count 2), B2 costs 80 (460, count 3), B3 costs 350
		// and adds five (110, count 8), and B4 costs 50 and saves BuyFreeCoin 1. At 60 gold only
		// B4, now priced 60, is still affordable.
		Assert.Equal(new[] { "540", "2" }, new[] { Play.Text("TextL"), Play.Text("TextT") });
		Buy(2);
		Assert.Equal(new[] { "460", "3" }, new[] { Play.Text("TextL"), Play.Text("TextT") });
		Buy(3);
		Assert.Equal(new[] { "110", "8" }, new[] { Play.Text("TextL"), Play.Text("TextT") });
		Buy(4);
		Assert.Equal("60", Play.Text("TextL"));
		Assert.Equal(new[] { 60, 1 }, new[] { PlayerPrefs.GetInt("GoldNum"), PlayerPrefs.GetInt("BuyFreeCoin") });
		Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => Play.Button("BtB" + i).enabled));
		Assert.Equal(Color.gray, Price(1).color);
	}

	[Fact]
	public void PricesRiseByTheirTablesAndStopRisingAtTheTenth()
	{
		Play.Load("GoldNum=1000000\nPlayDate=" + System.DateTime.Now);
		// Each price is the previous one times a fixed rate, truncated: 60 × 1.3 = 78, 101 × 1.3 =
		// 131.3 → 131, 80 × 1.5 = 120, 50 × 1.2 = 60. B1 to B3 repeat their tenth price, while B4
		// keeps rising.
		var tables = new Dictionary<int, string>
		{
			{ 1, "60 78 101 131 170 220 286 371 482 626 626" },
			{ 2, "80 120 180 270 405 607 910 1365 2047 3070 3070" },
			{ 3, "350 525 787 1180 1770 2655 3982 5973 8959 13438 13438" },
			{ 4, "50 60 72 86 103 124 149 179 214 257 309" },
		};
		foreach (var table in tables)
		{
			var prices = new List<string>();
			for (int i = 0; i < 11; i++)
			{
				prices.Add(Price(table.Key).text);
				Buy(table.Key);
			}
			Assert.Equal(table.Value, string.Join(" ", prices));
		}
	}

	[Fact]
	public void BallsAreRefusedWhileTheVolleyIsLaunchedAndB2NeedsANormalBall()
	{
		Play.Load("GoldNum=1000\nPlayDate=" + System.DateTime.Now);
		Buy(1);
		Play.Aim(0);
		Play.Release();
		// While the volley is out, B1 and B3 take no gold and add no ball. B2 still sells twice
		// (940 - 80 - 120 = 740), then greys out even though 740 covers its next price.
		Buy(1);
		Buy(3);
		Assert.Equal("940", Play.Text("TextL"));
		Assert.Equal(2, Play.Balls().Length);
		Buy(2);
		Buy(2);
		Assert.Equal("740", Play.Text("TextL"));
		Assert.False(Play.Button("BtB2").enabled);
	}
}
