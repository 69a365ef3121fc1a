/*
 * Holds Int64 Exp plus Int32 ratio and ad-count ranges and a float time range.
 */
using UnityEngine;
using System;

public class TBFestivalLevel {
    public Int32 Idx;
    public Int64 Exp;
    public Int32 RatioMin;
    public Int32 RatioMax;
    public float TimeMin;
    public float TimeMax;
    public Int32 ADResultCountMin;
    public Int32 ADResultCountMax;
}
