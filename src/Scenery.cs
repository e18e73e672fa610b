/*
 * Serializable set of block prefabs, a background, a loop sound and settings describing one
 * scenery.
 */
using System;
using UnityEngine;

[Serializable]
public class Scenery {

	public string m_name;
	public GameObject[] m_iniBlocks;
	public GameObject[] m_midBlocks;
	public GameObject[] m_endBlocks;
	public GameObject m_background;
	public AudioClip m_sndLoop;
	
	/// <summary>
	/// Repeat range for middle blocks. Both default to 10.
	/// </summary>
	public int m_midBlocksRepMin = 10;
	public int m_midBlocksRepMax = 10;

	public Vector2 m_curveFX = new Vector2(1,1);
	
}
