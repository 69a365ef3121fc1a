/*
 * Plain holder of public float fields for tap and tax boosts, revival boosts and cost sales, plus
 * an integer FestivalRatio starting at 1.
 */
using UnityEngine;

public class AdjustMent {

    public float CityLevelTapBoost;
    public float CityLevelTaxBoost;
    public float TapBoost;
    public float TaxBoost;

    public float RevivalTapBoost;
    public float RevivalTaxBoost;
    public float RevivalCityCostSale;
    public float RevivalPRCostSale;
    public float RevivalTimeResult;

    public int FestivalRatio = 1;
}
