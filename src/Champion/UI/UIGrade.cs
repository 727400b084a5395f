/*
 * Shows a grade badge by looking up a style by grade name and applying its sprite, color and label
 * string id to whichever of the three widgets are assigned. Styles come from the serialized array
 * and are indexed into a case-insensitive table the first time Set is called. Unknown names fall
 * back to the defaultStyle entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Champion.UI
{
// 구간 등급 표시기
public class UIGrade : MonoBehaviour
{
    /// <summary>
    /// One inspector entry. GradeName is the lookup key and must be unique across styles, because
    /// ToDictionary throws on duplicate keys when the table is built.
    /// </summary>
    [Serializable]
    private class GradeStyle
    {
        public string GradeName;                // [KEY] 구간 이름

        public string SpriteName;               // [OPT] 등급 마크 스프라이트 이름
        public Color GradeColor;                // [OPT] 등급 색상
        public string LabelStringId;            // [OPT] 등급 라벨에서 참조할 스트링 아이디
    }

    [SerializeField] private string defaultStyle;                               // 기본 등급에 사용할 스타일
    [SerializeField] private GradeStyle[] styles;                               // 등급별 사용할 스타일들

    [SerializeField] private UISprite spriteGrade;                              // 등급 아이콘을 표시할 스프라이트
    [SerializeField] private UIWidget colorGrade;                               // 등급 색상을 표시할 위젯
    [SerializeField] private UILabelHelper textGrade;                           // 등급 라벨을 표시할 레이블

    private Dictionary<string, GradeStyle> styleTable;
    
    //----------------------------------------------------------------------//
    //--- Public Interface                                               ---//
    //----------------------------------------------------------------------//
    
    // 등급 UI 표시
    public void Set( string keyName, string displayName )
    {
        // When neither the name nor defaultStyle matches, nothing changes, so the widgets keep the
        // previous grade.
        GradeStyle style = Get( keyName );

        if (style == null)
            return;
        
        if (spriteGrade != null)
        {
            spriteGrade.spriteName = style.SpriteName;
        }

        if (colorGrade != null)
        {
            colorGrade.color = style.GradeColor;
        }

        if (textGrade != null)
        {
            // StringId is assigned before DoRefresh so that the refresh uses this style's string
            // id together with displayName.
            textGrade.StringId = style.LabelStringId;
            textGrade.DoRefresh( displayName );
        }
    }
    
    //----------------------------------------------------------------------//
    //--- Private Scope                                                  ---//
    //----------------------------------------------------------------------//

    // 주어진 등급 이름에 매칭되는 스타일 정보를 반환한다
    // 위젯 초기화 한번만 하도록, 테이블이 없으면 채운다
    private GradeStyle Get( string gradeName )
    {
        // The table is built once, so changes to styles after the first lookup are not seen. Keys
        // compare ignoring case, so "gold" finds an entry named "GOLD".
        if (styleTable == null)
        {
            styleTable = styles.ToDictionary( p => p.GradeName, StringComparer.OrdinalIgnoreCase );
        }

        GradeStyle result = null;

        if (styleTable.TryGetValue( gradeName, out result ) == false)
        {
            styleTable.TryGetValue( defaultStyle, out result );
        }

        return result;

    } // Get()

} // class UIGrade

} // namespace Champion.UI
