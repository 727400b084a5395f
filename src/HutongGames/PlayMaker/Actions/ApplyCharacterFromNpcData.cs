/*
 * Loads an NPC's data record by ID and applies it to the current player or enemy character when a
 * tutorial state is entered. Both branches clear the character's skills first. They then add the
 * NPC's skills to the Default skill group and, only when an outfit gear is set, the glove and gear
 * options. Only the player branch also copies stats and calls ApplyBoxerParts, and only the enemy
 * branch first selects the NPC by ID. The action finishes in the same frame it enters, and outside
 * play mode it finishes without touching any character.
 */
using UnityEngine;

using System.Collections.Generic;

using Marlboro;

using Marlboro.Xml;

using Marlboro.GameItem;

using Marlboro.Customize;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("NPC DATA를 특정 캐릭터에 적용시킵니다.")]

	public class ApplyCharacterFromNpcData : FsmStateAction

	{

        /// <summary>
        /// Selects which of the two GameManager characters receives the data; any value other than
        /// Player or Enemy makes OnEnter only finish.
        /// </summary>
        [RequiredField]

        [Tooltip("적용할 캐릭터 타입")]

        public CharacterType checkCharacterType;

        [RequiredField]

        [Tooltip("캐릭터에 적용할 NPC ID")]

        public FsmInt npcID;



        public ApplyCharacterFromNpcData() {          

        }


        public override void OnEnter()

		{

            if (Application.isPlaying == false)

            {

                Finish();

                return;

            }



            switch(checkCharacterType)

            {

                case CharacterType.Player:

                    {

                        // 현재 플레이어 캐릭터

                        Character player = GameManager.player;



                        // Skills are cleared before the data lookup, so an ID with no NPC data
                        // leaves the player with no skills at all.
                        player.skillSystem.RemoveAll();



                        NpcCharacterData data = MonoSingleton<Npc>.instance.GetNpcData(npcID.Value);

                        if (data != null) {

                          player.skillSystem.AddSkills(Champion.Skill.SkillGroup.Default, data.skills);

                          

                          if(data.outfitGear != null) 

                          {

                            MonoSingleton<GameItemManager>.instance.ApplyGlove(player, data.outfitGear);

                            // Gear options sit inside the outfit check, so NPC data without an
                            // outfit gear skips both the glove and its equipped gears.
                            MonoSingleton<GameItemManager>.instance.ApplyGearOptions(player, data.equippedGears);

                          }

                          // 캐릭터 스탯

                          player.SetStats(data);



                          ApplyBoxerParts(player, data);

                        }

			        }

                    break;

                case CharacterType.Enemy:

                    {

                        // 현재 적 캐릭터

                        Character enemy = GameManager.enemy;



                        // The NPC is selected before the data lookup and whether or not that
                        // lookup returns data.
                        MonoSingleton<Npc>.instance.SelectNpc(npcID.Value);



                        enemy.skillSystem.RemoveAll();

                        NpcCharacterData data = MonoSingleton<Npc>.instance.GetNpcData(npcID.Value);

                        if (data != null) {

                          enemy.skillSystem.AddSkills(Champion.Skill.SkillGroup.Default, data.skills);

                          

                          if(data.outfitGear != null) 

                          {

                            MonoSingleton<GameItemManager>.instance.ApplyGlove(enemy, data.outfitGear);

                            MonoSingleton<GameItemManager>.instance.ApplyGearOptions(enemy, data.equippedGears);

                          }

                        }

			        }

                    break;

            }

            Finish();

        }



        /// <summary>
        /// Gives a non-player target a costume chosen from the BoxerParts table, activating its
        /// object first if it is inactive in the hierarchy; it returns early for null data, outside
        /// play mode, or when GameManager reports the target as the player.
        /// </summary>
        protected void ApplyBoxerParts(Character target, NpcCharacterData npcData)

        {

            if (npcData == null) return;



            if (Application.isPlaying == false) return;



            if (GameManager.IsPlayer(target))

            {

                return;

            }

            else

            {

                // The null check guards only the activation step; the costume calls below still
                // receive the target as passed.
                if (target != null && target.gameObject.activeInHierarchy == false)

                {

                    target.gameObject.SetActive(true);

                }



                List<CustomizeItemData> datas = CharacterCustomizeTable.Instance.GetItem(CostumeType.BoxerParts);

                if (datas == null || datas.Count == 0)

                {

                    // An absent or empty BoxerParts list falls back to the default costumes with
                    // no item ID.
                    GameItemManager.ApplyDefaultCostumes(target);

                }

                else

                {

                    // Random.Range with int arguments excludes the upper bound, so with three
                    // entries rand is 0, 1 or 2 and always a valid index.
                    int rand = UnityEngine.Random.Range(0, datas.Count);

                    GameItemManager.ApplyDefaultCostumes(target, datas[rand].itemId);

                }

            }

        }

    }

}
