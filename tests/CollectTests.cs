/*
 * Checks the reward popup shown at load: its title and coin amount, that aiming waits for it, and
 * what collecting pays and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectTests
{
	static Transform Logo() { return GameObject.Find("Collect").transform.FindChild("logo2"); }
	static string Text(string name) { return Logo().FindChild(name).GetComponent<Text>().text; }

	[Fact]
	public void TheFirstRunOffersAHundredCoinsThatCollectAddsBeforeThePopupCloses()
	{
		// Empty preferences make a first run, so the popup offers 100 and no arrow appears while
		// it is open.
		Play.Load("");
		Assert.Equal(new[] { "登陆奖励", "100" }, new[] { Text("title"), Text("goldNum") });
		Play.Aim(0);
		Assert.Null(Play.Find("objArr"));
		Play.Release();
		Assert.True(Player.Click(Logo().FindChild("BtCollect").GetComponent<Button>()));
		Play.Frames(31);
		Assert.Null(GameObject.Find("Collect"));
		Assert.Equal("100", Play.Text("TextL"));
		Assert.Equal(100, PlayerPrefs.GetInt("GoldNum"));
		Assert.Contains("OfflineReward|1", AndroidJavaObject.answers);
		Play.Aim(0);
		Assert.NotNull(Play.Find("objArr"));
	}

	[Fact]
	public void LaterRunsPaySixPlusPurchasesAWholeHourAndCloseUnderAnHour()
	{
		// An absence of 3.7 hours with BuyFreeCoin=2 pays (6 + 2) × 3 whole hours = 24. PlayDate
		// keeps its old value until Collect resets it to now. After only 50 minutes no popup
		// opens.
		string date = DateTime.Now.AddHours(-3.7).ToString();
		Play.Load("BuyFreeCoin=2\nPlayDate=" + date);
		Assert.Equal("24", Text("goldNum"));
		Assert.Equal(date, PlayerPrefs.GetString("PlayDate"));
		Player.Click(Logo().FindChild("BtCollect").GetComponent<Button>());
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("PlayDate")) < TimeSpan.FromMinutes(1));
		date = DateTime.Now.AddMinutes(-50).ToString();
		Play.Load("BuyFreeCoin=2\nPlayDate=" + date);
		Assert.Null(GameObject.Find("Collect"));
		Assert.False(GameCtrl.bShowCollect);
		Assert.Equal(date, PlayerPrefs.GetString("PlayDate"));
	}
}
