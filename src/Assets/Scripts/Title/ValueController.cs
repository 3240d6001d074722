/*
 * Plays a one-shot highlight when the object starts. Its child Effect image fades from opaque to
 * clear over 0.8 s while the object pops up to 1.2 scale and then settles to 0.8.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueController : MonoBehaviour {

	Image					PV_Effect;

	// Use this for initialization
	void Start () {
		// FindChild looks only at direct children, so the object needs a child named Effect that
		// carries an Image.
		PV_Effect = gameObject.transform.FindChild("Effect").GetComponent<Image>();
		effectLight();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The shrink starts at 0.2 s, after the 0.1 s grow that began at 0.01 s has ended.
	/// </summary>
	void effectLight() {
		// 光エフェクトさせるにゃん
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f,
										"to", 			0f,
										"time", 		0.8f,
										"easeType", 	iTween.EaseType.easeInQuad,
										"onupdate", 	"SetValue"));

		//拡大
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 			1.2f,
			"y", 			1.2f,
			"isLocal", 		true,
			"delay", 		0.01f,
			"time", 		0.1f,
			"easetype", 	iTween.EaseType.linear
		));

		// 縮小
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 			0.8f,
			"y", 			0.8f,
			"isLocal", 		true,
			"delay", 		0.2f,
			"time", 		0.5f,
			"easetype", 	iTween.EaseType.easeOutQuad
		));
	}

	/// <summary>
	/// iTween calls this by name through onupdate with the tweened value, so renaming it stops the
	/// fade.
	/// </summary>
	private void SetValue(float alpha)
	{
		Color c = PV_Effect.color;
		c.a = alpha;
		PV_Effect.color = c;
	}
}
