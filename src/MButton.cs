using UnityEngine;

/// <summary>
/// A world-space button: calls onClick when its object is clicked.
/// </summary>
public class MButton : MonoBehaviour
{
	public delegate void Func(MButton target);

	public Func onClick;

	void OnMouseUpAsButton()
	{
		if (onClick != null)
			onClick(this);
	}
}
