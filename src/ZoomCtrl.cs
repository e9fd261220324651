/*
 * Pulses the object's scale while it is active: it grows from 0.8 to 0.95 in five steps of 0.05
 * seconds, shrinks back the same way, pauses 0.3 seconds, then repeats.
 */
using UnityEngine;
using System.Collections;

public class ZoomCtrl : MonoBehaviour {
	public int LineNo;
	Transform trs;
	float zoom = 0.8f;
	void Start () {
		trs = this.transform;
		StartCoroutine(ZoomLoop());
	}

	IEnumerator ZoomLoop(){
		while (true) {
			for (int i = 0; i < 5; i++) {
				zoom += 0.03f;
				trs.localScale = new Vector3 (zoom, zoom, zoom);
				yield return new WaitForSeconds (0.05f);
			}
			for (int i = 0; i < 5; i++) {
				zoom -= 0.03f;
				trs.localScale = new Vector3 (zoom, zoom, zoom);
				yield return new WaitForSeconds (0.05f);
			}
			yield return new WaitForSeconds (0.3f);
		}

	}
}
