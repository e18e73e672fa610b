/*
 * Each Play call emits one particle from the Inspector-assigned system.
 */
using UnityEngine;

public class EffectPlin : MonoBehaviour {

	[SerializeField]
	private ParticleSystem particle;

	public void Play(){
		this.particle.Emit(1);
		Debug.Log("PISCA");
	} 
}
