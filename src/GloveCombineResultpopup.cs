/*
 * Shows the outcome of combining gloves. OnCreate reads the resulting glove and an equip flag from
 * the intent, fills title, name, icon, type and rarity backdrop, hides the star row, then starts
 * the base-class intro animation with Play. A click on that animation makes the base class call
 * OnNextAnimation, which runs a coroutine that reveals one star per rarity point at 0.2-second
 * steps, spawns an effect at each star's x position, and finally attaches the victory object. On
 * close, the equip flag decides whether to ask the player which glove to equip before dismissing
 * the mode.
 */
using System.Collections;
using UnityEngine;

using Marlboro;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Evdebex.UI;


public class GloveCombineResultpopup : GloveActionResult
{
    [SerializeField]
    private UILabel popupTitle;
    [SerializeField]
    private UIResourceTexture gloveIcon;
    [SerializeField]
    private UILabel gloveName;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private GameObject result;
    [SerializeField]
    private GameObject _starContainer;
    [SerializeField]
    private UILabel OKbutton;

    [SerializeField]
    private UISprite resultBackSprite;

    [SerializeField]
    private GameObject goldOutLine;
    [SerializeField]
    private TweenScale tweenScaleScript;
    [SerializeField]
    private GameObject tweenScaleLeveMax;

    [SerializeField]
    private UILabel gloveType;
    [SerializeField]
    private UISprite gloveTypeIcon;
    
    // TC 연출
    public GameObject TC_Star;
    public GameObject TC_Victory;
    /// <summary>
    /// Star spacing per rarity, indexed as rarity minus one.
    /// </summary>
    public int[] starInterval;
    private GameObject victoryObj;
    private bool starRevealStarted;


    private GearItem resultGlove;
    private GearItemData resultGloveData;

    private bool useEquipGlove;

    /// <summary>
    /// Left offset that centres the star row; with an interval of 100 and rarity 3, it is 100 * 2 *
    /// -0.5 = -100, so the cells sit at -100, 0 and 100.
    /// </summary>
    private float GridPosX
    {
        get
        {
            if (resultGloveData == null)
                return 0;
            
            return (GetInterval(resultGloveData.rarity) * (resultGloveData.rarity - 1) * -0.5f);
        }
    }

    public override void OnCreate(Intent it)
    {
        base.OnCreate(it);
        
        resultGlove = it[Gacha_IntentParamKeys.RESULT_GEAR] as GearItem;
        useEquipGlove = (bool)it[Gacha_IntentParamKeys.EQUIP];

        // resultGloveData stays null when the intent carries no result glove.
        if (resultGlove != null)
            resultGloveData = GameItemTable.Instance.GetGear(resultGlove.id);

        popupTitle.text = StringTable.Instance.GetItem("Popup_HighConvertSuccess_Title");
        OKbutton.text = StringTable.Instance.Format("Popup_GlovesProductResult_Button_OK", StringTable.Instance.GetItem("Common_Confirmation"));
        
        resultBackSprite.spriteName = resultGloveData.rarity.GetBackSpriteName();
        
        
        // At maximum rarity the gold outline and max-level tween show, and the scale tween grows
        // from 0.75 to 1.2; other rarities shrink from 1 to 0.75.
        goldOutLine.SetActive(resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity);
        tweenScaleLeveMax.SetActive(resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity);
        tweenScaleScript.from = resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity ? new Vector3(0.75f, 0.75f, 0.75f) : Vector3.one;
        tweenScaleScript.to = resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity ? new Vector3(1.2f, 1.2f, 1.2f) : new Vector3(0.75f, 0.75f, 0.75f);
        
        gloveName.text = StringTable.Instance.GetItem(resultGloveData.nameID);
        gloveIcon.mainTexture = resultGloveData.GetResourceIcon();
        gloveType.text= StringTable.Instance.Format("Scene_CachaResult_GlovesTypeDesc_Color", StringTable.Instance.GetItem(resultGloveData.mainOptionTypeString));
        gloveTypeIcon.SetMainOptionTypeSprite(resultGloveData.mainOptionType);
		
        // Kept hidden until StartTCGachaIn shows it.
        result.SetActive(false);
        starRevealStarted = false;
        Play();
    }

