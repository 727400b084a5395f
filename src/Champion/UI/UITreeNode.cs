/*
 * Switches all of a node's connector lines on or off together, passing the node itself so each
 * line can track which nodes hold it on.
 */
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// TreeNode는 UIPopupTree를 구성하는 요소의 동작 단위이다.
    /// TreeLine과 연결 관계를 가진다.
    /// </summary>
    public class UITreeNode : MonoBehaviour
    {
        [SerializeField]
        private UITreeLine[] lines;

        public void SetLine(bool on)
        {
            if (lines == null)
                return;

            foreach (var line in lines)
            {
                line.SetState(on, this);
            }
        }

        /// <summary>
        /// ContextMenu exposes these entries in the component's menu in the Unity editor.
        /// </summary>
        [ContextMenu("Line On")]
        public void SetLineOn()
        {
            SetLine(true);
        }

        [ContextMenu("Line Off")]
        public void SetLineOff()
        {
            SetLine(false);
        }
    }
}
