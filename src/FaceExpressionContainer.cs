/*
 * Holds the facial expression table read from XML, with a FacialExpressionTable root and Data
 * items under FacialExpressions. Load reads it in local mode when the game isn't playing or the
 * build is local.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


[XmlRoot("FacialExpressionTable")]
public class FaceExpressionContainer : XmlContainer<FaceExpressionContainer> {

	[XmlArray("FacialExpressions"), XmlArrayItem("Data", typeof(FacialExpressionData))]
	public List<FacialExpressionData> facialExpressions { get; set; }

	[XmlIgnore]
	public static readonly string XmlFileName = "FacialExpressionTable";

	public static FaceExpressionContainer Load() {
		var localBuild = !UnityEngine.Application.isPlaying || ContainerLoader.isLocalBuild;
		return Load(XmlFileName, localBuild);
	}
}
