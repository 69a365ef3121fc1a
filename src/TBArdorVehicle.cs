/*
 * Plain record of public fields with no behavior: string identifiers, prefab and icon names, an
 * Int64 buy cost and city experience, and Int32 margins.
 */
using System;

public class TBArdorVehicle
{
    public String Idx;
    public String Type;
    public Int32 CityLevel;
    public String Prefab;
    public String BuyType;
    public Int64 BuyCost;
    public Int32 TapMargin;
    public Int32 TaxMargin;
    public float Speed;        //이동시간
    public float StanBy;    //대기시간
    public string Icon;
    public Int64 CityExp;
    public string NameCaption;
}
