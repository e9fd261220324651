// The engine's part for scene "main": builds the objects that the scripts look up, as the engine
// would load them from the scene file. Sprites, materials and sound clips are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
	/// <summary>
	/// SetParent runs while the new object still sits at the origin with scale 1, so x and y become
	/// plain local coordinates under the parent; with a null parent they are world coordinates.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
	{
		var obj = new GameObject(name);
		obj.transform.SetParent(parent);
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	/// <summary>
	/// A child holding a Text whose string starts empty.
	/// </summary>
	static void Label(string name, Transform parent)
	{
		Make(name, parent).AddComponent<Text>();
	}

	public static void Build()
	{
		Make("Main Camera", null).AddComponent<Camera>();

		GameObject game = Make("GameCtrl", null);
		GameObject ball = Make("ball", game.transform, 205.6f, 618);
		ball.transform.localScale = new Vector3(12.6f, 12.6f, 1);
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<TrailRenderer>().material = new Material();
		// Scripts go on last: on an active object AddComponent runs Awake at once, so a component
		// added after a script would not exist yet during its Awake.
		ball.AddComponent<BallCtrl>();
		// spriteBt is set after Awake has already run but before Start, which waits for the first
		// frame.
		game.AddComponent<GameCtrl>().spriteBt = new[] { new Sprite(), new Sprite() };

		Transform canvas = Make("Canvas", null).transform;
		for (int i = 1; i <= 4; i++)
		{
			// x = 250 * i - 625 puts the four buttons at -375, -125, 125 and 375 along y = -860.
			GameObject bt = Make("BtB" + i, canvas, 250 * i - 625, -860);
			bt.AddComponent<Image>();
			Make("dot", bt.transform).AddComponent<Image>();
			Label("num", bt.transform);
			Label("content", bt.transform);
			bt.AddComponent<Button>();
		}
		Make("BtFlash", canvas).AddComponent<Button>();
		foreach (string text in new[] { "TextT", "TextL", "TextR", "TextAdd" })
			Label(text, canvas);
		GameObject replay = Make("BtReplay", canvas);
		replay.AddComponent<Button>();
		Label("CurScore", replay.transform);
		Label("BestScore", replay.transform);
		// objArr stands at the ball's starting point, 205.6, 618; its child dot holds dot0 to
		// dot4.
		Transform dots = Make("dot", Make("objArr", canvas, 205.6f, 618).transform).transform;
		for (int i = 0; i < 5; i++)
			Make("dot" + i, dots).AddComponent<Image>();
		Make("line", canvas);

		Transform root = Make("root", canvas).transform;
		for (int i = 1; i <= 6; i++)
		{
			GameObject boom = Make("Boom" + i, root);
			Make("Quad", boom.transform).AddComponent<MeshRenderer>();
			boom.AddComponent<Boom>().matGold = new Material();
		}
		for (int i = 1; i <= 4; i++)
		{
			// Each geo starts at 0, -500 with an empty Num label and a shap that carries the Image
			// and the collider.
			GameObject geo = Make("geo" + i, root, 0, -500);
			Label("Num", geo.transform);
			GameObject shap = Make("shap", geo.transform);
			shap.AddComponent<Image>();
			shap.AddComponent<Collider2D>();
			geo.AddComponent<GeoCtrl>();
		}
		Make("Zoom1", root, 0, -500).AddComponent<Collider2D>();
		Make("Zoom2", root, 0, -500).AddComponent<Collider2D>();
		Transform colls = Make("colls", root).transform;
		foreach (string coll in new[] { "gate0", "gate1", "bottom", "end", "top", "ground" })
			Make(coll, colls).AddComponent<Collider2D>();

		GameObject sound = Make("Sound", null);
		for (int i = 0; i < 4; i++)
			Make("source" + i, sound.transform).AddComponent<AudioSource>();
		// Clip 8 lasts 1.5 s and the ten others 0.4 s; an AudioSource counts as playing for that
		// long.
		var clips = new AudioClip[11];
		for (int i = 0; i < clips.Length; i++)
			clips[i] = new AudioClip { length = i == 8 ? 1.5f : 0.4f };
		sound.AddComponent<SoundCtrl>().clips = clips;

		GameObject collect = Make("Collect", canvas);
		Transform logo = Make("logo2", collect.transform).transform;
		Label("title", logo);
		Label("goldNum", logo);
		Make("BtCollect", logo).AddComponent<Button>();
		collect.AddComponent<CollectCtrl>();

		Make("LRMove", null).AddComponent<LRMove>();
		Make("autoRot", null).AddComponent<autoRot>();
	}
}
