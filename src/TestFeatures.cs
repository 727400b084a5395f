using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

using Marlboro.Constants;
using Marlboro.Xml;
using Marlboro.GameItem;
using MaldivesUnity;


/// <summary>
/// TestFeatures
/// 개발시, 테스트를 빠르게 해주며 유니티에서만 작동한다.
/// </summary>
[ExecuteInEditMode]
public class TestFeatures : MonoSingleton<TestFeatures>
{
    /// <summary>
    /// TestFeaturesData
    /// </summary>
    public TestFeaturesData testFeaturesData;

    // 애니메이션 테스트
    private int animationTestEndIndex;

    [HideInInspector]
    public int playerAnimationIndex;
    [HideInInspector]
    public int enemyAnimationIndex;
    [HideInInspector]
    public bool isAnimationTestStart;

    // 글러브 옵션
    [HideInInspector]
    public bool isGearOptionTestFeatures;
    [HideInInspector]
    public bool isShowGearOptionConsole;

    /// <summary>
    /// 스킬 추가 콘솔을 보여준다.
    /// </summary>
    [SerializeField]
    public bool isShowSkillConsole;

    /// <summary>
    /// 가챠 확률 계산 여부
    /// </summary>
    [HideInInspector]
    public bool isGachaProbabilityTest;

    // 스킬 테스트
    [HideInInspector]
    public int skillId;
    [HideInInspector]
    public int skillLv;

    // 다음 튜토리얼
    [HideInInspector]
    public string forceTutorialName;

    /// <summary>
    /// 다운 회복 진행에 대한 상태 표현을 보여준다.
    /// 
    /// 해당 정보가 기획 조건에 맞게 도는지 체크하기 위한 용도임.
    /// </summary>
    [SerializeField]
    public bool isShowDownRecovery = false;
    [HideInInspector]
    public int userTouchCount = 0;
    [HideInInspector]
    public float currentRecoveryPoint = 0.0f;
    [HideInInspector]
    public float necessaryRecoveryPoint = 0.0f;
    
    // 연산작업 부하테스트
    [HideInInspector]
    public int[] RarityCounts = new int[5];
    private List<int> GachaItemIdList;
    private static Converter<int, string> cob;

    /// <summary>
    /// 가챠 확률 결과 보여주기 테스트 진행 단계
    /// </summary>
    private enum GachaTestStep
    {
        /// <summary>
        /// 없음
        /// </summary>
        _NONE = 0,
        /// <summary>
        /// 구매 완료 단계
        /// </summary>
        _PURCHASE_COMPLETED = 1,
        /// <summary>
        /// 삭제 완료 단계(다음 주기 시작)
        /// </summary>
        _DELETE_COMPLETED = 2,
    }

    // A reset of the singletons stops a running gacha test and clears its counts.
    public override void OnReset()
    {
        StopCoroutine("OnGachaProbabilityTestCoroutine");
        isGachaProbabilityTest = false;
        GachaItemIdList = null;
        for (int i = 0; i < RarityCounts.Length; ++i)
        {
            RarityCounts[i] = 0;
        }
    }

    /// <summary>
    /// 테스트 이름 : 가챠 확률 테스트(±5% 확인)
    /// </summary>
    public void OnGachaProbabilityTest()
    {
        if (testFeaturesData.repeatCount > 0 && isGachaProbabilityTest)
        {
            GachaItemIdList = new List<int>(testFeaturesData.repeatCount * 5);

            for (int i = 0; i < RarityCounts.Length; ++i)
            {
                RarityCounts[i] = 0;
            }
            
            StartCoroutine("OnGachaProbabilityTestCoroutine");
        }
        else
        {
            OnSaveGachaLog();
            StopCoroutine("OnGachaProbabilityTestCoroutine");
        }
    }

    /// <summary>
    /// 가챠 코루틴
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnGachaProbabilityTestCoroutine()
    {
        yield return(null);
    }

    /// <summary>
    /// 종류별로 나뉜7 레어도 갯수별 기반으로 계산한다.
    /// </summary>
    /// <param name="id"></param>
    private void CalcRarityToItemId(int id)
    {
        if (id >= 25000)
        {
            ++RarityCounts[4];
        }
        else if (id >= 24000)
        {
            ++RarityCounts[3];
        }
        else if (id >= 23000)
        {
            ++RarityCounts[2];
        }
        else if (id >= 22000)
        {
            ++RarityCounts[1];
        }
        else if (id >= 21000)
        {
            ++RarityCounts[0];
        }
    }

    /// <summary>
    /// 최종 가챠 결과값 확인
    /// </summary>
    private void OnSaveGachaLog()
    {
        if (GachaItemIdList == null)
        {
            isGachaProbabilityTest = false;
            return;
        }

        StringBuilder str = new StringBuilder();

        str.AppendFormat("서버 가챠 ID : {0}", testFeaturesData.gachaIDX);
        str.AppendLine();
        str.AppendFormat("서버 가챠 판매 ID : {0}", testFeaturesData.salesIDX);
        str.AppendLine();

        str.AppendFormat("총 가챠 아이템 갯수 : {0}", GachaItemIdList.Count);
        str.AppendLine();
        str.AppendLine();

        int currentTurn = 0;
        int resultCounts = 0;
        Dictionary<int, List<int>> rarityResult = new Dictionary<int, List<int>>();
        List<int> turnResult = new List<int>();
        
        foreach(var gameItemId in GachaItemIdList)
        {
            GearItemData gearItemData = GameItemTable.Instance.GetGear(gameItemId);

            if(gearItemData != null)
            {
                if(true == rarityResult.ContainsKey(gearItemData.rarity))
                {
                    rarityResult[gearItemData.rarity].Add(gameItemId);
                }
                else
                {
                    rarityResult.Add(gearItemData.rarity, new List<int>{gameItemId});
                }

                turnResult.Add(gameItemId);
            }

            if(++resultCounts >= 5)
            {
                str.AppendFormat("{0} 회차 아이템 ID 목록 : {1}", ++currentTurn, string.Join(", ",turnResult.ConvertAll<string>(delegate(int i) { return i.ToString(); }).ToArray()));
                str.AppendLine();

                turnResult.Clear();
                resultCounts = 0;
            }
        }

        str.AppendLine();

        foreach(var rRarity in rarityResult)
        {
            str.AppendFormat("{0}성 글러브 갯수 : {1}", rRarity.Key, rRarity.Value.Count);
            str.AppendLine();
        }

        File.WriteAllText(string.Format("{0}\\{1}", Application.dataPath, "GachaProbabilityResult.txt"), str.ToString());

        GachaItemIdList = null;
        isGachaProbabilityTest = false;
    }
}
