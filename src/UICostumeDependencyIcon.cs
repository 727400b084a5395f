/*
 * Shows the object and picks a type sprite from a face id through a fixed id-to-sprite table.
 */
using UnityEngine;

public class UICostumeDependencyIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite typeIcon;

	public void SetIcon(int faceId)
	{
		gameObject.SetActive(true);

		// Unknown face ids leave this empty, so the sprite name is cleared rather than kept from
		// an earlier call.
		string targetSpriteName = string.Empty;
		switch (faceId)
		{
			case 1003:
				targetSpriteName = "type_afc_l01";
				break;
			case 1009:
				targetSpriteName = "type_afc_m01";
				break;
			case 1005:
				targetSpriteName = "type_asn_l01";
				break;
			case 1001:
				targetSpriteName = "type_asn_m01";
				break;
			case 1006:
				targetSpriteName = "type_coc_m01";
				break;
			case 1002:
				targetSpriteName = "type_coc_s01";
				break;
			default:
				break;
		}

		if ( typeIcon != null )
			typeIcon.spriteName = targetSpriteName;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
