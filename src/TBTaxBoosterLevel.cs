/*
 * Same fields as TBTapBoosterLevel: Int64 Cost, float Booster, level fields and Caption.
 */
using UnityEngine;
using System;

public class TBTaxBoosterLevel {
	public Int32 Idx;
	public Int64 Cost;
	public float Booster;
	public Int32 CityLevel;
	public Int32 PRLevel;
	public Int64 CityExp;
	public string Caption;

}
