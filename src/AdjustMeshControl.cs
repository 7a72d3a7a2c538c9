/*
 * Drapes a copied mesh over the object named by targetName. Start copies the MeshFilter's vertex,
 * UV, normal and triangle arrays and drops the object onto whatever lies below it. FreshMesh then
 * casts a ray down from every vertex and resets each vertex height to follow that surface,
 * measured against the surface under vertex 60. Finally it lifts the object 0.4 above the surface
 * under its own position.
 */
using UnityEngine;

public class AdjustMeshControl : MonoBehaviour
{
    public MeshFilter meshfilter;
    /// <summary>
    /// Working copy that FreshMesh edits in place; only y values change, so each call re-samples
    /// the same x and z columns.
    /// </summary>
    private Vector3[] vertices;//顶点坐标集合
    private Vector2[] uv;//UV坐标集合
    private Vector3[] normals;//法线集合
    private int[] triangles;//三角线集合
    public Mesh adjustMesh;

    public string targetName = "Terrain";
    void Start()
    {
        adjustMesh = new Mesh();
        vertices = new Vector3[meshfilter.mesh.vertices.Length];
        
        for(int i = 0 ; i < vertices.Length ; i++){
            vertices[i] = meshfilter.mesh.vertices[i];
        }
        
        uv = new Vector2[meshfilter.mesh.uv.Length];
        for(int i = 0 ; i < uv.Length ; i++){
            uv[i] = meshfilter.mesh.uv[i];
        }
        
        normals = new Vector3[meshfilter.mesh.normals.Length];
        for(int i = 0 ; i < normals.Length ; i++)
        {
            normals[i] = meshfilter.mesh.normals[i];
        }
        
        triangles = new int[meshfilter.mesh.triangles.Length];
        for(int i = 0 ; i < triangles.Length ; i++)
        {
            triangles[i] = meshfilter.mesh.triangles[i];
        }
         RaycastHit hitInfo = new RaycastHit();
        if(Physics.Raycast(transform.position,Vector3.down,out hitInfo)){
           
            transform.position = hitInfo.point + Vector3.up * 0.15f;
										 
        }
        FreshMesh();
    }

    public void FreshMesh()
    {
        adjustMesh.Clear();//先清除
        Vector3 checkPos = Vector3.zero;//射线起始坐标
        float height = 0;//高度

        // Vertex 60 sets the reference height, so the mesh needs at least 61 vertices; if its ray
        // never meets targetName, height stays 0.
        checkPos = transform.position + vertices[60];

        RaycastHit[] hits = Physics.RaycastAll(checkPos, Vector3.down);
        for(int i = 0; i<hits.Length;i++)
        {
            if(hits[i].collider.gameObject.name == targetName)
            {
                height = hits[i].point.y;
                break;
            }
        }

        for(int i = 0;i<vertices.Length;i++){
            checkPos = transform.position + vertices[i];
            RaycastHit[] hitInfos = Physics.RaycastAll(checkPos,Vector3.down);
            for(int j = 0;j<hitInfos.Length;j++)
            {
                if(hitInfos[j].collider.gameObject.name == targetName)
                {
                    // Example: a surface at 3.2 under this vertex and 3.0 under the reference
                    // gives y = 0.2; a vertex whose ray never meets targetName keeps its previous
                    // y.
                    vertices[i].y = hitInfos[j].point.y - height;
                    break;
                }
            }
        }
        meshfilter.mesh = adjustMesh;
        // Vertices go in before triangles because Unity rejects triangle indices past the current
        // vertex count.
        adjustMesh.vertices = vertices;
        adjustMesh.uv = uv;
        adjustMesh.normals = normals;
        adjustMesh.triangles = triangles;

        //调整下Mesh的位置
        checkPos = transform.position;
        RaycastHit[] hitInfo = Physics.RaycastAll(checkPos,Vector3.down);
        for(int i = 0; i < hitInfo.Length; i++)
        {
            if(hitInfo[i].collider.gameObject.name == targetName)
            {
                transform.position = hitInfo[i].point +Vector3.up * 0.4f;
                break;
            }
        }
    }
}
