/*
 * Manages one numbered shape on the board. Awake caches its label, its randomly tilted image and
 * six shared explosion effects. SetNum stores the count and recolors the shape by value. Hit
 * lowers the count and, at zero or below, destroys the shape, tells GameCtrl, and starts a free
 * explosion in the shape's color.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeoCtrl : MonoBehaviour {
	public int LineNo, PosNo;
	public Transform trs;
	public Text txtNum;
	Transform trsShap;
	Image imgShap;

	public int Num = 1;
	Boom[] booms = new Boom[6];
	void Awake () {
		trs = this.transform;
		txtNum = this.transform.FindChild ("Num").GetComponent<Text> ();
		trsShap = this.transform.FindChild ("shap");
		// The int overload of Random.Range excludes its upper bound, so the tilt is a whole number
		// of degrees from -30 to 29.
		trsShap.Rotate (0, 0, UnityEngine.Random.Range (-30, 30));
		imgShap = trsShap.GetComponent<Image> ();
		// The six explosions are looked up by scene path, so each path must exist or GetComponent
		// is called on null.
		booms [0] = GameObject.Find ("root/Boom1").GetComponent<Boom> ();
		booms [1] = GameObject.Find ("root/Boom2").GetComponent<Boom> ();
		booms [2] = GameObject.Find ("root/Boom3").GetComponent<Boom> ();
		booms [3] = GameObject.Find ("root/Boom4").GetComponent<Boom> ();
		booms [4] = GameObject.Find ("root/Boom5").GetComponent<Boom> ();
		booms [5] = GameObject.Find ("root/Boom6").GetComponent<Boom> ();
	}

	/// <summary>
	///  被钩子击中，减值
	/// </summary>
	/// <param name="sub">Sub.</param>
	public void Hit(int sub){
		Num -= sub;
		if (Num <= 0) {
			// Destroy takes effect at the end of the frame, so the lines after it still run with
			// this object intact.
			Destroy (this.gameObject); 
			GameCtrl.GetGameCtrl ().DestroyOneShap (this);
			// Only the first Boom whose bPlay is false is used; if all six are playing, no
			// explosion is shown.
			for (int i = 0; i < booms.Length; i++) {
				if (booms [i].bPlay == false) {
					booms [i].Begin (this.transform.position, imgShap.color);
					break;
				}
			}
		} else {
			txtNum.text = Num.ToString ();
			// SetNum also refreshes the label and recolors the shape for the new value.
			SetNum (Num);
		}
	}

	/// <summary>
	/// 创建时设置num
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetNum(int num){
		Num = num;
		txtNum.text = Num.ToString ();
		// Red is the fallback for values above 115. Example: num = 30 falls in the 25 to 36 band,
		// giving blue 19 * 6 = 114, so the color is (0, 230, 114).
		Color32 col = new Color32 (230, 0, 0, 255);
		if (num <= 6) {
			col = new Color32 (230, 230-40, 0, 255);
		} else 	if (num > 6 && num <= 12) {
			col = new Color32 (230, (byte)(190 + 6 * (num-6)), 0, 255);
		} else if (num > 12 && num <= 24 ) {
			col = new Color32 ((byte)(230-19*(num-12)), 230, 0, 255);
		} else if (num > 24 && num <= 36) {
			col = new Color32 (0, 230, (byte)(19 * (num-24)), 255);
		} else if (num > 36 && num <= 60) {
			col = new Color32 (0, (byte)(230 - 9*(num-36)), 230, 255);
		} else if (num > 60 && num <= 90) {
			col = new Color32 ((byte)(7 * (num-60)), 0, 230, 255);
		} else if (num > 90 && num <= 115) {
			col = new Color32 (230, 0, (byte)(230-9*(num-90)), 255);
		}
		imgShap.color = col;
	}
}
