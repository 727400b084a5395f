/*
 * Describes menu styles loaded from the MenuStyleTable XML, together with tooltip entries for the
 * top menu. As the deserializer sets each MenuStyleData's Asset1 to Asset4 attributes, they are
 * collected into an AssetType list. Load maps the styles by name and the tooltips by Value, and
 * Instance loads the table once and caches it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Champion.UI
{
	public class MenuStyleData
	{
		[XmlAttribute("Name")] public string name;
		
		[XmlAttribute("Show")] public bool show;
		[XmlAttribute("CommonMenu")] public bool enableCommonMenu;
		[XmlAttribute("Overlay")] public bool overlay;
		
		/// <summary>
		/// All four Asset properties are write-only. Each set appends the parsed type, so the order
		/// of the attributes sets the order of the list, and reading any of them throws.
		/// </summary>
		[XmlAttribute("Asset1")]
		public string asset1 {
			get {
				throw new System.AccessViolationException("Use assets instead");
			}
			set {
				AddAsset(value);
			}
		}
		
		[XmlAttribute("Asset2")]
		public string asset2 {
			get {
				throw new System.AccessViolationException("Use assets instead");
			}
			set {
				AddAsset(value);
			}
		}
		
		[XmlAttribute("Asset3")]
		public string asset3 {
			get {
				throw new System.AccessViolationException("Use assets instead");
			}
			set {
				AddAsset(value);
			}
		}
		
		[XmlAttribute("Asset4")]
		public string asset4 {
			get {
				throw new System.AccessViolationException("Use assets instead");
			}
			set {
				AddAsset(value);
			}
		}
		
		/// <summary>
		/// Stays null until a valid asset is added. A style with no valid Asset attributes
		/// therefore has a null list, not an empty one.
		/// </summary>
		[XmlIgnore]
		public List<AssetType> assets {
			get;
			private set;
		}
		
		/// <summary>
		/// Names that fail to parse, or that parse to Invalid, are ignored. Duplicates are kept.
		/// </summary>
		void AddAsset(string typeName) {
			var enumUtil = EnumUtil<AssetType>.Instance;
			
			AssetType type = AssetType.Invalid;
			
			if(!enumUtil.TryParse(typeName, out type) || type == AssetType.Invalid) {
				return;
			}
			
			if(assets == null) {
				assets = new List<AssetType>();
			}
			
			assets.Add(type);
		}
	}
	
	[XmlRoot("MenuStyleTable")]
	public class MenuStyleTable : XmlContainer<MenuStyleTable>
	{
		[XmlIgnore] public static readonly string XmlFileName = "MenuStyleTable";
		
		[XmlArray("MenuStyles"), XmlArrayItem("Data", typeof(MenuStyleData))]
		public List<MenuStyleData> items {
			get;
			set;
		}

		[XmlArray("TopmenuTooltipTable"), XmlArrayItem("Data", typeof(TopmenuTooltipData))]
		public List<TopmenuTooltipData> topmenuTooltipItems
		{
			get;
			set;
		}
		
		private Dictionary<string, MenuStyleData> table;

		private Dictionary<string, TopmenuTooltipData> topmenuTooltupTable;
		private static MenuStyleTable _instance = null;
		
		/// <summary>
		/// Loads the table on first access, and later calls reuse the same table.
		/// </summary>
		public static MenuStyleTable Instance {
			get {
				if(_instance == null) {
					_instance = MenuStyleTable.Load();
				}
				return _instance;
			}
		}

		public static MenuStyleTable Load()
		{
			bool sync = UnityEngine.Application.isPlaying == false || ContainerLoader.isLocalBuild;
			
	        MenuStyleTable table = Load(XmlFileName, sync);
	        
			// A duplicate name keeps the last entry. A null name or a null items list throws.
			table.table = new Dictionary<string, MenuStyleData>();
			for(int i=0; i<table.items.Count; i++) {
				MenuStyleData data = (MenuStyleData)table.items[i];
				table.table[data.name] = data;
			}

			table.topmenuTooltupTable = new Dictionary<string, TopmenuTooltipData>();
			for (int i = 0; i < table.topmenuTooltipItems.Count; ++i)
			{
				var data = (TopmenuTooltipData)table.topmenuTooltipItems[i];
				// Tooltips are keyed by Value under the same rule: the last duplicate wins.
				table.topmenuTooltupTable[data.Value] = data;
			}
			return table;
		}
		
		public MenuStyleData Get(string styleName) {
			MenuStyleData data = null;
			
			// A null or empty name returns null without touching the map.
			if(!string.IsNullOrEmpty(styleName)) {
				table.TryGetValue(styleName, out data);
			}
			
			return data;
		}

		public TopmenuTooltipData GetTopmenuTooltipData(string valueName)
		{
			TopmenuTooltipData data = null;
			
			if(!string.IsNullOrEmpty(valueName)) {
				topmenuTooltupTable.TryGetValue(valueName, out data);
			}
			
			return data;
		}
	}
}
