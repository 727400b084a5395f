/*
 * Owns the GameMode instances, tracks which one is current, and switches between them when a scene
 * names a mode. Modes come from the serialized _gameModes array, and GameModeComponents lists
 * types that can be created on demand as child objects. Change parses the scene's mode name into a
 * GameType and finds or creates that mode. It makes the mode current, then calls OnLeaveMode on
 * the previous mode and OnEnterMode on the new one. Update, Back, Backup, Restore and
 * GetBackgroundName delegate to the current mode.
 */
using UnityEngine;
using System;
using Champion.SceneManagement;
using System.Collections.Generic;

public class GameModeManager : MonoSingleton<GameModeManager>, Champion.IBackable, Champion.IBackupable, IGameSceneHandler
{
    public GameMode[] _gameModes;

    public CameraMode cameraMode { get { return GetComponent<CameraMode>(); } }

    GameMode _curGameMode;
    public GameMode curGameMode { get { return _curGameMode; } private set { _curGameMode = value; } }

    Dictionary<GameType, GameMode> _modeTable;

    /// <summary>
    /// Lists modes that Create can build when they are missing from _gameModes. A GameType absent
    /// from both makes FindModeByType yield null.
    /// </summary>
    static Dictionary<GameType, Type> GameModeComponents = new Dictionary<GameType, Type>
    {
        { GameType.CharacterCreateMode, typeof(CharacterCreateMode) },
        { GameType.PromoterMatchPreviewMode, typeof(PromoterMatchPreviewMode) },
        { GameType.MegaPunchPreview, typeof(Champion.Game.Mode.MegaPunchPreviewMode) },
        { GameType.GroupMatchSelect , typeof(GroupMatchSelectMode) },
        { GameType.GroupMatchFight, typeof(GroupMatchFightMode)},
    };

    /// <summary>
    /// Builds a child GameObject named after the type, parented without keeping its world position,
    /// and adds the mapped component to it. Returns null if the type has no entry.
    /// </summary>
    private GameMode Create(GameType type)
    {
        GameMode comppnent = null;

        Type modeComponentType = null;
        GameModeComponents.TryGetValue(type, out modeComponentType);

        if (modeComponentType != null)
        {
            GameObject container = new GameObject(type.ToString());
            container.transform.SetParent(transform, false);
            comppnent = container.AddComponent(modeComponentType) as GameMode;
        }
        return comppnent;
    }

    public GameMode GetGameModeOfType(GameType type)
    {
        GameMode gameMode = null;
        if (_modeTable != null)
            _modeTable.TryGetValue(type, out gameMode);
        return gameMode;
    }

    public override void OnReset()
    {
    }

    /// <summary>
    /// A null or empty name falls back to the current mode's serialized camera name, so that case
    /// needs a current mode. Nothing happens if this object has no CameraMode component.
    /// </summary>
    public void ApplyCameraMode(string modeName = null)
    {
        string mode = string.IsNullOrEmpty(modeName) ? _curGameMode.cameraModeName : modeName;

        var camera = cameraMode;
        if (camera != null)
            camera.ApplyCameraMode(mode);
    }

    /// <summary>
    /// Builds the lookup table on first use from _gameModes, skipping null entries; if two entries
    /// share a ModeId, the later one wins. A miss calls Create and stores the result even when it
    /// is null, so a type that cannot be created is never retried.
    /// </summary>
    public GameMode FindModeByType(GameType type)
    {
        if (_modeTable == null)
        {
            _modeTable = new Dictionary<GameType, GameMode>();
            for (int i = 0; i < _gameModes.Length; i++)
            {
                GameMode gameMode = _gameModes[i];
                if (gameMode == null)
                    continue;

                _modeTable[gameMode.ModeId] = gameMode;
            }
        }
        
        GameMode target = null;
        if (!_modeTable.TryGetValue(type, out target))
        {
            target = Create(type);
            _modeTable[type] = target;
        }

        return target;
    }

    public bool CheckGameMode(GameType type)
    {
        return curGameMode != null && curGameMode.ModeId == type;
    }

    void Update()
    {
        if (_curGameMode != null)
        {
            _curGameMode.OnUpdate();
        }
    }

    public void Change(GameSceneData scene)
    {
        Change(scene.gameMode);
    }

    /// <summary>
    /// A name that is not a defined GameType leaves the type as Invalid, which the GameType
    /// overload ignores.
    /// </summary>
    void Change(string modeName)
    {
        GameType type = GameType.Invalid;

        EnumUtil<GameType> enumUtil = EnumUtil<GameType>.Instance;
        if (enumUtil.IsDefined(modeName))
        {
            type = enumUtil.Parse(modeName);
        }

        Change(type);
    }

    /// <summary>
    /// Returns without effect for Invalid, for the mode that is already current, or when no mode
    /// can be found or created.
    /// </summary>
    void Change(GameType type)
    {
        if (type == GameType.Invalid)
        {
            return;
        }

        if (curGameMode != null && curGameMode.ModeId == type)
        {
            return;
        }

        GameMode gameMode = FindModeByType(type);
        if (gameMode == null)
        {
            return;
        }

        // curGameMode already points at the new mode when the old mode's OnLeaveMode runs, and
        // OnEnterMode runs after that. Entry code that calls Initialization relies on this order
        // to apply its own camera.
        GameMode preGameMode = curGameMode;
        curGameMode = gameMode;

        if (preGameMode != null)
        {
            preGameMode.OnLeaveMode();
        }

        if (curGameMode != null)
        {
            curGameMode.OnEnterMode();
        }
    }

    /// <summary>
    /// Unlike Change, this looks up an unknown name as GameType.Invalid, which gives null unless
    /// the table holds an entry for Invalid.
    /// </summary>
    public GameMode Get(string modeName)
    {
        GameType type = GameType.Invalid;

        EnumUtil<GameType> enumUtil = EnumUtil<GameType>.Instance;
        if (enumUtil.IsDefined(modeName))
        {
            type = enumUtil.Parse(modeName);
        }

        return FindModeByType(type);
    }

    #region IBackable
    public bool Back()
    {       
        if (curGameMode == null)
            return false;
        return curGameMode.Back();
    }

    /// <summary>
    /// Prefers the mode named by the scene and falls back to the current mode; returns null when
    /// neither exists.
    /// </summary>
    public string GetBackgroundName(GameSceneData scene)
    {
        GameMode mode = Get(scene.gameMode);
        if(mode == null)
        {
          mode = curGameMode;
        }
        if (mode == null)
            return null;
        return mode.GetBackgroundName(scene);
    }
    #endregion

    #region IBackupable
    /// <summary>
    /// Both Backup and Restore need a current mode, since neither checks curGameMode for null.
    /// </summary>
    public Champion.IBackup Backup()
    {
        return curGameMode.Backup();
    }

    public void Restore(Champion.IBackup backup)
    {
       curGameMode.Restore(backup);
    }
    #endregion

    /// <summary>
    /// Registers this manager as a listener with MarketingToolManager once the object starts.
    /// </summary>
    void Start()
    {
        MarketingToolManager.instance.AddListener(this);
    }
}
