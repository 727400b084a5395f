/*
 * Swaps a character's materials for a single silhouette material and later puts the saved ones
 * back. SetMaterialChange must run before RestoreMaterial, because the restore reads the two lists
 * that the swap fills. Both lists are cleared on each swap, so only the latest originals are kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSilhouette
{
	public bool isSilhouetteMaterial {get;set;}

	private Character target;
	private Material silhouetteMaterial;
	
	private List<Material> mainMaterialList = new List<Material>();
	private List<Material> childMaterialList= new List<Material> ();

	public CharacterSilhouette(Character target , Material silhouetteMaterial )
	{
		this.target = target;
		this.silhouetteMaterial = silhouetteMaterial;
	}

	public void SetMaterialChange()
	{
		mainMaterialList.Clear ();
		childMaterialList.Clear ();
		
		// With no silhouette material nothing is saved or changed, and the flag stays as it was.
		if (this.silhouetteMaterial != null)
		{		
			mainMaterialList.AddRange(target.GetComponent<Renderer>().materials);
			Material[] materialList = target.GetComponent<Renderer>().materials;
			for(int i=0 ; i<materialList.Length; i++)
			{
				materialList[i] = silhouetteMaterial;
				// Renderer.materials hands back a copy, so the edited array has to be assigned
				// back for the swap to take effect.
				target.GetComponent<Renderer>().materials = materialList;
			}

			Transform tr = target.transform.GetComponentInChildren<SkinnedMeshRenderer> ().transform;
			if( tr != null)
			{
				Renderer[] rds = tr.GetComponentsInChildren<Renderer>();
				
				foreach( Renderer rd in rds)
				{
					// Renderers tagged Shadow keep their material and are left out of the saved
					// list.
					if( rd.CompareTag("Shadow") == true)
					{
						continue;
					}
					childMaterialList.Add(rd.material);
					rd.material = silhouetteMaterial;
				}
			}

			isSilhouetteMaterial = true;
		}
	}
	public void RestoreMaterial()
	{
		target.GetComponent<Renderer>().materials = mainMaterialList.ToArray ();
        				
		Transform tr = target.transform.Find ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
		if( tr != null)
		{
			Renderer[] rds = tr.GetComponentsInChildren<Renderer>();
			
			int index = 0;
			for(int i=0 ; i < rds.Length ; i++)
			{
				if( rds[i].CompareTag("Shadow") == true)
				{
					continue;
				}
				// The saved list is consumed in renderer order, skipping the same Shadow-tagged
				// renderers, so each slot gets back the material saved at that position.
				rds[i].material = childMaterialList[index++];
			}

			isSilhouetteMaterial = false;
		}
	}
}
