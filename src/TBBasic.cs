/*
 * Pairs a string Idx with a string Value; no parsing happens here.
 */
using UnityEngine;

public class TBBasic {
	public string Idx;
	public string Value;
}
