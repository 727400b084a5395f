using Champion.Game;
using MaldivesUnity.Util;
using Marlboro.Experience;
using Marlboro.GameItem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaldivesUnity
{
    public class MaldivesInventory : MaldivesBase<MaldivesInventory>
    {
        /// <summary>
        /// GameItemCategory별 보유중인 아이템 리스트
        /// </summary>
        Dictionary<GameItemCategory, ItemContainer> _container = new Dictionary<GameItemCategory, ItemContainer>();

        /// <summary>
        /// GameItemTable의 key를 이용하여 GameItem의 sn을 찾기 위한 테이블 (GameItem.id를 이용하여 GameItem.sn를 찾기 위한 테이블)
        /// (itemID, sn 세트로 구성되어 있으며, 해당 ItemID를 보유한 SN 리스트를 저장한다.)
        /// </summary>
        Dictionary<int, HashSet<long>> _ItemTable = new Dictionary<int, HashSet<long>>();

        /// <summary>
        /// 구매한 장비 리스트 (양도 불가)
        /// </summary>
        HashSet<int> _PurchasedItems = new HashSet<int>();


        // 획득한 장비 리스트
        List<int> _newGearItems = new List<int>();
        List<int> _beforePurchasedItems = new List<int>();

        // [Key]	: GearItemData.GradeUpID
        // [Value]	: GearItem SN Set
        Dictionary<int, HashSet<long>> upgradableItems = new Dictionary<int, HashSet<long>>();

        public event Action<int> AcquiredForTheFirstTime;

        // from 유저인벤토리 response
        private bool initialized = false;

        protected ItemContainer GetContainer(int itemID)
        {
            GameItemData gameItemData = GameItemTable.Instance.GetItemData(itemID);
            if (gameItemData == null)
                return null;

            return GetContainer(gameItemData.category);
        }

        protected ItemContainer GetContainer(GameItemCategory category)
        {
            ItemContainer container = null;
            _container.TryGetValue(category, out container);

            if (container == null)
            {
                container = new ItemContainer();
                _container.Add(category, container);
            }

            return container;
        }

        public override void Init(Intent it)
        {
            Reset();

            var inventory = it["USER_INVENTORY"] as List<InventoryItem>;
            var gears = it["GEAR_LIST"] as List<GearItem>;

            var pg = it["PURCHASED_GEARS"] as List<ExperienceData>;
            Init(pg);

            Add(inventory);
            Add(gears);

            base.Init(it);

            initialized = true;
        }

        private void Init(List<ExperienceData> experienceList)
        {
            var items = from p in experienceList where p.ExperienceType == eExperience.GEAR
                        select p.ExperienceSubType;
            if (items != null)
                _PurchasedItems = new HashSet<int>(items);
        }

        private void Reset()
        {
            _ItemTable.Clear();

            var enumerator = _container.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var o = enumerator.Current;
                o.Value.Clear();
            }

            _PurchasedItems.Clear();

            initialized = false;
        }

        private void SetPurchasedGear(int itemID)
        {
            if (_PurchasedItems.Contains(itemID) == true)
                return;

            _PurchasedItems.Add(itemID);

            if (AcquiredForTheFirstTime != null)
            {
                AcquiredForTheFirstTime(itemID);
            }

            _newGearItems.Add(itemID);
        }

        public void ClearNewGearItems()
        {
            _newGearItems.Clear();
            _beforePurchasedItems.Clear();
            _beforePurchasedItems.AddRange(_PurchasedItems);
        }

        public List<int> GetNewGearItems()
        {
            return _newGearItems;
        }

        public List<int> GetBeforePurchasedItems()
        {
            return _beforePurchasedItems;
        }

        public void DeleteExpiredItems(OnActionResult result, InventoryItem gameItem)
        {
            GameItemService.RequestDeleteExpiredItem(delegate (MaldivesResult delete_result)
            {
                if (delete_result.isSuccess == true)
                    Remove(gameItem);

                if (result != null)
                    result(delete_result);
            }, gameItem);
        }

        public void Add(List<GearItem> items)
        {
            if (items == null || items.Count == 0)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                Add(items[i]);
            }
        }

        public void Add(List<InventoryItem> items)
        {
            if (items == null || items.Count == 0)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                Add(items[i]);
            }
        }

        /// <summary>
        /// 인벤토리에 아이템 추가
        /// 아이템 정보로부터 GameItemCategory를 찾아서 해당 리스트에 추가 시켜준다.
        /// 초기화 중에는 NotificationExtension.SetNewItem을 사용하지 않는다.
        /// </summary>
        /// <param name="item">인벤토리에 담을 아이템</param>
        public void Add(GameItem item)
        {
            _Add(item);

            // 초기화 중인 경우는 SetNewItem을 사용하지 않음
            if (initialized == true)
                NotificationExtension.SetNewItem(item);
        }

        /// <summary>
        /// 아이템 추가 시 주의사항
        /// 아이템을 추가할때 내부적으로 GameItemData을 이용하여 GameItemCategory을 찾기 때문에
        /// item.id 값으로 GameItemTable에서 해당하는 ItemCategory를 찾을 수 있어야 한다.
        /// </summary>
        /// <param name="item">인벤토리에 담을 아이템 (GameItem 상속 클래스)</param>
        protected bool _Add(GameItem item)
        {
            if (item == null)
                return false;

            ItemContainer container = GetContainer(item.id);
            if (container == null)
                return false;

            // 0개의 인벤토리 아이템은 인벤토리에 포함하지 않는다.
            if (GetItemCount(item) == 0)
                return false;

            container.Add(item);
            AddTable(item.id, item.sn);
            SetPurchasedGear(item.id);
            AddUpgradable(item);

            return true;
        }

        /// <summary>
        /// 사용자가 강화가능한 item을 소유한 경우 추가 
        /// </summary>
        /// <param name="item"></param>
        private void AddUpgradable(GameItem item)
        {
            if (item == null)
                return;
            
            GearItemData ownedGear = item.GetItemData<GearItemData>();
            if (ownedGear == null)
                return;

            // 강화 여부
            bool isUpgradable = GearItemTable.Instance.Exists(ownedGear.GradeUpID);
            if (isUpgradable == false)
                return;

            // 테이블에 추가
            HashSet<long> snList = null;
            if (upgradableItems.TryGetValue(ownedGear.GradeUpID, out snList) == false)
            {
                snList = new HashSet<long>();
                upgradableItems.Add(ownedGear.GradeUpID, snList);
            }

            if (snList.Contains(item.sn) == false)
                snList.Add(item.sn);
        }

        private void RemoveUpgradable(GameItem item)
        {
            if (item == null)
                return;

            GearItemData ownedGear = item.GetItemData<GearItemData>();
            if (ownedGear == null)
                return;

            HashSet<long> snList = GetUpgradable(ownedGear.GradeUpID);
            if (snList != null)
                snList.Remove(item.sn);
        }

        /// <summary>
        /// 사용자가 강화 가능한 보유 장비 여부를 리턴
        /// (장비 별 분류)
        /// </summary>
        /// <param name="gearItemId"></param>
        /// <returns></returns>
        public bool IsExistUpgradable(int gearItemId)
        {
            HashSet<long> list = GetUpgradable(gearItemId);
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// 사용자가 강화 가능한 보유 장비 list를 리턴
        /// (장비 별 분류)
        /// </summary>
        /// <param name="gearItemId"></param>
        /// <returns></returns>
        private HashSet<long> GetUpgradable(int gearItemId)
        {
            HashSet<long> list = null;
            upgradableItems.TryGetValue(gearItemId, out list);
            return list;
        }

        /// <summary>
        /// 사용자가 보유하고 있는 강화 가능한 장비 Item list를 리턴 
        /// </summary>
        /// <param name="gearItemId"></param>
        /// <returns></returns>
        public List<GearItem> GetUpgradableItems(int gearItemId)
        {
            List<GearItem> itemList = null;

            HashSet<long> snList = null;
            upgradableItems.TryGetValue(gearItemId, out snList);
            if (snList != null)
            {
                itemList = new List<GearItem>();
                foreach (long sn in snList)
                {
                    GearItem item = GetItem(GameItemCategory.GEAR, sn) as GearItem;
                    if (item == null)
                        continue;

                    itemList.Add(item);
                }
            }

            return itemList;
        }

        /// <summary>
        /// 보유하고 있는 gearItemId를 가진 사용자 장비(GearItem) 리스트 반환
        /// </summary>
        /// <param name="gearItemId"></param>
        /// <returns></returns>
        public List<GearItem> GetOwnedGears(int gearItemId)
        {
            List<GearItem> itemList = null;

            var container = MaldivesInventory.Instance.GetContainer(Marlboro.GameItem.GameItemCategory.GEAR);
            if (container != null)
            {
                itemList = new List<GearItem>();

                for (int i = 0; i < container.items.Count; i++)
                {
                    GearItem gearItem = container.items[i] as GearItem;
                    if (gearItem == null)
                        continue;

                    if (gearItem.id != gearItemId)
                        continue;

                    itemList.Add(gearItem);
                }
            }

            return itemList;
        }

        /// <summary>
        /// 인벤토리에 아이템 개수 증가 시키기
        /// </summary>
        /// <param name="newItem">추가할 아이템</param>
        public void IncreaseInventoryItem(InventoryItem newItem)
        {
            // 재획득하는 코스튬에 대해서는 New 레이블 설정
            GameItemData meta = GameItemTable.Instance.GetItemData(newItem.id);
            if (meta != null && meta.category == GameItemCategory.COSTUME)
            {
                GameItem inventoryOwned = Find(newItem.id);
                if (inventoryOwned != null)
                {
                    Remove(inventoryOwned);
                }
                else
                {
                    NotificationExtension.SetNewCostume(new List<CostumeItemData>() { meta as CostumeItemData });
                }
            }

            ItemContainer container = GetContainer(newItem.id);
            var old = container.Find(newItem.sn) as InventoryItem;
            if (old == null)
            {
                Add(newItem);
            }
            else
            {
                old.ItemValue += newItem.ItemValue;
                old.PurchasedDateTime = newItem.PurchasedDateTime;
                old.ExpireDateTime = newItem.ExpireDateTime;
            }
        }

        /// <summary>
        /// 인벤토리 테이블에 추가 시키기
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="sn"></param>
        protected void AddTable(int itemID, long sn)
        {
            HashSet<long> table = null;
            _ItemTable.TryGetValue(itemID, out table);

            if (table == null)
            {
                table = new HashSet<long>();
                _ItemTable.Add(itemID, table);
            }

            if (table.Contains(sn))
                return;

            table.Add(sn);
        }

        /// <summary>
        /// 인벤토리 테이블에서 제거하기
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="sn"></param>
        protected void RemoveTable(int itemID, long sn)
        {
            HashSet<long> table = null;
            _ItemTable.TryGetValue(itemID, out table);

            if (table == null)
                return;

            if (table.Contains(sn) == false)
                return;

            table.Remove(sn);
        }

        /// <summary>
        /// 인벤토리에서 아이템 삭제
        /// </summary>
        /// <param name="category"> 아이템 카테고리 </param>
        /// <param name="sn">인벤토리에서 삭제할 아이템의 고유번호</param>
        public void Remove(GameItemCategory category, long sn)
        {
            GameItem item = _GetItem(category, sn);            
            Remove(item);
        }


        /// <summary>
        /// 인벤토리에서 아이템 삭제
        /// </summary>
        /// <param name="item">인벤토리에서 삭제할 아이템</param>
        public void Remove(GameItem item)
        {
            if (item == null)
                return;

            ItemContainer container = GetContainer(item.id);
            if (container == null)
                return;

            if (container.Contains(item.sn) == false)
                return;

            container.Remove(item);
            RemoveTable(item.id, item.sn);
            RemoveUpgradable(item);
        }

        /// <summary>
        /// 인벤토리에서 아이템 정보 갱신
        /// </summary>
        /// <param name="item">인벤토리의 아이템을 정보를 갱신할 아이템</param>
        public void Refresh(GameItem item)
        {
            if (item == null)
                return;

            Remove(item);
            _Add(item);
        }

        public void RefreshMaterialCount(int materialID, int count)
        {
            ItemContainer container = GetContainer(GameItemCategory.MATERIAL);
            if (container == null)
                return;

            for (int i = 0; i < container.items.Count; i++)
            {
                InventoryItem item = container.items[i] as InventoryItem;
                if (item.id == materialID)
                {
                    item.ItemValue = count;
                    break;
                }
            }
        }

        /// <summary>
        /// 인벤토리에서 itemID가 itemID인 아이템 수를 반환한다.
        /// 소비 아이템(CONSUME), 재료 아이템(MATERIAL)은 ItemValue의 합을 반환한다.
        /// 그 외에는 key가 itemID인 value(HashSet)의 개수를 반환한다.
        /// </summary>
        /// <param name="itemID"> 수량을 얻으려는 아이템의 ID </param>
        /// <returns> 보유중인 수량(없을 시 0) </returns>
        public static int GetItemCount(int itemID)
        {
            int count = 0;
            if (Available == true)
            {
                var meta = GameItemTable.Instance.GetItemData(itemID);
                if (meta != null && (meta.category == GameItemCategory.CONSUME || meta.category == GameItemCategory.MATERIAL))
                {
                    ItemContainer container = Instance.GetContainer(meta.category);
                    if (container != null)
                    {
                        for (int i = 0; i < container.items.Count; i++)
                        {
                            InventoryItem item = container.items[i] as InventoryItem;
                            if (item == null)
                                continue;

                            if (item.id != itemID)
                                continue;

                            count += item.ItemValue;
                        }
                    }
                }
                else
                {
                    HashSet<long> table = Instance.GetTable(itemID);
                    if (table != null)
                        count = table.Count;
                }
            }

            return count;
        }

        public static int GetItemCount(GameItemCategory category)
        {
            var items = MaldivesInventory.Instance.GetContainer(category);
            if (items != null)
                return items.items.Count;

            return 0;
        }


        public static int GetItemCount(ConsumeType type)
        {
            int count = 0;

            List<GameItem> consumeItems = GetItems(GameItemCategory.CONSUME);
            for (int i = 0; i < consumeItems.Count; i++)
            {
                GameItem consumeItem = consumeItems[i];
                ConsumeItemData consumeItemData = ConsumeItemTable.Instance.Get(consumeItem.id);
                if (consumeItemData == null || consumeItemData.consumeType != type)
                    continue;

                count += GetItemCount(consumeItem);
            }

            return count;
        }

        public static int GetItemCount(GameItem item)
        {
            int count = 1;

            if (item == null)
                return 0;

            InventoryItem invItem = item as InventoryItem;
            if (invItem != null)
            {
                GameItemData meta = GameItemTable.Instance.GetItemData(item.id);
                if (meta != null && meta.category == GameItemCategory.CONSUME)
                    count = invItem.ItemValue;
            }

            return count;
        }

        /// <summary>
        /// 아이템 ID를 이용하여  인벤토리에서 해당 아이템에 대한 정보(sn)을 찾기 위한 table을 가져온다.
        /// </summary>
        /// <param name="itemID">아이템 ID</param>
        /// <returns>itemID에 대한 GameItem.SN을 찾을 수 있는 Hashset</returns>
        private HashSet<long> GetTable(int itemID)
        {
            HashSet<long> table = null;
            if (_ItemTable != null)
                _ItemTable.TryGetValue(itemID, out table);

            return table;
        }

        /// <summary>
        /// 인벤토리에서 아이템 ID와 일치하는 GameItem 반환 (서버로 부터 받은 유저 정보)
        /// </summary>
        /// <param name="itemID">
        /// 얻고자 하는 아이템의 ItemID
        /// 즉 인벤토리 table에 지정한 ItemID에 대한 SN 리스트가 존재해야 GameItem을 얻을 수 있다.
        /// </param>
        /// <returns>ItemID와 일치하는 GameItem</returns>
        public static GameItem Find(int itemID)
        {
            if (Available == false)
                return null;

            HashSet<long> table = Instance.GetTable(itemID);
            if (table == null || table.Count == 0)
                return null;

            ItemContainer container = Instance.GetContainer(itemID);

            var enumerator = table.GetEnumerator();
            while(enumerator.MoveNext())
            {
                GameItem item = container.Find(enumerator.Current);
                if (item != null)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// 인벤토리에서 모든 아이템ID와 일치하는 리스트 반환 (서버로 부터 받은 유저 정보)
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns>ItemID와 일치하는 GameItem</returns>
        public static List<GameItem> FindAll(int itemID)
        {
            if (Available == false)
                return null;

            HashSet<long> table = Instance.GetTable(itemID);
            if (table == null || table.Count == 0)
                return null;

            ItemContainer container = Instance.GetContainer(itemID);

            List<GameItem> itemList = new List<GameItem>();
            var enumerator = table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                GameItem item = container.Find(enumerator.Current);
                if (item != null)
                    itemList.Add(item);
            }

            return itemList;
        }

        /// <summary>
        /// 인벤토리에서 모든 소비 아이템 ID와 일치하는 리스트 반환 (서버로 부터 받은 유저 정보)
        /// </summary>
        /// <param name="consumeType"></param>
        /// <returns>ConsumeType과 일치하는 GameItem</returns>
        public static List<GameItem> FindAll(ConsumeType consumeType)
        {
            if (Available == false)
                return null;

            List<GameItem> consumeItems = GetItems(GameItemCategory.CONSUME);
            if (consumeItems == null || consumeItems.Count == 0)
                return null;

            List<GameItem> itemList = new List<GameItem>();
            for (int i = 0; i < consumeItems.Count; i++)
            {
                GameItem consumeItem = consumeItems[i];
                ConsumeItemData consumeItemData = ConsumeItemTable.Instance.Get(consumeItem.id);
                if (consumeItemData == null || consumeItemData.consumeType != consumeType)
                    continue;

                itemList.Add(consumeItem);
            }

            return itemList;
        }

        /// <summary>
        /// category 구역에서 sn과 일치하는 아이템 반환
        /// </summary>
        /// <param name="category">찾는 아이템의 영역</param>
        /// <param name="sn">찾는 아이템의 sn</param>        
        /// <returns>sn과 일치하는 GameItem</returns>
        public static GameItem GetItem(GameItemCategory category, long sn)
        {
            if (Available == false)
                return null;

            return Instance._GetItem(category, sn);
        }

        /// <summary>
        /// 카테고리에 따른 아이템 리스트 반환
        /// </summary>
        /// <param name="category">찾는 아이템 리스트의 아이템 영역</param>        
        /// <returns>category에 따른 GameItem list</returns>
        public static List<GameItem> GetItems(GameItemCategory category)
        {
            if (Available == false)
                return null;

            ItemContainer container = Instance.GetContainer(category);
            return container != null ? container.items : null;
        }

        protected GameItem _GetItem(GameItemCategory category, long sn)
        {
            ItemContainer container = GetContainer(category);
            return container != null ? container.Find(sn) : null;
        }

        /// <summary>
        /// 유효한 아이템인지 체크
        /// </summary>
        /// <param name="item">유효성을 체크할 GameItem</param>        
        /// <returns>나의 인벤토리에도 해당 item이 존재하는지 체크 </returns>
        public static bool IsValid(GameItem item)
        {
            if (item == null)
                return false;

            GameItemData meta = GameItemTable.Instance.GetItemData(item.id);
            if (meta == null)
                return false;

            return (GetItem(meta.category, item.sn) != null);
        }

        /// <summary>
        /// 아이템이 만료 됬는지 여부를 체크한다.
        /// </summary>
        /// <param name="item">자신의 인벤토리에 있는 아이템(inventory_item 타입)</param>
        /// <returns></returns>
        public static bool IsExpired(InventoryItem item)
        {
            if (item == null)
                return false;

            return (item.ExpireDateTime < CommonUtil.UTCNow);
        }

        /// <summary>
        /// 만료 여부를 체크 하지 않고 남은 시간만 얻어온다.
        /// 만료되어 남은 시간이 음수 인 경우에는 0를 리턴한다.
        /// </summary>
        /// <param name="item">자신의 인벤토리에 있는 아이템(inventory_item 타입)</param>
        /// <returns></returns>
        public static TimeSpan GetRemainTime(InventoryItem item)
        {
            TimeSpan remainTime = TimeSpan.Zero;

            if (item != null)
            {
                remainTime = item.ExpireDateTime - CommonUtil.UTCNow;
                if (remainTime < TimeSpan.Zero)
                    remainTime = TimeSpan.Zero;
            }

            return remainTime;
        }

        /// <summary>
        /// 아이템 획득시 기간(만료 일자)가 정해진 일정 기간만 사용 가능한 아이템인지 체크
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsTimeLimit(InventoryItem item)
        {
            return item != null && item.ExpireDateTime != DateTime.MaxValue;
        }

        /// <summary>
        /// 특정 아이템을 획득한 적이 있는지 여부 
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public static bool IsPurchasedItem(int itemID)
        {
            if (Available == false)
                return false;

            if (Instance._PurchasedItems == null)
                return false;

            return Instance._PurchasedItems.Contains(itemID);
        }

        /// <summary>
        /// 보유하고 있는지 여부
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public static bool IsOwnItem(int itemID)
        {
            return GetItemCount(itemID) > 0;
        }

        /// <summary>
        /// 획득한 모든 장갑 리스트
        /// </summary>
        /// <returns></returns>
        public static List<int> GetPurchasedGloves()
        {
            List<int> list = null;

            if (Available == true)
            {
                if (Instance._PurchasedItems != null)
                    list = new List<int>(Instance._PurchasedItems);
            }

            return list;
        }

        /// <summary>
        /// 보유한 장갑 개수 조회 (착용중인 장갑 포함.. 착용중인 장갑은 미사용중 목록에서 필터링함)
        /// </summary>
        public int GetPurchasedGloveCount(int rarity)
        {
            int count = 0;
            
            var enumerator = _PurchasedItems.GetEnumerator();
            while(enumerator.MoveNext())
            {
                int gearItemId = enumerator.Current;
                GearItemData gameData = GameItemTable.Instance.GetGear(gearItemId);
                if (gameData != null && gameData.rarity == rarity)
                    ++count;
            }

            return count;
        }

        /// <summary>
        /// 인벤토리에 있는 모든 기간제 상품에 대한 리스트를 얻어온다.
        /// 만료 일자가 늦은 순으로 정렬해서 리턴한다.
        /// </summary>
        /// <returns>기간제 상품 리스트</returns>
        public static List<InventoryItem> GetTimeLimitItems()
        {
            if (Available == false)
                return null;

            List<InventoryItem> items = new List<InventoryItem>();

            var enumerator = Instance._container.GetEnumerator();
            while(enumerator.MoveNext())
            {
                ItemContainer container = enumerator.Current.Value;
                container.CompileTimeLimitItems(items);
            }

            items.Sort(CompareTimeLimitItemFunc);

            return items;
        }

        public static int CompareTimeLimitItemFunc(InventoryItem a, InventoryItem b)
        {
            return b.ExpireDateTime.CompareTo(a.ExpireDateTime);
        }

        /// <summary>
        /// ItemContainer
        /// </summary>
        public class ItemContainer
        {
            Dictionary<long, GameItem> itemTable = new Dictionary<long, GameItem>();
            List<GameItem> itemList = new List<GameItem>();            
            HashSet<long> timeLimits = new HashSet<long>();
            public List<GameItem> items { get { return itemList; } }

            /// <summary>
            /// 아이템을 컨테이너에 추가
            /// </summary>
            /// <param name="item">추가할 아이템</param>
            public void Add(GameItem item)
            {
                if (item == null)
                    return;

                if (itemTable.ContainsKey(item.sn))
                    return;

                itemTable.Add(item.sn, item);
                itemList.Add(item);
                
                // 기간제 상품 리스트 보관
                InventoryItem invItem = item as InventoryItem;
                if (invItem != null && MaldivesInventory.IsTimeLimit(invItem) == true)
                    timeLimits.Add(item.sn);
            }

            /// <summary>
            /// 아이템을 컨테이너에서 삭제
            /// </summary>
            /// <param name="item">삭제할 아이템</param>
            public void Remove(GameItem item)
            {
                if (item == null)
                    return;

                Remove(item.sn);
            }

            /// <summary>
            /// SN을 이용하여 아이템을 컨테이너에서 삭제
            /// </summary>
            /// <param name="sn">삭제할 아이템의 sn</param>
            public void Remove(long sn)
            {
                var item = Find(sn);
                if (item == null)
                    return;

                itemTable.Remove(sn);
                itemList.Remove(item);
                timeLimits.Remove(sn);
            }

            /// <summary>
            /// SN을 이용하여 아이템 찾기
            /// </summary>
            /// <param name="sn">찾으려고 하는 아이템의 sn</param>
            /// <returns>sn과 값이 같은 GameItem</returns>
            public GameItem Find(long sn)
            {
                GameItem item = null;
                itemTable.TryGetValue(sn, out item);

                return item;
            }

            /// <summary>
            /// SN을 이용하여 해당 아이템의 존재 여부 체크
            /// </summary>
            /// <param name="sn">존재 여부 체크하려는 아이템의 SN</param>
            /// <returns>존재 여부</returns>
            public bool Contains(long sn)
            {
                return Find(sn) != null;
            }

            /// <summary>
            /// 컨테이너의 내용 비우기
            /// </summary>
            public void Clear()
            {
                itemTable.Clear();
                itemList.Clear();

                timeLimits.Clear();
            }

            public void CompileTimeLimitItems(List<InventoryItem> items)
            {
                var enumerator = timeLimits.GetEnumerator();
                while(enumerator.MoveNext())
                {
                    long sn = enumerator.Current;
                    InventoryItem item = Find(sn) as InventoryItem;
                    if (item == null)
                        return;

                    items.Add(item);
                }
            }

        }
    }
}
