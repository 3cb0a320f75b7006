using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Draws a tube through its vertices: a ring of crossSegments points at radius around each vertex,
/// joined ring to ring, on this object's own MeshFilter. Callers write the vertex points (in this
/// object's local space, which is world space for the unparented tubes the game makes) every frame;
/// while doDraw is set the mesh is rebuilt from them. The renderer is off while doDraw is off or
/// the owning character or creature is hidden.
/// </summary>
public class TubeRenderer : MonoBehaviour
{
    public TubeVertex[] vertices;
    public Material material;
    public int crossSegments = 6;
    public float radius = 1f;
    public bool castShadows = true;
    public bool receiveShadows = true;
    public bool doDraw = true;

    [HideInInspector]
    public CharacterMotor myCharacterMotor;
    [HideInInspector]
    public SnailScript mySnailScript;
    [HideInInspector]
    public SlugScript mySlugScript;
    [HideInInspector]
    public WalkingStickScript myWalkingStickScript;

    MeshFilter myMeshFilter;
    MeshRenderer myMeshRenderer;
    Mesh myMesh;

    void Awake()
    {
        // Two vertices, so callers can write [0].point and [1].point as soon as the component exists.
        if (vertices == null || vertices.Length < 2)
        {
            vertices = new TubeVertex[2];
            vertices[0] = new TubeVertex(Vector3.zero, 1f, Color.white);
            vertices[1] = new TubeVertex(Vector3.zero, 1f, Color.white);
        }

        myMeshFilter = GetComponent<MeshFilter>();
        if (myMeshFilter == null)
        {
            myMeshFilter = gameObject.AddComponent<MeshFilter>();
        }
        myMeshRenderer = GetComponent<MeshRenderer>();
        if (myMeshRenderer == null)
        {
            myMeshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        myMesh = new Mesh();
        myMesh.name = "tubeMesh";
        myMeshFilter.mesh = myMesh;
    }

    void LateUpdate()
    {
        if (myMeshRenderer == null || myMeshFilter == null)
        {
            return;
        }

        myMeshRenderer.enabled = doDraw && !OwnerHidden();

        if (doDraw)
        {
            if (myMeshRenderer.sharedMaterial != material)
            {
                myMeshRenderer.sharedMaterial = material;
            }
            myMeshRenderer.shadowCastingMode = castShadows ? ShadowCastingMode.On : ShadowCastingMode.Off;
            myMeshRenderer.receiveShadows = receiveShadows;

            if (myMeshFilter.mesh != myMesh)
            {
                myMeshFilter.mesh = myMesh;
            }
            BuildMesh();
        }
    }

    /// <summary>
    /// An owner is hidden while its isActive flag is off (its content or body is switched off
    /// then), or once it has been destroyed. A tube without an owner is never hidden.
    /// </summary>
    bool OwnerHidden()
    {
        if (!ReferenceEquals(myCharacterMotor, null) && (myCharacterMotor == null || !myCharacterMotor.isActive))
        {
            return true;
        }
        if (!ReferenceEquals(mySnailScript, null) && (mySnailScript == null || !mySnailScript.isActive))
        {
            return true;
        }
        if (!ReferenceEquals(mySlugScript, null) && (mySlugScript == null || !mySlugScript.isActive))
        {
            return true;
        }
        if (!ReferenceEquals(myWalkingStickScript, null) && (myWalkingStickScript == null || !myWalkingStickScript.isActive))
        {
            return true;
        }
        return false;
    }

    void BuildMesh()
    {
        myMesh.Clear();

        int ringCount = vertices != null ? vertices.Length : 0;
        int segments = crossSegments;
        if (ringCount < 2 || segments < 1)
        {
            return;
        }

        Vector3[] meshVertices = new Vector3[ringCount * segments];
        for (int i = 0; i < ringCount; i++)
        {
            TubeVertex vCur = vertices[i];
            Vector3 center = vCur != null ? vCur.point : Vector3.zero;
            float ringRadius = radius * (vCur != null ? vCur.radius : 1f);

            // The tube runs from the previous vertex to the next one; the ends use their only
            // neighbour.
            Vector3 prev = vertices[Mathf.Max(i - 1, 0)] != null ? vertices[Mathf.Max(i - 1, 0)].point : center;
            Vector3 next = vertices[Mathf.Min(i + 1, ringCount - 1)] != null ? vertices[Mathf.Min(i + 1, ringCount - 1)].point : center;
            Vector3 dir = (next - prev).normalized;
            if (dir == Vector3.zero)
            {
                dir = Vector3.up;
            }

            Vector3 reference = Mathf.Abs(Vector3.Dot(dir, Vector3.up)) > 0.99f ? Vector3.right : Vector3.up;
            Vector3 side = Vector3.Cross(dir, reference).normalized;
            Vector3 up = Vector3.Cross(side, dir).normalized;

            for (int j = 0; j < segments; j++)
            {
                float angle = (Mathf.PI * 2f * j) / segments;
                meshVertices[i * segments + j] = center + (side * Mathf.Cos(angle) + up * Mathf.Sin(angle)) * ringRadius;
            }
        }

        int[] triangles = new int[0];
        if (segments >= 3)
        {
            triangles = new int[(ringCount - 1) * segments * 6];
            int t = 0;
            for (int i = 0; i < ringCount - 1; i++)
            {
                for (int j = 0; j < segments; j++)
                {
                    int a = i * segments + j;
                    int b = i * segments + (j + 1) % segments;
                    int c = (i + 1) * segments + j;
                    int d = (i + 1) * segments + (j + 1) % segments;
                    triangles[t++] = a;
                    triangles[t++] = c;
                    triangles[t++] = b;
                    triangles[t++] = b;
                    triangles[t++] = c;
                    triangles[t++] = d;
                }
            }
        }

        myMesh.vertices = meshVertices;
        myMesh.triangles = triangles;
        myMesh.RecalculateNormals();
    }
}
