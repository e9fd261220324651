// Loads scene "main" as the example does, each time with a fresh engine and its own preferences file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Without saved preferences of its own, a game starts as a return within the hour: no reward.
	public static void Load(string prefs = null)
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
		File.WriteAllText(file, prefs ?? "PlayDate=" + DateTime.Now);
		Player.Reset(file);
		GameCtrl.bShowCollect = true;
		Player.AddScene("main", MainScene.Build);
		SceneManager.LoadScene("main");
		Player.Frame();
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Player.Frame();
	}

	public static GameObject Find(string name) { return GameObject.Find("Canvas/" + name); }
	public static string Text(string name) { return Find(name).GetComponent<Text>().text; }
	public static Button Button(string name) { return Find(name).GetComponent<Button>(); }
	public static BallCtrl[] Balls() { return GameObject.Find("GameCtrl").transform.GetComponentsInChildren<BallCtrl>(); }
	public static Collider2D Collider(string name) { return GameObject.Find("root/colls/" + name)?.GetComponent<Collider2D>(); }
	public static void Collide(BallCtrl ball, Collider2D with) { ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(with)); }
	public static void Trigger(BallCtrl ball, string name) { ball.gameObject.SendMessage("OnTriggerEnter2D", Collider(name)); }

	public static void Aim(float dragX)
	{
		Player.Mouse(540, 1000, true);
		Player.Frame();
		Player.Mouse(540 + dragX, 1000, true);
		Player.Frame();
	}

	// Two balls, the bought one waiting above gate1, and the arrow held after the drag.
	public static BallCtrl[] AimTwoBalls(float dragX)
	{
		Load("GoldNum=60\nBestScore=0\nPlayDate=" + DateTime.Now);
		Player.Click(Button("BtB1"));
		Frames(8);
		Aim(dragX);
		return Balls();
	}

	public static void Release()
	{
		Player.Mouse(540, 1000, false);
		Player.Frame();
	}

	// One ball back through gate1, fired straight down, and at the floor at once.
	public static void Volley()
	{
		if (Collider("gate1") != null)
			Trigger(Balls()[0], "gate1");
		Aim(0);
		Release();
		Frames(5);
		foreach (BallCtrl ball in Balls().Where(b => b.state == 1))
			Collide(ball, Collider("end"));
		Frames(10);
	}
}
