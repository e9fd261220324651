using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartBuildsThreeRowsAndSetsTheShopByTheSavedGold()
	{
		Play.Load("GoldNum=70\nBuyFreeCoin=1\nBestScore=12\nPlayDate=" + System.DateTime.Now);
		GeoCtrl[] blocks = Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>();
		Assert.Equal(new[] { 0, 1, 2 }, blocks.Select(b => b.LineNo).Distinct().OrderBy(n => n));
		Assert.All(blocks, b => Assert.Equal(b.Num.ToString(), b.txtNum.text));
		Assert.Equal("70", Play.Text("TextL"));
		Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(1, 4).Select(i => Play.Button("BtB" + i).enabled));
		Assert.Equal("60", Play.Find("BtB4").transform.FindChild("num").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(new[] { "BannerHome|1" }, AndroidJavaObject.answers);
	}
}
