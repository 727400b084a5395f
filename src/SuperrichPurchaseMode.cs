/*
 * Mode for entering the SuperRich house alone. It differs from its base only in how the background
 * scene is picked: the house scene of the saved purchase slot is used when one is found.
 */
using Marlboro.SuperRich;
using Champion.SceneManagement;
using Marlboro.Xml;
using Marlboro.Constants;

/// <summary>
/// 혼자서 Superrich 화면으로 들어왔을 때
/// 저장된 인테리어 화면을 보여줘야 한다.
/// </summary>
public class SuperrichPurchaseMode : GameMode
{
    public SuperrichPurchaseMode() : base(GameType.SuperrichPurchaseMode)
    {

    }

    public override void Initialization()
    {
        base.Initialization();        
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        // 혼자서 슈퍼리치에 입장했을 때
        SuperRichSlot slot = PCDataManager.instance.GetPurchaseData();       
        string sceneName = PCDataManager.instance.GetHouseScene(slot);

        // When no house scene name comes back, the background chosen by GameMode for the scene
        // data is used instead.
        if (sceneName != null)
        {
            return sceneName;
        }
        else
        {
            return base.GetBackgroundName(scene);
        }
    }
}
