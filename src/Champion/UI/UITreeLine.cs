/*
 * Draws a connector sprite that several tree nodes can share, styled as on while at least one node
 * holds it on. Nodes add or remove themselves through SetState, and the style is chosen from the
 * count of holding nodes. One node turning off therefore leaves the line on while another node
 * still holds it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    [RequireComponent(typeof(UISprite))]
    /// <summary>
    /// TreeLine은 Node 사이를 잇는 선이다. 여러 Node에서 참조해 공유될 수 있다.
    /// </summary>
    public class UITreeLine : MonoBehaviour
    {
        [SerializeField]
        private UISprite target;
        [SerializeField]
        private eTreeLineStyle styleOn;
        [SerializeField]
        private eTreeLineStyle styleOff;

        /// <summary>
        /// TreeLine 릴리스 문제를 피하기 위해 Line에 대한 참조를
        /// Node에서 관리하자.
        /// </summary>
        private HashSet<UITreeNode> usings = new HashSet<UITreeNode>();

        // ==============================================================
        // property

        public bool On { get { return usings.Count > 0; } }

        // ==============================================================
        // public methods

        public void SetState(bool on, UITreeNode node)
        {
            if (on)
            {
                // The set ignores duplicates, so repeated on calls from one node count once, and
                // removing a node that is not held does nothing.
                if (!usings.Contains(node))
                    usings.Add(node);
            }
            else
            {
                usings.Remove(node);
            }

            // For example, with nodes A and B both on, turning A off leaves a count of 1, so the
            // line keeps styleOn.
            var style = On ? styleOn : styleOff;
            ApplyStyle(style);
        }

        // ==============================================================
        // 내부구현

        private void ApplyStyle(eTreeLineStyle style)
        {
            if (target == null)
                return;

            // An unknown style returns null and leaves the sprite as it was.
            var styleData = TreeLineStyle.Get(style);
            if (styleData != null)
            {
                target.spriteName = styleData.SpriteName;
                target.color = styleData.Color;
                target.height = styleData.Size;
            }
        }
    }
}
