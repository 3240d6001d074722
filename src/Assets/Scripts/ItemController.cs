/*
 * Places pickup items at scene-assigned holder objects, reports collisions with them to the
 * GameManager and re-spawns them later. Start finds the GameManager, gathers the eight ItemEvent
 * slots into one list, saves each slot's holder in targetSave and, in PREFAB mode, replaces Target
 * with a fresh prefab instance parented under that holder. collideBitRobo finds the slot whose
 * Target is the collided object, spawns a pickup effect for the basic item types and passes the
 * slot to GameManager.triggerItemEvent. rebirthItem re-creates prefab items whose holder has no
 * children. Both public methods read the list built in Start, so Start must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemController : MonoBehaviour {

    public ItemEvent GI_ItemData01;
    public ItemEvent GI_ItemData02;
    public ItemEvent GI_ItemData03;
    public ItemEvent GI_ItemData04;
    public ItemEvent GI_ItemData05;
    public ItemEvent GI_ItemData06;
    public ItemEvent GI_ItemData07;
    public ItemEvent GI_ItemData08;
    public GameObject GI_BitBallPrefab;
    public GameObject GI_StarPrefab;
    public GameObject GI_HeartPrefab;
    public GameObject GI_CoinPrefab;
    public GameObject GI_RingPrefab;
    public GameObject GI_GemPrefab;
    public GameObject GI_VarStarPrefab;
    public GameObject GI_VarHeartPrefab;
    public GameObject GI_VarCoinPrefab;
    public GameObject GI_VarRingPrefab;
    public GameObject GI_VarGemPrefab;
    public GameObject GI_VarLetterPrefab;
    public GameObject GI_VarArrLetPrefab;

    // effect
    public GameObject GI_GetStarEffect;
    public GameObject GI_GetHeartEffect;
    public GameObject GI_GetCoinEffect;
    public GameObject GI_GetRingEffect;
    public GameObject GI_GetGemEffect;

    private GameManager PV_GameManager;
    /// <summary>
    /// Holds slots 01 to 08 in that order; built once in Start and read by collideBitRobo and
    /// rebirthItem.
    /// </summary>
    private List<ItemEvent> PV_ItemList;

    void Start () 
    {
        // get gamemanager
        PV_GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // create item list
        PV_ItemList = new List<ItemEvent>();
        PV_ItemList.Add(GI_ItemData01);
        PV_ItemList.Add(GI_ItemData02);
        PV_ItemList.Add(GI_ItemData03);
        PV_ItemList.Add(GI_ItemData04);
        PV_ItemList.Add(GI_ItemData05);
        PV_ItemList.Add(GI_ItemData06);
        PV_ItemList.Add(GI_ItemData07);
        PV_ItemList.Add(GI_ItemData08);

        foreach (ItemEvent itm in PV_ItemList)
        {
            // Slots without a Target are skipped here, so nothing is saved or created for them.
            if (itm.Target == null)
                continue;

            // save target
            itm.targetSave = itm.Target;

            // create item if prefab mode
            if (itm.CreateMethod == ITEM_CREATE.PREFAB)
                itm.Target = createItem(itm, false);
        }
	}

	void Update () {
	}
    
    /// <summary>
    /// Maps the item type to its prefab, instantiates it and parents it under the saved holder; the
    /// anime argument does not change the result.
    /// </summary>
    private GameObject createItem(ItemEvent itm, bool anime)
    {
        GameObject iprefab = null;
        switch (itm.Type)
        {
            case ITEM_TYPE.BITBALL:
                iprefab = GI_BitBallPrefab;
                break;
            case ITEM_TYPE.STAR:
                iprefab = GI_StarPrefab;
                break;
            case ITEM_TYPE.HEART:
                iprefab = GI_HeartPrefab;
                break;
            case ITEM_TYPE.COIN:
                iprefab = GI_CoinPrefab;
                break;
            case ITEM_TYPE.RING:
                iprefab = GI_RingPrefab;
                break;
            case ITEM_TYPE.GEM:
                iprefab = GI_GemPrefab;
                break;
            case ITEM_TYPE.VAR_STAR:
                iprefab = GI_VarStarPrefab;
                break;
            case ITEM_TYPE.VAR_HEART:
                iprefab = GI_VarHeartPrefab;
                break;
            case ITEM_TYPE.VAR_COIN:
                iprefab = GI_VarCoinPrefab;
                break;
            case ITEM_TYPE.VAR_RING:
                iprefab = GI_VarRingPrefab;
                break;
            case ITEM_TYPE.VAR_GEM:
                iprefab = GI_VarGemPrefab;
                break;
            case ITEM_TYPE.VAR_LETTER:
                iprefab = GI_VarLetterPrefab;
                break;
            case ITEM_TYPE.VAR_ARRLETTER:
                iprefab = GI_VarArrLetPrefab;
                break;
            default:
                break;
        }

        GameObject sitem = (GameObject)GameObject.Instantiate(iprefab);
        // With worldPositionStays false, the prefab's local position, rotation and scale are kept
        // relative to the holder, so the item appears where the holder sits.
        sitem.transform.SetParent(itm.targetSave.transform, false);
        return sitem;
    }

    public void collideBitRobo(GameObject target)
    {
        foreach (ItemEvent itm in PV_ItemList)
        {
            // Only the first slot whose Target matches is handled, because the loop breaks after
            // it; an object matching no slot does nothing.
            if (itm.Target == target)
            {
                // get item effect
                GameObject effectPrefab = null;
                // BITBALL and all VAR_ types get no effect prefab here, only the GameManager
                // event.
                switch (itm.Type)
                {
                    case ITEM_TYPE.STAR:
                        effectPrefab = GI_GetStarEffect;
                        break;
                    case ITEM_TYPE.HEART:
                        effectPrefab = GI_GetHeartEffect;
                        break;
                    case ITEM_TYPE.COIN:
                        effectPrefab = GI_GetCoinEffect;
                        break;
                    case ITEM_TYPE.RING:
                        effectPrefab = GI_GetRingEffect;
                        break;
                    case ITEM_TYPE.GEM:
                        effectPrefab = GI_GetGemEffect;
                        break;
                    default:
                        break;
                }

                // deal item
                if (effectPrefab != null)
                {
                    GameObject efc = (GameObject)GameObject.Instantiate(effectPrefab);
                    // The effect is created without a parent at the collided object's world
                    // position, so it is not tied to the item's holder.
                    efc.transform.position = target.transform.position;
                }
                // Hands over the slot, its TutorialItem value and this controller.
                PV_GameManager.triggerItemEvent(itm, itm.TutorialItem, this);
                break;
            }
        } // foreach
    }

    public void rebirthItem()
    {
        foreach (ItemEvent itm in PV_ItemList)
        {
            if (itm.targetSave == null)
                continue;

            // Only prefab-mode slots whose holder has no children get a new instance, so items
            // still present are not duplicated by repeated calls.
            if (itm.CreateMethod == ITEM_CREATE.PREFAB && itm.targetSave.transform.childCount == 0)
                itm.Target = createItem(itm, false);
        }
    }
}
