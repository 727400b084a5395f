/*
 * Builds a lookup from level number to LevelData out of the list stored under "LEVEL_TABLE" in the
 * intent, kept sorted by level; the indexer and the static GetItem return null instead of throwing
 * when a level can't be found.
 */
using Champion.Game;
using Champion.Util;
using Marlboro.Level;
using System.Collections.Generic;
using System;

namespace MaldivesUnity
{
    public class MaldivesLevelTable : MaldivesBase<MaldivesLevelTable>
    {
        SortedDictionary<int, LevelData> _levelTable;

        public LevelData this[int level]
        {
            get
            {
                // Any failure yields null, whether the level is missing or Init has not run yet.
                try
                {
                    return _levelTable[level];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public SortedDictionary<int, LevelData> LevelTable
        {
            get
            {
                return _levelTable;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="it">레벨 테이블이 포함된 인텐트</param>
        public override void Init(Intent it)
        {
            List<LevelData> table = it["LEVEL_TABLE"] as List<LevelData>;
            // The table is rebuilt on each Init, and Add throws if the list has the same level
            // twice.
            _levelTable = new SortedDictionary<int, LevelData>();
            for (int i = 0; i < table.Count; ++i)
            {
                _levelTable.Add((int)table[i].level, table[i]);
            }

            base.Init(it);
        }

        /// <summary>
        /// 유저 데이터 레벨 정보를 이용하여 LevelData를 얻는다.
        /// </summary>
        /// <param name="level">유저 데이터 레벨</param>
        /// <returns></returns>
        public static LevelData GetItem(int level)
        {
            if (!Available)
                return null;

            return Instance[level];
        }
    }
}