    public override void OnClose()
    {
        CheckUsedEquipGlove();
    }

    /// <summary>
    /// With the flag set, the confirm callback equips the new glove and the other callback equips
    /// the glove whose id is the FIRST_GLOVE_ID constant. If that glove is not found in the
    /// inventory, no equip is requested and the mode is not dismissed.
    /// </summary>
    private void CheckUsedEquipGlove()
    {
        if (useEquipGlove == true)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_EquipmentGloves_ConvertBeUsed_Title"), StringTable.Instance.GetItem("Popup_EquipmentGloves_ConvertBeUsed_Desc"),
                true, ()=>{
                    MonoSingleton<GameItemManager>.instance.RequestItemEquip(resultGlove.sn, 1);
                    MonoSingleton<GameManager>.instance.DismissMode();
                }, ()=> {
                    int mainGloveId = (int)(Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance[Marlboro.Constants.ConstantsType.FIRST_GLOVE_ID]);
                    GearItem mainGloveItem = null;
                    mainGloveItem = MaldivesUnity.MaldivesInventory.Find(mainGloveId) as Marlboro.GameItem.GearItem;
                    if (mainGloveItem != null)
                    {
                        MonoSingleton<GameItemManager>.instance.RequestItemEquip(mainGloveItem.sn, 1);
                        MonoSingleton<GameManager>.instance.DismissMode();
                    }
                }, null, null);
        }
        else
        {
            MonoSingleton<GameManager>.instance.DismissMode();
        }
    }

    protected override void OnNextAnimation()
    {
        if (starRevealStarted)
            return;
        starRevealStarted = true;
        StartCoroutine(StartTCGachaIn());
    }

    private IEnumerator StartTCGachaIn()
    {
        int interval = GetInterval(resultGloveData.rarity);
        
        // The grid's offset and cell width are set before any star is shown so that Reposition
        // lays the stars out at the same spacing as the effects.
        grid.transform.localPosition = new Vector3(GridPosX, grid.transform.localPosition.y, 0);
        grid.cellWidth = interval;
        
        result.SetActive(true);
        // A 0.2-second pause before the first star; one WaitForSeconds instance is then reused for
        // every step.
        yield return new WaitForSeconds(0.2f);
        
        WaitForSeconds delay = new WaitForSeconds(0.2f);
        // The stars array needs at least as many entries as the glove's rarity.
        for (int index = 0; index < resultGloveData.rarity; index++)
        {
            StartTCStar(index);
            
            yield return delay;

            // Each star becomes visible only after its effect has played for one delay step.
            stars[index].SetActive(true);
            
            grid.Reposition();
        }
        
        victoryObj = GameObjectUtils.AttatchObject(transform, TC_Victory);
        AudioController.Play("UI_Alarm_Reward");
    }
    
    // 별의 연출을 한다
    private void StartTCStar(int num)
    {
        int interval = GetInterval(resultGloveData.rarity);
        
        AudioController.Play("UI_Gloves_CountStars");
        GameObject star = Instantiate(TC_Star);
        star.transform.parent = _starContainer.transform;
        // x = interval * ((rarity - 1) * -0.5 + num), which is the GridPosX offset plus num cells;
        // with rarity 3, interval 100 and num 2, this gives 100 * (-1 + 2) = 100. The y value
        // copies the grid's local y.
        star.transform.localPosition = new Vector3(interval * (((resultGloveData.rarity - 1) * -0.5f) + num), grid.transform.localPosition.y, 0);
    }
    
    private int GetInterval(int grade)
    {
        // Returns 0 when no table is set or the table is shorter than the grade, and a zero
        // interval stacks every star at x 0.
        if (starInterval == null || starInterval.Length < grade)
            return 0;
        
        return starInterval[grade - 1];
    }
}
