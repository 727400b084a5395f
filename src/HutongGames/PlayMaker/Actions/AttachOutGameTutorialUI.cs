/*
 * Instantiates a prefab from a Resources path and parents it under one of the slots held by
 * OutGameTutorialManager, chosen by the type field, then removes it again when the state exits.
 * OnEnter creates at most one object per entry and stores it in the field matching its type.
 * OnExit checks those fields to destroy each object and, for the two Custom01 slots, restore the
 * slot's depth. The Custom01 slots get caster text from the string table and a raised depth;
 * Custom02 gets button text unless the string ID is the literal "Empty". OnEnter ends in Finish in
 * the same frame, even when nothing was attached.
 */
using UnityEngine;

using System;


using HutongGames.PlayMaker;

using Marlboro.StringTable;

using Marlboro.Xml;



namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("Out Game 튜토리얼 UI 를 타겟 게임오브젝트에 붙입니다.")]

	public class AttachOutGameTutorialUI : FsmStateAction

	{

        /// <summary>
        /// Each value maps to one parent slot on OutGameTutorialManager and to one instance field
        /// of this action.
        /// </summary>
        public enum UIType

        {

            Dimmed,

            Custom01_00,

            Custom01_01,

            Custom02

        }



        [RequiredField]

        [Tooltip("Tutorial Manager에 현재 등록된 값을 들고 있는다.")]

        public UIType type;



        [RequiredField]

        [Tooltip("자식으로 붙게될 오브젝트 path")]

        public string attachItemPath;



        [RequiredField]

        [Tooltip("StringID")]

        public string stringID;



        /// <summary>
        /// Instances created by OnEnter; OnExit destroys whichever are non-null, so these fields
        /// are the only record of what this action attached.
        /// </summary>
        private GameObject dimmed;

        private GameObject newObj01;

        private GameObject newObj02;

        private GameObject newObj03;



        public override void Reset()

		{

			base.Reset();

		}



		public override void OnEnter()

		{

            OutGameTutorialManager manger = MonoSingleton<OutGameTutorialManager>.instance;



            // The prefab is loaded here as an existence check and loaded again for each
            // Instantiate; a path that does not resolve skips every case.
            if (Resources.Load(attachItemPath) != null)

            {

                switch(type)

                {

                    case UIType.Dimmed:

                        dimmed = UnityEngine.Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;

                        dimmed.transform.SetParent(manger._custom01_Back.transform);

                        // Resetting local position and scale after SetParent places the instance
                        // at the slot's origin at unit size, whatever transform it had before
                        // parenting.
                        dimmed.transform.localPosition = Vector3.zero;

                        dimmed.transform.localScale = Vector3.one;

                        break;

                    case UIType.Custom01_00:

                        if(manger._custom01_0 != null)

                        {

                            newObj01 = UnityEngine.Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;

                            newObj01.transform.SetParent(manger._custom01_0.transform);

                            newObj01.transform.localPosition = Vector3.zero;

                            newObj01.transform.localScale = Vector3.one;


                            // The depth of 500 raised here is undone by ResetDepth in OnExit,
                            // which runs only when newObj01 was set.
                            manger._custom01_0.SetDepth(500);

                            SetCasterTextObject(newObj01, stringID);                        

                        }

                        break;

                    case UIType.Custom01_01:

                        if (manger._custom01_1 != null)

                        {

                            newObj02 = UnityEngine.Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;

                            newObj02.transform.SetParent(manger._custom01_1.transform);

                            newObj02.transform.localPosition = Vector3.zero;

                            newObj02.transform.localScale = Vector3.one;


                            manger._custom01_1.SetDepth(500);

                            SetCasterTextObject(newObj02, stringID);

                        }

                        break;

                    case UIType.Custom02:

                        if(manger._custom02_0 != null)

                        {

                            newObj03 = UnityEngine.Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;

                            newObj03.transform.SetParent(manger._custom02_0.transform);

                            newObj03.transform.localPosition = Vector3.zero;

                            newObj03.transform.localScale = Vector3.one;

                            

                            UISkillCoachBtnText uiText = newObj03.GetComponent<UISkillCoachBtnText>();

                            if (uiText != null)

                            {

                                // String.Compare returns 0 on an exact match, so the literal
                                // "Empty" acts as a marker for leaving the button text unchanged.
                                if(String.Compare(stringID, "Empty") != 0)

                                {

                                    uiText.SetText(StringTable.Instance.GetItem(stringID));

                                }

                            }

                        }

                        break;

                }

            }

            Finish();

		}



        public override void OnExit()

        {

            base.OnExit();



            OutGameTutorialManager manger = MonoSingleton<OutGameTutorialManager>.instance;

            if(dimmed != null)

            {

                UnityEngine.Object.DestroyObject(dimmed);

            }

            if(newObj01 != null)

            {

                // ResetDepth pairs with the SetDepth(500) from OnEnter and reads the slot from the
                // manager again at exit time.
                manger._custom01_0.ResetDepth();

                UnityEngine.Object.DestroyObject(newObj01);

            }

            if (newObj02 != null)

            {

                manger._custom01_1.ResetDepth();

                UnityEngine.Object.DestroyObject(newObj02);

            }

            if (newObj03 != null)

            {

                UnityEngine.Object.DestroyObject(newObj03);

            }
        }



        /// <summary>
        /// Looks up the TutorialCasterText component on the object and writes the string-table
        /// entry for the given ID into its text label; a null object or a missing component leaves
        /// everything unchanged.
        /// </summary>
        public void SetCasterTextObject(GameObject obj, string nameStringID)

        {

            if (obj != null)

            {

                TutorialCasterText casterText = obj.GetComponent<TutorialCasterText>();

                if (casterText != null)

                {

                    casterText.text.text = StringTable.Instance.GetItem(nameStringID);                

                }

            }

        }

    }

}
