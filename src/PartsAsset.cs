/*
 * Builds character models from parts data. Awake registers one PartsAsset as the shared instance
 * and loads a PartsContainer. From it, InitPartsTable builds lookup tables: parts by name, names
 * by type, a default part per type, scars, body-shape files and matcaps, a substitute prefab per
 * type, and effects per part. CreateParts turns parts names into PartsData and filters out
 * replaced parts and Face and Hair parts. It adds body-shape parts, then instantiates each prefab,
 * records its materials, and reparents plain and blend-shape meshes onto the root's bones. The
 * other skinned meshes are merged into one mesh on the root's SkinnedMeshRenderer. RemoveParts
 * undoes this, so Refresh calls RemoveParts and then CreateParts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Xml;

public class PartsAsset : MonoBehaviour {
    /// <summary>
    /// Tag placed on every mesh object moved under a root; RemoveParts destroys only objects
    /// carrying it.
    /// </summary>
    public static readonly string tagName = "Parts";

    protected static int? _TypeCount = null;
    /// <summary>
    /// Number of CostumeType members, read once and cached. It sizes defaultParts and the equips
    /// arrays, which are indexed by (int)CostumeType.
    /// </summary>
    public static int TypeCount
    {
        get
        {
            if (!_TypeCount.HasValue)
            {
                _TypeCount = System.Enum.GetValues(typeof(CostumeType)).Length;
            }
            return _TypeCount.Value;
        }
    }

    public GameObject _BaseBody;

    public string[] _defaults;

	/// <summary>
	/// Set by Awake, so the most recently awakened PartsAsset becomes the shared instance. The
	/// static CreatePartsInstance and Refresh depend on it.
	/// </summary>
	protected static PartsAsset _instance;
	public static PartsAsset instance{ get { return _instance; } }
	protected Dictionary<string, PartsData> _table;

	/// <summary>
	/// Parts name mapped to its set of scar file names.
	/// </summary>
	protected Dictionary<string, HashSet<string>> _scars;
	protected Dictionary<string, PartsBodyTable> bodyTable;
	/// <summary>
	/// Parts type mapped to the prefab file that CreatePartsInstance loads when a part's own prefab
	/// does not load.
	/// </summary>
	protected Dictionary<int, string> substitueTable;
	protected Dictionary<string, HashSet<string>> effectTable;
    /// <summary>
    /// Face and Hair parts are removed from every list before prefabs are instantiated.
    /// </summary>
    private static HashSet<CostumeType> noPrefabParts = new HashSet<CostumeType>(){CostumeType.Face,CostumeType.Hair};
	/// <summary>
	/// Static matcap cache keyed by body shape name. A failed load is cached as null, so it is not
	/// retried.
	/// </summary>
	private static Dictionary<string, Texture> matcapTextures = new Dictionary<string, Texture>();

    /// <summary>
    /// For each root built by CreateParts: parts name mapped to the materials found in that part's
    /// prefab. RemoveParts drops the root's entry.
    /// </summary>
    protected Dictionary<GameObject, Dictionary<string, Material[]>> materialParts = new Dictionary<GameObject, Dictionary<string, Material[]>>();


	public GameObject baseBody{ get { return _BaseBody; } }

    public Dictionary<int, List<string>> partsTypes { get; protected set; }
    public PartsData[] defaultParts { get; protected set; }

	/// <summary>
	/// Returns null for a null or empty id, an unknown id, or when no container could be loaded.
	/// </summary>
	public PartsData this[string id] {
		get {
			PartsData data = null;
			if (table != null) {
				if(!string.IsNullOrEmpty(id)){
					table.TryGetValue(id, out data);
				}
			}
			return data;
		}
	}
	/// <summary>
	/// Built lazily on first access. If the container fails to load, it stays null and every access
	/// tries to load it again.
	/// </summary>
	public Dictionary<string, PartsData> table{ 
		get{
			if (_table == null) InitPartsTable ();
			return _table;
		}
		protected set{
			_table = value;
		}
	}

	/// <summary>
	/// Keeps input order and duplicates, and skips names that are null, empty or not in the table;
	/// null input gives an empty list.
	/// </summary>
	private List<PartsData> GetPartsData(string[] partsNames){
		List<PartsData> partsList = new List<PartsData> ();
		if (partsNames == null) {
			return partsList;
		}
		foreach (string partsName in partsNames) {
			if(string.IsNullOrEmpty(partsName)){
				continue;
			}
			PartsData parts = null;
			table.TryGetValue(partsName, out parts);
			if (parts == null) {
				continue;
			}
			partsList.Add (parts);
		}
		return partsList;
	}

	/// <summary>
	/// ORs the flagReplace of every part into one mask, then removes each part whose nonzero
	/// flagPlace lies wholly inside that mask. For example, with mask 0b0110, a part placed at
	/// 0b0010 is removed and one placed at 0b0011 is kept. A replacing part whose own flagPlace
	/// falls inside the mask is removed too. Face and Hair parts go as well, but only when some
	/// replace flag is set.
	/// </summary>
	protected static void ReplaceDuplicateParts(List<PartsData> parts){
		PartsFlag replace = PartsFlag.None;
		parts.ForEach ((PartsData p) => {
			replace |= p.flagReplace;
		});
		if (replace == PartsFlag.None) {
			return;
		}
		parts.RemoveAll ((PartsData p) => {
			return p.flagPlace != PartsFlag.None && p.flagPlace == (p.flagPlace & replace);
		});
        parts.RemoveAll((PartsData p) =>
        {
            return noPrefabParts.Contains((CostumeType)p.Type);
        });
	}

    protected static void ReplaceNoPrefabParts(List<PartsData> parts)
    {
        parts.RemoveAll((PartsData p) =>
        {
            return noPrefabParts.Contains((CostumeType)p.Type);
        });
    }

    private static PartsData Find(List<PartsData> parts, CostumeType type){
		if (parts == null || parts.Count == 0) {
			return null;
		}
		int typeValue = (int)type;
		for (int i = 0; i < parts.Count; i++) {
			if(parts[i].Type == typeValue){
				return parts[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the type has no substitute entry.
	/// </summary>
	private string GetSubstituteFileName(int partsType){
		string fileName = null;
		substitueTable.TryGetValue (partsType, out fileName);
		return fileName;
	}

	/// <summary>
	/// Tries the part's own FileName first, then its type's substitute file. It returns a new
	/// instance of the loaded prefab, or null when neither loads.
	/// </summary>
	protected static GameObject CreatePartsInstance(PartsData parts){
		GameObject prefab = null;
		if (XmlUtil.IsValidString(parts.FileName)) {
			prefab = ResourceManager.LoadPrefab(parts.FileName);
		}
		if (prefab == null) {
			string substitueFileName = PartsAsset.instance.GetSubstituteFileName(parts.Type);
			if(XmlUtil.IsValidString(substitueFileName)){
				prefab = ResourceManager.LoadPrefab (substitueFileName);
			}
		}
		if (prefab != null) {
			return Instantiate (prefab);
		}
		return null;
	}
	/// <summary>
	/// Detaches the object first so that searches under the old parent no longer find it. Outside
	/// play mode in the editor, Destroy cannot be used, so DestroyImmediate is called instead.
	/// </summary>
	protected static void DestroyPartsInstsance(GameObject go){
		if (go == null) {
			return;
		}
		go.transform.SetParent (null);
		if (Application.isEditor && !Application.isPlaying) {
			DestroyImmediate (go);
		} else {
			Destroy (go);
		}
	}

	private static SkinnedMeshRenderer GetSkinnedMeshRenderer(GameObject go){
		return go.GetComponent<SkinnedMeshRenderer>();
	}

	/// <summary>
	/// Clearing materialParts drops records of roots built by an earlier instance before the tables
	/// are rebuilt.
	/// </summary>
	void Awake(){
		_instance = this;
		materialParts.Clear ();
		InitPartsTable ();
		RimColorController.Init ();
	}
	/// <summary>
	/// Does nothing if the container fails to load, so earlier tables stay in place.
	/// </summary>
	public void InitPartsTable(){
		PartsContainer container = PartsContainer.Load ();
		if (container == null) {
			return;
		}
		// Parts Table
		table = new Dictionary<string, PartsData>();
		// When two parts share a Name, the first one listed is kept.
		foreach (PartsData parts in container.listParts) {
			if (table.ContainsKey(parts.Name)) {
				continue;
			}
			table.Add(parts.Name, parts);
		}
		// categorize by type
		partsTypes = new Dictionary<int, List<string>>();
		foreach(PartsData parts in table.Values){
			List<string> partsList = null;
			if (!partsTypes.TryGetValue(parts.Type, out partsList)) {
				partsList = new List<string>();
				partsTypes.Add(parts.Type, partsList);
			}
			partsList.Add(parts.Name);
		}
		// set defaults parts
		defaultParts = new PartsData[TypeCount];
		// Each default fills the slot of its own type with the table entry of the same name, which
		// is null if that name is missing. A later default of the same type overwrites an earlier
		// one.
		foreach (PartsData def in container.listDefaults) {
			int i = def.Type;
			defaultParts [i] = this [def.Name];
		}
		InitScarData (container);
		InitBodyPartsData (container);
		InitSubstituePartsData (container);
		InitPartsEffectData (container);
	}
	private void InitScarData(PartsContainer container){
		_scars = new Dictionary<string, HashSet<string>> ();
		foreach (ScarData scarData in container.listScars) {
			HashSet<string> scarList = null;
			if (!_scars.TryGetValue (scarData.PartsName, out scarList)) {
				scarList = new HashSet<string>();
				_scars.Add(scarData.PartsName, scarList);
			}
			if(scarList.Contains(scarData.FileName)){
				continue;
			}
			scarList.Add(scarData.FileName);
		}
	}
	/// <summary>
	/// First pass groups body rows by shape name and skips rows with no shape name. Second pass
	/// attaches a matcap file only to shapes the first pass created; other material rows are
	/// ignored.
	/// </summary>
	private void InitBodyPartsData(PartsContainer container){
		bodyTable = new Dictionary<string, PartsBodyTable> ();
		foreach (PartsBodyData bodyData in container.listShapeType) {
			if(string.IsNullOrEmpty(bodyData.BodyShapeName)){
				continue;
			}
			PartsBodyTable table = null;
			bodyTable.TryGetValue (bodyData.BodyShapeName, out table);
			if (table == null) {
				table = new PartsBodyTable (bodyData.BodyShapeName);
				bodyTable.Add (bodyData.BodyShapeName, table);
			}
			table.Add(bodyData);
		}
		foreach (PartsBodyMaterialData bodyMatData in container.listBodyMaterials) {
			PartsBodyTable table = null;
			bodyTable.TryGetValue(bodyMatData.BodyShapeName, out table);
			if(table == null){
				continue;
			}
			table.Set(bodyMatData);
		}
	}
	private void InitSubstituePartsData(PartsContainer container){
		substitueTable = new Dictionary<int, string> ();
		foreach (PartsSubstituteData substituteData in container.listSubstitutes) {
			// A later row for the same type overwrites an earlier one.
			substitueTable [substituteData.PartsType] = substituteData.SubstitueName;
		}
	}
	private void InitPartsEffectData(PartsContainer container){
		effectTable = new Dictionary<string, HashSet<string>> ();
		foreach (PartsEffectData effectData in container.effects) {
			HashSet<string> effectList = null;
			if (!effectTable.TryGetValue (effectData.PartsName, out effectList)) {
				effectList = new HashSet<string> ();
				effectTable [effectData.PartsName] = effectList;
			}
			if (effectList.Contains (effectData.EffectName)) {
				continue;
			}
			effectList.Add (effectData.EffectName);
		}
	}
	/// <summary>
	/// Returns the stored set itself, not a copy, or null when the name is null, empty or unknown.
	/// </summary>
	public HashSet<string> GetPartsEffects(string partsName){
		HashSet<string> effectList = null;
		if (effectTable != null) {
			if (!string.IsNullOrEmpty (partsName)) {
				effectTable.TryGetValue (partsName, out effectList);
			}
		}
		return effectList;
	}
	/// <summary>
	/// Union of the effects of every named part. It returns null for null or empty input and an
	/// empty set when no name has effects.
	/// </summary>
	public HashSet<string> GetPartsEffects(string[] partsNames){
		if (partsNames == null || partsNames.Length == 0) {
			return null;
		}
		HashSet<string> effects = new HashSet<string> ();
		if (partsNames != null) {
			foreach (string partsName in partsNames) {
				HashSet<string> partsEffects = GetPartsEffects (partsName);
				if (partsEffects == null) {
					continue;
				}
				foreach (string partsEffect in partsEffects) {
					if (effects.Contains (partsEffect)) {
						continue;
					}
					effects.Add (partsEffect);
				}
			}
		}
		return effects;
	}

	/// <summary>
	/// Each costume's parts name goes into the slot for its costume type, so a later costume of the
	/// same type overrides an earlier one. The names then get the same filtering as CreateParts,
	/// and only the prefab file names are returned; body-shape parts are not added. If no costume
	/// is found in CostumeItemTable, the result is empty.
	/// </summary>
	public List<string> CompilePrefabFileNames(List<InventoryItem> costumes){
		List<string> filenames = new List<string> ();
		string[] partsNames = null;
		foreach (var costume in costumes) {
			var data = CostumeItemTable.Instance.Get (costume.id);
			if (data == null) {
				continue;
			}
			SetPartsName (ref partsNames, data.costumeType, data.partsName);
		}
		List<PartsData> partsList = GetPartsData (partsNames);
		if (partsList != null) {
			ReplaceDuplicateParts (partsList);
			ReplaceNoPrefabParts (partsList);
			foreach (PartsData part in partsList) {
				filenames.Add (part.FileName);
			}
		}
		return filenames;
	}

	private Texture GetMatcapTexture(string bodyShapeName){
		if (bodyTable == null || string.IsNullOrEmpty (bodyShapeName)) {
			return null;
		}
		Texture texture = null;
		if (!matcapTextures.TryGetValue (bodyShapeName, out texture)) {
			PartsBodyTable table = null;
			bodyTable.TryGetValue (bodyShapeName, out table);
			if (table != null) {
				texture = ResourceManager.Load<Texture>(table.MatcapFileName);
			}
			matcapTextures [bodyShapeName] = texture;
		}
		return texture;
	}

	/// <summary>
	/// Returns a copy of the list. For each part with needBodyParts, it adds a PartsData that
	/// points to the body shape's file for that part's BodyType, named "body@" plus the part's
	/// name. Each file is added once: if two parts resolve to the same file, only the first part
	/// gets an entry.
	/// </summary>
	private List<PartsData> GetPartsListWithBody(List<PartsData> partsList, string bodyShapeName){
		List<PartsData> newList = new List<PartsData>(partsList);
		if (!string.IsNullOrEmpty (bodyShapeName)) {
			PartsBodyTable table = null;
			bodyTable.TryGetValue (bodyShapeName, out table);
			if (table != null) {
				HashSet<string> existNames = new HashSet<string>();
				foreach (PartsData parts in partsList) {
					if(!parts.needBodyParts){
						continue;
					}
					string newFileName = table.Get (parts.BodyType);
					if (!string.IsNullOrEmpty (newFileName) && !existNames.Contains(newFileName)) {
						PartsData newParts = new PartsData ();
						newParts.Type = parts.Type;
						newParts.FileName = newFileName;
						newParts.Name = string.Format("body@{0}", parts.Name);
						newList.Add (newParts);
						existNames.Add (newFileName);
					}
				}
			}
		}
		return newList;
	}

	/// <summary>
	/// Maps every transform under root by name; a later transform with the same name overwrites an
	/// earlier one. For each part, materials are recorded before ApplyLinkTarget moves mesh objects
	/// out of the temporary instance, and its skinned meshes are collected before the instance is
	/// destroyed. The combined mesh is then built, and the matcap is applied to every material
	/// recorded for root.
	/// </summary>
	protected void CreateParts (GameObject root, List<PartsData> partsList, string bodyShapeName){
        List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material> ();
		List<Transform> bones = new List<Transform> ();
		Dictionary<string, Transform> transforms = new Dictionary<string, Transform> ();

		Transform[] allTransforms = root.GetComponentsInChildren<Transform> (true);
		if (allTransforms != null && allTransforms.Length > 0) {
			for (int i = 0; i < allTransforms.Length; i++) {
				transforms[allTransforms[i].name] = allTransforms[i];
			}
		}

		List<PartsData> allPartsList = GetPartsListWithBody (partsList, bodyShapeName);

		foreach (PartsData parts in allPartsList) {
			var prefab = CreatePartsInstance (parts);    
			if (prefab == null) {
				continue;
			}
            CompilePartsMaterials(root, prefab, parts);
			ApplyLinkTarget (root, transforms, parts, prefab);
            CompileSkinnedModel(root, prefab, transforms, combineInstances, materials, bones);
			DestroyPartsInstsance (prefab);
		}
		CreateSkinnedMesh (root, combineInstances, materials, bones);
		Texture matcapTexture = GetMatcapTexture (bodyShapeName);
		if (matcapTexture != null) {
			foreach (Material material in GetPartsMaterials ( root )) {
				PartsMaterial.ApplyMatcapTexture (material, matcapTexture);
			}
		}
	}

	/// <summary>
	/// Reuses the root's SkinnedMeshRenderer and mesh if they exist and clears the old geometry.
	/// With mergeSubMeshes false, each combined submesh keeps its own slot, so the materials list
	/// must follow the same order as combineInstances. With useMatrices false, vertices are used
	/// without transforming them.
	/// </summary>
	public static void CreateSkinnedMesh(GameObject root, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones){
		SkinnedMeshRenderer smr = GetSkinnedMeshRenderer(root);
		if (smr == null) {
			smr = root.AddComponent<SkinnedMeshRenderer> ();
		}
		if (smr.sharedMesh == null) {
			smr.sharedMesh = new Mesh ();
		}
		smr.sharedMesh.Clear ();
		smr.sharedMesh.CombineMeshes (combineInstances.ToArray (), false, false);
		smr.bones = bones.ToArray ();
		smr.materials = materials.ToArray ();
		smr.updateWhenOffscreen = true;
		smr.sharedMesh.RecalculateBounds ();
	}
	/// <summary>
	/// Meshes that have blend shapes are kept as separate objects under root. Every other mesh adds
	/// one CombineInstance per submesh, along with its materials and its bones remapped by name to
	/// root's transforms. In edit mode sharedMaterials is read, because reading materials would
	/// create material copies.
	/// </summary>
	public static void CompileSkinnedModel( GameObject root, GameObject instance, Dictionary<string, Transform> transforms, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones) {
		SkinnedMeshRenderer[] smrs = instance.GetComponentsInChildren<SkinnedMeshRenderer> (true);
		foreach (SkinnedMeshRenderer smr in smrs) {
			if (smr == null || smr.sharedMesh == null) {
				continue;
			}
			if (smr.sharedMesh.blendShapeCount > 0) {
				CompileBlendShapeMesh (smr, root, transforms);
			} else {
                if ( Application.isEditor && !Application.isPlaying )
                    materials.AddRange( smr.sharedMaterials );
                else
				    materials.AddRange( smr.materials );
				for (int i = 0; i < smr.sharedMesh.subMeshCount; i++) {
					var ci = new CombineInstance ();    
					ci.mesh = smr.sharedMesh;
					ci.subMeshIndex = i;
					combineInstances.Add (ci);
				}
				Transform[] smrBones = FindBones(transforms, smr.bones);
				bones.AddRange (smrBones);
			}
		}
	}

	/// <summary>
	/// A bone with no transform of the same name under root becomes a null entry, so the array
	/// keeps its length and order.
	/// </summary>
	private static Transform[] FindBones(Dictionary<string, Transform> transforms, Transform[] bones){
		int length = (bones == null) ? 0 : bones.Length;
		Transform[] foundBones = new Transform[length];
		if (length > 0) {
			for(int i=0; i<length; i++){
				transforms.TryGetValue (bones[i].name, out foundBones [i]);
			}
		}
		return foundBones;
	}


	/// <summary>
	/// The root bone is matched by name and falls back to root's own transform. The tag lets
	/// RemoveParts find and destroy the mesh later.
	/// </summary>
	private static void CompileBlendShapeMesh(SkinnedMeshRenderer smr, GameObject root, Dictionary<string, Transform> transforms){
		if (smr == null || smr.sharedMesh == null || smr.sharedMesh.blendShapeCount == 0) {
			return;
		}
		Transform rootBone = null;
		if (smr.rootBone == null || !transforms.TryGetValue(smr.rootBone.name, out rootBone)) {
			rootBone = root.transform;
		}
		smr.transform.SetParent(root.transform, false);
		smr.gameObject.tag = tagName;
		smr.gameObject.layer = root.layer;
		smr.rootBone = rootBone;
		smr.bones = FindBones (transforms, smr.bones);
	}

	/// <summary>
	/// Each MeshRenderer moves under the root transform that has the same name as its original
	/// parent, or under root itself when none matches. Because worldPositionStays is false, it
	/// keeps its local offset relative to that bone.
	/// </summary>
	protected void ApplyLinkTarget(GameObject root, Dictionary<string, Transform> transforms, PartsData partsData, GameObject partsInstance){
		MeshRenderer[] mrs = partsInstance.GetComponentsInChildren<MeshRenderer>(true);
		foreach (MeshRenderer mr in mrs) {
			GameObject go = mr.gameObject;
			Transform bone = null;
			if (mr.transform.parent == null || !transforms.TryGetValue (mr.transform.parent.name, out bone)) {
				bone = root.transform;
			}
			mr.transform.SetParent (bone, false);
			mr.gameObject.tag = tagName;
            mr.gameObject.layer = root.layer;
		}
	}

    /// <summary>
    /// Collects each distinct material across all renderers in the instance and stores them under
    /// the part's name, replacing any earlier entry. If the part has no name, the key is the name
    /// of the last renderer visited.
    /// </summary>
    protected void CompilePartsMaterials(GameObject root, GameObject go, PartsData parts)
    {
        Dictionary<string, Material[]> materials = null;
        if ( !materialParts.TryGetValue(root, out materials) ) {
            materials = new Dictionary<string, Material[]>();
            materialParts.Add(root, materials);
        }
        string materialKey = null;
        HashSet<Material> existList = new HashSet<Material>();
        var renderers = go.GetComponentsInChildren<Renderer>(true);
        foreach ( Renderer r in renderers ) {
            materialKey = r.name;
            bool isEditMode = UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying;
            var materialArray = isEditMode ? r.sharedMaterials : r.materials;
            foreach ( Material m in materialArray ) {
                if ( existList.Contains(m) )
                    continue;
                existList.Add(m);
            }
        }
        string partsName = parts.Name;
        if ( string.IsNullOrEmpty(partsName) )
            partsName = materialKey;

        Material[] matList = new Material[existList.Count];
        existList.CopyTo(matList);
        materials[partsName] = matList;
    }

    protected void _ChangeEffectColor(GameObject root, Color color) {
    }

    protected void ChangeColor(GameObject root, string partsName, Color color)
    {
    }

	/// <summary>
	/// Allocates a TypeCount-length array when equips is null or empty, then writes the name into
	/// the slot for the type.
	/// </summary>
	public static void SetPartsName(ref string[] equips, CostumeType type, string partsName){
		if (equips == null || equips.Length == 0) {
			equips = new string[PartsAsset.TypeCount];
		}
		equips[(int)type] = partsName;
	}
	/// <summary>
	/// A null slot is skipped by GetPartsData, so the type is left unequipped.
	/// </summary>
	public static void ResetPartsName(ref string[] equips, CostumeType type){
		SetPartsName (ref equips, type, null);
	}
	public List<string> GetBodyShapeList(){
		if (bodyTable == null) {
			return null;
		}
		return new List<string>(bodyTable.Keys);
	}

	/// <summary>
	/// Returns a copy, or an empty array when the type has no parts.
	/// </summary>
	public string[] GetPartsList(CostumeType type){
		if (partsTypes == null) {
			InitPartsTable ();
		}
		List<string> val;
		if ( !partsTypes.TryGetValue((int)type, out val) )
		{
			return new string[0];
		}
		return val.ToArray();
	}
    /// <summary>
    /// Keeps only materials for which PartsMaterial.GetPartsType reports the requested type;
    /// materials that report no type are skipped.
    /// </summary>
    public Material[] GetPartsMaterials(GameObject root, CostumeType type)
    {
        List<Material> list = new List<Material>();
        Dictionary<string, Material[]> materials = null;
        if ( materialParts.TryGetValue(root, out materials) )
        {
            foreach ( Material[] mats in materials.Values )
            {
                foreach (Material mat in mats)
                {
                    CostumeType t = CostumeType.Hair;
                    if ( !PartsMaterial.GetPartsType(mat, out t) )
                        continue;
                    if ( t != type )
                        continue;
                    list.Add(mat);
                }
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// Returns an empty array when the root or the parts name has no record.
    /// </summary>
    public Material[] GetPartsMaterials(GameObject root, string partsName)
    {
        Material[] val = new Material[0];
        Dictionary<string, Material[]> materials = null;
        if ( materialParts.TryGetValue(root, out materials) )
        {
            if ( !materials.TryGetValue(partsName, out val) )
                val = new Material[0];
        }
        return val;
    }
    public Material[] GetPartsMaterials(GameObject root)
    {
        List<Material> list = new List<Material>();
        Dictionary<string, Material[]> materials = null;
        if ( materialParts.TryGetValue(root, out materials) )
        {
            foreach ( Material[] mats in materials.Values )
            {
                foreach ( Material mat in mats )
                {
                    list.Add(mat);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Adds parts without removing existing ones, and does nothing for a null object or when no
    /// name resolves to a part.
    /// </summary>
    public void CreateParts(GameObject go, string[] partsNames, string bodyShapeName){
		if (go == null) {
			return;
		}
		List<PartsData> partsList = GetPartsData (partsNames);
		if (partsList == null || partsList.Count == 0) {
			return;
		}
		ReplaceDuplicateParts (partsList);
        ReplaceNoPrefabParts(partsList);

		CreateParts (go, partsList, bodyShapeName);
	}

    public static void Refresh(GameObject root, string[] partsNames, string bodyShapeName)
    {
        if ( instance == null )
        {
            return;
        }

        RemoveParts( root );

        instance.CreateParts( root, partsNames, bodyShapeName );
    }

    /// <summary>
    /// Destroys every tagged renderer object under root, never root itself. It then empties the
    /// root's combined mesh, bones and materials but keeps the SkinnedMeshRenderer so
    /// CreateSkinnedMesh can reuse it.
    /// </summary>
    public static void RemoveParts(GameObject root)
    {
        Renderer[] rs = root.GetComponentsInChildren<Renderer>( true );

        foreach ( Renderer r in rs )
        {
            bool PartsTag = r.gameObject.tag.Equals( tagName );
            bool RootTag = r.gameObject == root;

            if ( !PartsTag || RootTag ) {
                continue;
            }

            DestroyPartsInstsance( r.gameObject );
        }

        SkinnedMeshRenderer smr = GetSkinnedMeshRenderer( root );
        if ( smr != null )
        {
            if ( smr.sharedMesh != null )
            {
                smr.sharedMesh.Clear();
            }
            smr.bones = new Transform[0];
            smr.materials = new Material[0];
        }

        if ( instance != null ) {
            instance.materialParts.Remove( root );
        }
    }

}
