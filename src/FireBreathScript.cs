/*
 * Handles fire breath hitting scene objects. The breath collider is switched on and off through
 * EnableCollider and DisableCollider. Each hit on an object tagged "Object" plays a sound, swaps
 * the object to its burnt sprite and adds 100 points. It then spawns a random fire effect and a
 * floating score text at the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireBreathScript : MonoBehaviour {

    public Object[] FirePrefabs;
    public Text ScoreText;
    public Object ScoreTextPrefab;
    public MSound BurnSound;
    public int Score;

	void Start ()
    {
        ScoreText.text = Score.ToString();
	}

    public void EnableCollider()
    {
        GetComponent<Collider2D>().enabled = true;
    }

    public void DisableCollider()
    {
        GetComponent<Collider2D>().enabled = false;
    }
	
    void OnTriggerEnter2D(Collider2D coll)
    {
        GameObject gm = coll.gameObject;
        if (gm.tag == "Object")
        {
            BurnSound.play();
            var spRenderer = gm.GetComponent<SpriteRenderer>();
            var spriteName = spRenderer.sprite.name;
            // Loads the variant with the same name plus "_2" from Resources; e.g. "barrel" becomes
            // "art/barrel_2".
            spRenderer.sprite = Resources.Load<Sprite>("art/"+spriteName+"_2");
            Score += 100;
            ScoreText.text = Score.ToString();
            // Retagging means a second contact no longer matches, so each object burns and scores
            // once.
            gm.tag = "Untagged";
            SetFire(gm.transform);
            SetText(gm.transform.position);
        }


    }

    private void SetText(Vector3 pos)
    {
        Instantiate(ScoreTextPrefab,
            pos, Quaternion.identity);
    }

    private void SetFire(Transform target)
    {
        int randFire = Random.Range(0, FirePrefabs.Length);

        // The cast yields null unless the chosen prefab is a GameObject.
        GameObject fireObj = Instantiate(FirePrefabs[randFire]) as GameObject;


        fireObj.transform.position = target.position;
        fireObj.GetComponent<Renderer>().sortingLayerName = "Main";
        fireObj.GetComponent<Renderer>().sortingOrder = 3;
        // Child renderers get the same layer and order so the whole effect draws together;
        // children without a renderer are skipped.
        for (int i = 0; i < fireObj.transform.childCount; i++)
        {
            var rend = fireObj.transform.GetChild(i).GetComponent<Renderer>();
            if (rend)
            {
                rend.sortingLayerName = "Main";
                rend.sortingOrder = 3;
            }

        }

    }
}
