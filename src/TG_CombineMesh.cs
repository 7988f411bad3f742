/*
 * Merges the child meshes into one mesh on this object. It walks the child MeshFilters, skipping
 * this object's own filter and any without a mesh, and records each shared mesh with its world
 * matrix. It then destroys children carrying TG_FloorScript and hides the renderers of the rest.
 * Finally it assigns the combined mesh and the material of the first child it recorded, and
 * activates this object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TG_CombineMesh : MonoBehaviour {

    public void Init() {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        MeshFilter filter;

        List<CombineInstance> combines = new List<CombineInstance>();
        int i = 0;
        Material mat = null;

        for (i = filters.Length - 1; i >= 0; i--) {
            filter = filters[i];
            if (filter.gameObject == this.gameObject || filter.mesh == null) {
                continue;
            }

            CombineInstance combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            // The world matrix is used as-is, so the merged mesh lines up only while this object
            // has an identity transform.
            combine.transform = filter.transform.localToWorldMatrix;
            combines.Add(combine);

            if (mat == null) {
                mat = filter.GetComponent<MeshRenderer>().material;
            }

            if (filter.gameObject.GetComponent<TG_FloorScript>()) {
                Destroy(filters[i].gameObject);
            }
            else {
                filter.gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        this.transform.GetComponent<MeshFilter>().mesh = new Mesh();

        this.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combines.ToArray());
        this.transform.GetComponent<MeshRenderer>().material = mat;

        this.transform.gameObject.SetActive(true);
    }
}
