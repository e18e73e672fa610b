/*
 * Holds one achievement entry's label, model and interrogation label, which the selector resizes.
 */
using UnityEngine;

public class UIAchievement : MonoBehaviour {
    public UILabel label;
    public Transform model;
    public UILabel interrogation;
}
