/*
 * Sways the object along local x as 350 * sin(1.6t), a cycle of about 3.9 seconds, keeping its
 * starting y and z.
 */
using UnityEngine;

public class LRMove : MonoBehaviour {
	Transform trs;
	Vector3 pos;
	float time = 0;
	void Start () {
		trs = this.transform;
		pos = trs.localPosition;
	}

	void Update(){
		time += Time.deltaTime;
		pos.x = Mathf.Sin (time * 1.6f) * 350f;
		trs.localPosition = pos;
	}
}
