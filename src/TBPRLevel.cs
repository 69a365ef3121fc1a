/*
 * Plain record with Int64 cost and city experience, Int32 margins and city level, and float timing
 * fields.
 */
using UnityEngine;
using System;

public class TBPRLevel {
	public Int32 Idx;
	public string Type;
	public Int32 TypeValue;
	public string Prefab;
	public Int64 Cost;
	public Int32 TapMargin;
	public Int32 TaxMargin;
	public float Speed;		//이동시간
	public float StanBy;	//대기시간
	public Int32 CityLevel;
	public Int64 CityExp;
	public string Caption;

}
