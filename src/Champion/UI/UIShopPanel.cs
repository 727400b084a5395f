using System.Collections.Generic;
using Marlboro.Shop;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The shop screen: one section per category set on it (the rotation shop, ROT, is the rotation's products now; SCHEDULE_SALE_PACKAGE the player's CRM event offers, CRM_SALE its other CRM offers) (a copy of the section template, its
	/// heading the string Scene_Shop_Category_{category} when the table has one), each with the products the server offers in that category (ShopService's product
	/// list, asked for on entering), one product slot each (UIShopProductBase.CreateSlot, named for its
	/// product and drawn at once) in a row
	/// of the section. A product may ask to bring another category into view (a shortage sends the
	/// player to the currencies); MoveToCategory scrolls so that the category's section starts the
	/// visible area. While the rotation shop's ad is ready, its button resets the rotation's offers.
	/// </summary>
	public class UIShopPanel : UIPanelActivity
	{
		public delegate void OnScrollToCategory(ShopCategory category);

		[SerializeField]
		private UIScrollView scrollView;

		[SerializeField]
		private UITable table;

		/// <summary>
		/// A section: its heading label, and a UIGrid the products go in.
		/// </summary>
		[SerializeField]
		private GameObject sectionTemplate;

		/// <summary>
		/// The categories shown, in order; the shop's category names (the HardCurrency, SoftCurrency
		/// and Package tabs) find theirs through categoryTabs.
		/// </summary>
		[SerializeField]
		private List<ShopCategory> categories = new List<ShopCategory>();

		[System.Serializable]
		public class CategoryTab
		{
			public ShopCategory tab;

			public ShopCategory shown;
		}

		[SerializeField]
		private List<CategoryTab> categoryTabs = new List<CategoryTab>();

		/// <summary>
		/// The rotation shop's reset by an ad (shown while ShopService offers it); its reward resets the offers.
		/// </summary>
		[SerializeField]
		private Champion.UI.Advertisement.UIAdButton rotationAd;

		private readonly Dictionary<ShopCategory, GameObject> sections = new Dictionary<ShopCategory, GameObject>();

		private ShopCategory? pending;

		public override void OnEnter()
		{
			base.OnEnter();
			pending = null;
			ShopService.RequestShopProductData((result, productInfo) =>
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}
				Build(productInfo);
			});
		}

		public override void OnExit()
		{
			base.OnExit();
			Clear();
		}

		private void Clear()
		{
			foreach (GameObject section in sections.Values)
			{
				if (section != null)
				{
					NGUITools.Destroy(section);
				}
			}
			sections.Clear();
		}

		private void Build(ShopService.ShopProductInfo productInfo)
		{
			Clear();
			if (productInfo == null || sectionTemplate == null)
			{
				return;
			}
			sectionTemplate.SetActive(false);
			GameObject parent = table != null ? table.gameObject : sectionTemplate.transform.parent.gameObject;

			foreach (ShopCategory category in categories)
			{
				List<ShopProductData> products = category == ShopCategory.ROT ? RotationProducts(productInfo)
					: category == ShopCategory.SCHEDULE_SALE_PACKAGE ? CrmProducts(MonoSingleton<PCDataManager>.instance.crmEventData)
					: category == ShopCategory.CRM_SALE ? CrmProducts(MonoSingleton<PCDataManager>.instance.crmData)
					: productInfo.GetShopProductList(category);
				if (products == null || products.Count == 0)
				{
					continue;
				}

				GameObject section = NGUITools.AddChild(parent, sectionTemplate);
				section.name = category.ToString();
				section.SetActive(true);
				UILabel heading = section.GetComponentInChildren<UILabel>();
				string headingId = "Scene_Shop_Category_" + category;
				if (heading != null && Marlboro.StringTable.StringTable.Instance.IsExist(headingId))
				{
					heading.text = Marlboro.StringTable.StringTable.Instance.GetItem(headingId);
				}

				UIGrid grid = section.GetComponentInChildren<UIGrid>();
				GameObject slotParent = grid != null ? grid.gameObject : section;
				foreach (ShopProductData product in products)
				{
					UIShopProductBase slot = UIShopProductBase.CreateSlot(slotParent, product, category);
					if (slot != null)
					{
						slot.name = product.productId.ToString();
						slot.Refresh();
						slot.SetOnScrollToCategory(MoveToCategory);
					}
				}
				if (grid != null)
				{
					grid.Reposition();
				}
				sections[category] = section;
			}

			if (rotationAd != null)
			{
				rotationAd.Show = ShopService.IsAdReady();
			}
			if (table != null)
			{
				table.Reposition();
			}
			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}
			if (pending.HasValue)
			{
				ShopCategory category = pending.Value;
				pending = null;
				MoveToCategory(category);
			}
		}

		/// <summary>
		/// The rotation shop's ad was watched: the server resets the offers and the shop shows the new ones.
		/// </summary>
		public void OnRotationAdReward()
		{
			ShopService.RequestResetRotationShop((result, productInfo) =>
			{
				if (result.isSuccess)
				{
					Build(productInfo);
				}
			});
		}

		/// <summary>
		/// The player's CRM offers (PCDataManager's, by their product ids), as the other lists give theirs.
		/// </summary>
		private static List<ShopProductData> CrmProducts(List<ShopBaseData> offers)
		{
			return offers.ConvertAll(data => new ShopProductData { productId = data.productID });
		}

		/// <summary>
		/// The rotation's products now (the rotation shop, ShopCategory.ROT), as the other lists give theirs.
		/// </summary>
		private static List<ShopProductData> RotationProducts(ShopService.ShopProductInfo productInfo)
		{
			List<RotationProductData> rotation = productInfo.GetRotationProductList();
			if (rotation == null)
			{
				return null;
			}
			return rotation.ConvertAll(data => new ShopProductData { productId = data.productID });
		}

		/// <summary>
		/// Brings the category's section to the start of the visible area (later, when the products
		/// are not there yet).
		/// </summary>
		public void MoveToCategory(ShopCategory category)
		{
			CategoryTab tab = categoryTabs.Find(t => t.tab.Equals(category));
			if (tab != null)
			{
				category = tab.shown;
			}

			GameObject section;
			if (!sections.TryGetValue(category, out section) || section == null)
			{
				pending = category;
				return;
			}
			if (scrollView == null || scrollView.panel == null)
			{
				return;
			}

			Vector4 clip = scrollView.panel.finalClipRegion;
			Vector3 pos = scrollView.transform.InverseTransformPoint(section.transform.position);
			Vector3 offset = scrollView.canMoveVertically
				? new Vector3(0f, (clip.y + clip.w * 0.5f) - pos.y, 0f)
				: new Vector3((clip.x - clip.z * 0.5f) - pos.x, 0f, 0f);
			scrollView.DisableSpring();
			scrollView.MoveRelative(offset);
			scrollView.RestrictWithinBounds(true);
		}
	}
}
