/*
 * Shows the result of a skill ability level-up. SelectSkill_ID and SelectAbility_Index are static
 * and set before the panel opens. OnEnter hides _panelObject, takes the current game mode as a
 * SkillCompleteMode, and loads the skill's table row and the player's owned skill. It then passes
 * itself to the mode for animation, fills the labels and idles the player. The detail line shows
 * the ability value at the previous and current level, through a localized format chosen by
 * ability type. StartSkillComplete sends "play" to the PlayMaker FSM. The two effect methods spawn
 * on the player an effect named after the given object.
 */
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.UI;
using Evdebex.Skill;

[System.Obsolete("스킬 훈련 플로우 변경으로 사용하지 않는것 같습니다.")]
public class UISkillCompletePanel : UIPanelActivity
{
    public UITexture iconSkill;

    public UILabelHelper _skill_name;
    public UILabel	 _skill_level;

    public UISprite	 _attri_icon;
    public UILabelHelper _attri_name;
    public UILabelHelper _attri_level;

    public UILabel _detail_value;

    /// <summary>
    /// These values are static, so they persist between openings and must be set before OnEnter
    /// runs.
    /// </summary>
    private static int _selectSkill_Id = 0;

    private static int _selectAbility_Index = 0;

    SkillCompleteMode _curMode;

    SkillItemData _skillData = null;
    BaseSkillItem _skillItem = null;

    public PlayMakerFSM _makerFSM;
    public GameObject _panelObject;

    public static int SelectSkill_ID
	{
		get
		{
			return _selectSkill_Id;
		}
		set
		{
			_selectSkill_Id = value;
		}
	}

	public static int SelectAbility_Index
	{
		get
		{
			return _selectAbility_Index;
		}
		set
		{
			_selectAbility_Index = value;
		}
	}

    public override void OnEnter()
    {
        base.OnEnter();

        _panelObject.SetActive(false);

        // The as-cast gives null in any other game mode, and AnimationSetting then does nothing.
        _curMode = GameModeManager.instance.curGameMode as SkillCompleteMode;
        _skillData = SkillTable.Instance.Get(SelectSkill_ID);
        _skillItem = PCDataManager.instance.GetSkill(SelectSkill_ID);
        
        AnimationSetting();
        UIDataSetting();

        GameManager.player.Idle();
    }

    public void StartSkillComplete()
    {
        if (_makerFSM == null)
        {
            return;
        }

        _makerFSM.SendEvent("play");
    }

    void AnimationSetting()
    {
        if (_curMode == null)
            return;

        _curMode.SkillDataSetting(this, SelectSkill_ID);
    }

