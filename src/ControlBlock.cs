/*
 * Holds the settings for one track block: barred lanes, spawn chance and length, allowed
 * obstacles, bonus layout and obstacle count bounds. Reset clears the super-kick bonus flag and
 * restarts any attached animation from its start, and Awake caches the rigidbody.
 */
using UnityEngine;

public class ControlBlock : MyMonoBehaviour
{
    public int[] m_invalidLanes;
    public float m_blockChance = 1.0f;
    public float m_blockLength = 20f;
    public GameObject[] m_validObstacles;
    public BonusDistribution m_bonusDistribution;
    public int m_minObstacles = 1;
    public int m_maxObstacles = 3;
    public bool m_avoidInSuperKick;
    public bool m_noSuperKickBonus;
    [HideInInspector]
    public bool m_hasSuperKickBonuses;
    [HideInInspector]
    public Vector2 m_curveFX = new Vector2(1f, 1f);
    [HideInInspector]
    public int m_bonusLane;
    [HideInInspector]
    public int m_prevBonusLane;
    public TutorialLegends m_tutorialLegends;
    public GameSeason m_gameSeasonOnly;

    public Rigidbody rigid { get; private set; }
	
	public void Reset() 
    {
        m_hasSuperKickBonuses = false;
        if (GetComponent<Animation>())
        {
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play();
        }
	}
	/// <summary>
	/// A linear scan of the barred lanes, so an empty array leaves every lane valid.
	/// </summary>
	public bool IsInvalidLane(int lane) 
    {
		for(int i=0; i<m_invalidLanes.Length; i++) 
        {
			if (lane == m_invalidLanes[i]) 
            {
				return true;
			}
		}
        return false;
	}
    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }
}
