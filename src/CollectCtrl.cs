/*
 * Shows the offline coin reward panel and grants it on a button press. Start computes the reward
 * from the play time saved in PlayerPrefs, or offers 100 coins on a first run. The button adds the
 * coins, saves the time and runs a 30-frame close. On closing, or with nothing to give, the panel
 * clears GameCtrl.bShowCollect and destroys itself; a closed panel also requests an offline-reward
 * ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class CollectCtrl : MonoBehaviour {

	private Text title;
	private Text goldNum;
	private Button BtCollect;
	private Transform image;

	private int nCollectGold;


	// Use this for initialization
	void Start () {

		//初始化UI
		title = transform.FindChild("logo2/title").GetComponent<Text>();
		image = transform.FindChild("logo2");
		goldNum = transform.FindChild("logo2/goldNum").GetComponent<Text>();
		BtCollect = transform.FindChild("logo2/BtCollect").GetComponent<Button>();
		BtCollect.onClick.AddListener(() => {
			OnBtCollect();
		});

		//读取游戏记录
		if (PlayerPrefs.HasKey("PlayDate"))
		{
			string lastDate = PlayerPrefs.GetString("PlayDate");       //上次游戏时间
			DateTime lastTime = DateTime.Parse(lastDate);           //上次游戏时间类型
			TimeSpan ts = DateTime.Now - lastTime;              //离开游戏时间

			int nBuyFreeCoin = PlayerPrefs.GetInt("BuyFreeCoin");    //手动购买的金币次数
			// Only whole hours count: with BuyFreeCoin at 2 and 3.7 hours away, (6 + 2) * 3 = 24
			// coins.
			nCollectGold = (6 + nBuyFreeCoin) * (int)ts.TotalHours;       //每小时领取金币个数

			print(nBuyFreeCoin + "X" + ts.Hours);

			goldNum.text = nCollectGold.ToString();
			// Under one hour the reward is 0, so the panel removes itself at once.
			if (nCollectGold == 0)    //如果小于1不显示
			{
				GameCtrl.bShowCollect = false;
				Destroy(gameObject);
			}
		}
		else  //第一次进入，赠送100个
		{
			nCollectGold = 100;
			title.text = "登陆奖励";               //第一次获得
			goldNum.text = nCollectGold.ToString();
		}
	}

	//领取按钮
	void OnBtCollect()
	{
		//音效
		SoundCtrl.GetSound().PlayCollect();

		//增加金币
		GameCtrl.GetGameCtrl().AddCollectGold(nCollectGold);
		// The time is saved only once the coins are collected, so later visits count hours from here.
		PlayerPrefs.SetString("PlayDate", DateTime.Now.ToString());              //记录当前时间

		//图片放大还原缩小消失
		StartCoroutine(AnimClose());
	}

	IEnumerator AnimClose()
	{
		// The scale rises to 1.2 over five frames, then shrinks to 0 by the 30th.
		float[] scales = new float[]
		{
			1.01f, 1.04f, 1.08f , 1.13f , 1.2f, 1.059f , 1.03f , 0.97f ,0.93f, 0.86f,
			0.83f, 0.8f , 0.75f ,0.7f , 0.68f, 0.65f , 0.6f , 0.55f, 0.5f , 0.45f,
			0.4f , 0.35f , 0.3f , 0.25f , 0.2f , 0.15f , 0.1f , 0.02f, 0.01f, 0.0f,
		};

		for (int i = 0; i < 30; i++)
		{
			image.localScale = new Vector3(scales[i], scales[i], scales[i]);
			yield return new WaitForEndOfFrame();
		}

		GameCtrl.bShowCollect = false;

		Destroy(gameObject);
		LorbetraSdkUtil.GetInstance().CreateAd(AdPosition.OfflineReward.ToString(), null);
	}

}
