using UnityEngine;

// ** utilizado para fazer função executar x vezes a cada espera y **
public class MultTimer{
	/// <summary>
	/// Number of runs remaining and the wait between them.
	/// </summary>
	public int 		m_count;
	public float	m_timer;
	public MultTimer(int count, float timer){ m_count = count; m_timer = timer;}
}
