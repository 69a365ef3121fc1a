using UnityEngine;
using System.Collections;

// 사용하는 방법
// 1. 오브젝트트 프리팹 씬에 넣기.
// 2. 프리팹 및 하위 오브젝트 트랜스폼 원 복
// 3. GameObject배열에 조합할 오브젝으 등록(수동)
// 4. 자식 오브젝트들 Scale 원복
// 5. 합친 오브젝트 트랜스폼 원복, Layer 등 설정

public class CombineMeshesAndTextures : MonoBehaviour
{
    public GameObject[] objectsToCombine;
    public bool useMipMaps = true;
    public TextureFormat textureFormat = TextureFormat.RGB24;

    // Usage: Attach the script to an empty gameObject, enter all the gameObjects that share the same distant material in the inspector then play.
    void Start()
    {
        Combine();
    }

    /// <summary>
    /// Packs the distinct main textures into one square atlas, remaps each mesh's UVs into its
    /// cell, then merges the static meshes onto this object.
    /// </summary>
    private void Combine()
    {
        int textureSize, individualTextureSize, numberOfObjectsPerSide;
        Texture2D combinedTexture;
        Material combinedMaterial;
        Texture2D copyTexture;
        Hashtable coordinates = new Hashtable();

        // Step 1: Get a collection of all individual textures and combine them
        if (objectsToCombine.Length > 1)
        {
            // The cell size is the first texture's width, so every texture is treated as square
            // and that size. E.g. four 256px textures give a 2x2 grid and a 512x512 atlas.
            individualTextureSize = objectsToCombine[0].GetComponent<Renderer>().material.mainTexture.width;
            // Grid side by distinct texture count: 1 gives 1, 2–4 give 2, 5–16 give 4, 17–64 give
            // 8.
            numberOfObjectsPerSide = GetTextureSize(objectsToCombine);
            textureSize = numberOfObjectsPerSide * individualTextureSize;
            combinedTexture = new Texture2D(textureSize, textureSize, textureFormat, useMipMaps);

            for (int index = 0; index < objectsToCombine.Length; index++)
            {
                // The cast needs a Texture2D, and GetPixels needs the texture to be readable.
                copyTexture = (Texture2D)objectsToCombine[index].GetComponent<Renderer>().material.mainTexture;
                if (!coordinates.ContainsKey(copyTexture))
                {
                    // Slots follow first appearance; a shared texture is copied once. With side 2,
                    // slot 3 goes to column 1, row 1, offset (256,256).
                    int slot = coordinates.Count;
                    combinedTexture.SetPixels((slot % numberOfObjectsPerSide) * individualTextureSize, (slot / numberOfObjectsPerSide) * individualTextureSize, individualTextureSize, individualTextureSize, copyTexture.GetPixels());
                    coordinates.Add(copyTexture, new Vector2(slot % numberOfObjectsPerSide, slot / numberOfObjectsPerSide));
                }
            }

            // Without Apply the SetPixels writes never reach the GPU copy.
            combinedTexture.Apply();

            // Step 2: Replace original textures with the combined one
            combinedMaterial = new Material(objectsToCombine[0].GetComponent<Renderer>().material);

			combinedMaterial.mainTexture = (Texture)combinedTexture;
			
            for (int index = 0; index < objectsToCombine.Length; index++)
            {
                // Reading .mesh gives this object its own mesh instance, so the UV edit leaves the
                // shared asset untouched.
                Mesh objMesh = objectsToCombine[index].GetComponent<MeshFilter>().mesh;
                Vector2[] combinedUVs = new Vector2[objMesh.uv.Length];

                if (coordinates.ContainsKey(objectsToCombine[index].GetComponent<Renderer>().material.mainTexture))
                {
                    Vector2 coordinate = (Vector2)coordinates[objectsToCombine[index].GetComponent<Renderer>().material.mainTexture];
                    for (int i = 0; i < objMesh.uv.Length; i++)
                    {
                        // UVs are scaled into one cell, then offset to it. With side 2 and cell
                        // (1,0), (0.5,0.5) becomes (0.75,0.25).
                        combinedUVs[i] = objMesh.uv[i] / numberOfObjectsPerSide;
                        combinedUVs[i].x += coordinate.x / numberOfObjectsPerSide;
                        combinedUVs[i].y += coordinate.y / numberOfObjectsPerSide;
                    }
                }
                objMesh.uv = combinedUVs;
                objectsToCombine[index].GetComponent<Renderer>().material = combinedMaterial;
            }

            // Step 3: Combine the individual meshes into one for faster rendering
            int staticCount = 0;
            CombineInstance[] objMeshFilters = new CombineInstance[objectsToCombine.Length];
            for (int i = 0; i < objectsToCombine.Length; ++i)
            {
                if (objectsToCombine[i].isStatic)
                {
                    ++staticCount;
                    objMeshFilters[i].mesh = objectsToCombine[i].GetComponent<MeshFilter>().mesh;
                    objMeshFilters[i].transform = objectsToCombine[i].transform.localToWorldMatrix;
                }
            }
            // Merging happens only when at least two objects are static.
            if (staticCount > 1)
            {
                MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent<MeshFilter>();
                MeshRenderer renderer = (MeshRenderer)gameObject.AddComponent<MeshRenderer>();

                meshFilter.mesh = new Mesh();
                // Vertices are baked in world space, so this object needs an identity transform
                // for the merged mesh to line up. Only the static objects' entries are merged.
                meshFilter.mesh.CombineMeshes(System.Array.FindAll(objMeshFilters, c => c.mesh != null));
                renderer.material = combinedMaterial;

                for (int i = 0; i < objectsToCombine.Length; ++i)
                {
                    if (objectsToCombine[i].isStatic)
                    {
                        // The originals are emptied so the merged mesh is the only copy drawn.
                        objectsToCombine[i].GetComponent<MeshFilter>().mesh = null;
                        objectsToCombine[i].GetComponent<Renderer>().material = null;
                        objectsToCombine[i].GetComponent<Renderer>().enabled = false;		// 배칭 안되게 렌더러 꺼둠.
                    }
                }
            }

            // Frees assets no longer referenced after the swap, such as the original textures.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Counts distinct main textures and maps the count to a grid side; more than 64 returns 0.
    /// </summary>
    private int GetTextureSize(GameObject[] o)
    {
        ArrayList usedTextures = new ArrayList();
        for (int index = 0; index < o.Length; index++)
        {
            if (!usedTextures.Contains(o[index].GetComponent<Renderer>().material.mainTexture))
            {
                usedTextures.Add(o[index].GetComponent<Renderer>().material.mainTexture);
            }
        }

        if (usedTextures.Count == (1))
            return 1; //1x1

        if (usedTextures.Count < (Mathf.Pow(2, 2) + 1))
            return 2; //2x2

        if (usedTextures.Count < (Mathf.Pow(2, 4) + 1))
            return 4; //4x4

        if (usedTextures.Count < (Mathf.Pow(2, 6) + 1))
            return 8; //8x8

        return 0; // error
    }
}
