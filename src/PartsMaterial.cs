using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.GameItem;

// The shader settings of a boxer's costume part materials. A part's material is named after its part (a name
// part, between underscores, is the CostumeType: "Ch_FACE_01"); the face's material takes the bruise decal's
// strength, every part the body shape's matcap texture.
public static class PartsMaterial
{
	public const string DecalAlphaProperty = "_DecalAlpha";
	public const string MatcapProperty = "_MatCap";

	// The part a material is of.
	public static bool GetPartsType(Material material, out CostumeType type)
	{
		type = default(CostumeType);
		if (material == null || string.IsNullOrEmpty(material.name))
		{
			return false;
		}
		string name = material.name.Replace(" (Instance)", string.Empty);
		foreach (string part in name.Split('_', ' '))
		{
			if (part.Length > 0 && !char.IsDigit(part[0]) && Enum.TryParse(part, true, out type) && Enum.IsDefined(typeof(CostumeType), type))
			{
				return true;
			}
		}
		return false;
	}

	// The materials of a part on the boxer's renderers.
	public static Material[] Compile(GameObject root, CostumeType type)
	{
		List<Material> found = new List<Material>();
		if (root == null)
		{
			return found.ToArray();
		}
		foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
			{
				CostumeType partType;
				if (GetPartsType(material, out partType) && partType == type && !found.Contains(material))
				{
					found.Add(material);
				}
			}
		}
		return found.ToArray();
	}

	public static void ApplyDecalAlpha(Material material, float alpha)
	{
		if (material != null)
		{
			material.SetFloat(DecalAlphaProperty, Mathf.Clamp01(alpha));
		}
	}

	public static void ApplyMatcapTexture(Material material, Texture texture)
	{
		if (material != null)
		{
			material.SetTexture(MatcapProperty, texture);
		}
	}
}
