/*
 * Plain record for one coupon code with its type, DateTime start and end, and item type, code and
 * Int64 value.
 */
using UnityEngine;
using System;

public class TBCoupon
{
	public Int32 Idx;
	public string CouponCode;
	public String CouponType;
	public DateTime StartTime;
	public DateTime EndTime;
	public string ItemType;
	public String ItemCode;
	public Int64 ItemValue;

	public String Caption;
	public Int32 CaptionOrder;
}
