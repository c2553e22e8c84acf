/*
 * Runs the visible pool table for the current level: pooled table instances per level type, the
 * grid of glow tiles, which pockets and borders show, and the stage-complete particles. SetupTable
 * either starts a level, hiding the old table and showing the new one in place, or moves to the
 * next stage, sliding the old table out while the new one slides in. In both cases it then
 * refreshes the glow tiles. Every step reads GamePlayData.CurrenLevelModel and CurrentStage, so
 * those must be updated first. currentTableRefs is shared by all pocket and particle methods, so a
 * table must be activated before any of them is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TableController : GamePlayStateBaseController {
	/// <summary>
	/// Keyed by flat tile index, row * columns + column.
	/// </summary>
	private Dictionary<int, SpriteRenderer> tilesGlowSpriteDict;

	/// <summary>
	/// Side and row or column of the single pocket opened by UpdatePocketsOLD, read back by
	/// ResetOpenedPocketCR.
	/// </summary>
	private int openedPocketIndex;
	Direction openedPocketDirection = Direction.None;

	/// <summary>
	/// Table models keyed by tableId, filled by AddTableModel.
	/// </summary>
	private Dictionary<int, TableModel> simpleTableModelDict;
	private Dictionary<int, TableModel> bonusTableModelDict;
	private Dictionary<int, TableModel> bossTableModelDict;

	/// <summary>
	/// Pooled table instances keyed by tableId, or by tableId + 100 for a second copy of the same
	/// table.
	/// </summary>
	private Dictionary<int, TableRefs> simpleTableObj;
	private Dictionary<int, TableRefs> bossTableObj;
	private Dictionary<int, TableRefs> bonusTableObj;

	private TableModel currentTableModel;
	private TableRefs currentTableRefs;

	private GameControllerRefs gameControllerRefs;
	private List<int> blockedIndexList;
	
	/// <summary>
	/// Start offset of the incoming table. The outgoing table slides to its negation.
	/// </summary>
	private Vector3 newTablePos;

	public TableController () {
		gameControllerRefs = GameRefs.Instance.gameControllerRefs;
		tilesGlowSpriteDict = new Dictionary<int, SpriteRenderer> ();

		simpleTableModelDict = new Dictionary<int, TableModel> ();
		bossTableModelDict = new Dictionary<int, TableModel> ();
		bonusTableModelDict = new Dictionary<int, TableModel> ();

		simpleTableObj = new Dictionary<int, TableRefs> ();
		bossTableObj = new Dictionary<int, TableRefs> ();
		bonusTableObj = new Dictionary<int, TableRefs> ();
	}

	public void LoadData () {
		SpawnTilesGlow ();
	}

	/// <summary>
	/// Dictionary.Add throws on a tableId already added for the same type. Types other than Simple,
	/// Boss and Bonus are dropped.
	/// </summary>
	public void AddTableModel (TableModel model) {
		if (model.tableType == TableType.Simple) {
			simpleTableModelDict.Add (model.tableId, model);
		}

		else if (model.tableType == TableType.Boss) {
			bossTableModelDict.Add (model.tableId, model);
		}

		if (model.tableType == TableType.Bonus) {
			bonusTableModelDict.Add (model.tableId, model);
		}
	}

	public void StartGame () {
		
	}

	public void GameOver () {
		
	}

	public void SetupTable (List<int> blockedIndex) {
		// Kept for AnimationAllTiles, which skips these tile indices.
		blockedIndexList = blockedIndex;

		if (GamePlayData.CurrentStage == 1) {
			// next level spawn
			SetUpTableForNextLevel ();
		} else {
			// next stage
			SetUpTableForNextStage ();
		}

		// This is assigned only after activation, so during ActivateTable currentTableModel still
		// holds the previous table, which ActivateCurrentLevelTypeTable compares against.
		currentTableModel = GetCurrentTableModel ();
		SetGlowTiles ();
	}

	void SetUpTableForNextLevel () {
		ResetTables ();
		ActivateTable ();
	}

	void SetUpTableForNextStage () {
		// Captured before ActivateTable replaces currentTableRefs.
		Transform lastTable = currentTableRefs.transform;
		ActivateTable ();

		Sequence seq = DOTween.Sequence ();
		// The old table pulses to 0.9 scale and back over 0.2 s, then waits 0.1 s. Next it slides
		// to -newTablePos over 0.4 s, and Join starts the new table's slide to the center at the
		// same moment. When done, the old table is hidden and its scale is restored so the pooled
		// instance can be reused.
		seq.Append (lastTable.DOScale (Vector3.one * 0.9f, 0.10f).SetEase (Ease.Linear).SetLoops (2, LoopType.Yoyo)).AppendInterval (0.10f);
		seq.Append (lastTable.DOLocalMove (-newTablePos, 0.4f).SetEase (Ease.OutSine).OnComplete (() => {
            lastTable.gameObject.SetActive(false);
            lastTable.localScale = Vector3.one;
        }));
		seq.Join (currentTableRefs.transform.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.OutSine).OnComplete(()=>{
			currentTableRefs.transform.localPosition = Vector3.zero;
		}));
		seq.Play ();
	}

	/// <summary>
	/// A tableId missing from the chosen dictionary throws KeyNotFoundException. Any other level
	/// type falls back to the simple tables.
	/// </summary>
	private TableModel GetCurrentTableModel () {
		switch (GamePlayData.CurrenLevelModel.levelType) {
		case LevelType.Simple:
			return simpleTableModelDict [GamePlayData.CurrenLevelModel.tableId];
		case LevelType.Boss:
			return bossTableModelDict [GamePlayData.CurrenLevelModel.tableId];
		case LevelType.Bonus:
			return bonusTableModelDict [GamePlayData.CurrenLevelModel.tableId];
		}
		return simpleTableModelDict [GamePlayData.CurrenLevelModel.tableId];
	}

	private void ResetTables () {
		if (currentTableRefs != null)
		{
			currentTableRefs.gameObject.SetActive(false);
		}
	}

	private void ActivateTable () {
		// Prefab arrays are indexed tableId - 1, so table ids start at 1.
		int tableId = GamePlayData.CurrenLevelModel.tableId;
		Vector3 levelElementsTargetPosition = Vector3.zero;

		if (GamePlayData.CurrenLevelModel.levelType == LevelType.Simple) {
			ActivateCurrentLevelTypeTable (simpleTableObj, gameControllerRefs.simpleTablesPrefab [tableId - 1], tableId);
		} else if (GamePlayData.CurrenLevelModel.levelType == LevelType.Boss) {
			ActivateCurrentLevelTypeTable (bossTableObj, gameControllerRefs.bossTablesPrefab [tableId - 1], tableId);
		} else if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus) {
			// Only bonus tables 3 and 18 shift the level container 0.5 to the right. Every other
			// table moves it back to zero over 0.5 s.
			levelElementsTargetPosition = tableId == 3 || tableId == 18 ? Vector3.right * 0.5f : Vector3.zero;
			ActivateCurrentLevelTypeTable (bonusTableObj, gameControllerRefs.bonusTablesPrefab [tableId - 1], tableId);
		}

		gameControllerRefs.transform.DOLocalMove (levelElementsTargetPosition, 0.5f).SetEase (Ease.Linear);
	}
	
	void ActivateCurrentLevelTypeTable (Dictionary<int, TableRefs> poolTableObj, GameObject tablePrefab, int tableId) {

		// On a new level the && stops before currentTableModel is read, so it may still be null on
		// the first setup. Otherwise, when the next stage uses the same table id and type, the key
		// moves to tableId + 100 whenever the current instance is the base copy or no second copy
		// exists yet. For table 5 the stages then alternate between pool keys 5, 105, 5, and so
		// on, so the outgoing and incoming tables are never the same object. Both enums are
		// compared by their int values.
		int levelPrefabIndex = 100;
		bool newLevel = GamePlayData.CurrentStage == 1;
		if (!newLevel && currentTableModel.tableId == tableId && (int) currentTableModel.tableType == (int) GamePlayData.CurrenLevelModel.levelType) {
			if (!poolTableObj.ContainsKey (tableId + levelPrefabIndex) || currentTableRefs == poolTableObj[tableId]) {
				tableId += levelPrefabIndex;
			}
		}

		// Instances are created lazily under poolTableContainer and then reused by key.
		if (!poolTableObj.ContainsKey (tableId)) {
			GameObject levelPrefab = Instantiate (tablePrefab, gameControllerRefs.poolTableContainer);

			levelPrefab.transform.localPosition = Vector3.zero;
			levelPrefab.transform.localRotation = Quaternion.identity;

			TableRefs refs = levelPrefab.GetComponent<TableRefs> ();
			poolTableObj.Add (tableId, refs);
		}
		
		// The second-to-last stage starts the table at (0, 0, 30) and the last stage at (0, 0,
		// -20). Every other stage starts it at (20, 0, 0).
		newTablePos = GamePlayData.CurrentStage == GameConstants.stagesPerLevel - 1 ? Vector3.forward * 1.5f : (GamePlayData.CurrentStage == GameConstants.stagesPerLevel ? Vector3.back : Vector3.right );
		newTablePos *= 20;
		
		currentTableRefs = poolTableObj [tableId];
		// A new level shows the table at the origin at once. A stage change leaves it at the
		// offset for the slide-in tween.
		currentTableRefs.transform.localPosition = newLevel ? Vector3.zero : newTablePos;

        // The rods follow the plugin's dispenser-removed flag each time a table is shown.
        if (currentTableRefs.rods != null)
        {
            if (MSPluginManager.Instance.IsBallDispenserRemoved)
            {
	            currentTableRefs.rods.SetActive(false);
            }
            else
            {
	            currentTableRefs.rods.SetActive(true);
            }
        }
        currentTableRefs.gameObject.SetActive (true);

		// Published so that other code reads the table that is now active.
		GamePlayData.CurrentTableRefs = currentTableRefs;
	}

	public void ShowDispenser (bool status) {
        // The flag is stored inverted so that later ActivateCurrentLevelTypeTable calls honour it.
        MSPluginManager.Instance.IsBallDispenserRemoved = !status;
        if (currentTableRefs.rods != null)
        {
            currentTableRefs.rods.SetActive (status);
        }
	}

	void SetGlowTiles () {
		// Tiles are rebuilt only when the tile count or the column count, read off the last tile,
		// changes. Otherwise they are reused with alpha cleared.
		if (GamePlayData.CurrenLevelModel.columns * GamePlayData.CurrenLevelModel.rows != tilesGlowSpriteDict.Count
			|| tilesGlowSpriteDict [tilesGlowSpriteDict.Count - 1].transform.localPosition.x != GamePlayData.CurrenLevelModel.columns - 1) {
			// The tiles are respawned from the new level's columns and rows.
			ReSpawnTilesOnTableChange ();
		} else {
			ResetGlows ();
		}
	}

	/// <summary>
	/// Tiles sit one unit apart, with x as the column and z as minus the row. With 4 columns, i = 6
	/// gives x = 2, y = 1 and a position of (2, 0, -1). LoadData calls this, so the level model
	/// must be set beforehand.
	/// </summary>
	void SpawnTilesGlow () {

		int tileCount = GamePlayData.CurrenLevelModel.columns * GamePlayData.CurrenLevelModel.rows;

		for (int i = 0; i < tileCount; i++) {
			int x = i % GamePlayData.CurrenLevelModel.columns;
			int y = i / GamePlayData.CurrenLevelModel.columns;

			GameObject tile = Instantiate (gameControllerRefs.glowTilePrefab, gameControllerRefs.TilesContainer);
			tile.transform.localPosition = new Vector3 (x, 0, -y);
			tilesGlowSpriteDict.Add (i, tile.GetComponent<SpriteRenderer> ());
		}
	}

	public void UpdateTileGlow (int cueBallIndex, BallMovementDirection ballMovementDirection) {
		// Glows left from the previous call are cleared first.
		ResetGlows ();

		float constAlpha = 140f;

		SpriteRenderer sr = tilesGlowSpriteDict.GetValue (cueBallIndex);
		Color tileGlowColor = sr.color;
		tileGlowColor.a = constAlpha / 255f;
		sr.color = tileGlowColor;
		sr.gameObject.SetActive (true);
		// The cue tile gets alpha 140/255. The up list carries on from here at 110, 80, 50 and so
		// on, while the other three directions restart at 140. Each further tile in a list gets 30
		// less.
		constAlpha -= 30f;

		//color the glow tile on cueball's up direction
		for (int i = 0; i < ballMovementDirection.validMovesPointsUpList.Count; i++) {
			sr = tilesGlowSpriteDict.GetValue (ballMovementDirection.validMovesPointsUpList [i]);
			tileGlowColor = sr.color;
			tileGlowColor.a = constAlpha / 255f;
			sr.color = tileGlowColor;
			sr.gameObject.SetActive (true);
			constAlpha -= 30f;
		}

		//color the glow tile on cueball's down direction
		constAlpha = 140f;
		for (int i = 0; i < ballMovementDirection.validMovesPointsDownList.Count; i++) {
			sr = tilesGlowSpriteDict.GetValue (ballMovementDirection.validMovesPointsDownList [i]);
			tileGlowColor = sr.color;
			tileGlowColor.a = constAlpha / 255f;
			sr.color = tileGlowColor;
			sr.gameObject.SetActive (true);
			constAlpha -= 30f;
		}

		//color the glow tile on cueball's left direction
		constAlpha = 140f;
		for (int i = 0; i < ballMovementDirection.validMovesPointsLeftList.Count; i++) {
			sr = tilesGlowSpriteDict.GetValue (ballMovementDirection.validMovesPointsLeftList [i]);
			tileGlowColor = sr.color;
			tileGlowColor.a = constAlpha / 255f;
			sr.color = tileGlowColor;
			sr.gameObject.SetActive (true);
			constAlpha -= 30f;
		}

		//color the glow tile on cueball's right direction
		constAlpha = 140f;
		for (int i = 0; i < ballMovementDirection.validMovesPointsRightList.Count; i++) {
			sr = tilesGlowSpriteDict.GetValue (ballMovementDirection.validMovesPointsRightList [i]);
			tileGlowColor = sr.color;
			tileGlowColor.a = constAlpha / 255f;
			sr.color = tileGlowColor;
			sr.gameObject.SetActive (true);
			constAlpha -= 30f;
		}
	}

	/// <summary>
	/// Only alpha is cleared, to the zone's glow color at alpha 0. Tiles are not deactivated.
	/// </summary>
	public void ResetGlows () {
		Color c = ZoningController.Instance.GetTileGlowColor ();

		foreach (KeyValuePair<int, SpriteRenderer> kSR in tilesGlowSpriteDict) {
			kSR.Value.color = new Color (c.r, c.g, c.b, 0);
		}
	}

	/// <summary>
	/// Every tile is destroyed, so keys are rebuilt from 0.
	/// </summary>
	void ReSpawnTilesOnTableChange () {
		foreach (KeyValuePair<int, SpriteRenderer> kSR in tilesGlowSpriteDict) {
			Destroy (kSR.Value.gameObject);
		}

		tilesGlowSpriteDict.Clear ();
		SpawnTilesGlow ();
	}

	/// <summary>
	/// Each tile that is not blocked and lies within the current count is set to alpha 130/255 and
	/// scale 0. It snaps to 0.57 just before its slot, then pops to 0.65 and back over 0.04 s.
	/// Slots start at 0.015 s and are 0.01 s apart, so the third tile's slot is at 0.035 s and it
	/// snaps at 0.0335 s. blockedIndexList must be set by SetupTable first.
	/// </summary>
	public void AnimationAllTiles () {
		Sequence seq = DOTween.Sequence ();
		float delay = 0.015f;
		float newAlpha = 130f / 255f;

		int tileCount = GamePlayData.CurrenLevelModel.columns * GamePlayData.CurrenLevelModel.rows;

		foreach (KeyValuePair<int, SpriteRenderer> kSR in tilesGlowSpriteDict) {

			if (!blockedIndexList.Contains (kSR.Key) && kSR.Key < tileCount) {
				Color tileGlowColor = kSR.Value.color;
				tileGlowColor.a = newAlpha;
				kSR.Value.color = tileGlowColor;
				kSR.Value.gameObject.SetActive (true);
				kSR.Value.transform.localScale = Vector3.zero;

				seq.Insert (delay - 0.0015f, kSR.Value.transform.DOScale (Vector3.one * 0.57f, 0.0010f));
				seq.Insert (delay, kSR.Value.transform.DOScale (Vector3.one * 0.65f, 0.02f).SetLoops (2, LoopType.Yoyo));

				delay += 0.01f;
			}
		}
		// The level type is read before the sequence plays, and the LevelComplete view is opened
		// with it once every tween finishes.
		LevelType type = Singleton<GamePlayController>.Instance.levelController.CurrentLevelModel.levelType;
		seq.OnComplete (() => {
			EventManager.DoFireOpenViewEvent (Views.LevelComplete, type);
		});
		seq.Play ();
	}

	/// <summary>
	/// Bonus levels change no pockets. For every other level all pockets are closed first, then
	/// both ends of each listed pocket's line are opened. Up or down opens the top and bottom
	/// pockets in its column, and left or right opens both side pockets in its row. pocketIndex is
	/// read in parallel with ballPotDirectionList, so it needs at least as many entries. With 5
	/// columns, index 12 gives row 2 and column 2.
	/// </summary>
	public void UpdatePockets (int cueBallIndex, BallMovementDirection ballMovementDirection) {
		if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus) {
			return;
		}

		ResetPockets ();

		for (int i = 0; i < GamePlayData.CurrenLevelModel.ballPotDirectionList.Count; i++) {
			int pocketIndex = GamePlayData.CurrenLevelModel.pocketIndex [i];

			int rowIndex = pocketIndex / GamePlayData.CurrenLevelModel.columns;
			int columnIndex = pocketIndex % GamePlayData.CurrenLevelModel.columns;

			Direction pocketDirection = (Direction) GamePlayData.CurrenLevelModel.ballPotDirectionList [i];

			if (pocketDirection == Direction.Up || pocketDirection == Direction.Down) {
				currentTableRefs.upPockets [columnIndex].SetActive (true);
				currentTableRefs.upBorders [columnIndex].SetActive (false);

				currentTableRefs.downPockets [columnIndex].SetActive (true);
				currentTableRefs.downBorders [columnIndex].SetActive (false);

			} else if (pocketDirection == Direction.Left || pocketDirection == Direction.Right) {
				currentTableRefs.leftPockets [rowIndex].SetActive (true);
				currentTableRefs.leftBorders [rowIndex].SetActive (false);

				currentTableRefs.rightPockets [rowIndex].SetActive (true);
				currentTableRefs.rightBorders [rowIndex].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Opens only the pocket on the ball's side: up and down use the column and left and right use
	/// the row. The side and index are recorded for ResetOpenedPocketCR.
	/// </summary>
	public void UpdatePocketsOLD (int cueBallIndex, Direction cueBallDirection) {
		openedPocketDirection = cueBallDirection;

		if (cueBallDirection == Direction.Up) {
			openedPocketIndex = cueBallIndex % GamePlayData.CurrenLevelModel.columns;

			currentTableRefs.upPockets [openedPocketIndex].SetActive (true);
			currentTableRefs.upBorders [openedPocketIndex].SetActive (false);
		}
		else if (cueBallDirection == Direction.Down) {
			openedPocketIndex = cueBallIndex % GamePlayData.CurrenLevelModel.columns;

			currentTableRefs.downPockets [openedPocketIndex].SetActive (true);
			currentTableRefs.downBorders [openedPocketIndex].SetActive (false);
		}
		else if (cueBallDirection == Direction.Left) {
			openedPocketIndex = cueBallIndex / GamePlayData.CurrenLevelModel.columns;

			currentTableRefs.leftPockets [openedPocketIndex].SetActive (true);
			currentTableRefs.leftBorders [openedPocketIndex].SetActive (false);
		}
		else if (cueBallDirection == Direction.Right) {
			openedPocketIndex = cueBallIndex / GamePlayData.CurrenLevelModel.columns;

			currentTableRefs.rightPockets [openedPocketIndex].SetActive (true);
			currentTableRefs.rightBorders [openedPocketIndex].SetActive (false);
		}
	}

	public void ResetOpenedPocket () {
	}

	/// <summary>
	/// After 0.5 s this closes the pocket recorded by UpdatePocketsOLD and shows its border again.
	/// </summary>
	IEnumerator ResetOpenedPocketCR () {
		yield return new WaitForSeconds (0.5f);

		if (openedPocketDirection == Direction.Up) {
			currentTableRefs.upPockets [openedPocketIndex].SetActive (false);
			currentTableRefs.upBorders [openedPocketIndex].SetActive (true);
		} else if (openedPocketDirection == Direction.Down) {
			currentTableRefs.downPockets [openedPocketIndex].SetActive (false);
			currentTableRefs.downBorders [openedPocketIndex].SetActive (true);
		} else if (openedPocketDirection == Direction.Left) {
			currentTableRefs.leftPockets [openedPocketIndex].SetActive (false);
			currentTableRefs.leftBorders [openedPocketIndex].SetActive (true);
		} else if (openedPocketDirection == Direction.Right) {
			currentTableRefs.rightPockets [openedPocketIndex].SetActive (false);
			currentTableRefs.rightBorders [openedPocketIndex].SetActive (true);
		}
	}

	private void EnableAvailablePockets () {
		
	}

	/// <summary>
	/// Bonus levels accept every pocket. Otherwise the answer is the activeSelf flag of the pocket
	/// at the index's column, for up and down, or at its row, for left and right. Any other
	/// direction gives false.
	/// </summary>
	public bool IsPocketAvailable (Direction direction, int index) {
		if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus) {
			return true;
		}

		int rowIndex = index / GamePlayData.CurrenLevelModel.columns;
		int columnIndex = index % GamePlayData.CurrenLevelModel.columns;

		if (direction == Direction.Up) {
			return currentTableRefs.upPockets [columnIndex].activeSelf;
		} else if (direction == Direction.Down) {
			return currentTableRefs.downPockets [columnIndex].activeSelf;
		} else if (direction == Direction.Left) {
			return currentTableRefs.leftPockets [rowIndex].activeSelf;
		} else if (direction == Direction.Right) {
			return currentTableRefs.rightPockets [rowIndex].activeSelf;
		}

		return false;
	}

	/// <summary>
	/// Closes every pocket and shows every border. The loops use the up and left array lengths, so
	/// the down and right arrays must be at least as long.
	/// </summary>
	private void ResetPockets () {
		for (int i = 0; i < currentTableRefs.upPockets.Length; i++) {
			currentTableRefs.upPockets [i].SetActive (false);
			currentTableRefs.downPockets [i].SetActive (false);

			currentTableRefs.upBorders [i].SetActive (true);
			currentTableRefs.downBorders [i].SetActive (true);
		}

		for (int i = 0; i < currentTableRefs.leftPockets.Length; i++) {
			currentTableRefs.leftPockets [i].SetActive (false);
			currentTableRefs.rightPockets [i].SetActive (false);

			currentTableRefs.leftBorders [i].SetActive (true);
			currentTableRefs.rightBorders [i].SetActive (true);
		}
	}

	/// <summary>
	/// Bonus levels skip this. Otherwise the zone's turf color goes to the first impact system at
	/// half alpha and to the second fully opaque, so at least two systems are required.
	/// </summary>
	public void SetStageCompleteImpactColor () {
		if (GamePlayData.CurrenLevelModel.levelType == LevelType.Bonus) {
			return;
		}

		Color c = ZoningController.Instance.GetTurfColor ();
		Color c1 = new Color (c.r, c.g, c.b, 0.5f);
		Color c2 = new Color (c.r, c.g, c.b, 1f);

		currentTableRefs.stageCompleteImpact [0].startColor = c1;
		currentTableRefs.stageCompleteImpact [1].startColor = c2;
	}

	public void PlayStageCompleteImpact () {
		// The true argument plays child particle systems too.
		currentTableRefs.stageCompleteImpact [0].Play (true);
	}
}
