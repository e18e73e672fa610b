/*
 * Slides and fades an NGUI panel between its starting position at full opacity and an offset
 * position at m_targetAlpha, and moves extra widgets by their own offsets. FadeUI_In and
 * FadeUI_Out only set m_mode. LateUpdate then steps the alpha, the panel position and every
 * AnimAnchor toward that mode's target each frame, until all are within 0.01, and then resets
 * m_mode to Null. The first LateUpdate records the panel's start position and, unless
 * m_startVisible, snaps everything to the offset state. Start must already have filled each
 * AnimAnchor's m_def and m_cur by then.
 */
using UnityEngine;

/// <summary>
/// Plain holder for four edges; for widgets without anchors only m_left and m_top are used, as x
/// and y.
/// </summary>
public class AnchorPoints{
	public float m_left, m_right, m_top, m_bottom;
	public AnchorPoints(float l, float r, float t, float b){
		this.m_left = l;this.m_right = r;this.m_top = t;this.m_bottom = b;
	}
}

[System.Serializable]
public class AnimAnchor{
	public UIWidget m_widget;
	public Vector2 m_deltaPos;
		
	public float m_speed = 8;
	[HideInInspector]
	public AnchorPoints m_def, m_cur;
	
	/// <summary>
	/// m_deltaPos is a fraction of m_screenSize, so (0.5, -0.25) gives an offset of (1024, -512).
	/// </summary>
	public Vector2 GetDeltaPos(){
		return new Vector2(m_deltaPos.x * FadeUI.m_screenSize.x, m_deltaPos.y * FadeUI.m_screenSize.y);
	}
	/// <summary>
	/// Anchored widgets receive m_cur as absolute anchor offsets, truncated to int; others are
	/// moved to (m_left, m_top) and keep their z.
	/// </summary>
	public void Apply(){
		if(m_widget.isAnchored){
			m_widget.leftAnchor.absolute 	= (int)m_cur.m_left;
			m_widget.rightAnchor.absolute 	= (int)m_cur.m_right;
			m_widget.topAnchor.absolute 	= (int)m_cur.m_top;
			m_widget.bottomAnchor.absolute 	= (int)m_cur.m_bottom;			
		}
		else{			
			m_widget.transform.localPosition = new Vector3(m_cur.m_left, m_cur.m_top, m_widget.transform.localPosition.z);	
		}
	}
}

