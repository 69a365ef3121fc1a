/*
 * Holds one NPC line: timing floats, Order, Type and KR, US, JP text.
 */
using UnityEngine;
using System;

public class TBNPCCaption
{
	public string Idx;
	public string NPC;
	public float NoticeTime;
	public Int32 Order;
	public float Delay;
	public string Type;
	public string KR;
	public string US;
	public string JP;
}
