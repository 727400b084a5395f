/*
 * Shows a gear's options after an option change and reveals them one after another. OnCreate reads
 * the gear and a repeat callback from the intent, then clears the play queue and calls Set. Set
 * hides every option slot, fills it, and queues one reveal entry per filled slot; options at max
 * rarity also get a grade effect. OnCreate then shows the first entry, and Update moves through
 * the queue as time passes. OnOneMoreOptionChange runs the repeat callback and then closes the
 * popup.
 */
using System.Collections.Generic;

using UnityEngine;

using Marlboro.GameItem;

namespace Champion.UI.Gear
{
    public class UIGearOptionChangeResultPopup : UIPopupActivity
    {
        /// <summary>
        /// Effect prefabs for max-rarity options of rarity 4, 5, 6 and 7 in that order; Set creates
        /// one copy for each matching option under _effectSpawnObject.
        /// </summary>
        [SerializeField]
        GameObject _effectA;
        [SerializeField]
        GameObject _effectS;
        [SerializeField]
        GameObject _effectSS;
        [SerializeField]
        GameObject _effectSSS;
        [SerializeField]
        Transform _effectSpawnObject;

        //--------------------------------------------
        [SerializeField]
        UIGearOption[]          items;
        [SerializeField]
        UIGearListItem          _gearlistItem;

        [SerializeField]
        UIGearItem              _gearItem;
        /// <summary>
        /// Set from RESULT_GEAR in OnCreate; it must not be null, since OnCreate reads gear.id at
        /// once.
        /// </summary>
        GearItem                gear;        
        GearItemData            gearItemData;

        [SerializeField]
        System.Action _oneMore;
        /// <summary>
        /// Reveal state shared by OnCreate, Set and Update. isPlay gates Update, and
        /// _playGearOption holds one entry per filled slot in slot order. curIndex is the entry
        /// shown most recently, and curTime is how long it has been shown.
        /// </summary>
        bool isPlay = false;
        List<GearOptionResult> _playGearOption = new List<GearOptionResult>();
        int curIndex = 0;
        float curTime = 0;
        /// <summary>
        /// _normalDuration is how long an ordinary option stays the newest before the next one
        /// appears; _maxDuration replaces it for options that received a grade effect.
        /// </summary>
        [SerializeField]
        float _normalDuration = 0.5f;
        [SerializeField]
        float _maxDuration = 1.0f;

        public override void        OnCreate(Intent it)
        {
            gear = it[ "RESULT_GEAR" ] as GearItem;
            _oneMore = it["ONE_MORE"] as System.Action;
            
            gearItemData = GearItemTable.Items[gear.id];

            // Cleared before Set because Set only appends; without it, entries from an earlier
            // OnCreate would stay queued.
            _playGearOption.Clear();

            _gearlistItem.init(gearItemData);

            // Set hides every slot, so nothing is visible until the first queued entry is switched
            // on below.
            Set(gear, gear.level);

            _gearItem.Set(gear);            
            
            curIndex = 0;
            curTime = 0;

            isPlay = false;
            // With no filled slots the queue is empty, isPlay stays false and Update does nothing.
            if (_playGearOption.Count > curIndex)
            {
                isPlay = true;
                if (_playGearOption[curIndex].effect != null)
                    _playGearOption[curIndex].effect.SetActive(true);
                _playGearOption[curIndex].option.gameObject.SetActive(true);
            }
        }