public class FadeUI 
	: RealTime 
{
	/// <summary>
	/// Reference size that turns the fractional deltas into offsets.
	/// </summary>
	public static Vector3 m_screenSize = new Vector3(2048f, 2048f, 1.0f);
	
	Vector3 				m_sourcePos;
	/// <summary>
	/// Fraction of m_screenSize; the default (-4, 0, 0) yields an offset of (-8192, 0, 0).
	/// </summary>
	public Vector3 			m_deltaPos = new Vector3 ( -4.0f, 0f, 0f );
	public float 			m_speed = 8;
	/// <summary>
	/// Alpha the panel reaches in Enter mode, and the alpha it starts at when m_startVisible is
	/// false.
	/// </summary>
	public float 			m_targetAlpha;
			
	[HideInInspector]
	public FadeMode 		m_mode = FadeMode.Null;
	
	bool 					m_startOnce = true;
	public bool 			m_startVisible =  false;	
	public AnimAnchor[] 	m_animAnchors;
					
	
	


	/// <summary>
	/// Captures each widget's resting placement as m_def and a separate working copy in m_cur, so
	/// animating m_cur leaves the default intact.
	/// </summary>
	void Start () {
		foreach (AnimAnchor an in m_animAnchors){
			if(an.m_widget.isAnchored){
				an.m_def = new AnchorPoints(an.m_widget.leftAnchor.absolute, an.m_widget.rightAnchor.absolute ,an.m_widget.topAnchor.absolute,an.m_widget.bottomAnchor.absolute);
				an.m_cur = new AnchorPoints(an.m_widget.leftAnchor.absolute, an.m_widget.rightAnchor.absolute ,an.m_widget.topAnchor.absolute,an.m_widget.bottomAnchor.absolute);	
			}
			else{
				an.m_def = new AnchorPoints(an.m_widget.transform.localPosition.x, 0,an.m_widget.transform.localPosition.y,0);
				an.m_cur = new AnchorPoints(an.m_widget.transform.localPosition.x, 0,an.m_widget.transform.localPosition.y,0);		
			}
		}
	}
	
	Vector3 GetDeltaPos(){
		return new Vector3(m_deltaPos.x * m_screenSize.x, m_deltaPos.y * m_screenSize.y, m_deltaPos.z * m_screenSize.z);
	}
	
	Vector3 GetDeltaPosAnchors(){
		return new Vector3(1 * m_screenSize.x , 1 * m_screenSize.y , 0);
	}
	
	/// <summary>
	/// Reports whether the current mode's target is already reached, using the same targets and
	/// 0.01 tolerance as LateUpdate; for anchors only the left edge is compared.
	/// </summary>
	bool IsOver(){
		UIPanel uiPane = this.gameObject.GetComponent<UIPanel>();
		
		float targetAlpha 	= m_mode == FadeMode.Enter ? m_targetAlpha : 1f;
		if(Mathf.Abs(uiPane.alpha - targetAlpha) > 0.01f) 
			return false;
		
		Vector3 targetPos = m_mode == FadeMode.Enter ? m_sourcePos + GetDeltaPos() : m_sourcePos; 
		if(Vector3.Distance(uiPane.transform.localPosition, targetPos) > 0.01f)
			return false;
			
		foreach(AnimAnchor an in m_animAnchors){
			
			if(an.m_cur != null && an.m_def != null){
				
				Vector2 delta = an.GetDeltaPos();
				
				float dist = Mathf.Abs(an.m_cur.m_left - ( an.m_def.m_left + (m_mode == FadeMode.Enter ? delta.x : 0) ) );
				if(dist > 0.01f)
					return false;
			}	
		}												
				
		return true;
	}
	
	/// <summary>
	/// If the panel already sits at the Exit target, the mode drops straight back to Null and
	/// LateUpdate does no work.
	/// </summary>
	public void FadeUI_Out () {
		m_mode = FadeMode.Exit;
		if(IsOver())
			m_mode = FadeMode.Null;		
	}
	public void FadeUI_In () {
		m_mode = FadeMode.Enter;
		if(IsOver())
			m_mode = FadeMode.Null;	
	}
	
	float InterpolAlpha (float src, float tgt, float speed, float dt) {
		return g_Misc.InterpolReal( src ,  tgt , speed , dt);	
	}
	
	Vector3 InterpolPos(Vector3 src , Vector3 tgt, float speed, float dt, out float dist){
		return g_Misc.InterpolVector3( src , tgt , speed , dt, out dist	);	
	}
	
	/// <summary>
	/// Below alpha 0.5 every child renderer, inactive ones included, is disabled, and at 0.5 or
	/// above all are enabled, so 0.3 hides them and 0.6 shows them.
	/// </summary>
	void SetPanelAlpha(UIPanel panel, float alpha){
		panel.alpha = alpha;	
		if(alpha < 0.5f){	
			Renderer[] rends = transform.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer rend in rends){
				rend.enabled = false;		
			}
		}
		else{
			Renderer[] rends = transform.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer rend in rends){
				rend.enabled = true;		
			}			
		}
	}
		
	void LateUpdate () {	
		// NGUI's RealTime.deltaTime ignores Time.timeScale, so fades still run while the game is
		// paused.
		float delta 	= RealTime.deltaTime ;	
		
		UIPanel uiPane = this.gameObject.GetComponent<UIPanel>();
		
		// First frame only: the panel's position here becomes m_sourcePos, the Exit target, and
		// the frame ends without animating.
		if(m_startOnce){
			
			m_startOnce = false;
			
			m_sourcePos = uiPane.transform.localPosition;
			
			if(!m_startVisible){
				// A hidden start jumps straight to the Enter state, with the offset position,
				// m_targetAlpha and shifted anchors.
				uiPane.transform.localPosition 	= m_sourcePos + GetDeltaPos();	
				SetPanelAlpha(uiPane,m_targetAlpha);
					
				foreach(AnimAnchor an in m_animAnchors){
					Vector2 deltaPos = an.GetDeltaPos();
					an.m_cur.m_left 	= an.m_def.m_left 	+ deltaPos.x;
					an.m_cur.m_right 	= an.m_def.m_right 	+ deltaPos.x;
					an.m_cur.m_top 		= an.m_def.m_top 	+ deltaPos.y;
					an.m_cur.m_bottom 	= an.m_def.m_bottom + deltaPos.y;
					an.Apply();
				}
			}
			uiPane.anchorOffset = true;
			return;
		}
					
		// Nothing moves until FadeUI_In or FadeUI_Out sets a mode.
		if(m_mode == FadeMode.Null)
			return;
				
			
		
		bool isOver		= true;
		
		
		// Enter aims at m_targetAlpha and Exit at full opacity; isOver stays true only if every
		// step below ends within 0.01 of its target.
		float targetAlpha 	= m_mode == FadeMode.Enter ? m_targetAlpha : 1f;		
		float alpha 		= InterpolAlpha(uiPane.alpha, targetAlpha , m_speed, delta);
		
		// A value that is close enough snaps to the target, so the same check in IsOver later
		// passes.
		if(Mathf.Abs(alpha - targetAlpha) > 0.01f){
			
			isOver = false;
		}
		else{
			alpha = targetAlpha;
		}
		
		SetPanelAlpha(uiPane,alpha);
			
			
			
		Vector3 targetPos = m_mode == FadeMode.Enter ? m_sourcePos + GetDeltaPos() : m_sourcePos; 
			

		float dist = 0f;
		// dist is returned by the interpolation and decides whether the position has settled.
		uiPane.transform.localPosition = InterpolPos( uiPane.transform.localPosition, targetPos , m_speed , delta, out dist);
		
		if(dist > 0.01f){
			
			isOver = false;
		}	
		else{
			uiPane.transform.localPosition = targetPos;		
		}
		
		
		
		foreach(AnimAnchor an in m_animAnchors){
			
			Vector2 delPos = an.GetDeltaPos();
			
			float tmpDist;		
			// Anchors move at twice their own m_speed; Enter targets m_def plus the scaled delta,
			// while Exit targets m_def itself.
			float speed = 2*an.m_speed;
			
			an.m_cur.m_left 	= g_Misc.InterpolReal(an.m_cur.m_left 	, an.m_def.m_left 	+ (m_mode == FadeMode.Enter ? delPos.x : 0) , speed , delta , out tmpDist);	
			if(tmpDist > 0.01f){ isOver = false; }
	
			an.m_cur.m_right	= g_Misc.InterpolReal(an.m_cur.m_right 	, an.m_def.m_right 	+ (m_mode == FadeMode.Enter ? delPos.x : 0) , speed , delta , out tmpDist);	
			if(tmpDist > 0.01f){ isOver = false; }
			
			an.m_cur.m_top 		= g_Misc.InterpolReal(an.m_cur.m_top 	, an.m_def.m_top 	+ (m_mode == FadeMode.Enter ? delPos.y : 0) , speed , delta , out tmpDist);	
			if(tmpDist > 0.01f){ isOver = false; }
			
			an.m_cur.m_bottom 	= g_Misc.InterpolReal(an.m_cur.m_bottom , an.m_def.m_bottom + (m_mode == FadeMode.Enter ? delPos.y : 0) , speed , delta , out tmpDist);	
			if(tmpDist > 0.01f){ isOver = false; }
			
			// isOver accumulates over the panel and earlier anchors, so once anything is still
			// moving, every later anchor is applied too.
			if(!isOver){				
				an.Apply();
			}
		}						
		
		// Ending the mode stops LateUpdate's work until the next FadeUI_In or FadeUI_Out.
		if(isOver)
			m_mode = FadeMode.Null;	
	}
}
