/*
 * Plain record of item and cost-type strings with Int64 Cost, Value, Min and Max.
 */
using System;

public class TBShop
{
    public String Idx;
    public String Item;
    public String CostType;
    public Int64 Cost;
    public Int64 Value;
    public Int64 Min;
    public Int64 Max;
}