        void Update()
        {
            if (isPlay == false)
                return;

            // Example with durations 0.5 and 1.0: OnCreate shows entry 0. Once curTime has
            // gathered at least 0.5, the next frame resets it, moves to entry 1 and shows it.
            // After a further 1.0, curIndex becomes 2, past the end, and playback stops. Because
            // the check comes before the add, each switch lands one frame after the duration is
            // reached.
            if(curIndex < _playGearOption.Count)
            {
                if (curTime < _playGearOption[curIndex].duration)
                {
                    curTime += Time.deltaTime;
                }
                else
                {
                    curTime = 0;
                    curIndex++;
                    if (curIndex >= _playGearOption.Count)
                    {
                        isPlay = false;
                        return;   
                    }
                    
                    if (_playGearOption[curIndex].effect != null)
                        _playGearOption[curIndex].effect.SetActive(true);
                    _playGearOption[curIndex].option.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Collects the gear's options group by group, in the declaration order of
        /// GearOptionGroupType, then drops the first Hard option found. The resulting order decides
        /// which slot each option fills in Set. Returns null for a null gear and an empty list when
        /// no group has options.
        /// </summary>
        private List<GearOption> GetGearOptions( GearItem gearItem )
        {
            if( gearItem == null )
                return null;

            List<GearOption> options = new List<GearOption>();

            GearOptionGroupType[] optionGroupTypes = EnumUtil<GearOptionGroupType>.Instance.EnumValues;

            foreach( GearOptionGroupType gearOptionGroupType in optionGroupTypes ) {
                GearOption[] optionValue = GearOptionTable.FindOptions( gearItem, gearOptionGroupType );

                if( optionValue == null || optionValue.Length == 0 )
                    continue;
                options.AddRange( optionValue );
            }

            // Hard
            foreach (GearOption option in options)
            {
                if (option.GroupType == GearOptionGroupType.Hard)
                {
                    // The break right after Remove is required, because continuing the foreach
                    // over the list it just changed would throw. As a result only one Hard option
                    // is removed even if several exist.
                    options.Remove(option);
                    break;
                }
            }

            return options;
        }

        /// <summary>
        /// Fills slot i of items with option i; slots past the option count get a null option and
        /// stay out of the reveal queue. Every non-null slot is hidden here and is shown later by
        /// OnCreate and Update through its queue entry.
        /// </summary>
        public void Set( GearItem gearItem , int gearLevel )
        {
            List<GearOption> options = GetGearOptions( gearItem );

            if( items != null ) {
                for( int i = 0; i < items.Length; i++ ) {
                    UIGearOption item = items[i];

                    if( item == null ) continue;

                    GearOption option = null;

                    // Normal-group options use the gear level clamped to 1..MaxLevel; for example,
                    // level 0 becomes 1, and level 12 with MaxLevel 10 becomes 10. Other groups
                    // take their index from GetOptionLevelIndex.
                    int levelIndex = Mathf.Clamp( gearLevel , 1 , gearItem.MaxLevel );

                    if( options != null && (i < options.Count) ) {
                        option = options[ i ];

                        if ( option != null && option.GroupType != GearOptionGroupType.Normal ) {
                            levelIndex = gearItem.GetOptionLevelIndex( option );
                        }
                    }

                    item.Set( option , levelIndex );

                    items[ i ].gameObject.SetActive(false);

                    if ( option == null )
                        continue;

                    GearOptionResult gearOptionResult = new GearOptionResult();
                    gearOptionResult.option = items[i].gameObject;
                    gearOptionResult.duration = _normalDuration;

                    GameObject effect = null;
                    // Only options with IsMaxRarity and a rarity from 4 to 7 get an effect; any
                    // other option keeps the normal duration and has no effect.
                    if ( option.Rarity == 4 && option.IsMaxRarity )
                    {
                        effect = Instantiate(_effectA);
                    }
                    else if(option.Rarity == 5 && option.IsMaxRarity)
                    {
                        effect = Instantiate(_effectS);
                    }
                    else if (option.Rarity == 6 && option.IsMaxRarity)
                    {
                        effect = Instantiate(_effectSS);
                    }
                    else if (option.Rarity == 7 && option.IsMaxRarity)
                    {
                        effect = Instantiate(_effectSSS);
                    }

                    if(effect != null)
                    {
                        // Parented under _effectSpawnObject and reset to its local origin at unit
                        // scale, so it sits on the spawn point.
                        effect.transform.SetParent(_effectSpawnObject);
                        effect.transform.localPosition = Vector3.zero;
                        effect.transform.localScale = Vector3.one;

                        gearOptionResult.effect = effect;
                        gearOptionResult.duration = _maxDuration;
                    }

                    _playGearOption.Add(gearOptionResult);
                }
            }
        }

        /// <summary>
        /// Does nothing when no ONE_MORE callback was given; otherwise it runs the callback first
        /// and then closes this popup.
        /// </summary>
        public void OnOneMoreOptionChange()
        {
            if(_oneMore != null)
            {
                _oneMore();

                OnCancel();
            }
        }

        public override void        OnClose()
        {
        }

        public override void        OnCancel()
        {
            base.OnCancel();
        }
    }
}
