/*
 * One row of the facial expression table, mapped from XML attributes. It pairs a main animation
 * name with a speed, a play chance and two candidate facial clips with their weights. The two
 * arrays put clip 1 and its weight at index 0 and clip 2 at index 1, so a weighted index picks a
 * matching name.
 */
using System.Xml.Serialization;


public class FacialExpressionData {

	[XmlAttribute("MainAnim")]
	public string mainAnimName;

	[XmlAttribute("FacialAnimSpeed")]
	public float facialAnimSpeed;

	[XmlAttribute("PlayChance")]
	public float playChance;

	[XmlAttribute("FacialAnimName1")]
	public string _FacialAnimName1;

	[XmlAttribute("FacialAnimWeight1")]
	public float _FacialAnimWeight1;

	[XmlAttribute("FacialAnimName2")]
	public string _FacialAnimName2;

	[XmlAttribute("FacialAnimWeight2")]
	public float _FacialAnimWeight2;

	private string[] _FacialAnimNames;
	[XmlIgnore]
	public string[] facialAnimNames {
		get {
			// Built on first read and then reused, so changing the name fields after that does not
			// change the array.
			if (_FacialAnimNames == null) {
				_FacialAnimNames = new string[] { _FacialAnimName1, _FacialAnimName2 };
			}
			return _FacialAnimNames;
		}
	}

	private float[] _FacialAnimWeights;
	[XmlIgnore]
	public float[] facialAnimWeights {
		get {
			if (_FacialAnimWeights == null) {
				// Built once like the names, in the same order, so an index into this array
				// matches the same index in facialAnimNames.
				_FacialAnimWeights = new float[] { _FacialAnimWeight1, _FacialAnimWeight2 };
			}
			return _FacialAnimWeights;
		}
	}
}
