/*
 * Serializable item settings: target object, item type, creation method, tutorial name.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemEvent {
	public GameObject Target;
	public ITEM_TYPE  Type;
	public ITEM_CREATE CreateMethod;
	public string     TutorialItem;
	public GameObject targetSave;
}
