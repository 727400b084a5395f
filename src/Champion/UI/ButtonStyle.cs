using System;
using System.Collections.Generic;

using UnityEngine;

namespace Champion.UI
{
    public abstract class ButtonStyle : IButtonStyle
    {
        [SerializeField]
        protected string key;

        [SerializeField]
        protected string desc = string.Empty;
        public string Desc { get { return desc; } }

        public string Key { get { return key; } }

        public abstract void Apply(UICustomButton button);

        public abstract bool IsEquals(UICustomButton button);

        /// <summary>
        /// 버튼 이넘이 생(Normal) 상태 일때 출력하는 색상이 normal로 지정됩니다.
        /// mousenormalcolor를 적용하지 않고 바로 적용합니다.
        /// </summary>
        /// <param name="button">적용대상 버튼</param>
        /// <param name="normal">적용할 컬러</param>
        public static void SetNormalColor(UICustomButton button, Color normal)
        {
            button.defaultColor = normal;
            button.UpdateColor(true);
        }

        /// <summary>
        /// 적용버튼의 Normal상태의 현재 색상을 알아옵니다.
        /// </summary>
        /// <param name="button">적용대상 버튼</param>
        /// <returns></returns>
        public static Color GetNormalColor(UICustomButton button)
        {
            Color color = button.defaultColor;
            return color;
        }

        /// <summary>
        /// 버튼의 disabledtarget 의 하위 위젯들을 적용하는 method
        /// </summary>
        /// <param name="widgetList">disabledtarget 의 하위들</param>
        /// <param name="color">Disable로 변경될때 변경되는 색상</param>
        public void ChangeChildrenOfDisableTarget(List<UIWidget> widgetList, Color color)
        {
            if (widgetList == null || widgetList.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < widgetList.Count; ++i)
            {
                widgetList[i].color = color;
            }
        }

        /// <summary>
        /// 지정된 하위위젯들을 적용하는 method
        /// </summary>
        /// <param name="colorDic">변경할 위젯, 해당될 Color값</param>
        public void ChangeChildWidgets(List<UIWidget> widgetList, Dictionary<UIWidget, Color> colorDic)
        {
            if (widgetList == null || widgetList.Count <= 0)
            {
                return;
            }
            if (colorDic == null || colorDic.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < widgetList.Count; ++i)
            {
                if (colorDic.ContainsKey(widgetList[i]))
                {
                    widgetList[i].color = colorDic[widgetList[i]];
                }
            }
        }
    }
}
