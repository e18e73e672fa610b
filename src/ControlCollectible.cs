/*
 * A pickup spins in place until the player's bonus sensor touches it. It then flies to that sensor
 * and shrinks before it goes back to the object pool and applies its effect. m_collectFX holds the
 * state: a negative value means idle, and 0 to 1 is the progress of the collect animation.
 * Subclasses override StartCollected, which runs on touch, and Collected, which runs when the
 * flight ends.
 */
using UnityEngine;

public class ControlCollectible : MyMonoBehaviour
{
	[HideInInspector]
	public int m_collectibleCounter;
	public Transform m_visual;
    public float m_chance = 0.025f;
    public AudioClip m_sndCollect;
    private Quaternion m_originalRot;
    private Vector3 m_originalScale;
    private ControlPlayer m_collectPlayer;
    private float m_collectFX;
    private Vector3 m_collectPos;
    private UIManager m_managerUI;

	protected override void Start()
	{
		base.Start();
		m_originalRot = m_visual.localRotation;
		m_originalScale = m_visual.localScale;
        m_managerUI = Camera.main.GetComponent<UIManager>();
        // Puts the object in the idle state with its collider on before the first Update.
        Reset();
	}

    public void Reset()
    {
        GetComponent<Collider>().enabled = true;
        m_collectPlayer = null;
        m_collectFX = -1f;
    }

	void Update()
	{
        if (m_collectFX < 0f)
        {
            // Each collectible's counter shifts its spin by 10 degrees, so a row of pickups does
            // not turn in lockstep.
            m_visual.localRotation = Quaternion.Euler(0f, Time.time * 90f + m_collectibleCounter * 10f, 0f) * m_originalRot;
            m_visual.localScale = m_originalScale;
        }
        else
        {
            // Squaring the progress makes the flight start slow and speed up. The target follows
            // the sensor each frame and sits half a unit below it.
            transform.position = Vector3.Lerp(m_collectPos, m_collectPlayer.m_sensorBonus.transform.position - new Vector3(0f, 0.5f, 0f), m_collectFX * m_collectFX);
            // The sine adds an arc that peaks at progress 0.5, lifting the pickup by up to 1 unit
            // and pulling it back by up to 1 unit in z.
            transform.position = new Vector3(transform.position.x, 
                transform.position.y + 1f * Mathf.Sin(m_collectFX * Mathf.PI), 
                transform.position.z - 1f * Mathf.Sin(m_collectFX * Mathf.PI));
            m_visual.localRotation = Quaternion.Euler(0f, Time.time * 720f + m_collectibleCounter * 10f, 0f) * m_originalRot;
            m_visual.localScale = Vector3.Lerp(m_originalScale, new Vector3(0.001f, 0.001f, 0.001f), Mathf.Pow(m_collectFX, 4.0f));
            // At 3 units of progress per second the flight takes about a third of a second.
            m_collectFX += Time.deltaTime * 3f;
            if (m_collectFX >= 1f)
            {
                // The object goes back to the pool before Collected runs, so overrides run on an
                // object that has already been disposed.
                ObjectPool.instance.DisposeObject(gameObject);
                Collected(m_collectPlayer);
            }
        }
	}
    public virtual void Collected(ControlPlayer player)
    {
        if (m_sndCollect)
        {
            AudioSource.PlayClipAtPoint(m_sndCollect, Vector3.zero);
        }
        if (m_managerUI)
        {
            m_managerUI.GotCollectible(this);
        }
    }

    public virtual void StartCollected()
    {
    }
    void OnTriggerEnter(Collider other)
    {
        ControlPlayer player = other.GetComponentInParent<ControlPlayer>();
        // Only the player's bonus sensor collects the pickup, not the player's other colliders.
        if (player != null && player.m_sensorBonus == other)
        {
            Collect(player);
        }
    }
    public void Collect(ControlPlayer player)
    {
        StartCollected();
        m_collectPos = transform.position;
        // Turning the collider off stops a second collection during the flight. Clearing the
        // parent lets the pickup move on its own, apart from what it was attached to.
        GetComponent<Collider>().enabled = false;
        m_collectPlayer = player;
        transform.parent = null;
        if (m_manager.m_sndCollectibleAwake.Length > 0)
        {
            // The shared index cycles through the pickup sounds: with 3 clips, the fourth pickup
            // plays the first clip again.
            AudioSource.PlayClipAtPoint(m_manager.m_sndCollectibleAwake[(m_manager.m_sndCollectibleIndex++) % m_manager.m_sndCollectibleAwake.Length], Vector3.zero);
        }
        m_collectFX = 0f;
    }
}
