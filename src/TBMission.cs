/*
 * Plain record with string type, reward and effect names, each paired with an Int64 value.
 */
using System;

public class TBMission
{
    public Int32 Idx;
    public String Type;
    public Int32 Category;
    public String Reward;
    public Int64 RewardValue;
    public String Effect;
    public Int64 EffetValue;
    public String Icon;
    public String TargetCaption;
    public String Discription;
}
