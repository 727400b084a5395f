/*
 * A popup activity whose create and close hooks do nothing.
 */
using UnityEngine;

namespace Champion.UI.Popup
{
	public class UISimplePopup : UIPopupActivity
	{	
		public override void OnClose() {	
		}
	
		public override void OnCreate( Intent it ) {
		}
	}
}
