/*
 * Plays named sound effects through a persistent singleton. The first instance survives scene
 * loads, and later copies destroy their whole GameObject.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour {
	public static SoundManagerScript Instance;

	public MSound[] Explosions;
	public MSound Rocket;
	public MSound Click;
	public MSound Fail;
	public MSound Win;
	public MSound Upgrade;
	
	void Awake () {
		if(!Instance){
			DontDestroyOnLoad(gameObject);
			Instance=this;
		}else if(Instance!=this){
			Destroy(gameObject);
		}	
	}

	public void PlayClick(){
		Click.play ();
	}

	public void PlayRocket(){
		Rocket.play ();
	}

	public void PlayFail(){
		Fail.play ();
	}

	public void PlayWin(){
		Win.play ();
	}

	public void PlayUpgrade(){
		Upgrade.play ();
	}

	public void PlayExplosion(){
		// Random.Range with integers excludes the upper bound, so every index in Explosions can be
		// chosen.
		Explosions[Random.Range(0,Explosions.Length)].play();	
	}

}
