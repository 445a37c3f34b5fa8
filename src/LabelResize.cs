/*
 * Keeps a label to the right of its parent, shifted 0.15 units per character plus 0.6. For
 * example, 4 characters sit 1.2 units right of the parent's x.
 */
using UnityEngine;

public class LabelResize : MonoBehaviour
{
	int size;
	// Use this for initialization
	void Start () {
		if (size != GetComponent<MLabel>().text.Length)
		{
            size = GetComponent<MLabel>().text.Length;
			var pos =  transform.position;
			pos.x = 0.15f * size + transform.parent.transform.position.x +0.6f;
			transform.position = pos;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3 pos =  transform.position;
		pos.x = 0.15f * size + transform.parent.transform.position.x + 0.6f;
		// The transform is written only when the text length changes.
		if (size != GetComponent<MLabel>().text.Length)
		{
            size = GetComponent<MLabel>().text.Length;
			pos.x = 0.15f * size + transform.parent.transform.position.x + 0.6f;
			transform.position = pos;
		}
		
	}
}
