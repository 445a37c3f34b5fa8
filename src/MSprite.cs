/*
 * Exposes a sprite object's scale, world position and renderer alpha as single floats. Each setter
 * reads the whole vector or colour, changes one part and writes it all back, because Transform and
 * Color values are structs. Width and height are read from the renderer's world bounds, so they
 * already include scale.
 */
using UnityEngine;

/// <summary>
/// A sprite's scale, drawn size, world position and transparency.
/// </summary>
public class MSprite : MonoBehaviour
{
	public float scaleX
	{
		get { return transform.localScale.x; }
		set { var scale = transform.localScale; scale.x = value; transform.localScale = scale; }
	}

	public float scaleY
	{
		get { return transform.localScale.y; }
		set { var scale = transform.localScale; scale.y = value; transform.localScale = scale; }
	}

	public float width { get { return GetComponent<SpriteRenderer>().bounds.size.x; } }

	public float height { get { return GetComponent<SpriteRenderer>().bounds.size.y; } }

	public float x
	{
		get { return transform.position.x; }
		set { var position = transform.position; position.x = value; transform.position = position; }
	}

	public float y
	{
		get { return transform.position.y; }
		set { var position = transform.position; position.y = value; transform.position = position; }
	}

	public float alpha
	{
		get { return GetComponent<SpriteRenderer>().color.a; }
		set
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();
			var color = spriteRenderer.color;
			color.a = value;
			spriteRenderer.color = color;
		}
	}
}
