/*
 * After half a second, jolts the object 10 units left and right five times, 0.02 seconds apart. It
 * then restores the start position and removes only this component.
 */
using UnityEngine;
using System.Collections;

public class shake : MonoBehaviour {
	Transform trs;
	Vector3 oldPos;
	void Start () {
		trs = this.transform;	
		oldPos = trs.localPosition;
		StartCoroutine (DoShake());
	}

	IEnumerator DoShake(){
		yield return new WaitForSeconds (0.5f);
		for (int i = 0; i < 5; i++) {
			trs.localPosition = oldPos + new Vector3 (-10, 0, 0);
			yield return new WaitForSeconds (0.02f);
			trs.localPosition = oldPos + new Vector3 (10, 0, 0);
			yield return new WaitForSeconds (0.02f);
		}
		trs.localPosition = oldPos;
		Destroy (this);
	}
}
