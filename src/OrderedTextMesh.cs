/*
 * Applies the inspector sorting layer and order to the MeshRenderer on Awake, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrderedTextMesh : MonoBehaviour {

    public int SortingOrder = 0;
    public string SortingLayerName = "Default";

	void Awake()
	{
		gameObject.GetComponent<MeshRenderer> ().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer> ().sortingOrder = SortingOrder;
	}
}
