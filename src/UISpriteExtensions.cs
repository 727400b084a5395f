/*
 * Helpers for NGUI sprites: reset the aspect ratio from the atlas entry, keep scale across
 * pixel-perfect sizing, and set the sprite name from an option enum.
 */
using UnityEngine;

public static class UISpriteExtensions
{
	public static void ResetAspectRatio(this UISprite sprite)
	{
		if( sprite == null )
			return;
		
		var info = sprite.GetAtlasSprite();

		if( info == null ) return;
		
		// A 128 × 64 atlas sprite gives a ratio of 2.
		var ratio = System.Convert.ToSingle(info.width) / System.Convert.ToSingle(info.height);
		
		sprite.ResetAspectRatio( ratio );
	}

	public static void ResetAspectRatio(this UIBasicSprite sprite, float ratio )
	{
		if( sprite == null )
			return;
		
		sprite.aspectRatio = ratio;
		
		if( sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight )
		{
			var height = sprite.height;
			// Changing the size and back forces the widget to recompute the other dimension from
			// the new aspectRatio.
			sprite.height = height + 1;
			sprite.height = height;
		}
		else if( sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth )
		{
			var width = sprite.width;
			sprite.width = width + 1;
			sprite.width = width;
		}
	}
	
	public static void MakePixelPerfectKeepScale(this UISprite sprite)
	{
		if( sprite == null )
			return;
		
		var scale = sprite.transform.localScale;
		
		sprite.MakePixelPerfect();
		
		sprite.transform.localScale = scale;
	}

	public static void SetMainOptionTypeSprite(this UISprite sprite, Marlboro.GameItem.MainOptionType gloveType )
	{
		var front = "TCH_CommonGUI_ico_GloveType_";
		// The name is a fixed prefix followed by the enum member's name.
		var frontName = string.Format("{0}{1}", front, gloveType.ToString());
		
		sprite.spriteName = frontName;
	}
}
