/*
 * Instantiates a tutorial UI prefab from a Resources path under an anchor that
 * IntroTutorialManager looks up by name, then hands the instance to the manager through the setter
 * that matches the type field. A target name of "Empty" skips all work. For any anchor except the
 * one named "RoundPanel", the anchor's depth is raised to 500 before attaching. Guide images are
 * attached only while the manager holds none. Every path ends in Finish within OnEnter, so the
 * action never runs per frame.
 */
using UnityEngine;


using HutongGames.PlayMaker;

using Marlboro.StringTable;

using Marlboro.Xml;

using Marlboro.Constants;



namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("튜토리얼 UI 를 타겟 게임오브젝트에 붙입니다.")]

	public class AttachTutorialUI : FsmStateAction

	{

        public enum UIType

        {

            ActionImage,

            Text,

            Dimmed,

            Mission,

            CasterText,

            GuideImage

        }



        [RequiredField]

        [Tooltip("Tutorial Manager에 현재 등록된 값을 들고 있는다.")]

        public UIType type;



        [RequiredField]

        [Tooltip("부모로 지정할 타겟 오브젝트 (IntroTutorialManager가 들고 있음.)")]

        public string targetName;



        [RequiredField]

        [Tooltip("자식으로 붙게될 오브젝트 path")]

        public string attachItemPath;



        /// <summary>
        /// Only the Text, Mission and CasterText cases read this ID; the default "Empty" is passed
        /// on unchanged to them.
        /// </summary>
        [RequiredField]

        [Tooltip("Text 및 Mission 프리팹에서 사용 된다.)")]

        public string stringID = "Empty";



        public override void Reset()

		{

			base.Reset();

            targetName = string.Empty;

        }



		public override void OnEnter()

		{

            if(targetName.CompareTo("Empty") == 0)

            {

                Finish();
                return;

            }



            AddTutorialUIPosition attachGo = MonoSingleton<IntroTutorialManager>.instance.GetAttachPositionGameObject(targetName);



            // 포지션이 있는지 체크

            if (attachGo != null)

            {

                // The depth change happens before the prefab path is checked, so the anchor keeps
                // depth 500 even when nothing gets attached.
                if(targetName.CompareTo("RoundPanel") != 0)

                    attachGo.SetDepth(500);



                // When the path loads, a GuideImage request is dropped if the manager already
                // holds an attached guide UI, so only the first guide image is kept.
                if (Resources.Load(attachItemPath) != null)

                {

                    // 가이드 이미지가 Single Mode인지 Multi Mode인지 체크

                    if (type == UIType.GuideImage && MonoSingleton<IntroTutorialManager>.instance.attachGuideUI != null)

                    {

                        Finish();
                        return;

                    }



                    // Resources.Load runs again here, fetching the prefab a second time for the
                    // actual instance.
                    GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;

                    obj.transform.SetParent(attachGo.transform);

                    obj.transform.localPosition = Vector3.zero;

                    obj.transform.localScale = Vector3.one;



				    // Each case registers the instance with the manager; Text also sets the text
				    // on its own component, while Mission and CasterText pass the string ID for
				    // the manager to use.
				    switch (type)

                    {

                        // Arrow

                        case UIType.ActionImage:

                            {

                                MonoSingleton<IntroTutorialManager>.instance.SetActionImageObject(obj);

                            }

                            break;



                        case UIType.GuideImage:

                            {

                                MonoSingleton<IntroTutorialManager>.instance.SetGuideImageObject(obj);

                            }

                            break;



                        // 텍스트

                        case UIType.Text:

                            {

                                MonoSingleton<IntroTutorialManager>.instance.SetTextObject(obj);



                                TutorialTextGuideItem textObj = obj.GetComponent<TutorialTextGuideItem>();

                                if (textObj != null)

                                {

                                    textObj.SetText(stringID);

                                }

                            }

                            break;



                        // 반투명 가림막

                        case UIType.Dimmed:

                            {

                                MonoSingleton<IntroTutorialManager>.instance.SetDimmedObject(obj);                            

                            }

                            break;



                        // 튜토리얼이 끝난 이후 보일 미션

                        case UIType.Mission:

                            {

                                MonoSingleton<IntroTutorialManager>.instance.SetMissionObject(obj, stringID);

                            }

                            break;



                        // 캐스터 대사

                        case UIType.CasterText:

                            MonoSingleton<IntroTutorialManager>.instance.SetCasterTextObject(obj, stringID);

                            break;
                    }

                }

            }



            Finish();

        }   

    }

}
