/*
 * Keeps an endless ground under a moving tank by chaining pooled tiles to the right of the newest
 * one and disabling old tiles that fall far behind the camera. Awake builds the pools and two
 * starting tiles. Each Update adds a tile when the tank nears the end, culls scenery and score
 * markers left behind, and scatters foreground decorations ahead by raycasting onto the GROUND
 * layer. CalculatePosition lines each new tile's collider edge up with the previous one so the
 * surface stays continuous. Photo-frame markers are placed at friends' leaderboard distances, or
 * at the player's stored best, once that distance is 15 to 30 units ahead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GroundGenerator : Singleton<GroundGenerator> {
	
	[HideInInspector]
	public GameObject MenuTilePrefab;

	public Transform cameraTransform;
	
	public GameObject startingTile;

	private GameObject chestPrefab;
	private GameObject photoFrame;
	private bool playerTopScoreSignSpawned;

	/// <summary>
	/// Holds tiles in spawn order with the oldest at the head; UpdateTiles retires tiles from the
	/// head, and newestTile is always the tail.
	/// </summary>
	private Queue<GameObject> tilesQueue;
	private Transform tankBody;
	private Transform ground;
	private RaycastHit2D hit;
	/// <summary>
	/// How far the oldest tile must lie behind the camera before it is retired.
	/// </summary>
	private const float MAX_DISTANCE_FROM_CAMERA = 50;
	/// <summary>
	/// Decorations are spawned this far ahead of the camera and disabled once they are this far
	/// behind it.
	/// </summary>
	private const float DECORATION_DISTANCE_FROM_CAMERA = 25;
	private Vector3 pos;
	private Bounds tileSize;
	private GameObject newestTile;
	private Texture topTexture;
	private Texture groundTexture;
	private int lastTopDistance;
	private GameObject tempObject;
	/// <summary>
	/// Holds leaderboard distances that already have a frame, so each distance is framed only once.
	/// </summary>
	private HashSet<int> spawnedScorePoles;

	private List<ObjectPool> tilePools;
	private ObjectPool menuTilePool;
	private List<GameObject> decorationElements;
	private List<GroundDecorationPool> decorationPools;
	private List<GameObject> scorePoles;

	private GameObject randomTile;

	private IScore[] scores;
	/// <summary>
	/// Running vertical offset of the tile chain: its first value is the height of the first menu
	/// tile, and CreateTile adds each new tile's height change to it.
	/// </summary>
	private float bottomBlankTileOffset = -20.748f;
	private PolygonCollider2D newTileCollider;
	private PolygonCollider2D lastTileCollider;

	public override void Awake (){
		base.Awake();
		decorationElements = new List<GameObject>();
		scorePoles = new List<GameObject>();
		GenerateTilePools();
		ground = transform;
		tilesQueue = new Queue<GameObject>();

		newestTile=startingTile;

		var startTile = newestTile.GetComponent<GroundTile>();
		startTile.ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial, LevelManager.LevelResources.GroundTopMaterial);

		tilesQueue.Enqueue(newestTile);
		// Besides adding a tile, this sets tileSize, which UpdateTiles and CheckRecord depend on.
		CreateStartingTiles(true);
		
		tankBody = FindObjectOfType<PlayerTank>().transform;
		chestPrefab = Resources.Load("BackGround/chests") as GameObject;
		photoFrame = Resources.Load("BackGround/player_foto_frame") as GameObject;

		// The best distance is read once here, and CreateScorePoles compares it with the current
		// distance.
		lastTopDistance = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];
		playerTopScoreSignSpawned = false;
		GenerateDecorationPools();
	}

	private void GenerateTilePools(){
		tilePools = new List<ObjectPool>();
		foreach (GameObject tile in PersistentSingleton<ResourcesManager>.Instance.LevelTiles){
			// There is one pool per level tile prefab in LevelTiles order, so the indexes from
			// GetRandomLevelTile select pools directly.
			tilePools.Add(new ObjectPool(tile, transform, 2, true));
		}
		if (menuTilePool==null){
			menuTilePool = new ObjectPool(MenuTilePrefab, transform, 5, true);
		}
	}
	
	private void GenerateDecorationPools(){
		// On a refresh, the old pools are destroyed and the tracked decorations are dropped before
		// new pools are built from the current level resources.
		if (decorationPools!=null){
			foreach (GroundDecorationPool pool in decorationPools){
				pool.Destroy();
			}
			decorationElements.Clear();
			decorationPools.Clear();
		}
		else {
			decorationPools = new List<GroundDecorationPool>();
		}
		foreach (GroundDecorationElement element in LevelManager.LevelResources.ForegroundElements){
			var pool = new GroundDecorationPool(element.gameObject, transform, 4, true);
			decorationPools.Add(pool);
			// Every pool starts spawning at the camera's current x, so AddForeground fills in from
			// there forward.
			pool.NextSpawnPositionX = cameraTransform.position.x;
		}
	}

	/// <summary>
	/// When initialize is false (from Refresh), every queued tile is disabled and a fresh menu tile
	/// takes the place of the oldest one. In both cases one more menu tile is then added to its
	/// right.
	/// </summary>
	private void CreateStartingTiles(bool initialize = false) {
		var spawnPos = new Vector3(0,bottomBlankTileOffset);
		
		if(!initialize) {
			spawnPos = tilesQueue.Peek().transform.position;
			foreach (var t in tilesQueue) {
				t.SetActive(false);
			}
			tilesQueue.Clear();
			newestTile = menuTilePool.Spawn();
			newestTile.transform.parent = ground;
			newestTile.transform.position = spawnPos;
			newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial, LevelManager.LevelResources.GroundTopMaterial);

			tilesQueue.Enqueue(newestTile);
		}
		
		tileSize = CalculateBounds(newestTile);
		pos = newestTile.transform.position;
		// Stepping 0.1 less than the width makes neighbouring tiles overlap slightly.
		pos.x += (tileSize.size.x-0.1f);

		newestTile = menuTilePool.Spawn(pos, MenuTilePrefab.transform.rotation);
		
		newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial, LevelManager.LevelResources.GroundTopMaterial);

		newestTile.transform.parent = ground;

		tilesQueue.Enqueue(newestTile);
	}
	
	/// <summary>
	/// Returns -1 outside gameplay, which selects the menu tile. It returns 0 when the last
	/// checkpoint is less than 80 units ahead and is not yet the current one; for example, with the
	/// checkpoint at 500 and the distance at 430, 500 &lt; 510 gives 0. Otherwise it picks randomly
	/// from the level's TileIndexes, or from all pools if that list is empty.
	/// </summary>
	private int GetRandomLevelTile () {

		if (!PersistentSingleton<GameManager>.Instance.state.Equals (GameManager.GameState.GAME)){
			return -1;
		}
		if (Utils.Last(LevelManager.Checkpoints).Distance < PlayerData.currentDistance+80 && 
		    PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex != LevelManager.Checkpoints.Count-1){
			return 0;
		}
		if (LevelManager.LevelResources.TileIndexes.Count>0){
			return LevelManager.LevelResources.TileIndexes[UnityEngine.Random.Range(0, LevelManager.LevelResources.TileIndexes.Count)];
		}
		return UnityEngine.Random.Range(0, tilePools.Count);
	}
	
	void Update () {		
		UpdateTiles();
		// Decrementing i after RemoveAt keeps the following element from being skipped.
		for (var i=0;i<decorationElements.Count;i++){
			if (cameraTransform.position.x-decorationElements[i].transform.position.x>=DECORATION_DISTANCE_FROM_CAMERA){
				decorationElements[i].SetActive(false);
				decorationElements.RemoveAt(i);
				i--;
			}
		}
		for (var i=0;i<scorePoles.Count;i++) {
			// Score poles are destroyed rather than pooled once they are 20 units behind the
			// camera.
			if (cameraTransform.position.x-scorePoles[i].transform.position.x>=20){
				Destroy(scorePoles[i]);
				scorePoles.RemoveAt(i);
				i--;
			}
		}
		AddForeground();
	}

	private void AddForeground(){
		var fromX = cameraTransform.position.x + DECORATION_DISTANCE_FROM_CAMERA;
		foreach (var pool in decorationPools){
			var counter = 0;
			// The counter caps this at five spawns per pool per frame, so the loop ends even if
			// NextSpawnPositionX stays at or below fromX.
			while (fromX>=pool.NextSpawnPositionX && counter<5){
				counter++;
				var startPos = new Vector2(pool.NextSpawnPositionX, cameraTransform.position.y+5);
				// The ray starts 5 units above the camera and reaches 100 units down on the GROUND
				// layer; the hit point and surface normal set the decoration's position and tilt.
				hit = Physics2D.Raycast(startPos, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
				decorationElements.Add(pool.SpawnDecoration(hit.point, Utils.AngleBetween(Vector2.up, hit.normal)));
			}
		}
	}
	
	private void UpdateTiles(){
		if (tankBody==null){
			return;
		}
		pos = tankBody.position;

		// A tile is added once the newest one is less than 1.5 tile widths ahead of the tank; with
		// a width of 20, that happens within 30 units.
		if (newestTile.transform.position.x - pos.x < 1.5 * tileSize.size.x) {
			//Win Last Tile is not including
			//ex. if we have 4 tiles and camera is on 3rd it is enought to leave old tile(the last one)
			if (tilesQueue.Count > 2) {
				// Only the head is tested. When it is 50 or more behind the camera, the two oldest
				// tiles are disabled, and the Count > 2 check keeps the newest tile, which the next
				// tile is built on.
				if (cameraTransform.position.x - tilesQueue.Peek().transform.position.x >= MAX_DISTANCE_FROM_CAMERA){
					GameObject go = tilesQueue.Dequeue();
					go.SetActive(false);
					go = tilesQueue.Dequeue();
					go.SetActive(false);
					go = null;
				}
			}

			CreateTile(newestTile);
		}
		CreateScorePoles();
	}

	/// <summary>
	/// Rebuilds decorations and restarts the chain, then runs UpdateTiles three times so up to
	/// three tiles can be added ahead of the tank in one call.
	/// </summary>
	public void Refresh (){
		GenerateDecorationPools();
		CreateStartingTiles();
		for (int i=0;i<3;i++){
			UpdateTiles();
		}
	}	

	private void CreateTile (GameObject neighbourTile){
		var position = neighbourTile.transform.position;
		position.x += (tileSize.size.x-0.1f);
		int tileIndex = GetRandomLevelTile();
		if (tileIndex>=0){
			randomTile = tilePools[tileIndex].OriginalObject;
		}
		else {
			randomTile = menuTilePool.OriginalObject;
		}

		// The prefab is chosen first so CalculatePosition can match its collider, and the instance
		// is then spawned from the same pool.
		var newTileStartPos = CalculatePosition(neighbourTile, randomTile);
		// The offset follows the height change between the neighbour and the new tile.
		bottomBlankTileOffset += newTileStartPos.y - position.y;
		position=newTileStartPos;
		
		if (tileIndex>=0){
			newestTile = tilePools[tileIndex].Spawn(position, randomTile.transform.rotation);
		}
		else {
			newestTile = menuTilePool.Spawn(position, randomTile.transform.rotation);
		}
		newestTile.transform.parent = ground;

		newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial,LevelManager.LevelResources.GroundTopMaterial);

		tilesQueue.Enqueue(newestTile);
	}

	/// <summary>
	/// With leaderboard data, friends' scores are framed; otherwise the player's best distance is
	/// framed once. Frames are placed only in the GAME state.
	/// </summary>
	private void CreateScorePoles (){
		if (PersistentSingleton<SocialManager>.Instance.LeaderboardData !=null && 
			PersistentSingleton<SocialManager>.Instance.LeaderboardData.Length>0) { //Friends Highscore
			scores = PersistentSingleton<SocialManager>.Instance.LeaderboardData;
			if (!PersistentSingleton<GameManager>.Instance.state.Equals (GameManager.GameState.GAME)){
				return;
			}
			if (spawnedScorePoles == null) {
				spawnedScorePoles = new HashSet<int>();
			}

			foreach (var score in scores){
				var x = (int)score.value;
				if (spawnedScorePoles.Contains(x)){
					// The scan stops at the first distance that already has a frame.
					break;
				}
				// With a current distance of 100, this frames scores from 115 up to, but not
				// including, 130.
				if (x>=PlayerData.currentDistance+15 && x<PlayerData.currentDistance+30){
					CreatePhotoFrame(x, score.userID);
					spawnedScorePoles.Add(x);
				}
			}
		}	
		else { //Player Highscore
			if (!PersistentSingleton<GameManager>.Instance.state.Equals (GameManager.GameState.GAME)){
				return;
			}
			if (lastTopDistance>=PlayerData.currentDistance+15 && lastTopDistance<PlayerData.currentDistance+30 && !playerTopScoreSignSpawned){
				playerTopScoreSignSpawned = true;
				CreatePhotoFrame(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
			}
		}
	}

	/// <summary>
	/// Instantiates a new, unpooled frame, drops it onto the ground below the score's world x,
	/// tilts it to the surface normal and parents it here.
	/// </summary>
	private GameObject CreatePhotoFrame(int score, string userID="") {
		tempObject = Instantiate(photoFrame);
		ScorePole poleScript = tempObject.GetComponentInChildren<ScorePole>();
		poleScript.userId = userID;
		// Converts a distance into world x by subtracting the start checkpoint position and adding
		// startDistance; the ray starts 50 units above the camera.
		var vec = new Vector3(score-PlayerData.startCheckpointPosition+PlayerData.startDistance, CameraScript.Instance.transform.position.y+MAX_DISTANCE_FROM_CAMERA);
		hit = Physics2D.Raycast(vec, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
		
		tempObject.transform.position = hit.point;
		tempObject.transform.rotation = Quaternion.Euler(0, 0, Utils.AngleBetween(Vector2.up, hit.normal));
		tempObject.transform.parent = transform;
		scorePoles.Add(tempObject);
		poleScript.Initialize();

		return tempObject;
	}

	/// <summary>
	/// The result becomes tileSize, whose width sets the spacing and spawn timing of tiles.
	/// </summary>
	private Bounds CalculateBounds(GameObject obj){
		Bounds b = obj.GetComponentInChildren<PolygonCollider2D>().bounds;
		PolygonCollider2D[] cols = newestTile.GetComponentsInChildren<PolygonCollider2D>();
		foreach (var col in cols)
		{
			b.Encapsulate(col.bounds);
		}
		return b;
	}
	
	private void ChangeTextures (GameObject go) {
		for (int i=0; i<go.transform.childCount; i++){
			MeshRenderer mr = go.transform.GetChild(i).GetComponent<MeshRenderer>();
			// Child renderers whose names contain "tile" get the ground texture and all others get
			// the top texture; changing sharedMaterial affects every renderer that uses that
			// material.
			if (mr.name.Contains("tile")){
				mr.sharedMaterial.mainTexture = groundTexture;
			}
			else{
				mr.sharedMaterial.mainTexture = topTexture;
			}
		}
	}

	/// <summary>
	/// Frames the best distance if it falls inside any queued tile's horizontal span, measured from
	/// startDistance. For example, a tile at x 120 with width 20, a startDistance of 0 and a best
	/// of 115 gives 130 &gt; 115 and 110 &lt;= 115, so a frame is placed.
	/// </summary>
	public void CheckRecord(){
		GameObject[] tiles = tilesQueue.ToArray();
		for (int i=0; i<tiles.Length; i++){
			if (tiles[i].transform.position.x + tileSize.size.x/2 - PlayerData.startDistance > lastTopDistance){
				if (tiles[i].transform.position.x - tileSize.size.x/2 - PlayerData.startDistance <= lastTopDistance){
					CreatePhotoFrame(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
					break;
				}
			}
		}
	}
	
	//find position of 2 tiles edges
	private Vector2 CalculatePosition(GameObject lastTile, GameObject newTile){
		newTileCollider = newTile.GetComponent<GroundTile>().TileCollider;
		lastTileCollider = lastTile.GetComponent<GroundTile>().TileCollider;

		
		// Accounts for the collider children sitting at different local heights inside their
		// tiles, so the surfaces still meet.
		var heightDiff = (Vector2)(lastTileCollider.transform.localPosition - newTileCollider.transform.localPosition);

		// The new tile's first collider point is matched to the previous tile's point three from
		// the end, and the y gap between those points shifts the new tile vertically.
		var bottomFirstPoint = newTileCollider.points[0];
		var bottomLasttPoint = lastTileCollider.points[lastTileCollider.points.Length-3]; //skip holes and top

		var pos = (Vector2)lastTile.transform.position;
		// Stepping 0.001 less than the collider width leaves a tiny horizontal overlap.
		pos.x += lastTileCollider.bounds.size.x-0.001f;
		pos.y += (bottomLasttPoint.y-bottomFirstPoint.y)+heightDiff.y;
		return pos;
	}
}
