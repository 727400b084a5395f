/*
 * Loads notification definitions from the NotificationTable XML into a static instance and indexes
 * them by ID. Load replaces instance and then builds the map with ToDictionary. Any failure, such
 * as a duplicate or null ID, is rethrown wrapped with a message. Get returns null before Load has
 * run or when the ID is not in the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace Champion.UI
{

	public class NotificationData
	{
		/// <summary>
		/// Maps the ID attribute onto the read-only id property.
		/// </summary>
		[XmlAttribute("ID")]
		public string _ID
		{
			get { return id.ToString(); }
			set { id = value; }
		}

		[XmlIgnore] public string id { get; private set; }

		[XmlAttribute("Icon")] public string iconName;
		[XmlAttribute("Title")] public string titleId;
		[XmlAttribute("Singular")] public string textIdSingular;
		[XmlAttribute("Plural")] public string textIdPlural;
		[XmlAttribute("Audio")] public string audioName;

		[XmlAttribute("Priority")] public int priority;
	}
	
	[XmlRoot("NotificationTable")]
	public class NotificationTable : XmlContainer<NotificationTable>
	{
		[XmlIgnore] public static readonly string XmlFileName = "NotificationTable";
		
		[XmlArray("Notifications"), XmlArrayItem("Data", typeof(NotificationData))]
		public List<NotificationData> items;
		
		private Dictionary<string, NotificationData> table;
		
		public static NotificationTable instance { get; private set;	}
	    
	    public NotificationTable() {
	    }

	    public static NotificationTable Load()
	    {
			bool sync = UnityEngine.Application.isPlaying == false || ContainerLoader.isLocalBuild;
			
	        instance = Load(XmlFileName, sync);
	        
	        try
	        {
		        // linq
		        instance.table = instance.items.ToDictionary(p => p.id, p => p);
	        }
	        catch(Exception ex)
	        {
				string msg = string.Format("NotificationTable 로드중 에러가 발생하였습니다.\n");
				throw new Exception(msg, ex);
	        }

	        return instance;
	    }

	    public static NotificationData Get(string id) {
	    	NotificationData data = null;
	    	if(instance != null) {
	    		// id must not be null, because TryGetValue throws on a null key.
	    		instance.table.TryGetValue(id, out data);
	    	}
    		return data;
	    }
    }
}
