/*
 * Plain record per Idx: Int64 Exp and Cost, float tap and tax boosters, and Int32 fields for the
 * camera, buildings and each vehicle kind.
 */
using UnityEngine;
using System;

public class TBCityLevel {
	public Int32 Idx;
	public Int64 Exp;
	public Int32 CostCondition;
	public Int64 Cost;
	public float TapBooster;
	public float TaxBooster;
	public Int32 Camera;
	public Int32 Building;
	public Int32 SubBuild;
	public Int32 Helicopter;
	public Int32 LightPlane;
	public Int32 Plane;
	public Int32 Car;
	public Int32 Ship;
	public Int32 Train;
	public string Caption;
}
