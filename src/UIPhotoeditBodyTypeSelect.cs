/*
 * Body-type toggle: selecting it ticks its checkmark and reports its name to the edit panel, and
 * FaceChange ticks it only when param[0] equals this type's name.
 */
using UnityEngine;

public class UIPhotoeditBodyTypeSelect : MonoBehaviour
{
	[SerializeField]
	private GameObject spriteSelect;		//선사이드 체크마크
	[SerializeField]
	private UIPhotoeditPanel photoEditPanel;		//페이스 에디팅 패널
	[SerializeField]
	private string bodyTypeName;

	private bool isSelected{set{spriteSelect.SetActive(value);} get{return spriteSelect.activeSelf;} }

	public void OnSelect()
	{
		isSelected = true;
		photoEditPanel.OnSelectBodyType( bodyTypeName);
	}

	public void FaceChange(string[] param)
	{
		if(param [0] == bodyTypeName)
			isSelected = true;
		else
		{
			isSelected =false;
		}
	}	
}
