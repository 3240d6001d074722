/*
 * Serializable record of one event's settings, editable in the Unity Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class GameEvent {
	public bool       Enable;
	public EVENT_TYPE Type;
	public GameObject Target;
	public string     Item_1;
	public string     Item_2;
	public int        SourceSubID;
}
