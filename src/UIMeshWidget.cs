using UnityEngine;

public sealed class UIMeshWidget : UI3dWidget
{
    [SerializeField]
    private bool useSharedMaterial = false; // 동적 배칭때문에 사용하는 bool 변수. 


    /// <summary>
    /// Mesh 위젯을 대상으로 Material 만들기
    /// </summary>
    protected override Material FindTargetMaterial()
    {
        // 에디터에서는 프리팹을 검색하기 위해 항상 shared material 을 자동으로 사용함

        bool editorMode = Application.isEditor && !Application.isPlaying;

        /// Mesh 검색 순서 : SkinnedMeshRenderer -> MeshRenderer -> 하위 클래스에서 Material 검색 (디폴트)
        var result = this.GetComponent<SkinnedMeshRenderer>();
        if (result) return (editorMode || (useSharedMaterial && result.sharedMaterial != null))
                    ? result.sharedMaterial : result.material;

        var meshRenderer = this.GetComponent<MeshRenderer>();
        if (meshRenderer) return (editorMode || (useSharedMaterial && meshRenderer.sharedMaterial != null))
                    ? meshRenderer.sharedMaterial : meshRenderer.material;

        return base.FindTargetMaterial();
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        base.OnFill(verts, uvs, cols);

        if (material != null)
        {
            var c = this.color;
            c.a = finalAlpha;
            material.color = c;
        }
    }
}
