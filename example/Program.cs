// The engine's part for scene "main", played through once: loads the scene, runs frames, presses,
// drags and clicks as a player would and, standing in for the physics engine, delivers the
// collisions. Every number it prints comes from the scripts.
//   dotnet run --project example [drag pixels...]
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	// A launched ball hits the block nearest its line after half a second and reaches the floor after 8.
	const float hitAfter = 0.5f, floorAfter = 8f;
	/// <summary>
	/// Scaled seconds each ball has spent in state 1, counted up by Frame; a ball leaves the map
	/// when it is sent to the floor, and the map is emptied on replay.
	/// </summary>
	static readonly Dictionary<BallCtrl, float> flight = new Dictionary<BallCtrl, float>();

	public static void Main(string[] args)
	{
		// Volley n uses drags[(n - 1) % length]: with the defaults 60, -100, 30, -40, volley 5
		// drags 60 again. An argument that is not an integer makes int.Parse throw.
		int[] drags = args.Length > 0 ? args.Select(int.Parse).ToArray() : new[] { 60, -100, 30, -40 };
		Player.AddScene("main", MainScene.Build);
		// LoadScene only records the name; MainScene.Build runs inside the next Frame, which also
		// gives the new scripts their Start and first Update.
		SceneManager.LoadScene("main");
		Frame();
		Board("start");
		Console.WriteLine("shop enabled: " + string.Join(" ", Enumerable.Range(1, 4).Where(i => Find("BtB" + i).GetComponent<Button>().enabled).Select(i => "B" + i)));
		// GameObject.Find sees active objects only, so null here means the popup is inactive or
		// gone.
		Transform popup = GameObject.Find("Collect")?.transform;
		if (popup == null)
			Console.WriteLine("reward popup: closed");
		else
		{
			Console.WriteLine($"reward popup: title \"{popup.FindChild("logo2/title").GetComponent<Text>().text}\" coins {popup.FindChild("logo2/goldNum").GetComponent<Text>().text}");
			Player.Click(popup.FindChild("logo2/BtCollect").GetComponent<Button>());
			Frames(40);
			Console.WriteLine($"collected: gold {Text("TextL")}, popup {(GameObject.Find("Collect") == null ? "closed" : "open")}");
		}

		// Stops after 40 volleys, at the first vibration, or when Volley finds no arrow to aim.
		for (int volley = 1; volley <= 40 && Handheld.vibrations == 0; volley++)
		{
			Shop();
			if (!Volley(volley, drags[(volley - 1) % drags.Length]))
				break;
		}
		if (Handheld.vibrations > 0)
		{
			// Find returns BtReplay only once it is active; this waits up to 600 frames for that.
			for (int i = 0; i < 600 && Find("BtReplay") == null; i++)
				Frame();
			Frames(60);
			Button replay = Find("BtReplay").GetComponent<Button>();
			Console.WriteLine($"game over: CurScore {replay.transform.FindChild("CurScore").GetComponent<Text>().text}, {replay.transform.FindChild("BestScore").GetComponent<Text>().text}");
			Player.Click(replay);
			flight.Clear();
			Frames(2);
			Board("replay");
		}

		foreach (string answer in AndroidJavaObject.answers)
			Console.WriteLine($"ad {answer.Split('|')[0]} requested, OnAdCallback(\"{answer}\")");
		Console.WriteLine($"vibrations: {Handheld.vibrations}");
		Console.WriteLine($"LRMove at x {GameObject.Find("LRMove").transform.localPosition.x:0.#}, autoRot at {GameObject.Find("autoRot").transform.eulerAngles.z:0.#} degrees");
	}

	/// <summary>
	/// An active object of that name whose parent is named Canvas.
	/// </summary>
	static GameObject Find(string name) { return GameObject.Find("Canvas/" + name); }
	static string Text(string name) { return Find(name).GetComponent<Text>().text; }

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Frame();
	}

	static void Board(string title)
	{
		Console.WriteLine($"board ({title}): TextT {Text("TextT")} TextR {Text("TextR")} TextL {Text("TextL")}");
		Transform root = Find("root").transform;
		foreach (GeoCtrl geo in root.GetComponentsInChildren<GeoCtrl>())
			Console.WriteLine($"  row {geo.LineNo} x {geo.transform.localPosition.x} block {geo.Num}");
		foreach (ZoomCtrl zoom in root.GetComponentsInChildren<ZoomCtrl>())
			Console.WriteLine($"  row {zoom.LineNo} x {zoom.transform.localPosition.x} pickup {zoom.name}");
	}

	// Clicks every shop button that the gold covers.
	static void Shop()
	{
		// Click returns false for a button that is inactive or disabled, so the game's own state
		// of each button decides the purchase; price and gold are read first so the change can be
		// printed.
		for (int i = 1; i <= 4; i++)
		{
			Button bt = Find("BtB" + i).GetComponent<Button>();
			string price = bt.transform.FindChild("num").GetComponent<Text>().text, gold = Text("TextL");
			if (Player.Click(bt))
			{
				Frames(8);
				Console.WriteLine($"shop B{i}: price {price}, gold {gold} -> {Text("TextL")}, balls {Text("TextT")}");
			}
		}
	}

	static bool Volley(int volley, int drag)
	{
		// Pressing at 540, 1000 and running one frame lets the game react to the press; without an
		// active objArr afterwards no shot can be aimed and the loop in Main ends.
		Player.Mouse(540, 1000, true);
		Frame();
		GameObject arrow = Find("objArr");
		if (arrow == null)
			return false;
		for (int i = 1; i <= 10; i++)
		{
			// The drag moves in ten even steps, one frame each: drag -100 passes x 530, 520 and so
			// on down to 440, where the button is then released.
			Player.Mouse(540 + drag * i / 10f, 1000, true);
			Frame();
		}
		Console.WriteLine($"volley {volley}: drag {drag} px, arrow at {arrow.transform.eulerAngles.z:0.#} degrees");
		Player.Mouse(540 + drag, 1000, false);
		Frame();
		// Runs until no ball is tracked in flight or in state 1, at most 20000 frames; each frame
		// BtFlash is clicked whenever it is active and enabled.
		for (int i = 0; i < 20000 && (flight.Count > 0 || Balls().Any(b => b.state == 1)); i++)
		{
			Frame();
			if (Player.Click(Find("BtFlash")?.GetComponent<Button>()))
				Console.WriteLine($"speed-up: time scale {Time.timeScale}");
		}
		Frames(10);
		Console.WriteLine($"volley {volley} over: time scale {Time.timeScale}");
		Board("new row");
		int shaking = Find("root").transform.GetComponentsInChildren<shake>().Length;
		if (shaking > 0)
			Console.WriteLine($"warning shake on {shaking} objects");
		if (Handheld.vibrations > 0)
			Console.WriteLine("game over");
		return true;
	}

	/// <summary>
	/// An empty array while GameCtrl is missing or inactive keeps Frame working.
	/// </summary>
	static BallCtrl[] Balls() { return GameObject.Find("GameCtrl")?.transform.GetComponentsInChildren<BallCtrl>() ?? new BallCtrl[0]; }

	static void Frame()
	{
		Player.Frame();
		BallCtrl[] balls = Balls();
		// One waiting ball at a time drops through gate1 while none stands ready at the launcher.
		GameObject gate1 = GameObject.Find("root/colls/gate1");
		if (gate1 != null && !balls.Any(b => b.state == 0 && !b.bReady))
			balls.FirstOrDefault(b => b.bReady && b.transform.localPosition.y >= 750)?.gameObject.SendMessage("OnTriggerEnter2D", gate1.GetComponent<Collider2D>());
		foreach (BallCtrl ball in balls.Where(b => b.state == 1))
		{
			// A ball not yet in the map starts at 0; the hit fires once, in the frame its time
			// first reaches hitAfter, about the 30th frame at time scale 1.
			flight.TryGetValue(ball, out float before);
			float now = flight[ball] = before + Time.deltaTime;
			if (before < hitAfter && now >= hitAfter)
				Hit(ball);
			if (now >= floorAfter)
			{
				flight.Remove(ball);
				ball.rig.velocity = Vector3.zero;
				ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(GameObject.Find("root/colls/end").GetComponent<Collider2D>()));
			}
		}
	}

	// Into the live block or pickup nearest to the ball's line.
	static void Hit(BallCtrl ball)
	{
		Vector3 from = ball.transform.position;
		Vector2 v = ball.rig.velocity;
		float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y);
		Collider2D target = null;
		float best = float.MaxValue;
		foreach (Collider2D c in Find("root").transform.GetComponentsInChildren<Collider2D>())
		{
			GeoCtrl geo = c.transform.parent.GetComponent<GeoCtrl>();
			// A shap counts while its block's Num is above 0; any other collider only if its name
			// starts with lowercase zoom, so the objects under colls are skipped.
			if (!c.enabled || (c.name == "shap" ? geo.Num <= 0 : !c.name.StartsWith("zoom")))
				continue;
			Vector3 d = c.transform.position - from;
			// along is the distance ahead on the ball's path and off the distance to one side of
			// it: a ball at 0, 0 moving 0, 10 and a collider at 3, 40 give along 40, off 3. With
			// zero velocity both are NaN and nothing is hit.
			float along = (d.x * v.x + d.y * v.y) / length, off = Math.Abs(d.x * v.y - d.y * v.x) / length;
			if (along > 0 && off < best)
			{
				best = off;
				target = c;
			}
		}
		if (target == null)
			return;
		GeoCtrl block = target.transform.parent.GetComponent<GeoCtrl>();
		// Num is read before the collision so the line can print it before and after.
		int num = block ? block.Num : 0;
		ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(target));
		if (block)
			Console.WriteLine($"  ball type {ball.ballType} hits block row {block.LineNo} x {block.transform.localPosition.x}: {num} -> {block.Num}{(block.Num <= 0 ? " (gone)" : "")}, TextR {Text("TextR")} TextL {Text("TextL")}");
		else
			Console.WriteLine($"  ball hits pickup {target.name}");
	}
}
