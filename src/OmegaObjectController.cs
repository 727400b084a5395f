/*
 * Registers each object under its serialized ID in a static table on Awake and removes it on
 * OnDestroy; a duplicate ID overwrites the earlier entry.
 */
using System.Collections.Generic;

using UnityEngine;

public class OmegaObjectController : MonoBehaviour {
	[SerializeField]
    string						_objID;

	static Dictionary<string, OmegaObjectController>
								table = new Dictionary<string, OmegaObjectController>();

	// create / destroy
	void Awake()				{ table[ _objID ] = this; }
	void OnDestroy()			{ table.Remove( _objID ); }

	/// <summary>
	/// Unknown IDs return null.
	/// </summary>
	public static Transform GetTransform( string objID ) {
		OmegaObjectController 	obj = null;

		table.TryGetValue( objID, out obj );

		if( obj != null ) {
			return obj.transform;
		}

		return null;
	}
}
