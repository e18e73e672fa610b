/*
 * Scrolls a UITexture every frame by offsetting the uvRect captured in Start, with per-axis rates
 * in UV units per second and offsets wrapped back toward 0 to 1.
 */
using UnityEngine;

public class UITextureScroll : MonoBehaviour {
	
	UITexture m_UiTexture = null;
	
	float m_CurrOffsetX = 0;
	float m_CurrOffsetY = 0;
	
	public float m_OffsetPerSecondX = 1;
	public float m_OffsetPerSecondY = 1;
	
	public bool m_ApplyAspectRatioToSpeed = false;
	
	float m_AspRatio = 1f;
	Rect m_UiTextureRect;
	
	void Start () {
		m_UiTexture = gameObject.GetComponent<UITexture>();
		
		m_UiTextureRect = m_UiTexture.uvRect;
		
		//calc asp ratio
		m_AspRatio = m_ApplyAspectRatioToSpeed ?  (m_UiTextureRect.width/ m_UiTextureRect.height) : 1 ;
	}
	
	void Update () {
		m_CurrOffsetX += Time.deltaTime * m_OffsetPerSecondX;
		// Only Y uses the aspect ratio: a 2-by-1 uvRect with the flag on doubles the Y rate.
		m_CurrOffsetY += Time.deltaTime * m_OffsetPerSecondY * m_AspRatio;
		
		
		// Wraps once per frame: 1.05 becomes 0.05.
		if(m_CurrOffsetX >1){
			m_CurrOffsetX--;
		}
		if(m_CurrOffsetY >1){
			m_CurrOffsetY--;
		}
		
		if(m_CurrOffsetX <0 ){
			m_CurrOffsetX++;
		}
		if(m_CurrOffsetY <0 ){
			m_CurrOffsetY++;
		}
		
		m_UiTexture.uvRect = new Rect( m_UiTextureRect.x + m_CurrOffsetX ,m_UiTextureRect.y + m_CurrOffsetY ,m_UiTextureRect.width,m_UiTextureRect.height);
	}


}
