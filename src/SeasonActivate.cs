/*
 * Destroys its own game object on Start unless the configured season matches GameManager's current
 * season.
 */
using UnityEngine;

public class SeasonActivate : MonoBehaviour {
    [SerializeField]
    private GameSeason m_seasonToActivate;

    private void Start() {
        GameSeason current = GameManager.instance.GetGameSeason();
        if(m_seasonToActivate != current) {
            Destroy(gameObject);
        }
    }
}
