/*
 * Two background tiles leapfrog each other to scroll endlessly behind the helicopter. The level
 * number picks one of three location sprites and building layouts. Whichever tile initializes
 * first also initializes its LinkedBack partner, which places itself one tile height above. Once a
 * tile falls far enough below the camera, Update moves it on top of its partner. Each move refills
 * it with a random set of buildings at distinct preset local positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicBackScript : MonoBehaviour
{
	public Transform LinkedBack;
	private bool _isInited;
	public Sprite[] LocationSprites;

	/// <summary>
	/// Three preset building layouts; _backIndex selects one of them.
	/// </summary>
	public Vector3[] Back1BuildingLocalPos;
	public Vector3[] Back2BuildingLocalPos;
	public Vector3[] Back3BuildingLocalPos;
	private int _backIndex;
	private List<Vector3[]> _backPos = new List<Vector3[]>();

	private List<GameObject> _buildingList = new List<GameObject>();

	// Use this for initialization
	protected virtual void Start()
	{
		_backIndex = -1;
		// Levels 0–7 use set 0, levels 8–14 use set 1, and all later levels use set 2.
		if (LevelsInfo.GetCurrentLevel() < 8)
			_backIndex = 0;
		else if (LevelsInfo.GetCurrentLevel() > 7 && LevelsInfo.GetCurrentLevel() < 15)
			_backIndex = 1;
		else 
			_backIndex = 2;
		if (_backIndex >= 0) 
			GetComponent<SpriteRenderer>().sprite = LocationSprites[_backIndex];
		if (!_isInited)
			Init();
	}

	void Init(bool isSecond = false)
	{
		_backPos.Add(Back1BuildingLocalPos);
		_backPos.Add(Back2BuildingLocalPos);
		_backPos.Add(Back3BuildingLocalPos);
		var cam = Camera.main;
		float camHeight = 2f * cam.orthographicSize;
		float camWidth = camHeight * cam.aspect;
		// The scale comes from the ratio of camera size to the renderer's current bounds. The
		// vertical factor is doubled, so the tile is taller than the view.
		float scaleX = camWidth / GetComponent<Renderer>().bounds.size.x;
		float scaleY = camHeight / GetComponent<Renderer>().bounds.size.y;
		transform.localScale = new Vector2(scaleX, scaleY * 2);
		transform.position = new Vector3(0, 0, cam.transform.position.z + 1);
		_isInited = true;
		SetBuildings();
		// The partner tile moves above this one, so the two form a continuous column.
		if (isSecond) 
			ResetPosition();
		if (!LinkedBack.GetComponent<DynamicBackScript>()._isInited)
		{
			// The partner's Start has not run yet, so it takes this level's set and sprite from here.
			LinkedBack.GetComponent<DynamicBackScript>()._backIndex = _backIndex;
			// Done before the partner's Init so that its SetBuildings reads the same layout index.
			LinkedBack.GetComponent<SpriteRenderer>().sprite = LinkedBack.GetComponent<DynamicBackScript>().LocationSprites[_backIndex];
			LinkedBack.GetComponent<DynamicBackScript>().Init(true);
		}
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		// The tile is reset once its centre is three quarters of a tile height below the camera.
		if (transform.position.y <= Camera.main.transform.position.y - GetComponent<Renderer>().bounds.size.y*3/4)
		{
			ResetPosition();
		}
		
	}

	private void ResetPosition()
	{
		var position = LinkedBack.position;
		position.y += GetComponent<Renderer>().bounds.size.y;
		transform.position = position;
		SetBuildings();
	}

	private void SetBuildings()
	{
		ClearBuildings();
		var buildings = _backPos[_backIndex];
		// The int Random.Range excludes its upper bound. A layout with 4 slots therefore gets 0 to
		// 3 buildings, which always leaves a free slot for the retry loop below.
		int buildingsCount = Random.Range(0, buildings.Length);
		List<int> positions = new List<int>();
		for (int i = 0; i < buildingsCount; i++)
		{
			var building = Instantiate(LevelManagerScript.Instance.GetBuildingPrefab()) as GameObject;
			// Buildings are parented to the tile, so they move with it when it is repositioned.
			building.transform.parent = transform;
			building.transform.localScale = Vector3.one;
			int positionIndex;
			// Retries random slots until it finds one not already taken, so no two buildings share
			// a position.
			while (true)
			{
				positionIndex = Random.Range(0, buildings.Length);
				if (!positions.Contains(positionIndex))
				{
					positions.Add(positionIndex);
					break;
				}
			}
			building.transform.localPosition = buildings[positionIndex];
			_buildingList.Add(building);
		}
	}

	private void ClearBuildings()
	{
		foreach (var building in _buildingList)
		{
			Destroy(building);
		}
		_buildingList.Clear();
	}
	
}
