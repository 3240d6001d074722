/*
 * Animates the wings and floor of a block with looping iTween tweens, and shows a text resource on
 * a TextMesh with fade in and out. Start sets up the looping motion for whichever objects are
 * assigned. putSource loads the text on its first call and fades it in, and fadeoutSource fades it
 * out and then hides it. Both fades send their values to SetValue by name, so it must keep that
 * name and a float parameter.
 */
using UnityEngine;
using System;
using System.IO;

public class FloorBlockController : MonoBehaviour {

	/// <summary>
	/// Folder inside a Resources directory where the source text assets are looked up.
	/// </summary>
	private const string    DEF_PATH = "SrcText/";
	private const string    DEF_FILE_PREFIX = "SRC-";

	/// <summary>
	/// When false, Start leaves all four wings still.
	/// </summary>
	public bool       GI_WingMove = true;
	public GameObject GI_Wing01;
	public GameObject GI_Wing02;
	public GameObject GI_Wing03;
	public GameObject GI_Wing04;
	public GameObject GI_Floor;
	/// <summary>
	/// Seconds for one trip of the floor; Move_Distance is the local y it moves to.
	/// </summary>
	public float      Move_Time;
	public float      Move_Distance;

	public TextMesh   GI_Source;
	/// <summary>
	/// Set after the first load so later putSource calls reuse the text already on GI_Source.
	/// </summary>
	private bool      PV_LoadSource;

	// Use this for initialization
	void Start () {
		if ( GI_WingMove ) {
			if ( GI_Wing01 != null ) {
				// Wings 1 and 2 tilt to -30 degrees on local x and wings 3 and 4 to +30, so the
				// pairs move mirrored; each tilts over 2 s after a 0.5 s delay, then swings back
				// and repeats.
				iTween.RotateTo( GI_Wing01, iTween.Hash( "x", -30.0f, "isLocal", true,
						"delay", 0.5f, 
						"time", 2.0f, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
			}
			if ( GI_Wing02 != null ) {
				iTween.RotateTo( GI_Wing02, iTween.Hash( "x", -30.0f, "isLocal", true,
						"delay", 0.5f, 
						"time", 2.0f, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
			}
			if ( GI_Wing03 != null ) {
				iTween.RotateTo( GI_Wing03, iTween.Hash( "x", 30.0f, "isLocal", true,
						"delay", 0.5f, 
						"time", 2.0f, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
			}
			if ( GI_Wing04 != null ) {
				iTween.RotateTo( GI_Wing04, iTween.Hash( "x", 30.0f, "isLocal", true,
						"delay", 0.5f,
						"time", 2.0f, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
			}
		}
		// Only a floor tagged MOVE-FLOOR bobs, moving to local y Move_Distance and back in
		// Move_Time seconds each way.
		if ( GI_Floor != null && GI_Floor.tag.Equals( "MOVE-FLOOR" ) ) {
			iTween.MoveTo( GI_Floor, iTween.Hash( "y", Move_Distance, "isLocal", true,
					"delay", 0.5f,
					"time", Move_Time, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	//ソースファイルを読み込んで表示させる
	public void putSource( int stageNumber, int sourceSubID ) {
		if ( GI_Source == null ) {
			return;
		}
		GI_Source.gameObject.SetActive( true );

		if ( PV_LoadSource == false ) {
			// Stage 7 with sub ID 2 gives SRC-007-2, because D3 pads the stage number to three
			// digits.
			string filename = DEF_FILE_PREFIX + stageNumber.ToString( "D3" ) + "-" + sourceSubID.ToString( "D1" );
			var source  = Resources.Load( DEF_PATH + filename ) as TextAsset;
			StringReader reader = new StringReader( source.text );  
			GI_Source.text = reader.ReadToEnd();
			reader.Close();
			PV_LoadSource = true;
		}

		// The fade-in runs on every call, even when the text was already loaded, feeding alpha 0
		// to 1 into SetValue over 0.8 s.
		iTween.ValueTo( base.gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, 
		                                         "time", 0.8f, "easeType", iTween.EaseType.linear,
		                                         "onupdate", "SetValue" ) );
	}

	public void fadeoutSource() {
		// The completion target is this object, so fadeoutCompleted here hides the text once alpha
		// reaches 0.
		iTween.ValueTo( base.gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, 
		                                         "time", 0.8f, "easeType", iTween.EaseType.linear,
		                                         "onupdate", "SetValue", "oncomplete", "fadeoutCompleted", "oncompletetarget", base.gameObject) );
	}

	private void SetValue(float alpha) {
		// Color is a struct, so a copy is edited and assigned back.
		Color c = GI_Source.color;
		c.a  = alpha;
		GI_Source.color = c;
	}

	private void fadeoutCompleted() {
		GI_Source.gameObject.SetActive( false );
	}
}
