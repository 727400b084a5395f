/*
 * Manages a single shared tooltip for skill and item details, created on the first Show from a
 * Resources prefab and reused after that. Show reparents the tooltip under the target and sets its
 * panel depth 300 above the target's panel. It then fills the title and description and positions
 * the tooltip at the top of the target's BoxCollider. contents.onChange reruns the positioning
 * whenever the content widget changes. Hide only deactivates the tooltip; destroying it clears the
 * shared reference, so the next Show creates a new one.
 */
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// 스킬, 아이템 상세 정보를 보여주는 tooltip
    /// </summary>
    public class UITooltipCommon : MonoBehaviour
    {
        [SerializeField]
        private UILabel labelTitle;
        [SerializeField]
        private UILabel labelDesc;
        [SerializeField]
        private UIWidget contents;

        private GameObject target;
        private Vector3 offset;

        /// <summary>
        /// These are static, so every caller shares one tooltip and only one can be shown at a
        /// time.
        /// </summary>
        private static UITooltipCommon instance;
        private static UIPanel mPanel, mParentPanel;

        /// <summary>
        /// 툴팁을 중복 출력 방지및, 위치 설정 처리
        /// </summary>
        public static void Show(GameObject target, string title, string desc)
        {
            // The target's panel is found first so the tooltip's depth can be set relative to it.
            mParentPanel = NGUITools.FindInParents<UIPanel>(target);

            if (instance == null) // 툴팁이 인스턴스 되어 있지 않은 경우 생성
            {
                instance = GameObjectUtils.AttatchObject<UITooltipCommon>(target.transform, Resources.Load("prefabs/ui/common/tooltip") as GameObject);
                mPanel = instance.GetComponent<UIPanel>();

                if (instance == null) // 툴팁 생성 실패
                {
                    return;
                }
            }

            // Reparenting and depth only change when the target has a parent panel; otherwise the
            // tooltip stays where it was.
            if (mParentPanel != null)
            {
                instance.transform.parent = target.transform;
                // For example, a target panel at depth 10 puts the tooltip at depth 310, drawn
                // above it.
                mPanel.depth = mParentPanel.depth + 300;
            }

            instance.gameObject.SetActive(true);
            instance.SetTitle(title);
            instance.SetDesc(desc);
            // Positioning runs last because it depends on the contents after the new text is set.
            instance.InitPosition(target);
        }

        public static void Hide()
        {
            if (instance != null)
            {
                instance.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 제목 UIText에 데이터 세팅
        /// </summary>
        private void SetTitle(string title)
        {
            if (labelTitle != null)
            {
                labelTitle.text = title;
            }
        }

        /// <summary>
        /// 설명 UIText에 데이터 세팅
        /// </summary>
        private void SetDesc(string desc)
        {
            if (labelDesc != null)
            {
                labelDesc.text = desc;
            }
        }

        /// <summary>
        /// 툴팁 대상 객체기준으로 포지션 설정
        /// </summary>
        void InitPosition(GameObject target)
        {
            this.target = target;
            // Assigning the handler, rather than adding it, replaces the previous one, so only the
            // current target drives repositioning.
            contents.onChange = UpdatePosition;
            UpdatePosition();
        }

        void UpdatePosition()
        {
            BoxCollider box = target.GetComponent<BoxCollider>();
            if (box != null)
            {
                // Raising the tooltip by half the collider's height puts it at the collider's top
                // edge when the collider is centred on the target.
                transform.localPosition = new Vector3(0.0f, box.size.y * 0.5f);
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }

            contents.transform.position = NGUIMath.GetTooltipPosition(contents);
        }

        /// <summary>
        /// The tooltip is a child of its target, so destroying the target destroys it; clearing the
        /// static reference makes the next Show build a new one.
        /// </summary>
        void OnDestroy()
        {
            instance = null;
        }
    }
}
