using UnityEngine;

/// <summary>
/// Colours one defender at start: a random head model is switched on and the body and head
/// materials take the selected country's kit and a skin tone between its two skin colours.
/// </summary>
public class DefendersColors : MyMonoBehaviour {

	public Renderer[] m_modelsHead;
	public Renderer m_modelsBody;
	public string m_materialNameSkin = "Defenders_DIF";
	public string m_materialNameShirt = "Uniform_Shirt";
	public string m_materialNameShorts = "Uniform_Shorts";
	public string m_materialNameSocks = "Uniform_Socks";

	float m_uniqueness;	
	Renderer m_selectedHeadModel;

	protected override void Start(){
		base.Start();

		// randomizando o tom da cor da pele do jogador
		m_uniqueness = Random.Range(0f, 1f);	

		// pegando um modelo de cabeça aleatório e ativando
		m_selectedHeadModel = m_modelsHead[Random.Range(0, m_modelsHead.Length)];
		NGUITools.SetActive(m_selectedHeadModel.gameObject, true );
		
		// pegando a referência à classe que armazena os dados do uniforme
		Country country = m_manager.getSelectedCountry();

		// calculando a cor que será aplicada na pele
		Color finalColorSkin = Color.Lerp(country.m_colorMinSkin, country.m_colorMaxSkin, m_uniqueness);	
		
		// colorindo o uniforme
		foreach(Material mat in m_modelsBody.materials){
			// Matching is by substring because instanced material names carry a suffix; the shirt
			// is tested first, so a name matching several patterns takes the earliest branch.
			if(mat.name.Contains(m_materialNameShirt)){
				mat.SetColor("_Color", country.m_colorShirt);
				mat.SetColor("_DetailColor", country.m_colorDetails);
				mat.SetTexture("_DetailTex", country.m_shirtDetails);
			}
			else if(mat.name.Contains(m_materialNameShorts)){
				mat.SetColor("_Color", country.m_colorShorts);
			}
			else if(mat.name.Contains(m_materialNameSocks)){
				mat.SetColor("_Color", country.m_colorSocks);
			}
			else if(mat.name.Contains(m_materialNameSkin)){  // modelo sem o chapéu(pertence ao corpo png)
				mat.SetColor("_Color", finalColorSkin);
			}
		}

		// colorindo a cabeça
		foreach(Material mat in m_selectedHeadModel.materials){
			if(mat.name.Contains(m_materialNameSkin)){  // modelo sem o chapéu(pertence ao corpo png)
				mat.SetColor("_Color", finalColorSkin);
			}
		}	
	}
}
