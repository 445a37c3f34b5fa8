/*
 * Shows a five-star rating bound to the profile. Clicking star n stores rating n and redraws; the
 * fifth star also opens the address read from the AppURL text asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateButton : MonoBehaviour
{
    public GameObject[] stars;
    public Text rateLabel;
    public Sprite fill;
    public Sprite empty;
	void Start()
    {
        // Refresh runs first, so a stored rating shows before any click.
        Refresh();
        Init();
    }

    void Init()
    {
        // This needs at least five entries in stars.
        stars[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            MApplication.instance.profile.rating = 1;
            Refresh();
        });
        stars[1].GetComponent<Button>().onClick.AddListener(() =>
        {
            MApplication.instance.profile.rating = 2;
            Refresh();
        });
        stars[2].GetComponent<Button>().onClick.AddListener(() =>
        {
            MApplication.instance.profile.rating = 3;
            Refresh();
        });
        stars[3].GetComponent<Button>().onClick.AddListener(() =>
        {
            MApplication.instance.profile.rating = 4;
            Refresh();
        });
        stars[4].GetComponent<Button>().onClick.AddListener(() =>
        {
            MApplication.instance.profile.rating = 5;
            Refresh();
            var appUrl = Resources.Load("AppURL") as TextAsset;
            Application.OpenURL(appUrl.text);
        });
    }

    void Refresh()
    {
        // With rating 0 the sprites stay as set in the scene; with rating 3, stars 0 to 2 are
        // filled.
        if (MApplication.instance.profile.rating > 0)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].GetComponent<Image>().sprite = i < MApplication.instance.profile.rating ? fill : empty;
            }
        }
        if (MApplication.instance.profile.rating == 5)
        {
            // The label only changes at rating 5.
            rateLabel.text = "Your Rating:";
        }
    }
}
