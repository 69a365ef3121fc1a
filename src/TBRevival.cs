/*
 * Holds a float Value keyed by Type and TypeLevel, with a Caption.
 */
using UnityEngine;
using System;

public class TBRevival {
	public Int32 Idx;
	public string Type;
	public Int32 TypeLevel;
	public float Value;
	public string Caption;

}
