/*
 * A star pickup worth one star that shows one of four visuals to match the game's current
 * multiplier. Awake shows the x1 visual and subscribes to the manager's multiplier-change event,
 * and OnDestroy unsubscribes. On touch it plays the star sound. On collection it adds the star
 * and, while a magnet is active, counts the star for the magnet mission.
 */
using UnityEngine;

public class ControlCollectibleStar : ControlCollectible
{
    [SerializeField] private GameObject one;
    [SerializeField] private GameObject two;
    [SerializeField] private GameObject four;
    [SerializeField] private GameObject eight;

    public override void Collected(ControlPlayer player)
    {
        base.Collected(player);
        int stars = 1;
        m_manager.AddStar(stars);
        if (m_manager.m_magnetTimer > 0f)
        {
            Missions.instance.OnChangeState(stars, MissionType.CollectStarsMagnet, true);
        }
    }

    public override void StartCollected()
    {
        m_manager.plin.Play();
    }

    void Awake()
    {
        OnSetMultiplyer(1);
        GameManager.instance.onMultiplyerChange += OnSetMultiplyer;
    }

    void OnSetMultiplyer(int multi)
    {
        // Values without a case, such as 0 or 9, fall back to the x1 visual. A value of 3 shows
        // x2, 5 to 7 show x4, and 8, 16 or 32 show x8.
        switch (multi)
        {
            case 1:
            default:
                one.SetActive(true);
                two.SetActive(false);
                four.SetActive(false);
                eight.SetActive(false);
                break;
            case 2:
            case 3:
                one.SetActive(false);
                two.SetActive(true);
                four.SetActive(false);
                eight.SetActive(false);
                break;
            case 4:
            case 5:
            case 6:
            case 7:
                one.SetActive(false);
                two.SetActive(false);
                four.SetActive(true);
                eight.SetActive(false);
                break;
            case 8:
            case 16:
            case 32:
                one.SetActive(false);
                two.SetActive(false);
                four.SetActive(false);
                eight.SetActive(true);
                break;
        }
    }
    void OnDestroy()
    {
       GameManager.instance.onMultiplyerChange -= OnSetMultiplyer;
    }
}
