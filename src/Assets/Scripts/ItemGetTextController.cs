/*
 * Shows a text label over a world object on a canvas: it starts at the object's screen position at
 * zero scale, rises and grows to full size over half a second, and destroys itself after one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGetTextController : MonoBehaviour {

    public Text GI_GetText;
	
	void Start () {}
	
	void Update () {}

    public void startGetText(Canvas par, GameObject target, string text)
    {
        // Scales a 300-unit rise against a 1080-pixel-high reference; for example a 720-pixel
        // screen gives 200, a 40-pixel start offset and a 200-unit rise.
        float height = (Screen.height / 1080f) * 300;

        // set position to target
        transform.gameObject.transform.SetParent(par.transform, false);
        Image img = transform.gameObject.GetComponent<Image>();
        Vector3 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, target.transform.position);
        pos.y += height * 0.2f;
        img.transform.position = pos;
        // Zero scale at start lets the ScaleTo tween grow the label to full size.
        transform.gameObject.transform.localScale = new Vector3(0, 0, 0);
        GI_GetText.text = text;

        // start animation
        iTween.MoveAdd(gameObject, iTween.Hash("x", 0, "y", height, "isLocal", true, "delay", 0.01f, "time", 0.50f, "easeType", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "isLocal", true, "delay", 0.01f, "time", 0.50f, "easeType", iTween.EaseType.easeInOutQuad));

        // destroy after n seconds
        Destroy(gameObject, 1.0f);
    }
}
