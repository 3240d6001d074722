/*
 * Shows an item-get popup: it picks an icon sprite and a variable prefab by item type, fills the
 * labels, then runs a timed coroutine. The coroutine pops the icon, drops it, plays a sound,
 * updates the variable panel, reveals the "+ 1" line and fades the icon out. startItemGetAnimation
 * must run first, because it creates the VariableController that the coroutine later updates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemGetPanelController : MonoBehaviour {

    public Image GI_ItemImage;
    public Image GI_VarImage;
    public Text GI_ItemText;
    public Text GI_ItemText2;
    public Text GI_ItemPlusText;
    public GameObject GI_VarStarPrefab;
    public GameObject GI_VarHeartPrefab;
    public GameObject GI_VarCoinPrefab;
    public GameObject GI_VarRingPrefab;
    public GameObject GI_VarGemPrefab;
    public Sprite GI_StarSprite;
    public Sprite GI_HeartSprite;
    public Sprite GI_CoinSprite;
    public Sprite GI_RingSprite;
    public Sprite GI_GemSprite;

    /// <summary>
    /// Set only by startItemGetAnimation, to the controller on the newly created prefab;
    /// itemGetAnimation reads it when it updates the value.
    /// </summary>
    private VariableController PV_VarController;

    void Start () {
    }
	
	void Update () {
	}

    /// <summary>
    /// Each call instantiates another variable prefab under GI_VarImage without removing earlier
    /// ones, and starts the coroutine again by name.
    /// </summary>
    public void startItemGetAnimation(ITEM_TYPE type)
    {
        // icon create by type
        GameObject iconPrefab = null;
        Sprite iconSprite = null;
        string itemName = CommonConsts.getItemNameOfType(type);

        // Item types outside these five cases leave both iconPrefab and iconSprite null.
        switch (type)
        {
            case ITEM_TYPE.STAR:
                iconPrefab = GI_VarStarPrefab;
                iconSprite = GI_StarSprite;
                break;
            case ITEM_TYPE.HEART:
                iconPrefab = GI_VarHeartPrefab;
                iconSprite = GI_HeartSprite;
                break;
            case ITEM_TYPE.COIN:
                iconPrefab = GI_VarCoinPrefab;
                iconSprite = GI_CoinSprite;
                break;
            case ITEM_TYPE.RING:
                iconPrefab = GI_VarRingPrefab;
                iconSprite = GI_RingSprite;
                break;
            case ITEM_TYPE.GEM:
                iconPrefab = GI_VarGemPrefab;
                iconSprite = GI_GemSprite;
                break;
        }

        // set text
        string jp = string.Empty;
        GI_ItemImage.sprite = iconSprite;
        GI_ItemText.text = itemName;
        // jp goes in by ref to match getText, and its value is not read afterwards here.
        GI_ItemText2.text = CommonLocalizer.getText("VARNAME", itemName, 0, ref jp);

        // create variable prefab
        GameObject inst = (GameObject)GameObject.Instantiate(iconPrefab);
        // Passing false keeps the prefab's local layout relative to GI_VarImage instead of
        // preserving its world position.
        inst.transform.SetParent(GI_VarImage.gameObject.transform, false);
        PV_VarController = inst.GetComponent<VariableController>();
        // The panel starts at value 0; the coroutine's updateValueInt(1) is the only later change
        // made to it here.
        PV_VarController.initVarPanelInt(itemName, 0, false, new Vector3(0, 0, 0), VAR_POS.LEFT_SIDE);

        // set plus text
        GI_ItemPlusText.text = itemName + " = " + itemName + " + 1";
        GI_ItemPlusText.gameObject.SetActive(false);

        // animation
        StartCoroutine("itemGetAnimation");
    }

    public void stopAnimation()
    {
        StopCoroutine("itemGetAnimation");
    }

    private IEnumerator itemGetAnimation()
    {
        // icon out animation
        iTween.ScaleTo(GI_ItemImage.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "isLocal", true, "delay", 0.10f, "time", 0.05f, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(GI_ItemImage.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "isLocal", true, "delay", 0.20f, "time", 0.50f, "easetype", iTween.EaseType.easeOutQuad));
        // The icon grows to 1.5 from 0.10 to 0.15 s and shrinks back by 0.70 s, which fits inside
        // this 0.8 s wait.
        yield return new WaitForSeconds(0.8f);

        // icon down animation
        iTween.MoveTo(GI_ItemImage.gameObject, iTween.Hash("x", 0, "y", -100, "isLocal", true, "delay", 0.10f, "time", 0.70f, "easetype", iTween.EaseType.easeInOutQuad));
        // The drop runs from 0.10 to 0.80 s but only 0.6 s is waited, so the sound and the plus
        // text begin while the icon is still moving.
        yield return new WaitForSeconds(0.6f);

        // variable plus
        SoundPlayer.playSE(SoundType.GetItem);
        PV_VarController.updateValueInt(1);
        GI_ItemPlusText.gameObject.SetActive(true);
        iTween.ScaleTo(GI_ItemPlusText.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "isLocal", true, "delay", 0.01f, "time", 0.05f, "easetype", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(GI_ItemPlusText.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "isLocal", true, "delay", 0.08f, "time", 0.50f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.3f);

        // icon fade out
        iTween.ScaleTo(GI_ItemImage.gameObject, iTween.Hash("x", 1.8f, "y", 1.8f, "isLocal", true, "delay", 0.01f, "time", 0.50f, "easetype", iTween.EaseType.easeOutQuad));
        // ValueTo calls SetValue by name on each update, passing an alpha going from 1 to 0 over
        // 0.5 s while the icon grows to 1.8.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "delay", 0.01f, "time", 0.50f, "easeType", iTween.EaseType.easeOutQuad, "onupdate", "SetValue"));

        yield return new WaitForSeconds(0.6f);
    }

    private void SetValue(float alpha)
    {
        // Only alpha changes; the image's current RGB is kept.
        Color c = GI_ItemImage.color;
        c.a = alpha;
        GI_ItemImage.color = c;
    }
}
