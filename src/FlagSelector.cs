using UnityEngine;

public class FlagSelector : MyMonoBehaviour {
	
	protected override void Start(){
		base.Start();
		
		// pegando o componente Renderer do modelo 3D(one_side_flag.fbx)
		Renderer rend = this.GetComponent<Renderer>();
		// Objects without a Renderer are left as they are.
		if(rend == null)
			return;
			
		// pegando o material que comporta a textura e alterando a textura sob o mesmo
		foreach(Material mat in rend.materials){
			// Only the first material whose name contains StadiumFlags gets the selected country's
			// flag.
			if(mat.name.Contains("StadiumFlags")){
				mat.SetTexture("_MainTex", m_manager.getSelectedCountry().m_flag );
				break;
			}
		}				
	}
}
