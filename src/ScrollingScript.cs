/*
 * Scrolls a background layer each frame. The distance is the player's horizontal speed times
 * direction and deltaTime, and it can move BackCamera by the same amount. For a looping layer,
 * Start sorts the child renderers left to right, scales the first to cover the world view area,
 * gives the rest the same scale and lays them end to end. Update then moves the leftmost part
 * behind the rightmost once BackCamera no longer sees it. This needs an object tagged Player with
 * a Rigidbody2D and an object named BackCamera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScrollingScript : MonoBehaviour
{

    public bool isLinkedToCamera; // Does the back camera move along with this layer?
    public bool isLooping; // Is this layer using infinite looping?
    private List<Transform> backgroundPart; // List of the looping background parts.

    public Vector2 speed = new Vector2(10, 10); // Speed and movement direction of our layer.
    public Vector2 direction = new Vector2(0, 1);

    // Use this for initialization
    public virtual void Start()
    {

        if (isLooping)
        {
            backgroundPart = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.GetComponent<Renderer>() != null)
                {
                    backgroundPart.Add(child);
                }
            }
            // Sorting by x makes index 0 the leftmost part, which Update tests first.
            backgroundPart = backgroundPart.OrderBy(
                t => t.position.x
                ).ToList();

            var sp = backgroundPart[0].GetComponent<MSprite>();
            // Scale is reset to 1 before width and height are read, so the ratio is taken at unit
            // scale.
            sp.scaleY = sp.scaleX = 1;
            // Taking the larger ratio makes the part cover the view in both axes: a 20 by 10 view
            // over a 10 by 10 sprite gives max(2, 1) = 2.
            var needScale = Mathf.Max(MApplication.instance.worldViewArea.width / sp.width, MApplication.instance.worldViewArea.height / sp.height);
            sp.scaleY = sp.scaleX = needScale;
            sp.x = MApplication.instance.worldViewArea.x + MApplication.instance.worldViewArea.width * 0.5f;
            sp.y = MApplication.instance.worldViewArea.y + MApplication.instance.worldViewArea.height * 0.5f;
            sp.alpha = 1;

            for (var i = 0; i < backgroundPart.Count; i++)
            {
                var ms = backgroundPart[i].GetComponent<MSprite>();
                var scl = backgroundPart[0].GetComponent<MSprite>().scaleX;
                backgroundPart[i].GetComponent<MSprite>().scaleY = scl;
                ms.scaleX = scl;
            }
            for (var i = 0; i < backgroundPart.Count - 1; i++)
            {
                var backgroundPrev = backgroundPart[i];
                var backgroundPrevPos = backgroundPrev.transform.position;
                var backgroundPrevSize = backgroundPrev.GetComponent<Renderer>().bounds.max - backgroundPrev.GetComponent<Renderer>().bounds.min;
                // Each part starts at the previous part's x plus its rendered width, at the
                // previous part's height and the first part's depth.
                backgroundPart[i+1].position = new Vector3(
                    backgroundPrevPos.x + backgroundPrevSize.x,
                    backgroundPrev.position.y,
                    backgroundPart[0].position.z);
            }
        }
    }


    // Update is called once per frame
    public virtual void Update()
    {
        // Speed is replaced every frame and its y is always 0, so direction.y has no effect on
        // movement.
        speed = new Vector2(Mathf.Abs(GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.x), 0);
        Vector3 movement =
						new Vector3(
							speed.x * direction.x,
							speed.y * direction.y,
							0);
        movement *= Time.deltaTime;
				this.transform.Translate(movement);

        if (isLinkedToCamera)
        {
            GameObject.Find("BackCamera").GetComponent<Camera>().transform.Translate(movement);
        }

        if (isLooping)
        {
            Transform firstChild = backgroundPart.FirstOrDefault();
            // This uses the visibility helper against BackCamera to tell when the leftmost part is
            // off view.
            if (firstChild != null && !RendererExtensions.IsVisibleFrom(firstChild.GetComponent<Renderer>(), GameObject.Find("BackCamera").GetComponent<Camera>()))
            {
                Transform lastChild = backgroundPart.LastOrDefault();
                var backgroundPrev = lastChild.transform.position;
                var backgroundPrevSize = lastChild.GetComponent<Renderer>().bounds.max - lastChild.GetComponent<Renderer>().bounds.min;
                firstChild.position = new Vector3(
                    backgroundPrev.x + backgroundPrevSize.x,
                    firstChild.position.y,
                    firstChild.position.z);
                backgroundPart.Remove(firstChild);
                // Moving the part to the end keeps the list ordered left to right, so the next
                // check sees the new leftmost part.
                backgroundPart.Add(firstChild);
            }
        }
    }
}
