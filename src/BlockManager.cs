/*
 * Gives the listed blocks consecutive numbers: each block's SetBlock receives the next number and
 * returns the last number it used, which seeds the next block.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour {

	public int m_StartNumber = 1;
	public int m_LastNumber = -1;

	public List<Block> m_BlockList = new List<Block>();

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void SetBlock() {
		// An empty list leaves m_LastNumber at m_StartNumber - 1.
		int currentNumber = m_StartNumber - 1;
		if(m_BlockList != null && m_BlockList.Count > 0) {
			for(int i=0; i<m_BlockList.Count; i++) {
				if(m_BlockList[i] != null) {
					currentNumber = m_BlockList[i].SetBlock(currentNumber + 1);
				}
			}
		}
		m_LastNumber = currentNumber;

	}
}
