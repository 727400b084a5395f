/*
 * Keeps the three arcade progress markers as strings under fixed keys through CommonUtil,
 * alongside the in-memory state the progress code shares: the init flag, the raw opponent index
 * and the clear table.
 */
using System.Collections.Generic;
using Marlboro.Npc;
using Marlboro.Storytelling;
using Marlboro.Xml;
using MaldivesUnity.Util;
using UnityEngine;

public partial class ArcadeProgressManager
{
    private static string KeyNameNext = "ArcadeNext";
    private static string KeyNameClear = "ArcadeClear";
    private static string KeyNameUnlock = "ArcadeUnlock";

    /// <summary>
    /// Separates Init's replay of server data from live results, since Apply records first clears
    /// only when this is true.
    /// </summary>
    private bool initialized;
    private int _currentOpponentIndex;
    /// <summary>
    /// Keyed by NPC id; each id keeps only its latest progress record.
    /// </summary>
    private Dictionary<int, ArcadeClearProgress> clearTable = new Dictionary<int, ArcadeClearProgress>();
    private static void SetKeyValue(string key, int npcID)
    {
        CommonUtil.SetString(key, npcID.ToString());
    }
    private static bool HasKeyValue(string key)
    {
        return CommonUtil.HasKey(key);
    }
    private static bool GetKeyValue(string key, out int npcID)
    {
        if (!CommonUtil.HasKey(key)) { npcID = 0; return false; }
        string value = CommonUtil.GetString(key, null);
        // False when the key is missing or its text is not an integer; a missing key yields 0 in
        // npcID.
        return int.TryParse(value, out npcID);
    }
    private static void ResetKeyValue(string key)
    {
        CommonUtil.DeleteKey(key);
    }
    private static void SetUnlocked(int npcID)
    {
        SetKeyValue(KeyNameUnlock, npcID);
    }
}
