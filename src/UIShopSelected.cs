/*
 * Runs the shop hub screen. On entry it turns on the three new-event markers from the item
 * manager's event checks and starts downloading five banner images, whose URLs come from the
 * custom table. A failed download spawns a pooled network notice under that banner and records it
 * in etcObjects. OnDisable returns every recorded notice to the pool. Each click handler stores a
 * goods type in a static field on UIInAppPanel, then opens the purchase screen at a tab index.
 */
using Marlboro.Xml;
using MaldivesUnity;
using Marlboro.GameCustomData;
using UnityEngine;
using System.Collections.Generic;

public class UIShopSelected : UIPanelActivity {
    [SerializeField]
    UnityEngine.GameObject[] NewIcons;
    [SerializeField]
    UITexture[] textures;

    List<GameObject> etcObjects = new List<GameObject>();

    public override void OnEnter() {
        base.OnEnter();
        // NewIcons[0..2] are driven by the event checks for 0, 1 and 2, so the array needs at
        // least three entries.
        NewIcons[0].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems(0));
        NewIcons[1].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems(1));
        NewIcons[2].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems(2));

        // 기획리스트 버튼 이미지 URL 설정
        string customImageUrl = GameCustomTable.Instance.GetGoldShopInfoUrl();
        // textures needs at least five entries, filled in the order gold, diamond, consumable,
        // glove, costume.
        OnTextureSetting(textures[0], customImageUrl);

        customImageUrl = GameCustomTable.Instance.GetDiamondShopInfoUrl();
        OnTextureSetting(textures[1], customImageUrl);

        customImageUrl = GameCustomTable.Instance.GetConsumeShopInfoUrl();
        OnTextureSetting(textures[2], customImageUrl);

        customImageUrl = GameCustomTable.Instance.GetGloveShopInfoUrl();
        OnTextureSetting(textures[3], customImageUrl);

        customImageUrl = GameCustomTable.Instance.GetCostumeShopInfoUrl();
        OnTextureSetting(textures[4], customImageUrl);
    }

    void OnTextureSetting(UITexture texture, string url) {
        // The callback runs when the download finishes, and only the failure branch is handled
        // here.
        texture.DownloadTexture(this, url, (result, targetTex) => {
            if(result.isSuccess == false) {
                GameObject obj = PoolExtension.Spawn("Etc", "NetworkNotice", texture.gameObject);
                if(obj != null) { // 네트워크 연결 실패시 NetworkNotice 프리팹 붙여서 알림 처리
                    obj.GetComponent<UINetworkNotice>().SetNoticeInfo(texture, texture, url);
                    // The notice is recorded so that OnDisable can despawn it. Without this, a
                    // pooled notice would stay attached after the panel closes.
                    etcObjects.Add(obj);

                    // Turning the object off and then on makes its OnDisable and OnEnable run
                    // again, even if the pool handed it back already active.
                    obj.SetActive(false);
                    obj.SetActive(true);
                }
            }
        });
    }

    void OnDisable() {
        foreach(GameObject obj in etcObjects) {
            PoolExtension.instance.DespawnEffect("Etc", obj);
        }
        // Clearing the list stops a later disable from despawning the same objects a second time.
        etcObjects.Clear();
    }

    public void OnDiamondShopClick() {
        // Diamond opens tab 0 and gold opens tab 1, the reverse of their banner order in OnEnter.
        UIInAppPanel.selectIAPGoodsType = Marlboro.GameItem.eIAPGoodsType.DIAMOND;
        UIPanelManager.ShowInAppPurchase(0);
    }

    public void OnGoldShopClick() {
        UIInAppPanel.selectIAPGoodsType = Marlboro.GameItem.eIAPGoodsType.GOLD;
        UIPanelManager.ShowInAppPurchase(1);
    }

    public void OnFunctionalShopClick() {
        UIInAppPanel.selectIAPGoodsType = Marlboro.GameItem.eIAPGoodsType.CONSUMABLE;
        UIPanelManager.ShowInAppPurchase(2);
    }

    /// <summary>
    /// No goods type is set here, so selectIAPGoodsType keeps whatever value an earlier click left.
    /// </summary>
    public void OnGloveShopClick() {
        UIPanelManager.ShowInAppPurchase(3);
    }

    public override void OnExit() {
        base.OnExit();
    }

    public override void Refresh() {

    }
}
