using System;
using System.Collections.Generic;

public class LogManager
{
    static private LogManager _instance;

    static public LogManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LogManager();
                _instance.Init();
            }

            return _instance;
        }
    }


    List<LogBase> LogBaseList = new List<LogBase>();

    bool available = false;
    Queue<ActionQueue> queueActions = new Queue<ActionQueue>();

    public bool IsGetReward = false;

#region Tutorial
    public class GameLogData
    {
        public string mode_kind = string.Empty;
        public string user = string.Empty;
        public string result_kind = string.Empty;
        public string count_skill = string.Empty;
        public long elapse_time;
        public long player_stanceskill;
        public long player_starpoint;
        public long player_groggy_ready_time;
        public long player_groggy_time;
        public long player_rage_time;
        public long player_blocktime;
        public long player_blockbreaked_time;
        public long player_empty_skillslot;
        public long player_locked_skillslot;
        public long opponent_stanceskill;
        public long opponent_starpoint;
        public long opponent_groggy_ready_time;
        public long opponent_groggy_time;
        public long opponent_rage_time;
        public long opponent_block_time;
        public long opponent_blockbreaked_time;
        public long opponent_empty_skillslot;
        public long opponent_locked_skillslot;
    }
#endregion

    public void AddListener(OutGameTutorialManager manager)
    {
        manager.IndicatorEnd += OnIndicatorEnd;
        manager.TutorialEnd += OnTutorialEnd;
    }

    void OnTutorialEnd(int id)
    {
        EnumUtil<LogBase.ActionName> inst = EnumUtil<LogBase.ActionName>.Instance;
        string eventName = string.Format("TUTORIAL_END_{0:D2}", id);
        if (!inst.IsDefined(eventName)) return;

        LogBase.ActionName actionName = inst.Parse(eventName);
        switch (id)
        {
            case 12:
                UserAction(actionName,
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(15).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(16).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(18).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(19).ToString());
                break;

            case 13:
                UserAction(actionName,
                    OutGameTutorialManager.instance.IsOutGameCompleteTutorial(21).ToString());
                break;

            case 21:
                int pointUsedCount = SkillManager.instance.GetUseSkillPoint();
                int maxPointCount = SkillManager.instance.GetTotalSkillPoint();
                UserAction(actionName,
                    SkillManager.instance.IsTraining().ToString(),
                    pointUsedCount.ToString(),
                    maxPointCount.ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(9).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(10).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(13).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(14).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(15).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(16).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(18).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(19).ToString(),
                    OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(20).ToString());
                break;

            default:
                UserAction(actionName, new string[] { });
                break;
        }
    }

    void OnIndicatorEnd(int id)
    {
        string eventName = string.Format("INDICATOR_END_{0}", id);
        UserAction(eventName, new string[] { });
    }

    public void AchievementAction(int achievementID)
    {
        string eventName = string.Format("ACHIEVEMENT_END_{0}", achievementID);
        EnumUtil<LogBase.ActionName> inst = EnumUtil<LogBase.ActionName>.Instance;
        if (!inst.IsDefined(eventName)) return;

        LogBase.ActionName actionName = LogBase.ActionName.Invalid;
        inst.TryParse(eventName, out actionName);
        UserAction(actionName,
            PCDataManager.instance.level.ToString(),
            PCDataManager.instance.LeaderScore.ToString(),
            SkillManager.instance.IsTraining().ToString(),
            PCDataManager.instance.SkillPoint.ToString(),
            SkillManager.instance.GetTotalSkillPoint().ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(9).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(10).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(13).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(14).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(15).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(16).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(18).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(19).ToString(),
            OutGameTutorialManager.instance.IsLogOutGameCompleteTutorial(20).ToString());
    }
    
    void Init()
    {
        //DependencyStatus.Available 가 되고 나서부터 이벤트 전송이 가능합니다.
        //Firebase 는 로그가 실패해도 Exception 이 발생하지 않기 때문에,
        //Available 여부를 체크해서 로그 전송 시도를 하지 않도록 구현했습니다.
        FirebaseTool.CheckAvailability(() =>
        {

            //기존 GameLog
            GameLogTool gameLog = new GameLogTool();
            LogBaseList.Add(gameLog);

            //퍼널용 로그
            LogBase funnelLog = FunnulLogTool.Create();
            if (funnelLog != null)
            {
                LogBaseList.Add(funnelLog);
            }

            available = true;

            while (0 < queueActions.Count)
            {
                var action = queueActions.Dequeue();
                UserAction(action.name, action.param);
            }
        });
    }

    public void UserAction(string actionName, params string[] args)
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }

        EnumUtil<LogBase.ActionName> inst = EnumUtil<LogBase.ActionName>.Instance;

        LogBase.ActionName name = LogBase.ActionName.Invalid;
        if (!inst.TryParse(actionName, out name))
        {
            return;
        }

        UserAction(name, args);
    }

    public void UserAction(LogBase.ActionName actionName, params string[] args)
    {
        if (available == false)
        {
            //퍼널로그용 Firebase의 초기화를 기다림
            Enqueue(actionName, args);
            return;
        }

        foreach (LogBase logItem in LogBaseList)
        {
            logItem.UserAction(actionName, args);
        }
    }

    #region "WAIT AVAILABILITY"
    struct ActionQueue
    {
        public LogBase.ActionName name;
        public string[] param;
    }

    private void Enqueue(LogBase.ActionName actionName, params string[] args)
    {

#if UNITY_EDITOR || DEVELOPMENT_BUILD
        UnityEngine.Debug.Log("LogManager.Enqueue: " + actionName);
#endif
        ActionQueue item = new ActionQueue
        {
            name = actionName,
            param = args
        };
        queueActions.Enqueue(item);
    }
    #endregion
}
