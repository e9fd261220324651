/*
 * Drives one ball through a round. It waits kinematic, is launched by Fire, hits shapes for score,
 * and gets parked above the scene when it reaches the end line or the ground trigger, telling
 * GameCtrl at each hand-off. The state field becomes 1 on launch, 2 after the bottom bounce and 3
 * at the end, and 3 turns into 4 on touching gate0 or top. Passing gate1 while bReady is set
 * resets state to 0 and reports the ball ready. Zoom blocks spawn another ball through a GameCtrl
 * coroutine.
 */
using UnityEngine;

public class BallCtrl : MonoBehaviour {
	private const int superBallScore = 5;        //超级球可连得分数

	public Rigidbody2D rig;
	public int id ;                              
	public  TrailRenderer trail;

	public SpriteRenderer render;
	public int state;				//位置状态: Waiting在上方等待 , Blocked 在板子上 , Free 碰到后自由飞翔中 , End球落到底后停止 , Gate2 碰撞到板子上方的门后
	public int ballType = 1;        //球的类型  1.普通球  2.超级球  3.扩散球  4.抓获球 5.变速球 

	Vector3 OldPos= new Vector3(205.6f,618f , 0);    //记录球的开始位置

	public bool bReady = true;         //是否在板子上

	void Start()
	{
		render = GetComponent<SpriteRenderer>();
		rig = GetComponent<Rigidbody2D>();
		rig.isKinematic = true;
		trail = GetComponent<TrailRenderer>();   //拖尾组件
	}

	//碰撞检测
	void OnCollisionEnter2D(Collision2D coll) {

		if (coll.collider.name == "shap")       //碰到几何体
		{
			SoundCtrl.GetSound().PlayHitGeo();

			//碰撞到的几何体对象
			GeoCtrl geo = coll.collider.transform.parent.GetComponent<GeoCtrl>();
			// AddScore receives ballType itself as its argument, e.g. 1 for a normal ball and 2
			// after ZoomBig.
			geo.Hit(ballType);

			GameCtrl.GetGameCtrl().AddScore(ballType);
		}
		else if (coll.collider.name == "bottom")        //碰到下方球会反弹到固定位置
		{
			// Only a ball still in flight is stopped here; any later bottom hit in state 2 does
			// nothing.
			if (state == 1)
			{
				trail.enabled = false;
				ChangeColor(1);
				gameObject.layer = 0;
				rig.velocity = Vector3.zero;
				state = 2;
			}
		}
		else if (coll.collider.name == "end")           //碰到最下方黄线
		{
			//音效
			SoundCtrl.GetSound().PlayBallEnd();

			state = 3;
			ChangeColor(1);
			trail.enabled = false;   //去掉拖尾

			bReady = false;
			gameObject.layer = 9;  //移到显示之外
			// Random.Range with ints excludes the upper bound, so x lands between 200 and 209.
			transform.localPosition = new Vector3(Random.Range(200, 210), 750, 0);  //移到场景上方一段距离

			GameCtrl.GetGameCtrl().OneBallEnd(this);  //游戏中球落地
		}
		else if (coll.collider.name == "gate0" || coll.collider.name == "top")      //当碰到地下方门2或顶部后
		{
			if (state == 3)
			{
				state = 4;    //禁止反弹
			}
		}
		else if (coll.collider.name == "zoom1")          //碰到方块1，增加一个球
		{
			//音效
			SoundCtrl.GetSound().PlayHitAdd();

			//去掉碰撞盒
			coll.collider.enabled = false;
			// The collider is disabled first so the block cannot fire a second spawn before
			// Destroy takes effect at the end of the frame.
			ZoomCtrl zoom = coll.collider.gameObject.GetComponent<ZoomCtrl>();
			GameCtrl.GetGameCtrl().DestroyOneZoom(zoom);
			Destroy(coll.collider.gameObject);    //去掉方块对象

			// The coroutine runs on this ball and gets its position and the block's world
			// position; the last argument is true for zoom1 and false for zoom2.
			StartCoroutine(GameCtrl.GetGameCtrl().CreateOneBall(transform.localPosition, coll.collider.transform.position, true));    //这个球落下方块后开始实例一个球并发射
		}
		else if (coll.collider.name == "zoom2")          //碰到方块2，变速
		{
			//音效
			SoundCtrl.GetSound().PlayHitAdd();

			//去掉碰撞盒
			coll.collider.enabled = false;
			ZoomCtrl zoom = coll.collider.GetComponent<ZoomCtrl>();
			GameCtrl.GetGameCtrl().DestroyOneZoom(zoom);
			Destroy(coll.collider.gameObject);    //去掉方块对象

			StartCoroutine(GameCtrl.GetGameCtrl().CreateOneBall(transform.localPosition, coll.collider.transform.position,false));     //一个变速球得到当前球的位置并发射
		}
	}

	//触发检测
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.name == "gate1" && bReady)   //如果球碰到球池上方的门
		{
			bReady = false;
			state = 0;
			// The body turns kinematic so it stays at OldPos until Fire hands it back to physics.
			rig.isKinematic = true;
			transform.position = OldPos;   //回到原位置
			GameCtrl.GetGameCtrl().OneBallReady(this);
		}
        
		if (coll.name == "ground")         //碰到下方复位区域
		{
			state = 3;
			ChangeColor(1);
			trail.enabled = false;   //去掉拖尾
			// Unlike the end-line path, velocity is cleared here and the ball parks at y 800
			// instead of 750.
			rig.velocity = Vector3.zero;

			bReady = false;
			gameObject.layer = 9;  //移到显示之外
			transform.localPosition = new Vector3(Random.Range(200, 210), 800, 0);  //移到场景上方一段距离

			GameCtrl.GetGameCtrl().OneBallEnd(this);  //游戏中球落地
		}
	}

	//变大
	public void ZoomBig()
	{
		ballType = 2;
		transform.localScale =new Vector3(15,15,1);
		trail.startWidth=23f;
		GameCtrl.GetGameCtrl().OneBallChange();  //超级球使红色球快速变化
	}

	//变小
	public void ZoomSmall()
	{
		ballType = 1;
		transform.localScale = new Vector3(12.6f, 12.6f, 1);
		trail.startWidth = 20f;
	}

	//开始下落
	public void Fire(Vector3 dir)
	{
		state = 1;
		trail.enabled = true;
		rig.isKinematic = false;
		gameObject.layer = 8;   //墙面层
		bReady = false;

		// The force points opposite to dir, scaled by 80000; dir (0.1, 1, 0) gives a push of
		// (-8000, -80000).
		rig.AddForce(-dir * 80000);     //dir的值实现左右偏移
	}

	//修改颜色
	public void ChangeColor(int nColor)
	{
		if (ballType == 5){       //变速球不改变颜色
			return;
		}
		if (nColor == 0){
			render.color = Color.white;     //默认白颜色
		}else{
			render.color = Color.yellow;      //黄颜色
		}
	}
}
