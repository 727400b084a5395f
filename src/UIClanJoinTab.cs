/*
 * A join tab whose close, enter and leave hooks do nothing.
 */
using Marlboro;
using Marlboro.Clan;
using UnityEngine;

public class UIClanJoinTab : UITabActivity
{
    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
    }
    
    public override void OnLeavePanel()
    {
    }
}
