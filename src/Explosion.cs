/*
 * Grows its object to finalScale over 0.3 seconds on an ease-in curve, then destroys it. While it
 * exists, its trigger deactivates anything it touches except collectibles and objects named
 * "WALL", and leaves a destroy effect that lasts one second.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    [SerializeField] float finalScale;
    [SerializeField] GameObject destroyEffect;

	private void Awake()
	{
        LeanTween.scale(gameObject, Vector3.one * finalScale, 0.30f).setEase(LeanTweenType.easeInExpo).setOnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    void OnTriggerEnter(Collider other)
    {
        ControlCollectible collectible = other.GetComponent<ControlCollectible>();
        if (collectible == null && other.name != "WALL")
        {
            other.gameObject.SetActive(false);

            Destroy(Instantiate(destroyEffect, other.transform.position + Vector3.up * 0.50f, Quaternion.identity), 1f);
        }

    }
}
