using System.Collections.Generic;

namespace Marlboro.GameItem
{
	// The costumes by item id, the faces' dependencies and the costume options.
	public class CostumeItemTable : global::BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>
	{
		private readonly Dictionary<int, FaceDependencyData> faces = new Dictionary<int, FaceDependencyData>();
		private readonly Dictionary<int, List<CostumeOptionElem>> options = new Dictionary<int, List<CostumeOptionElem>>();

		protected override void OnLoad(CostumeItemContainer loaded)
		{
			faces.Clear();
			options.Clear();
			base.OnLoad(loaded);
			if (loaded == null)
			{
				return;
			}
			foreach (FaceDependencyData face in loaded.faceDependencies)
			{
				faces[face.faceItemID] = face;
			}
			foreach (CostumeOptionElem elem in loaded.options)
			{
				List<CostumeOptionElem> list;
				if (!options.TryGetValue(elem.optionID, out list))
				{
					list = new List<CostumeOptionElem>();
					options[elem.optionID] = list;
				}
				list.Add(elem);
			}
		}

		// A copy of the face's dependencies (the caller may change it); null for a face the table lacks.
		public FaceDependencyData GetFaceDependencyInfo(int faceItemID)
		{
			FaceDependencyData face;
			if (!faces.TryGetValue(faceItemID, out face))
			{
				return null;
			}
			return new FaceDependencyData
			{
				faceItemID = face.faceItemID,
				defaultHairID = face.defaultHairID,
				defaultMustacheID = face.defaultMustacheID,
				defaultAccID = face.defaultAccID,
				shapeAnimName = face.shapeAnimName,
			};
		}

		public List<CostumeOptionElem> GetCostumeOptionElemList(int optionID)
		{
			List<CostumeOptionElem> list;
			return options.TryGetValue(optionID, out list) ? list : new List<CostumeOptionElem>();
		}

		public List<CostumeItemData> findAllSetItem(int setType)
		{
			return FindAll(c => c.setType == setType && setType != 0);
		}

		// The costumes an achievement unlocks.
		public List<CostumeItemData> GetUnlockItems(int achievementID)
		{
			return FindAll(c => c.achievementID == achievementID && achievementID != 0);
		}

		// One active costume of the type, drawn at random; null when there is none.
		public CostumeItemData GetRandomItem(CostumeType type)
		{
			List<CostumeItemData> list = FindAll(c => c.costumeType == type && c.IsActive);
			if (list.Count == 0)
			{
				return null;
			}
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public List<CostumeItemData> GetAll()
		{
			return new List<CostumeItemData>(Items.Values);
		}
	}
}