    void UIDataSetting()
    {
        // If the table row or the owned skill is missing, every label keeps its previous text.
        if (_skillData == null || _skillItem == null)
            return;

        // The ability index becomes an ability ID, and the player's level for that ability picks
        // the table row.
        int ability_id = SkillTable.Instance.GetAbilityID_byIdx(SelectSkill_ID, SelectAbility_Index);
        var curLevel = _skillItem.GetAbilityLevel(ability_id);

        // 스킬 능력치는 0레벨부터 있다.
        var selectedItem = SkillTable.Instance.GetSkillAbilityItemData(ability_id, curLevel);
        if (selectedItem == null)
            return;

        // The previous level is clamped at 0. Example: current 3 gives 2, while current 1 or 0
        // gives 0, so at level 0 both rows are the same.
        int prevLevel = (curLevel - 1 > 0) ? (curLevel -1) : 0;
        var prevSkillLevel = SkillTable.Instance.GetSkillAbilityItemData(ability_id, prevLevel);
        if (prevSkillLevel == null)
            return;

        // These repeat the OnEnter lookups for the same skill ID.
        var myskill = PCDataManager.instance.GetSkill(SelectSkill_ID);
        var skillItemData = SkillTable.Instance.Get(SelectSkill_ID);

        int skillLevel = myskill.GetSkillTotalLevel(); // 스킬 종합 레벨
        int skillMax = skillItemData.MaxLevel;

        // The key is built from the ability type's name. string.Format later fills {0} with the
        // previous value and {1} with the current value.
        string format = StringTable.Instance.GetItem(string.Format("Scene_SkillComplete_LvUp_Result_{0}", selectedItem.AbilityType));
        
        if (iconSkill != null)
            iconSkill.Set(_skillData);

        _skill_name.DoRefresh(StringTable.Instance.GetItem(_skillData.Name));
       
        // Any total level at or above MaxLevel shows the max-level string instead of a number.
        if(skillLevel >= skillMax)
            _skill_level.text = StringTable.Instance.GetItem("Scene_SkillComplete_SkillLv_Max");
        else
            _skill_level.text = StringTable.Instance.Format("Scene_SkillComplete_SkillLv", _skillItem.GetDisplaySkillLevel());

        _attri_icon.spriteName = selectedItem.Ability_ImgName;
        _attri_name.DoRefresh(StringTable.Instance.GetItem(selectedItem.Ability_Title));
        _attri_level.DoRefresh( curLevel, SkillTable.Instance.GetAbilityMaxLevel(selectedItem.Ability_ID) );
        // When both rows are ScndWpnPenalty, the values come from buff data. Each of two temporary
        // SkillItems has all three ability levels set to one level, prevLevel or curLevel, and the
        // first entry of each list is compared.
        if (prevSkillLevel.AbilityType == SkillAbilityType.ScndWpnPenalty && selectedItem.AbilityType == SkillAbilityType.ScndWpnPenalty)
        {
            BuffItemData target = null;
            if (SkillExtension.TryGetBuffItemData(ref target, _skillItem, _skillData, selectedItem))
            {
                var prev = SkillExtension.GetBuffAbilityList(new SkillItem
                {
                    Skill_ID = _skillItem.Skill_ID,
                    AbilityLevel_1 = prevLevel,
                    AbilityLevel_2 = prevLevel,
                    AbilityLevel_3 = prevLevel
                }, _skillData, target);

                var cur = SkillExtension.GetBuffAbilityList(new SkillItem()
                {
                    Skill_ID = _skillItem.Skill_ID,
                    AbilityLevel_1 = curLevel,
                    AbilityLevel_2 = curLevel,
                    AbilityLevel_3 = curLevel
                }, _skillData, target);

                // If either buff list is empty, or no buff data is found, _detail_value keeps its
                // previous text.
                if (prev != null && prev.Count > 0 && cur != null && cur.Count > 0)
                {
                    _detail_value.text = string.Format(format, prev[0].GetAbilityValue(), cur[0].GetAbilityValue());
                }
            }
        }
        else
        {
            _detail_value.text = string.Format(format, prevSkillLevel.GetAbilityValue(), selectedItem.GetAbilityValue());
        }
    }

    public void OnButtonClick()
    {
        InputManager.instance.OnBack();
    }

    public void OnEffectPlay(GameObject gameObj)
    {
        if (gameObj == null)
        {
            return;
        }
        
        // The given object supplies only its name, which selects the effect created on the player.
        EffectObject obj = EffectObject.Create(GameManager.player.cachedGameObject, gameObj.name);

        if (obj == null)
        {
            return;
        }

        obj.Play();
    }

    public void OnSubEffectPlay(GameObject gameObj)
    {
        if (gameObj == null)
        {
            return;
        }

        EffectObject obj = EffectObject.Create(GameManager.player.cachedGameObject, gameObj.name);

        if (obj == null)
        {
            return;
        }

        // The effect is attached to the Bip001 transform, with zero local position and rotation so
        // it follows that bone.
        Transform hand = GameManager.player.FindTransform("Bip001");
        if (hand == null)
        {
            return;
        }

        obj.transform.parent = hand;
        obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        obj.transform.localRotation = Quaternion.identity;

        obj.Play();
    }
}
