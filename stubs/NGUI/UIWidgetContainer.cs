// Stand-in for NGUI: UIWidgetContainer (the base of NGUI's components that hold widgets: buttons, toggles, grids,
// tables, popup lists, progress bars).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
