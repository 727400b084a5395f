/*
 * The XML shape of the storytelling table. StorytellingTable.OnLoad groups its lines into nodes
 * and indexes its actors by Id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Storytelling
{
	// <StorytellingTable><Lines><Data .../>...</Lines><Actors><Actor .../>...</Actors></StorytellingTable>
	[XmlRoot("StorytellingTable")]
	public class StorytellingContainer
	{
		[XmlList]
		[XmlArray("Lines"), XmlArrayItem("Data", typeof(StorytellingData))]
		public List<StorytellingData> items = new List<StorytellingData>();

		/// <summary>
		/// OnLoad keys these by Id, so a repeated Id keeps the last actor.
		/// </summary>
		[XmlArray("Actors"), XmlArrayItem("Actor", typeof(StorytellingActorData))]
		public List<StorytellingActorData> actors = new List<StorytellingActorData>();
	}
}
