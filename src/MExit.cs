using UnityEngine;

/// <summary>
/// Exit confirmation dialog: confirm quits, cancel just hides the dialog.
/// </summary>
public class MExit : MonoBehaviour
{

	public MButton accessBtn;
	public MButton cancelBtn;
	public MLabel text;

	public GameObject back;
	// Use this for initialization
	void Start ()
	{
		text.text = "Are you sure?";

		accessBtn.onClick = delegate (MButton obj) {
			Application.Quit();
		};
		cancelBtn.onClick = delegate(MButton obj) {
			gameObject.SetActive(false);
		};

		// Half-transparent backdrop behind the dialog.
		back.GetComponent<MSprite>().alpha = 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
