// Loads scene "main" as the example does, each time with a fresh engine and its own preferences file.
using System;
using System.IO;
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
}
