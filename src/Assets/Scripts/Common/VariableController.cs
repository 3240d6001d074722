/*
 * Shows one int or bool variable as a UI panel, with a title of a localized label plus the type
 * name and a "name = value" line. Callers first call an init method, which stores the display
 * string and then places and scales the panel. Later update calls rewrite only the value text.
 * Every change replays a half-second fade of the effect image's alpha from 1 to 0, and
 * destroyVariable fades the panel, hides its texts and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VariableController : MonoBehaviour {

	const string			DEF_VAR_CATEGORY = "VARIABLE";
	const string			DEF_VAR_ITEM = "NAME";
	const string			DEF_BOOL_TRUE = "True";
	const string			DEF_BOOL_FALSE = "False";
	const string			DEF_TYPE_INT = "int";
	const string			DEF_TYPE_BOOL = "bool";

	public Text							GI_TitleText;
	public Text							GI_ValueText;
	public VAR_TYPE						GI_VarType;
	public Image						GI_Effect;
	public string						GL_Name;

	string								PV_TypeName;
	int									PV_ValueInt;
	bool								PV_ValueBool;
	string								PV_ValueChar;
	string								PV_ValueAChar;
	string								PV_DispValue;
	string								PV_VariableDesc;

	void Start () {
	}

	void Update () {
	}

	public void initVarPanelInt(string name, int value, bool mode, Vector3 anchor, VAR_POS align = VAR_POS.LEFT_SIDE) {
		GL_Name = name;
		PV_TypeName = DEF_TYPE_INT;
		// Negative values are stored as 0 and shown as "?", which setupVarPanel then colours red.
		if (value < 0)
		{
			PV_ValueInt = 0;
			PV_DispValue = "?";
		}
		else
		{
			PV_ValueInt = value;
			PV_DispValue = value.ToString();
		}

		setupVarPanel(mode, anchor, align);
	}

	public void initVarPanelBool(string name, bool value, bool mode, Vector3 anchor, VAR_POS align = VAR_POS.LEFT_SIDE) {
		GL_Name = name;
		PV_TypeName = DEF_TYPE_BOOL;
		PV_ValueBool = value;
		PV_DispValue = value ? "1" : "0";
		
		setupVarPanel(mode, anchor, align);
		Debug.Log("Veriable : Bool : [" + PV_ValueBool + "]");
	}

	private void setupVarPanel(bool mode, Vector3 anchor, VAR_POS align = VAR_POS.LEFT_SIDE) {
		PV_VariableDesc = CommonLocalizer.getText(DEF_VAR_CATEGORY, DEF_VAR_ITEM);
		GI_TitleText.text = PV_VariableDesc + " : " + PV_TypeName;

		if (PV_DispValue == "?")
		{
			GI_ValueText.text = "<color=red>"+ GL_Name + " = " + PV_DispValue + "</color>";
		}
		else
		{
			GI_ValueText.text = GL_Name + " = " + PV_DispValue;
		}

		Vector3 Pos = gameObject.transform.localPosition;

		// With mode false the panel sits at (0, -50) at its current scale; with mode true it
		// shrinks to 0.6 and is pinned to x = -787 or 787 by align, taking y from anchor.
		if (mode == false)
		{
			Pos.x = 0f;
			Pos.y = -50f;
		}
		else
		{
			gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			if (align == VAR_POS.LEFT_SIDE)
			{
				Pos.x = -(787f);
				Pos.y = anchor.y;
			}
			else
			{
				Pos.x = 787f;
				Pos.y = anchor.y;
			}
		}

		gameObject.transform.localPosition = Pos;

		effectLight();

	}

	public void updateValueInt(int value) {
		// No negative check here, so updateValueInt(-3) shows "name = -3" in the normal colour.
		PV_ValueInt = value;
		PV_DispValue = PV_ValueInt.ToString();
		GI_ValueText.text = GL_Name + " = " + PV_DispValue;
		effectLight();
	}

	public void updateValueBool(bool value) {
		PV_ValueBool = value;
		if (value == true)
		{
			PV_DispValue = "1";
		}
		else
		{
			PV_DispValue = "0";
		}
		GI_ValueText.text = GL_Name + " = " + PV_DispValue;
		effectLight();

	}

    /// <summary>
    /// The coroutine is started by name, so the string must match destroySequence exactly.
    /// </summary>
    public void destroyVariable() {
		StartCoroutine("destroySequence");
    }

	private IEnumerator destroySequence()
	{
		// Stops any running flash so it does not drive the same alpha as this fade.
		iTween.Stop(this.gameObject);

		//消滅
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 		1f,
			"to", 			0f,
			"time", 		0.8f,
			"easeType", 	iTween.EaseType.easeInQuad,
			"onupdate", 	"SetValue"
		));

	    // The texts hide at 0.2 s and the object is destroyed at 0.85 s, after the 0.8 s fade
	    // ends.
	    yield return new WaitForSeconds (0.2f);

		GI_TitleText.gameObject.SetActive(false);
		GI_ValueText.gameObject.SetActive(false);

	    yield return new WaitForSeconds (0.65f);

		Destroy(this.gameObject);
    }

	void effectLight() {
		// Restarting from alpha 1 makes each change flash in full, even mid-fade.
		iTween.Stop(this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f,
													"to", 0f,
													"time", 0.5f,
													"easeType", 	iTween.EaseType.easeInQuad,
													"onupdate", 	"SetValue",
													"oncomplete","alphaCompleted",
													"oncompletetarget", this.gameObject));

	}

	/// <summary>
	/// iTween calls this each frame with the tweened value; only the effect image's alpha changes.
	/// </summary>
	private void SetValue(float alpha)
	{
		Color c = GI_Effect.color;
		c.a = alpha;
		GI_Effect.color = c;
	}

	private void alphaCompleted() {
	}
}
