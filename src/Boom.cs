/*
 * Plays a burst of 20 gold quads around a point. Start clones the child Quad once into a fixed
 * pool, giving each clone a random direction. Begin then moves the effect and runs a coroutine
 * that shows, scales, pushes out and hides the pool, with bPlay true meanwhile. Start must run
 * before Begin.
 */
using UnityEngine;
using System.Collections;

public class Boom : MonoBehaviour {

	private const int  partNumGold = 20;
	public Material matGold;

	private GameObject prefab;
	private GameObject[] objPartGold = new GameObject[partNumGold];
	private Vector3 [] dirGold = new Vector3[partNumGold];
	private MeshRenderer[] meshPartGold = new MeshRenderer[partNumGold];
	private Color32 colGold;
	public bool bPlay;

	// Use this for initialization
	void Start () {

		prefab = transform.FindChild("Quad").gameObject;

		Transform parTrans = prefab.transform.parent;

		for (int i = 0; i < partNumGold; i++)
		{
			objPartGold[i] = Instantiate(prefab);
			objPartGold[i].transform.SetParent( parTrans);

			// Directions lie within radius 10 and stay fixed for every burst.
			dirGold[i] = Random.insideUnitCircle * 10;
			meshPartGold[i] = objPartGold[i].GetComponent<MeshRenderer>();

			objPartGold[i].SetActive(false);
		}

		prefab.SetActive(false);

	}
	
	//开始爆炸
	public void Begin( Vector3 pos , Color col)
	{
		transform.position = pos;
		colGold = col;

		StartCoroutine(BoomGold());
	}


	//金币
	IEnumerator BoomGold()
	{
		bPlay = true;

		float zoom = 1.0f;
		//初始化
		for (int i = 0; i < partNumGold; i++)
		{
			objPartGold[i].SetActive(true);
			objPartGold[i].transform.localPosition = Vector3.zero;
			meshPartGold[i].material = matGold;
			zoom = Random.Range(4.0f, 8.0f);
			objPartGold[i].transform.localScale = new Vector3(zoom, zoom, zoom);
		}

		//10帧将颗粒移到指定位置。
		for (int time = 0; time < 10; time++)
		{
			for (int i = 0; i < partNumGold; i++)
			{
				// The step shrinks each frame, from factor 0.4 at time 0 to 0.22 at time 9, so a
				// part travels 3.1 times its direction in all.
				objPartGold[i].transform.Translate( dirGold[i] * (partNumGold-time) * 0.02f);
			}

			yield return new WaitForSeconds(0.02f);
		}


		//最后金色颗粒消失
		for (int i = 0; i < partNumGold; i++)
		{
			objPartGold[i].SetActive(false);
		}

		bPlay = false;

	}

}
