/*
 * Holds one selected national team's data, its name, kit and skin-tone colors, flag and shirt
 * detail texture, serializable for the Inspector.
 */
using UnityEngine;

// ** classe para armazenar os dados da seleção **
[System.Serializable]
public class Country{
	public string m_name;				                				
	public Color m_colorShirt;
	public Color m_colorDetails;
	public Color m_colorShorts;
	public Color m_colorSocks;	
	public Color m_colorMinSkin;
	public Color m_colorMaxSkin;
	public Texture2D m_flag;
	public Texture2D m_shirtDetails;
}
