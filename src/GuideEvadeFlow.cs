/*
 * Drives the evade practice FSM by mirroring game state into its variables. Update copies the
 * player's evade success every frame. Once SetTutorialStart(true) is called, it also writes the
 * side of the enemy's current hook or uppercut into SideType, so the FSM can prompt the matching
 * evade. The executable handlers report whether the left or right evade command can run right now.
 */
using HutongGames.PlayMaker;

public class GuideEvadeFlow : TutorialBase
{
    FsmString _npcSideType;
    FsmBool _checkExecutable;
    FsmBool _evadeSuccess;
    bool _tutorialStart;

    private float _backUptimeScale;

    public override void OnEnter()
    {
        if (_fsm != null)
        {
            _tutorialStart = false;
            _npcSideType = _fsm.FsmVariables.GetFsmString("SideType");
            _checkExecutable = _fsm.FsmVariables.GetFsmBool("checkExecutable");
            _evadeSuccess = _fsm.FsmVariables.GetFsmBool("evadeSuccess");
        }
    }

    public override void OnExit()
    {

    }

    void Update()
    {
        // Runs before the guards below, so evadeSuccess stays current even before the tutorial
        // starts and when the enemy has no attack.
        if (_evadeSuccess != null)
        {
            _evadeSuccess.Value = GameManager.player.isSuccessEvade;
        }

        if (GameManager.enemy == null || GameManager.enemy.curAttack == null || _fsm == null || !_tutorialStart)
        {
            return;
        }

        // Jabs and other attack types leave SideType unchanged, so only hook and uppercut sides
        // ever reach the FSM.
        if (CheckAttackType() == false)
        {
            return;
        }

        if (GameManager.enemy.curAttack.side != SideType.Invalid)
        {
            // Written only when the side changes. An invalid side keeps the last value until
            // OnResetSide sets it back to Invalid.
            if (GameManager.enemy.curAttack.side.ToString() != _npcSideType.Value)
            {
                _npcSideType.Value = GameManager.enemy.curAttack.side.ToString();
            }
        }
    }

    bool CheckAttackType()
    {
        return GameManager.enemy.curAttack.type == AttackType.Hook || GameManager.enemy.curAttack.type == AttackType.Uppercut;
    }

    public void SetTimeScaleEx(float scale)
    {
    }

    public void SetTutorialStart(bool start)
    {
        _tutorialStart = start;

        if (start && UISystemMessage.instance != null)
        {
            UISystemMessage.instance.Write(string.Empty, 0.0f);
        }
    }

    public void OnLeftExecutable()
    {
        _checkExecutable.Value = GameManager.player.CheckExecutable(CommandID.Evade_L);
    }

    public void OnRightExecutable()
    {
        _checkExecutable.Value = GameManager.player.CheckExecutable(CommandID.Evade_R);
    }

    public void OnResetSide()
    {
        _npcSideType.Value = SideType.Invalid.ToString();
    }
}
