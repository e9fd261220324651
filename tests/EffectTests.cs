/*
 * Checks sound, ad callback and animation behaviours by driving frames and calls directly, then
 * reading what each component left behind.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
	[Fact]
	public void EventsPlayTheirClipsAndABusyPoolReusesTheFirstSource()
	{
		Play.Load();
		SoundCtrl sound = SoundCtrl.GetSound();
		AudioSource[] sources = sound.transform.GetComponentsInChildren<AudioSource>();
		Play.Aim(0);
		Play.Release();
		Play.Frames(5);
		Play.Collide(Play.Balls()[0], Play.Collider("end"));
		// A launch and a ball at the end give the first two sources clips 7 and 6. Two block hits
		// then fill all four sources with clip 4, so the collect clip lands on the first source.
		Assert.Equal(new[] { sound.clips[7], sound.clips[6] }, sources.Take(2).Select(s => s.lastShot));
		sound.PlayHitGeo();
		sound.PlayHitGeo();
		Assert.All(sources, s => Assert.True(s.isPlaying));
		sound.PlayCollect();
		Assert.Equal(new[] { sound.clips[10], sound.clips[6], sound.clips[4], sound.clips[4] }, sources.Select(s => s.lastShot));
	}

	[Fact]
	public void AdCallbacksReadPositionAndCodeAndReachTheLatestCallback()
	{
		Play.Load();
		LorbetraSdkUtil sdk = LorbetraSdkUtil.GetInstance();
		var got = new List<string>();
		sdk.CreateAd("Test", ok => got.Add("first " + ok));
		sdk.CreateAd("Test", ok => got.Add("latest " + ok));
		sdk.OnAdCallback("Test");
		sdk.OnAdCallback("Test|0");
		sdk.OnAdCallback("Other|0");
		// Results are recorded in arrival order. Code 0 reads as True and a missing code as False,
		// and a callback naming another position still reaches the latest callback.
		Assert.Equal(new[] { "first False", "latest False", "latest True", "latest True" }, got);
		Assert.False(sdk.IsEnabledAd("Test"));
	}

	[Fact]
	public void ObjectsSwingSpinPulseAndShake()
	{
		Play.Load();
		Transform pickup = Play.Find("root").transform.GetComponentsInChildren<ZoomCtrl>()[0].transform;
		GeoCtrl geo = Play.Find("root").transform.GetComponentsInChildren<GeoCtrl>()[0];
		float x = geo.transform.localPosition.x;
		geo.gameObject.AddComponent<shake>();
		var scales = new List<float>();
		for (int i = 0; i < 33; i++)
		{
			Player.Frame();
			scales.Add(pickup.localScale.x);
		}
		// After 33 frames the shaken block is 10 off its start, and the pickup's scale has stayed
		// between 0.8 and 0.95. By frame 59 the block is back and the shake component has removed
		// itself.
		Assert.Equal(10, System.Math.Abs(geo.transform.localPosition.x - x), 3);
		Play.Frames(26);
		Assert.Equal(350 * Mathf.Sin(1.6f), GameObject.Find("LRMove").transform.localPosition.x, 2);
		Assert.Equal(300, GameObject.Find("autoRot").transform.eulerAngles.z, 2);
		Assert.Equal(0.8f, scales.Min(), 3);
		Assert.Equal(0.95f, scales.Max(), 3);
		Assert.Equal(x, geo.transform.localPosition.x);
		Assert.Null(geo.GetComponent<shake>());
	}
}
