/*
 * A track obstacle that knows its barred lanes, how many lanes it covers and how it aligns. It
 * moves at a set velocity, but only while the game is playing.
 */
using UnityEngine;

public class ControlObstacle : MyMonoBehaviour
{
    public int[] m_invalidLanes;
    public int m_occupyLanes = 1;
    public LaneAlignment m_laneAlignment;
    public BonusPosition m_bonusPosition;
    public bool m_oncePerBlock;
    public Vector3 m_speed = Vector3.zero;
    public GameSeason m_gameSeasonOnly;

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

    /// <summary>
    /// Centres the obstacle over the lanes it covers. For example, a two-lane obstacle aligned left
    /// with minLane -2 and width 2.5 sits at (-2 + 1 - 0.5) * 2.5 = -3.75, between lanes -2 and -1.
    /// For Any, the upper bound of Random.Range is exclusive, so the first covered lane can go up
    /// to maxLane - m_occupyLanes + 1.
    /// </summary>
    public virtual void InitLanePositioning(int minLane, int maxLane, float laneWidth) 
    {
		float half = m_occupyLanes * 0.5f;
		switch(m_laneAlignment) 
        {
			case LaneAlignment.Any:
				int lane = Random.Range(minLane, maxLane - m_occupyLanes + 2);
				transform.position = new Vector3((lane + half - 0.5f) * laneWidth, transform.position.y, transform.position.z);
				break;
			case LaneAlignment.Left:
				transform.position = new Vector3((minLane + half - 0.5f) * laneWidth, transform.position.y, transform.position.z);
				break;
			case LaneAlignment.Right:
				transform.position = new Vector3((maxLane - half + 0.5f) * laneWidth, transform.position.y, transform.position.z);
				break;
		}
	}
	protected override void Start()
	{
		base.Start();
	}
	public virtual void Update() 
    {
        if (m_speed.magnitude < 0.001f)
        {
            return;
        }
        if (m_manager.m_playState != PlayState.Playing)
        {
            return;
        }
		transform.position += m_speed * Time.deltaTime;
	}
}
