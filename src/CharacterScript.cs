/*
 * Controls the player helicopter. Each frame, Update moves it up at a constant speed, keeps the
 * camera ahead of it, strafes it from device tilt and fires rockets on Space or a single new
 * touch. Rockets are fired in batches of one per active thrower. The count of unfinished batches,
 * tracked in _projectilesCount and the two projectile lists, decides when firing reloads. Hits
 * take one HP and start a damage cooldown; running out of HP ends the level. ShowShop stops play
 * by setting Time.timeScale to zero.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterScript : MonoBehaviour
{
	public static CharacterScript Instance;
	private const float StrafeSpeed = 5f;

	/// <summary>
	/// Minimum seconds between shots; ThrowFire sets _delayTimer to this and CheckDelay counts it
	/// down.
	/// </summary>
	private const float Delay = .3f;
	/// <summary>
	/// Seconds of invulnerability after a hit, and also the wait before End runs once the
	/// helicopter is destroyed.
	/// </summary>
	private const float DamageTime = 1f;

	private bool _complete;

	private int _maxHp;
	private int _curHp;
	
	public Object ProjectilePrefab;

	public Sprite[] HeliStates;

	/// <summary>
	/// Number of fired batches that still have a rocket on screen; once it reaches
	/// _projectilesMaxCount, ThrowFire is blocked.
	/// </summary>
	private int _projectilesCount;
	
	public Transform[] RocketThrowers;

	public Image[] LifeImages;
	public Sprite[] HpSprites;
	public MSound HelicopterSound;

	private bool _isReloading;
	private bool _isDelay;
	private float _delayTimer;

	private bool _isDamaged;
	private float _dmgTimer;

	private int _currentLevelProgress;

	private Camera _cam;
	private float _speed = 4f;

	private Animator _anim;
	private SpriteRenderer _rend;

	private int _projectilesMaxCount = 1;
	private int _activeThrowersCount = 1;
	
	/// <summary>
	/// Every live rocket. OnProjectileDestroy removes entries as rockets are destroyed.
	/// </summary>
	private List<GameObject> _projectilesOnScene = new List<GameObject>();
	/// <summary>
	/// Rockets in firing order, _activeThrowersCount per batch; CheckReload pops the oldest batch
	/// once none of it is still on screen.
	/// </summary>
	private List<GameObject> _projectilesLastSet = new List<GameObject>();

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		_cam = Camera.main;
		_anim = GetComponent<Animator>();
		_rend = GetComponent<SpriteRenderer>();
		_maxHp = 1 + MApplication.instance.profile.HpBonus;
		_projectilesMaxCount = 1 + MApplication.instance.profile.RocketsBonus;
		_activeThrowersCount = 1 + MApplication.instance.profile.ThrowersBonus;
		// HeliStates is indexed by thrower count, so it needs at least 1 + ThrowersBonus sprites.
		_rend.sprite = HeliStates[_activeThrowersCount - 1];
		// One unit in front of the camera on z, so the camera renders the sprite.
		transform.position = new Vector3(0, 0, _cam.transform.position.z + 1);
		MoveCam();
		_curHp = _maxHp;
		SetHpUi();
	}

	// Update is called once per frame
	void Update()
	{
		if (_complete)
			return;
		MoveForward();
		MoveCam();
		float accelX = Input.acceleration.x;

		// Dead zone: tilts of 0.06 or less are ignored, and anything larger strafes at full speed
		// in the sign's direction.
		if (Mathf.Abs(accelX) > 0.06f)
		{
			Strafe((int) Mathf.Sign(accelX));
		}
		TouchControl();

		if (Input.GetKeyDown(KeyCode.Space))
		{
			ThrowFire();
		}

		if (Input.GetKeyDown(KeyCode.LeftShift))
		{
			var path = Application.persistentDataPath + "//screen" + Random.Range(0, 999999) + ".png";
			Application.CaptureScreenshot(path);
			Debug.Log(path);
		}

		CheckDelay();
		CheckDamaged();
	}

	private void CheckDamaged()
	{
		if (!_isDamaged)
			return;
		_dmgTimer -= Time.deltaTime;
		if (_dmgTimer <= 0)
		{
			_isDamaged = false;
			_anim.SetBool("Damaged", false);
		}	
	}

	private void CheckDelay()
	{
		if (!_isDelay)
			return;
		_delayTimer -= Time.deltaTime;
		if (_delayTimer <= 0)
			_isDelay = false;
	}

	private void CheckReload()
	{
		// For example, with a max of 2, the second shot brings the count to 2 and sets reloading
		// until a batch clears.
		_isReloading = _projectilesCount >= _projectilesMaxCount;

		if (!_projectilesLastSet.Any())
			return;
		bool batchCleared = true;

		// Checks only the oldest batch, which is the first _activeThrowersCount entries. If no
		// rocket is on screen, the loop stops early and the batch counts as cleared.
		for (int i = 0; i < _activeThrowersCount; i++)
		{
			if (!_projectilesOnScene.Any())
				break;
			bool offScene = !_projectilesOnScene.Contains(_projectilesLastSet[i]);
			batchCleared = batchCleared && offScene;
		}

		if (batchCleared)
		{
			for (int i = 0; i < _activeThrowersCount; i++)
				_projectilesLastSet.RemoveAt(0);
			_projectilesCount--;
			// Recurses so that several batches that finished together are all popped, and the
			// reload flag is recomputed after each one.
			CheckReload();
		}
	}

	void Strafe(int direction)
	{
		var position = transform.position;
		position.x += direction * StrafeSpeed * Time.deltaTime;
		// Full visible width. With orthographicSize 3.6 and aspect 0.5625 it is 4.05, so a sprite
		// 1 unit wide is clamped to x between -1.525 and 1.525.
		float camBounds = 2f * _cam.orthographicSize * _cam.aspect;
		if (position.x > camBounds / 2 - _rend.sprite.bounds.size.x / 2)
			position.x = camBounds / 2 - _rend.sprite.bounds.size.x / 2;
		else if (position.x < -(camBounds / 2) + _rend.sprite.bounds.size.x / 2)
			position.x = -(camBounds / 2) + _rend.sprite.bounds.size.x / 2;
		transform.position = position;
	}

	void MoveForward()
	{
		var playerPosition = transform.position;
		playerPosition.y += Time.deltaTime * _speed;
		transform.position = playerPosition;
	}

	#region equipment camera
	void MoveCam()
	{
		var camPosition = _cam.transform.position;
		// Places the camera orthographicSize/1.3 above the player (about 2.77 for size 3.6), which
		// keeps the helicopter in the lower part of the view.
		camPosition.y = transform.position.y + _cam.orthographicSize / 1.3f;
		_cam.transform.position = camPosition;
	}

	#endregion

	void OnDamaged()
	{
		// Hits during the damage cooldown are ignored.
		if (_isDamaged)
			return;
		_curHp--;
		if (_curHp <= 0)
			FailLevel();
		SetHpUi();
		_isDamaged = true;
		_dmgTimer = DamageTime;
		_anim.SetBool("Damaged", true);
		LevelManagerScript.Instance.AddScore(LevelManagerScript.ScoreType.Damage);
	}

	private void SetHpUi()
	{
		// Skips the UI refresh once HP has gone below zero.
		if (_curHp < 0)
			return;

		foreach (var lifeImage in LifeImages)
		{
			lifeImage.gameObject.SetActive(false);
		}

		// LifeImages needs at least _maxHp entries. Slots up to max HP are shown, the first _curHp
		// of them get HpSprites[1], and the rest get HpSprites[0].
		for (int i = 0; i < _maxHp; i++)
			LifeImages[i].gameObject.SetActive(true);

		foreach (var lifeImage in LifeImages)
		{
			lifeImage.sprite = HpSprites[0];	
		}

		for (int i = 0; i < _curHp; i++)
		{
			LifeImages[i].sprite = HpSprites[1];	
		}
	}
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.CompareTag("Enemy"))
			OnDamaged();
	}

	private void TouchControl()
	{
		// Taps only count when exactly one finger is down, and only in the touch's Began phase.
		if (Input.touchCount != 1) return;
		foreach (var touch in Input.touches)
		{
			if (touch.phase != TouchPhase.Began)
				continue;
			ThrowFire();
		}
	}

	public void OnProjectileDestroy(GameObject projectile)
	{
		_projectilesOnScene.Remove(projectile);
		CheckReload();
	}

	private void ThrowFire()
	{
		if (_isReloading || _isDelay)
			return;
		SoundManagerScript.Instance.PlayRocket();
		_delayTimer = Delay;
		_isDelay = true;
		// The counter is raised before CheckReload, so the reload flag already reflects this shot
		// when the batch spawns below.
		_projectilesCount++;
		CheckReload();
		for (int i = 0; i < _activeThrowersCount; i++)
		{
			GameObject projectile = Instantiate(ProjectilePrefab, RocketThrowers[i].position, Quaternion.identity) as GameObject;
			_projectilesOnScene.Add(projectile);
			_projectilesLastSet.Add(projectile);
		}
	}

	void FailLevel()
	{
		if (_complete)
			return;
		HelicopterSound.stop();
		_complete = true;
		// _complete stops Update at once. End then shows the fail menu after DamageTime, while the
		// explosion plays.
		Invoke("End", DamageTime);
		_rend.enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);
		Instantiate(LevelManagerScript.Instance.ExplosionPrefab, transform.position, Quaternion.identity);
		SoundManagerScript.Instance.PlayExplosion();
	}

	void End()
	{
		SoundManagerScript.Instance.PlayFail();
		GameMenu.Instance.OnEnd(false);
	}

	public void CompleteLevel(int score)
	{
		GameMenu.Instance.OnEnd(score);
		LevelsInfo.SetStatus(LevelsInfo.GetCurrentLevel() + 1, 1);
	}

	public void ShowShop()
	{
		_complete = true;
		SoundManagerScript.Instance.PlayWin();
		HelicopterSound.stop();
		// Pauses the game while the shop panel is open; the level's score is added to the profile
		// total.
		Time.timeScale = 0;
		GameMenu.Instance.ShopPanel.SetActive(true);
		var score = LevelManagerScript.Instance.Score;
		MApplication.instance.profile.score += score;
		GameMenu.Instance.ShopPanel.GetComponent<ShopPanelScript>().Score = score;
	}
}
