/*
 * Returns a widget's drawn vertices in its panel's local space, or an empty list when the widget
 * has no panel.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Xml;

public static class UIWidgetExt{
	/// <summary>
	/// One shared list is cleared and refilled on every call, so copy the result before calling
	/// again.
	/// </summary>
	static BetterList<Vector3> _verts = new BetterList<Vector3>();
	public static BetterList<Vector3> GetRtpVerts(this UIWidget widget){
		_verts.Clear();
		if( widget.panel != null ){
			Matrix4x4 world2Panel = widget.panel.worldToLocal * widget.cachedTransform.localToWorldMatrix;
			for (int i = 0, imax = widget.geometry.verts.size; i < imax; ++i)
				_verts.Add(world2Panel.MultiplyPoint3x4(widget.geometry.verts[i]));
		}
		return _verts;
	}
}
