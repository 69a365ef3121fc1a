/*
 * Plain record with Int64 Cost, Int32 Time and Result, level fields and a Caption.
 */
using UnityEngine;
using System;

public class TBTimeResult {
	public Int32 Idx;
	public Int64 Cost;
	public Int32 Time;
	public Int32 Result;
	public Int32 CityLevel;
	public Int32 PRLevel;
	public Int64 CityExp;
	public string Caption;

}
