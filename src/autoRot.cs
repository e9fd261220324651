/*
 * Spins the object about its z axis at 300 degrees per second, positive when bLeft is true and
 * negative otherwise.
 */
using UnityEngine;

public class autoRot : MonoBehaviour {
	Transform trs;
	public bool bLeft = true;
	void Start () {
	   trs = this.transform;	
	}
	
	void Update () {
		if (bLeft) {
			trs.Rotate (0, 0, Time.deltaTime * 300);
		} else {
			trs.Rotate (0, 0, -Time.deltaTime * 300);
		}
	}
}
