/*
 * Plain record with public fields only: effect values are kept as two strings, probabilities,
 * defence and minimum probability are floats, and Challenge is Int64.
 */
using UnityEngine;
using System;

public class TBEvent {
	public string Idx;
	public string Type;
	public string Effect;
	public string Image;
	public string EffectValue01;
	public string EffectValue02;
	public Int32 CityLevel;
	public Int32 RewardPoint;
	public float Probability;
	public Int64 Challenge;
	public float ChallengeProbability;
	public float Defence;
	public float MinProbability;
	public string Caption;
	public string Discription;
	public string Sort;
}
