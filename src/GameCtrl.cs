/*
 * Runs one round-based ball-shooting game: rows of numbered blocks rise from the bottom, the
 * player drags to aim, and every owned ball is fired along the aim. Start wires the UI, restores
 * saved gold, best score and a purchase count, and builds three rows at once. Update moves the
 * enum state from Ready to Rotate to FireBegin; DoFire moves it to FireEnd. OneBallEnd returns it
 * to Ready once every ball has come back, and that adds a new row, which can end the game. Gold is
 * shared by scoring and the four buy buttons, and each purchase is saved at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameCtrl : MonoBehaviour {
    public enum _State {
        Ready, Rotate, FireBegin, FireEnd, BallBack, GameOver
    }

    /// <summary>
    /// Grid spacing in canvas units, used for slot x positions, row rise and ball spawn height.
    /// </summary>
    private const float unit = 150f;
    private const int speedScale = 4;
    /// <summary>
    /// Seconds of unscaled real time after the last ball is fired before the speed-up button
    /// appears.
    /// </summary>
    private const float timeDelay = 6f;
    private const float offlineBase = 1.2f;
    /// <summary>
    /// ballType given to a bought super ball; each ball adds its ballType to the ball total shown
    /// in scoreT.
    /// </summary>
    private const int superBallScore = 5;
    /// <summary>
    /// Frames a new row takes to rise; 8 steps of unit * riseStep = 8 * 7.125 = 57 units per row.
    /// </summary>
    private const int smoothCount = 8;

    public Sprite[] spriteBt;

    Color colSuper = new Color(1, 0.105882354f, 0.105882354f);
    List<BallCtrl> ball = new List<BallCtrl>();
    List<GeoCtrl> geolist = new List<GeoCtrl>();
    List<ZoomCtrl> zoomList = new List<ZoomCtrl>();
    _State nState;

    /// <summary>
    /// Count of rows created so far; it sets row parity, number growth, zoom rows and the age
    /// checks for game over.
    /// </summary>
    int LineNum;
    Transform GeoRoot;
    GameObject[] prefabs = new GameObject[4];
    GameObject prefabBall;
    Rigidbody2D ballRig;
    Transform trsArr, trsDot;
    Button BtReplay;
    float oldX;
    GameObject prefabZoom1, prefabZoom2;
    GameObject line;
    /// <summary>
    /// Balls back since the last volley; OneBallEnd compares it with ball.Count.
    /// </summary>
    int backBall = 0;

    public GameObject gate0, gate1;
    /// <summary>
    /// Ball that fires next. It is set by OneBallReady or by the fallback in DoFire, and cleared
    /// after each shot.
    /// </summary>
    BallCtrl readyToFire;

    Text scoreT, scoreR, scoreL, txtAdd;
    Text curScore, bestScore;

    /// <summary>
    /// Only lineY[0] is read in this code; it is the y at which every new row is spawned.
    /// </summary>
    float[] lineY = new float[8];

    /// <summary>
    /// nScoreR is this run's score; nScoreL is the gold shown, equal to nScoreLPrev plus one gold
    /// per 5 points of nScoreR.
    /// </summary>
    int nScoreL, nScoreR;
    int nScoreLPrev, nBestScore;
	int nScoreT = 1;

	/// <summary>
	/// -1 means no pending timer for the speed-up button.
	/// </summary>
	float fireEndTime = -1;

    Image[] dot;

    Button BtB1, BtB2, BtB3, BtB4;
    Image ImgB1, ImgB2, ImgB3, ImgB4;
    Image ImgB1Dot, ImgB2Dot, ImgB3Dot, ImgB4Dot;
    Text TxtB1, TxtB2, TxtB3, TxtB4;
    Text TxtB1Content, TxtB2Content, TxtB3Content, TxtB4Content;
    /// <summary>
    /// Price tables for buttons 1 to 3, indexed by purchase count and capped at 9.
    /// </summary>
    int[] sub1 = new int[10];
    int[] sub2 = new int[10];
    int[] sub3 = new int[10];
    Button BtFlash;
    int nBuyBall = 0, nBuySize = 0, nBuySuper = 0, nBuyFreeCoin = 0;
	float riseStep = 0.0475f;

	public static bool bShowCollect = true;
	GameObject collect;
    static public GameCtrl gameCtrl;

	/// <summary>
	/// Returns the static instance set in Start, or null before any Start has run.
	/// </summary>
	public static GameCtrl GetGameCtrl(){
		return gameCtrl;
	}

    void Start () {
        // Only the first instance becomes the static reference. After a scene reload the old one
        // is destroyed and compares equal to null, so the new one takes its place.
        if (gameCtrl == null)
        {
			gameCtrl = this;
        }
        Application.targetFrameRate = 60;
        nState = _State.Ready;
        // Prices grow geometrically and truncate at each step: sub1 gives 60, 78, 101, 131; sub2
        // gives 80, 120, 180, 270; sub3 gives 350, 525, 787. The tables must be filled before the
        // EnableBt calls below, which read them.
        sub1[0] = 60;
        sub2[0] = 80;
        sub3[0] = 350;
        for (int i = 1; i < 10; i++)
        {
            sub1[i] = (int)(sub1[i - 1] * 1.3f);
            sub2[i] = (int)(sub2[i - 1] * 1.5f);
            sub3[i] = (int)(sub3[i - 1] * 1.5f);
        }

        for (int i = 0; i < lineY.Length; i++)
        {
            lineY[i] = i * unit;
        }

        // The scene ball is the template. One clone is made while it is still active, so the first
        // ball starts live and ready; the template is then disabled, and every later Instantiate
        // must call SetActive(true).
        prefabBall = transform.FindChild("ball").gameObject;
        GameObject obj = Instantiate(prefabBall);
        obj.name = "ball";
        obj.transform.SetParent(this.transform);
        readyToFire = obj.GetComponent<BallCtrl>();
        ball.Add(readyToFire);

        prefabBall.SetActive(false);

        BtB1 = GameObject.Find("Canvas/BtB1").GetComponent<Button>();
        BtB2 = GameObject.Find("Canvas/BtB2").GetComponent<Button>();
        BtB3 = GameObject.Find("Canvas/BtB3").GetComponent<Button>();
        BtB4 = GameObject.Find("Canvas/BtB4").GetComponent<Button>();
        BtFlash = GameObject.Find("Canvas/BtFlash").GetComponent<Button>();
        BtB1.onClick.AddListener(() => OnBtB1());
        BtB2.onClick.AddListener(() => OnBtB2());
        BtB3.onClick.AddListener(() => OnBtB3());
        BtB4.onClick.AddListener(() => OnBtB4());
        BtFlash.onClick.AddListener(() => OnBtFlash());

        ImgB1 = BtB1.transform.GetComponent<Image>();
        ImgB2 = BtB2.transform.GetComponent<Image>();
        ImgB3 = BtB3.transform.GetComponent<Image>();
        ImgB4 = BtB4.transform.GetComponent<Image>();
        ImgB1Dot = BtB1.transform.FindChild("dot").GetComponent<Image>();
        ImgB2Dot = BtB2.transform.FindChild("dot").GetComponent<Image>();
        ImgB3Dot = BtB3.transform.FindChild("dot").GetComponent<Image>();
        ImgB4Dot = BtB4.transform.FindChild("dot").GetComponent<Image>();

        TxtB1 = BtB1.transform.FindChild("num").GetComponent<Text>();
        TxtB2 = BtB2.transform.FindChild("num").GetComponent<Text>();
        TxtB3 = BtB3.transform.FindChild("num").GetComponent<Text>();
        TxtB4 = BtB4.transform.FindChild("num").GetComponent<Text>();
        TxtB1Content = BtB1.transform.FindChild("content").GetComponent<Text>();
        TxtB2Content = BtB2.transform.FindChild("content").GetComponent<Text>();
        TxtB3Content = BtB3.transform.FindChild("content").GetComponent<Text>();
        TxtB4Content = BtB4.transform.FindChild("content").GetComponent<Text>();

        // All four buy buttons start greyed; DetectScoreL below enables them once saved gold is
        // loaded.
        EnableBt1(false);
        EnableBt2(false);
        EnableBt3(false);
        EnableBt4(false);
        BtFlash.gameObject.SetActive(false);

        scoreT = GameObject.Find("Canvas/TextT").GetComponent<Text>();
		scoreL = GameObject.Find("Canvas/TextL").GetComponent<Text>();
        scoreR = GameObject.Find("Canvas/TextR").GetComponent<Text>();
        scoreT.text = "1";

        BtReplay = GameObject.Find("Canvas/BtReplay").GetComponent<Button>();
        curScore = BtReplay.transform.FindChild("CurScore").GetComponent<Text>();
        bestScore = BtReplay.transform.FindChild("BestScore").GetComponent<Text>();
        BtReplay.onClick.AddListener(() => OnBtReplay());
        BtReplay.gameObject.SetActive(false);

        txtAdd = GameObject.Find("Canvas/TextAdd").GetComponent<Text>();

        trsArr = GameObject.Find("Canvas/objArr").transform;
        trsDot = GameObject.Find("Canvas/objArr/dot").transform;
        dot = trsDot.GetComponentsInChildren<Image>();
        // Lays the aim dots in a column, 80 units apart, below the first dot.
        for (int i = 0; i < dot.Length; i++)
        {
            dot[i].transform.localPosition = dot[0].transform.localPosition + new Vector3(0, -80 * i, 0);
        }

        GeoRoot = GameObject.Find("Canvas/root").transform;
        prefabs[0] = GeoRoot.FindChild("geo1").gameObject;
        prefabs[1] = GeoRoot.FindChild("geo2").gameObject;
        prefabs[2] = GeoRoot.FindChild("geo3").gameObject;
        prefabs[3] = GeoRoot.FindChild("geo4").gameObject;

        prefabZoom1 = GeoRoot.FindChild("Zoom1").gameObject;
        prefabZoom2 = GeoRoot.FindChild("Zoom2").gameObject;

        // lineY[0] must be set before Init, because CreateLine places rows at this y, 130 below
        // the geo1 template.
        lineY[0] = prefabs[0].transform.localPosition.y - 130f;

        // Init runs before the templates are deactivated below, so its rows clone active
        // templates.
        Init();

        line = GameObject.Find("Canvas/line");
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetActive(false);
        }
        prefabZoom1.SetActive(false);
        prefabZoom2.SetActive(false);
        trsArr.gameObject.SetActive(false);

        gate0 = GameObject.Find("root/colls/gate0");
        gate1 = GameObject.Find("root/colls/gate1");
        gate1.SetActive(false);

        // Missing keys are written as 0, so later reads and saves find them.
        if (PlayerPrefs.HasKey("GoldNum")) 
        {
            nScoreLPrev = PlayerPrefs.GetInt("GoldNum");
			nScoreL = nScoreLPrev;
			scoreL.text = nScoreL.ToString();
        }
        else
        {
            PlayerPrefs.SetInt("GoldNum", 0);
        }
        if (PlayerPrefs.HasKey("BuyFreeCoin")) 
        {
            nBuyFreeCoin = PlayerPrefs.GetInt("BuyFreeCoin");
        } 
        else 
        {
            PlayerPrefs.SetInt("BuyFreeCoin", 0);
        }
        if (PlayerPrefs.HasKey("BestScore")) 
        {
            nBestScore = PlayerPrefs.GetInt("BestScore");
        }
        else
        {
            PlayerPrefs.SetInt("BestScore", 0);
        }
		// Enables whichever buy buttons the restored gold can afford.
		DetectScoreL();

        LorbetraSdkUtil.GetInstance().CreateAd(AdPosition.BannerHome.ToString(), null);
    }

    // Create the initial lines
    void Init()
    {
        // With bSmooth false, CreateLine never yields, so each StartCoroutine runs a whole row to
        // completion in turn. The rows rise without animation, and no game-over check is made.
        StartCoroutine(CreateLine(false));
		StartCoroutine(CreateLine(false));
		StartCoroutine(CreateLine(false));
    }

    /// <summary>
    /// Builds one row at lineY[0], then raises every block and zoom by 57 units. When bSmooth is
    /// true the rise takes 8 frames, and afterwards any item 7 rows old shakes as a warning and any
    /// item 8 rows old ends the game.
    /// </summary>
    IEnumerator CreateLine(bool bSmooth = true)
    {

        // Rows alternate: even rows have 6 slots and odd rows have 5 slots shifted half a unit.
        // Slot x = (pos - 2.5 + 0.5 * odd) * 150, so an even row spans -375 to 375 and an odd row
        // spans -300 to 300.
        int oddLine = LineNum % 2;
        int geoCount;
        int[] randPos;
        if (oddLine == 0)
        {
            // The integer Random.Range excludes its upper bound, so an even row gets 1 to 5 blocks
            // and an odd row gets 1 to 4, always leaving at least one free slot.
            geoCount = UnityEngine.Random.Range(1, 6);
            randPos = randArr(6);
        }
        else
        {
            geoCount = UnityEngine.Random.Range(1, 5);
            randPos = randArr(5);
        }
        // C# integer division truncates, so LineNum 0, 1 and 2 all give 0; 3 and 4 give 1; 5 gives
        // 2.
        int addNum = (LineNum - 1) / 2;		//add ++ every 2 lines
        for (int i = 0; i < geoCount; i++)
        {
            GameObject obj = Instantiate(prefabs[UnityEngine.Random.Range(0, prefabs.Length)]);
            obj.SetActive(true);
            GeoCtrl geo = obj.GetComponent<GeoCtrl>();
            geo.transform.SetParent(GeoRoot);
            geo.transform.localScale = Vector3.one;

            geolist.Add(geo);
            geo.LineNo = LineNum;
            geo.PosNo = i;
            geo.transform.localPosition = new Vector3((randPos[i] - 2.5f + oddLine * 0.5f) * unit, lineY[0], 0);
            if (i < 10)
            {
				// For addNum 0 the range is -10 to 9; any result of 0 or less becomes 1 or 2, so a
				// block never starts at zero or below.
				int num = UnityEngine.Random.Range(- 10 + 10 * addNum, 10 + 10 * addNum);
				if (num <= 0) {
					num = UnityEngine.Random.Range (1, 3);
				}
                geo.SetNum(num);
            }
            else
            {
				int num = UnityEngine.Random.Range(- 10 + 5 * LineNum, 10 + 5 * LineNum);
                geo.SetNum(num);
            }
        }

        // Rows with LineNum 1, 4, 7 and so on also get one zoom item: zoom1 with a 1-in-5 chance,
        // otherwise zoom2.
        if (LineNum % 3 == 1)
        {
            if (UnityEngine.Random.Range(0, 5) == 0)
            {
                //create zoom
                GameObject obj = Instantiate(prefabZoom1);
                obj.SetActive(true);
                obj.transform.SetParent(GeoRoot);
                obj.transform.localScale = Vector3.one;
                obj.name = "zoom1";

                // geoCount is at most 5 on even rows and 4 on odd rows, so randPos[geoCount] is
                // always a slot no block in this row took.
                obj.transform.localPosition = new Vector3((randPos[geoCount] - 2.5f + oddLine * 0.5f) * unit, lineY[0], 0);
                ZoomCtrl zoom = obj.AddComponent<ZoomCtrl>();
                zoom.LineNo = LineNum;
                zoomList.Add(zoom);
            }
            else
            {
                GameObject obj = Instantiate(prefabZoom2);
                obj.SetActive(true);
                obj.transform.SetParent(GeoRoot);
                obj.transform.localScale = Vector3.one;
                obj.name = "zoom2";

                obj.transform.localPosition = new Vector3((randPos[geoCount] - 2.5f + oddLine * 0.5f) * unit, lineY[0], 0);
                ZoomCtrl zoom = obj.AddComponent<ZoomCtrl>();
                zoom.LineNo = LineNum;
                zoomList.Add(zoom);
            }
        }
        // LineNum is raised before the age checks, so a block created in this call has an age of
        // 1.
        LineNum++;
		for(int j=0;j< smoothCount; j++){
			for (int i = 0; i < geolist.Count; i++)
			{
				geolist[i].transform.Translate(0, unit*riseStep, 0, Space.Self);
			}
			for (int i = 0; i < zoomList.Count; i++)
			{
				zoomList[i].transform.Translate(0, unit*riseStep, 0, Space.Self);
			}
			// Without the per-frame yield, the whole rise happens in one frame.
			if (bSmooth){
				yield return new WaitForEndOfFrame();
			}  
		} 
        if (bSmooth)
        {
            bool bShake = false;
            bool bGameOver = false;
            for (int i = 0; i < geolist.Count; i++)
            {
                // An age of 8 means the item has risen through 8 rows.
                if (LineNum - geolist[i].LineNo == 8)
                {
                    bGameOver = true;
                }
                else if (LineNum - geolist[i].LineNo == 7)
                {
                    bShake = true;
                    geolist[i].gameObject.AddComponent<shake>();
                }
            }
            for (int i = 0; i < zoomList.Count; i++)
            {
                if (LineNum - zoomList[i].LineNo == 8)
                {
                    bGameOver = true;
                }
                else if (LineNum - zoomList[i].LineNo == 7)
                {
                    bShake = true;
                    zoomList[i].gameObject.AddComponent<shake>();
                }
            }
            if (bShake)
            {
                SoundCtrl.GetSound().PlayShake();
            }
            if (bGameOver)
            {
                // At game over every block shakes; the check skips blocks that already got a shake
                // component at age 7.
                for (int i = 0; i < geolist.Count; i++)
                {
                    if (geolist[i].GetComponent<shake>() == null)
                    {
                        geolist[i].gameObject.AddComponent<shake>();
                    }
                }
                SoundCtrl.GetSound().PlayGameOverShake();

                GameOver();
            }
        }
    }


    #region control

    // Generate a random array
    int[] randArr(int count)
    {
        // Each index is inserted at a random spot in the list, which yields a shuffled 0..count-1.
        // For example, count 3 might produce [2, 0, 1]; the caller uses the first geoCount entries
        // as block slots and the next one as the zoom slot.
        List<int> a = new List<int>();
        for (int i = 0; i < count; i++)
        {
            a.Insert(UnityEngine.Random.Range(0, a.Count + 1), i);
        }
        return a.ToArray();
    }

    void Update()
    {
        // bShowCollect starts true and is static, so all input stays blocked until it is set
        // false.
        if (bShowCollect || nState == _State.GameOver)
        {
            return;
        }

		// Once the volley is out, the speed-up button appears after 6 real seconds. fireEndTime is
		// reset to -1 so this happens once per volley.
		if (nState == _State.FireEnd || nState == _State.BallBack) 
		{
			if (fireEndTime != -1)
			{
				if (Time.realtimeSinceStartup - fireEndTime >= GameCtrl.timeDelay)
				{
                    BtFlash.gameObject.SetActive(true);
					fireEndTime = -1;
				}
			}
		}

        // The enum order matters: FireEnd, BallBack and GameOver all come after FireBegin, so no
        // aiming input is read while balls are in flight.
        if (nState >= _State.FireEnd){
			return;
		}

        // While Ready, touches in the bottom 15.9% of the screen are ignored and do not start
        // aiming.
        if (nState == _State.Ready && Input.mousePosition.y < 0.15912208f * Screen.height)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) && nState == _State.Ready)
        {
            oldX = Input.mousePosition.x;
            nState = _State.Rotate;
            line.SetActive(false);
            trsArr.gameObject.SetActive(true);
            trsArr.eulerAngles = Vector3.zero;
        }
        if (Input.GetMouseButton(0) && nState == _State.Rotate)
        {
            float deltaX = Input.mousePosition.x - oldX;
            // Euler z lies in 0..360. The turn is applied only when the predicted angle stays
            // above 280 or below 80, which keeps the arrow within about 80 degrees either side of
            // straight up.
            if (trsArr.eulerAngles.z + deltaX * 0.5f > 280 || trsArr.eulerAngles.z + deltaX * 0.5f < 80)
            {
                trsArr.Rotate(0, 0, deltaX * 0.3f);
                oldX = Input.mousePosition.x;
            }
            // The dots shrink as the aim tilts: up.x = 0 gives scale 1, and up.x = 1 gives
            // cos(pi/2) * 0.5 + 0.5 = 0.5.
            var dotScale = Mathf.Cos(trsArr.up.x * Mathf.PI * 0.5f) * 0.5f + 0.5f;
            trsDot.localScale = new Vector3(dotScale, dotScale, dotScale);
        }
        
        if (Input.GetMouseButtonUp(0) && nState == _State.Rotate)
        {
            nState = _State.FireBegin;
            fire();
        }
    }

	/// <summary>
	/// Spawns a ball won during play at _pos, waits 0.1 s, then launches it upward as an in-flight
	/// ball, so OneBallEnd must see it come back. It also floats a "+1" or "+2" label up from _pos2
	/// while fading it out over 52 frames.
	/// </summary>
	public IEnumerator CreateOneBall(Vector3 _pos,Vector3 _pos2, bool big = false)
	{
		GameObject obj = Instantiate(prefabBall);
		obj.SetActive(true);
    	obj.name = "ball";
    	obj.transform.SetParent(this.transform);
		obj.transform.localPosition = _pos;
		yield return new WaitForSeconds(0.1f);

		BallCtrl ba = obj.GetComponent<BallCtrl>();
		ba.rig.isKinematic = false;
		ba.state = 1;
    	// The id is the index the ball will have in the list once it is added below.
    	ba.id = ball.Count;
        ba.bReady = false;
        ba.rig.AddForce(new Vector2(0, 70000));
		ball.Add(ba);
		if (big){
			ba.ZoomBig();
		}
		
        // The total is summed again rather than incremented, so enlarged and super balls count
        // their full ballType.
        nScoreT = 0;
        for (int i = 0; i < ball.Count; i++)
        {
            nScoreT += ball[i].ballType;
        }
        scoreT.text = nScoreT.ToString();

        _pos2.y += 60f;
		if (big){
			txtAdd.text = "+2";
		}else{
			txtAdd.text = "+1";
		}
		txtAdd.transform.position = _pos2;
        txtAdd.color = new Color32(255, 255, 255, 255);
		// Alpha runs 255 down to 0 in steps of 5 (5 * 51 = 255), and the label rises one unit per
		// frame.
		for (int i = 51; i >= 0; i--)
		{
			txtAdd.transform.Translate(0,1,0);
			txtAdd.color = new Color32(255, 255, 255, (byte)(5 * i));
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Adds a bought ball. Before FireEnd it drops in at the top as a ready ball that will join the
	/// next volley. Once the volley is out, it is placed at a fixed point and pushed opposite the
	/// aim, and it counts as in flight so OneBallEnd waits for it.
	/// </summary>
	public IEnumerator BuyOneBall(bool bSuper = false)
	{
		GameObject obj = Instantiate(prefabBall);
		obj.SetActive(true);
    obj.name = "ball";
		obj.transform.SetParent(this.transform);
		if (nState < _State.FireEnd){
			obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(200, 210), unit*5.0f, 0);
		}else{
			obj.transform.localPosition = new Vector3(205.6f, 518f, 0);
        }
        yield return new WaitForSeconds(0.1f);

        BallCtrl ba = obj.GetComponent<BallCtrl>();
        ba.rig.isKinematic = false;
        // Layer, state, trail and bReady mark a ball as waiting (layer 10, bReady true) or flying
        // (layer 8, bReady false); OneBallEnd counts only balls whose bReady is false.
        if (nState < _State.FireEnd) {
            ba.state = 0;
            obj.layer = 10;
            ba.trail.enabled = false;
            ba.bReady = true;
        } 
        else {
            ba.state = 1;
            obj.layer = 8;
            ba.trail.enabled = true;
            ba.bReady = false;
        }
        ba.id = ball.Count;

        if (bSuper)
        {
            // The super colour is written into the trail material, not into a per-ball copy.
            ba.transform.localScale = new Vector3(15, 15, 1);
            ba.trail.startWidth = 23;
            ba.render.color = colSuper;
            ba.trail.material.color = colSuper;
            ba.ballType = superBallScore;
        }

        if (nState >= _State.FireEnd)
        {
            ba.rig.AddForce(trsArr.up * -60000);
        }
        ball.Add(ba);

        nScoreT = 0;
        for (int i = 0; i < ball.Count; i++)
        {
            nScoreT += ball[i].ballType;
        }
        scoreT.text = nScoreT.ToString();

		if (nState < _State.FireEnd) {
			txtAdd.transform.position = Camera.main.WorldToScreenPoint (obj.transform.position) + new Vector3 (0, -60f, 0);
		} else {
			txtAdd.transform.position = Camera.main.WorldToScreenPoint (obj.transform.position) + new Vector3 (0, 60f, 0);
		}
				
		// The label fades in to alpha 250, then fades out from 255 to 0.
		for (int i = 0; i < 51; i++)
		{			
			txtAdd.color = new Color32(255, 255, 255, (byte)(5 * i));
			yield return new WaitForEndOfFrame();
		}

		for (int i = 51; i >= 0; i--)
		{			
			txtAdd.color = new Color32(255, 255, 255, (byte)(5 * i));
			yield return new WaitForEndOfFrame();
		}
	}

    // 射击
    void fire()
    {
        trsArr.gameObject.SetActive(false);
        StartCoroutine(DoFire());
    }
    IEnumerator DoFire()
    {
        // count is taken once, so a ball bought during the volley is not fired by this loop.
        gate1.SetActive(true);
        int count = ball.Count;
        for (int i = 0; i < count; i++)
        {
            // Every ball moves to layer 11 before firing; OneBallReady and the fallback below move
            // the next shooter to layer 8.
            ball[i].gameObject.layer = 11;
        }
        for (int i = 0; i < count; i++)
        {
            int j = 0;
            // Waits up to 100 frames for OneBallReady to supply a ball. After that it takes the
            // first ball not in state 1 and fires it without waiting further.
            while (readyToFire == null)
            {
                j++;
                if (j > 100)
                {
                    for (int k = 0; k < ball.Count; k++)
                    {
                        if (ball[k].state != 1)
                        {
                            ball[k].gameObject.layer = 8;
                            readyToFire = ball[k];
                            break;
                        }
                    }
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
			SoundCtrl.GetSound().PlayBallFire();
			gate0.SetActive(false);
            readyToFire.Fire(trsArr.up);
            readyToFire = null;
            // A 0.05 s gap between shots spreads the balls into a stream.
            yield return new WaitForSeconds(0.05f);
        }
		nState = _State.FireEnd;
		gate0.SetActive(true);
		// Marks the volley as finished for the 6-second speed-up timer in Update.
		fireEndTime = Time.realtimeSinceStartup;
    }

    #endregion
    

    /// <summary>
    /// The bReady guard stops a ball from being counted twice. When the count reaches the number of
    /// balls, normal speed returns, gold and best score are saved, prices are checked again and a
    /// new row rises; that row can trigger GameOver, which replaces the Ready state set at the end.
    /// </summary>
    public void OneBallEnd(BallCtrl back)
    {
        if (back.bReady == false)
        {
            back.bReady = true;
            nState = _State.BallBack;
            backBall++;

            if (backBall >= ball.Count)
            {
                // Undoes any speed-up from OnBtFlash.
                Time.timeScale = 1;
                BtFlash.gameObject.SetActive(false);
				fireEndTime = -1;
                for (int i = 0; i < ball.Count; i++)
                {
                    ball[i].gameObject.layer = 10;
                    ball[i].ChangeColor(0);
                }
                gate0.SetActive(false);
                PlayerPrefs.SetInt("GoldNum", nScoreL);
                if (nBestScore < nScoreR)
                {
                    nBestScore = nScoreR;
                    PlayerPrefs.SetInt("BestScore", nBestScore);
                }
				DetectScoreL();
                StartCoroutine(CreateLine());
                backBall = 0;
                // Runs after StartCoroutine has returned at the first frame of the rise, so a game
                // over found by CreateLine overwrites this Ready state.
                nState = _State.Ready;
            }
        }
    }

    /// <summary>
    /// Makes this ball the next shooter for the wait loop in DoFire and closes gate0.
    /// </summary>
    public void OneBallReady(BallCtrl obj)
    {
        obj.gameObject.layer = 8;
        readyToFire = obj;
        gate0.SetActive(true);
    }

    public void DestroyOneShap(GeoCtrl obj)
    {
        geolist.Remove(obj);
    }

    public void DestroyOneZoom(ZoomCtrl obj)
    {
        zoomList.Remove(obj);
    }


    public void AddScore(int add)
    {
        nScoreR += add;
        scoreR.text = "" + nScoreR;
        // Gold is the base plus one per 5 points, truncated: with a base of 40 and a score of 12,
        // gold shows 42.
        nScoreL = nScoreLPrev + nScoreR / 5;
        print(nScoreL);
        scoreL.text = "" + nScoreL;
    }

    public void OneBallChange()
    {
        nScoreT++;
        scoreT.text = "" + nScoreT;
    }

    void GameOver()
    {
        print("GameOver");
        nState = _State.GameOver;

        SoundCtrl.GetSound().PlayGameOver();
        Handheld.Vibrate();
        if (nBestScore < nScoreR)
        {
            nBestScore = nScoreR;
            PlayerPrefs.SetInt("BestScore", nBestScore);
        }
        // The label text is the best-score caption followed by the number.
        bestScore.text = "最高分数 " + nBestScore.ToString();
        StartCoroutine(AnimAddScore());
    }

    /// <summary>
    /// Waits 1.5 s, then counts the score display up in 50 frames; with nScoreR = 7 the step is
    /// 0.14, so early frames show 0. The exact score is written at the end to cover truncation.
    /// </summary>
    IEnumerator AnimAddScore()
    {
        yield return new WaitForSeconds(1.5f);
        BtReplay.gameObject.SetActive(true);
        SoundCtrl.GetSound().PlayScoreAdd();
        curScore.text = "0";
        float step = (float)nScoreR / 50;
        for (int i = 1; i < 51; i++)
        {
            curScore.text = "" + (int)(step * i);
            yield return new WaitForEndOfFrame();
        }
        curScore.text = "" + nScoreR;
        SoundCtrl.GetSound().StopPlayScoreAdd();
    }

    void OnBtReplay()
    {
        SoundCtrl.GetSound().PlayReplay();
        // Reloading the scene creates a fresh GameCtrl whose Start restores gold and best score
        // from PlayerPrefs.
        SceneManager.LoadScene("main");

        LorbetraSdkUtil.GetInstance().CreateAd(AdPosition.NextLevel.ToString(), null);
    }

    /// <summary>
    /// Collected gold goes into the base and is saved at once, so it is not tied to this run's
    /// score bonus.
    /// </summary>
    public void AddCollectGold(int nNum)
    {
        nScoreLPrev += nNum;
        PlayerPrefs.SetInt("GoldNum", nScoreLPrev);
		nScoreL = nScoreLPrev;
		scoreL.text = nScoreL.ToString();
    }

    /// <summary>
    /// Enables each buy button when nScoreL reaches its current price. Button 2 also needs at least
    /// one ball of ballType 1 to enlarge. Button 4 costs 50 * 1.2^n truncated: 50, 60, 72, 86 for n
    /// = 0 to 3.
    /// </summary>
    void DetectScoreL()
    {
        if (nScoreL >= sub1[nBuyBall])
        {
            EnableBt1(true);
        }
        else
        {
            EnableBt1(false);
        }
        if (nScoreL >= sub2[nBuySize])
        {
            bool find = false;
            for (int i = 0; i < ball.Count; i++)
            {
                if (ball[i].ballType == 1)
                {
                    find = true;
                    break;
                }
            }
            if (find)
            {
                EnableBt2(true);
            }
            else
            {
                EnableBt2(false);
            }
        }
        else
        {
            EnableBt2(false);
        }
        if (nScoreL >= sub3[nBuySuper])
        {
            EnableBt3(true);
        }
        else
        {
            EnableBt3(false);
        }
        if (nScoreL >= (int)(50 * Mathf.Pow(offlineBase, nBuyFreeCoin)))
        {
            EnableBt4(true);
        }
        else
        {
            EnableBt4(false);
        }
    }

    void OnBtB1()
    {
        // Blocked while balls are being fired; DoFire counted the balls before the loop.
        if (nState == _State.FireBegin)
        {
            return;
        }
		SoundCtrl.GetSound().PlayBuyGold();
        StartCoroutine(BuyOneBall());
		// The price is taken from the base, so the run's score bonus is kept on top. The index is
		// capped at 9, and after that every purchase costs sub1[9].
		nScoreLPrev -= sub1[nBuyBall];
        nBuyBall++;
        if (nBuyBall > 9)
            nBuyBall = 9;
        nScoreL = nScoreLPrev + nScoreR / 5;
        scoreL.text = nScoreL.ToString();

        // The saved gold is the displayed total, bonus included.
        PlayerPrefs.SetInt("GoldNum", nScoreL);
        DetectScoreL();
    }
    void OnBtB2()
    {
        SoundCtrl.GetSound().PlayBuyGold();
        // Enlarges only the first normal ball; DetectScoreL keeps this button greyed when there is
        // none.
        for (int i = 0; i < ball.Count; i++)
        {
            if (ball[i].ballType == 1)
            {
                ball[i].ZoomBig();
                break;
            }
        }

        nScoreT = 0;
        for (int i = 0; i < ball.Count; i++)
        {
            nScoreT += ball[i].ballType;
        }
        scoreT.text = nScoreT.ToString();

        nScoreLPrev -= sub2[nBuySize];
        nBuySize++;
        if (nBuySize > 9)
            nBuySize = 9;
        nScoreL = nScoreLPrev + nScoreR / 5;
        scoreL.text = nScoreL.ToString();

        PlayerPrefs.SetInt("GoldNum", nScoreL);
        DetectScoreL();
    }
    void OnBtB3()
    {
        if (nState == _State.FireBegin)
        {
            return;
        }
        SoundCtrl.GetSound().PlayBuyGold();
        StartCoroutine(BuyOneBall(true));
        nScoreLPrev -= sub3[nBuySuper];
        nBuySuper++;
        if (nBuySuper > 9)
            nBuySuper = 9;
        nScoreL = nScoreLPrev + nScoreR / 5;
        scoreL.text = nScoreL.ToString();

        PlayerPrefs.SetInt("GoldNum", nScoreL);
        DetectScoreL();
    }
    void OnBtB4()
    {
        SoundCtrl.GetSound().PlayBuyGold();
        // The price is read before the count goes up, and the count is saved at once, so the next
        // session's price continues from it.
        nScoreLPrev -= (int)(50 * Mathf.Pow(offlineBase, nBuyFreeCoin));
        PlayerPrefs.SetInt("BuyFreeCoin", ++nBuyFreeCoin);
        nScoreL = nScoreLPrev + nScoreR / 5;
        scoreL.text = nScoreL.ToString();

        PlayerPrefs.SetInt("GoldNum", nScoreL);
        DetectScoreL();
    }

    /// <summary>
    /// Each EnableBt method sets the Button's enabled flag, swaps between spriteBt[1] (on) and
    /// spriteBt[0] (off), shows or hides the dot, and shows the current price either way.
    /// </summary>
    void EnableBt1(bool bEnable)
    {
        if (bEnable)
        {
            BtB1.enabled = true;
            ImgB1.sprite = spriteBt[1];
            ImgB1Dot.gameObject.SetActive(true);
            TxtB1.text = sub1[nBuyBall].ToString();
            TxtB1.color = Color.white;
            TxtB1Content.color = Color.white;
        }
        else
        {
            BtB1.enabled = false;
            ImgB1.sprite = spriteBt[0];
            ImgB1Dot.gameObject.SetActive(false);
            TxtB1.text = sub1[nBuyBall].ToString();
            TxtB1.color = Color.gray;
            TxtB1Content.color = Color.gray;
        }
    }
    void EnableBt2(bool bEnable)
    {
        if (bEnable)
        {
            BtB2.enabled = true;
            ImgB2.sprite = spriteBt[1];
            ImgB2Dot.gameObject.SetActive(true);
            TxtB2.text = sub2[nBuySize].ToString();
            TxtB2.color = Color.white;
            TxtB2Content.color = Color.white;
        }
        else
        {
            BtB2.enabled = false;
            ImgB2.sprite = spriteBt[0];
            ImgB2Dot.gameObject.SetActive(false);
            TxtB2.text = sub2[nBuySize].ToString();
            TxtB2.color = Color.gray;
            TxtB2Content.color = Color.gray;
        }
    }
    void EnableBt3(bool bEnable)
    {
        if (bEnable)
        {
            BtB3.enabled = true;
            ImgB3.sprite = spriteBt[1];
            ImgB3Dot.gameObject.SetActive(true);
            TxtB3.text = sub3[nBuySuper].ToString();
            TxtB3.color = Color.white;
            TxtB3Content.color = Color.white;
        }
        else
        {
            BtB3.enabled = false;
            ImgB3.sprite = spriteBt[0];
            ImgB3Dot.gameObject.SetActive(false);
            TxtB3.text = sub3[nBuySuper].ToString();
            TxtB3.color = Color.gray;
            TxtB3Content.color = Color.gray;
        }
    }
    void EnableBt4(bool bEnable)
    {
        if (bEnable)
        {
            BtB4.enabled = true;
            ImgB4.sprite = spriteBt[1];
            ImgB4Dot.gameObject.SetActive(true);
            TxtB4.text = ((int)(50 * Mathf.Pow(offlineBase, nBuyFreeCoin))).ToString();
            TxtB4.color = Color.white;
            TxtB4Content.color = Color.white;
        }
        else
        {
            BtB4.enabled = false;
            ImgB4.sprite = spriteBt[0];
            ImgB4Dot.gameObject.SetActive(false);
            TxtB4.text = ((int)(50 * Mathf.Pow(offlineBase, nBuyFreeCoin))).ToString();
            TxtB4.color = Color.gray;
            TxtB4Content.color = Color.gray;
        }
    }

	/// <summary>
	/// Speeds up play fourfold until OneBallEnd sees every ball back and restores Time.timeScale to
	/// 1.
	/// </summary>
	void OnBtFlash()
	{
        BtFlash.gameObject.SetActive(false);
        Time.timeScale = speedScale;
	}
}
