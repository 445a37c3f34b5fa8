using UnityEngine;

public class LabelUpUi : MLabel
{
	public string sortingLayerName;
	public int order = 3;
	public int layer = 3;
	// Use this for initialization
	void Start ()
	{
		GetComponent<MeshRenderer>().sortingOrder = order;
		GetComponent<MeshRenderer>().sortingLayerID = layer;
		// Set after the ID, so a non-empty name decides the layer.
		GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
