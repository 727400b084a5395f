/*
 * Draws a UITexture as a parallelogram: it builds the usual texture quad, then moves the bottom
 * corners left and the top corners right by the same amount.
 */
using UnityEngine;

/// <summary>
/// UI texture drawn slanted by the given angle.
/// </summary>

public class UITextureItalic : UITexture
{
	[Range(1, 90)] public int angle = 80;

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if(tex == null) return;

		// Calculate the inner texture coordinates
		Rect trueRect = new Rect(uvRect.x * tex.width, uvRect.y * tex.height, tex.width * uvRect.width, tex.height * uvRect.height);
		// The outer rect comes from uvRect in pixels, and the inner rect is the outer one shrunk
		// by the border; both are then scaled to 0–1 texture coordinates for Fill.
		Rect inner = trueRect;
		Vector4 br = border;

		inner.xMin += br.x;
		inner.yMin += br.y;
		inner.xMax -= br.z;
		inner.yMax -= br.w;

		// Normalize the rectangles to texture coordinates
		float f1 = 1f / mainTexture.width;
		float f2 = 1f / mainTexture.height;

		trueRect.xMin *= f1;
		trueRect.xMax *= f1;
		trueRect.yMin *= f2;
		trueRect.yMax *= f2;

		inner.xMin *= f1;
		inner.xMax *= f1;
		inner.yMin *= f2;
		inner.yMax *= f2;

		int offset = verts.size;
		this.Fill(verts, uvs, cols, trueRect, inner);

		if (angle > 0 && verts.buffer != null)
		{
			float h = verts[1].y - verts[0].y;

			// Indices 0 and 1 are taken as the bottom-left and top-left corners. Each corner moves
			// half the height over tan(angle): with height 100 and angle 80, each moves about 8.8,
			// so the sides lean 10 degrees; at 45 they move 50, and near 90 they barely move.
			float offset2 = (0.5f * h) / Mathf.Tan(Mathf.Deg2Rad * angle);
			Vector3 inner_offset = new Vector3(offset2, 0, 0);

			verts[0] -= inner_offset;
			verts[1] += inner_offset;

			verts[2] += inner_offset;
			verts[3] -= inner_offset;
		}

		if (onPostFill != null)
			onPostFill(this, offset, verts, uvs, cols);
	}
}
