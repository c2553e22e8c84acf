/*
 * Pools and animates the collectible gems laid out on the table grid and the coins that fly up
 * from pockets. Gems move between an inactive list and an active list. SpawnGems returns active
 * gems to the pool, then after a delay places one gem per grid index and spins them in a staggered
 * looping sequence. The gem-hit event sends the hit gem flying to gemTargetPosition, which must be
 * set before hits or pocket collects because both tween toward it. The pickup sound's pitch climbs
 * with each gem until BallMove resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Random = UnityEngine.Random;

public class GemController
{
	GameControllerRefs gameControllerRefs;

	/// <summary>
	/// Created at construction so the first Kill in SpawnGemsCR has a sequence to act on.
	/// </summary>
	Sequence coinsRotationRequence = DOTween.Sequence ();

	List<GameObject> inactiveGemsList;
	List<GameObject> activeGemsList;
	List<GameObject> activePocketCoinsList;
	List<GameObject> inactivePocketCoinsList;

	Vector3 gemTargetPosition;
	WaitForSeconds nextStageWait;

	/// <summary>
	/// Rises 0.05 per gem collected, giving 1, 1.05, 1.1 and so on, until BallMove sets it back to
	/// 1.
	/// </summary>
	float coinCollectSoundPitch = 1;
	float nextStageDelay = 0.7f;

	public GemController ()
	{
		Initialize ();
	}

	public Vector3 GemTargetPosition {
		set {
			gemTargetPosition = value;
		}
	}

	void Initialize ()
	{
		gameControllerRefs = Singleton<GameRefs>.Instance.gameControllerRefs;
		inactiveGemsList = new List<GameObject> ();
		activeGemsList = new List<GameObject> ();
		inactivePocketCoinsList = new List<GameObject>();
		activePocketCoinsList = new List<GameObject>();
		nextStageWait = new WaitForSeconds(nextStageDelay);
		// Builds maxGems gems and 10 coins up front; both pools grow later only when needed.
		InstantiateGems (GameConstants.maxGems);
		InstantiatePocketCoins(10);
		InitializeEvents ();
	}

	void InitializeEvents ()
	{
		EventManager.OnGemHit += GemHit;
	}

	void InstantiateGems (int maxGems = GameConstants.maxGems)
	{
		for (int i = 0; i < maxGems; i++) {
			GameObject go = GameObject.Instantiate (gameControllerRefs.bonusGemPrefab, gameControllerRefs.bonusGemsContainer);
			go.SetActive (false);
			inactiveGemsList.Add (go);
		}
	}

	void InstantiatePocketCoins (int numberOfGems)
	{
		for (int i = 0; i < numberOfGems; i++) {
			GameObject go = GameObject.Instantiate (gameControllerRefs.pocketCoinPrefab, gameControllerRefs.bonusGemsContainer);
			go.SetActive (false);
			inactivePocketCoinsList.Add (go);
		}
	}

	void PlayCoinsCollectSound ()
	{
		Singleton<SoundController>.Instance.PlaySfx (Sfx.Coin, 0.5f, coinCollectSoundPitch);
		coinCollectSoundPitch += 0.05f;
	}

	public void SpawnGems (List<int> indexesList)
	{
		Reset ();
		// The coroutine runs on GamePlayController because this class is not a MonoBehaviour and
		// cannot start one itself.
		Singleton<GamePlayController>.Instance.StartCoroutine(SpawnGemsCR(indexesList));
	}

	IEnumerator SpawnGemsCR(List<int> indexesList) 
	{
		// Waits nextStageDelay (0.7s) before any gem is placed.
		yield return nextStageWait;
		// Adds Count - maxGems gems, so 25 indexes add 5 gems beyond the first 20.
		if (indexesList.Count >= GameConstants.maxGems) {
			InstantiateGems (indexesList.Count - GameConstants.maxGems);
		}
		coinsRotationRequence.Kill ();
		coinsRotationRequence = DOTween.Sequence ();
		for (int i = 0; i < indexesList.Count; i++) {
			// Converts a flat grid index to a cell: with 5 columns, index 12 gives column 2 and
			// row 2, placed at x 2, z -2. Rows advance toward negative z.
			int column = indexesList [i] % GamePlayData.CurrenLevelModel.columns;
			int row = indexesList [i] / GamePlayData.CurrenLevelModel.columns;
			GameObject go = inactiveGemsList [0];
			inactiveGemsList.RemoveAt (0);
			go.transform.DOKill ();
			go.SetActive (true);
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3 (column, 0, -row);
			GemEventHandler gem = go.GetComponent<GemEventHandler> ();
			// The ID equals the gem's position in activeGemsList, because Reset cleared the list
			// and gems are added in index order. GemHit relies on this to look the gem up.
			gem.gemID = i;
			gem.innerGem.transform.DOKill ();
			gem.innerGem.transform.localEulerAngles = Vector3.zero;
			// Each inner gem starts its 180° flip 0.15s after the previous one, so the fourth
			// starts at 0.45s.
			coinsRotationRequence.Insert (0.15f * i, gem.innerGem.transform.DOLocalRotate (Vector3.forward * 180f, 0.3f, RotateMode.FastBeyond360));
			activeGemsList.Add (go);
		}
		// Incremental looping adds the rotation on each cycle, so the gems keep turning instead of
		// snapping back.
		coinsRotationRequence.AppendInterval (0.5f).SetLoops (-1, LoopType.Incremental);
	}

	public void BallMove ()
	{
		coinCollectSoundPitch = 1;
	}


	void GemHit (int id)
	{
		// An ID of -1 is ignored.
		if (id == -1)
			return;
		// The hit gem stays in activeGemsList after it is hidden. Only Reset moves it back to the
		// inactive pool.
		GameObject go = activeGemsList [id];
		go.transform.DOJump (gemTargetPosition, 1.5f, 1, 0.6f).SetEase (Ease.Linear).OnComplete (() => {
			go.SetActive (false);
		});
		PlayCoinsCollectSound ();

		// Alongside the 0.6s jump, the gem waits 0.1s, then shrinks to 0.8 and tilts -35° on x
		// over 0.3s.
		Sequence seq = DOTween.Sequence ();
		seq
			.AppendInterval(0.1f)
			.Append (go.transform.DOScale (Vector3.one * 0.8f, 0.3f).SetEase (Ease.Linear))
			.Join (go.transform.DOLocalRotate (Vector3.right * -35, 0.3f).SetEase (Ease.Linear))
			.Play ();
	}

	public void Reset ()
	{
		for (int i = activeGemsList.Count, j = 0; j < i; j++) {		//Cached for loop for mobile optimization
			GameObject go = activeGemsList [j];
			go.SetActive (false);
			inactiveGemsList.Add (go);
		}
		activeGemsList.Clear ();
	}

	public void CollectPocketCoin(Vector3 pocketPosition)
	{
		// The coin pool grows by one coin whenever it is empty.
		if (inactivePocketCoinsList.Count <= 0)
			InstantiatePocketCoins(1);

		GameObject coin = inactivePocketCoinsList[0];
		coin.SetActive(true);
		coin.transform.localEulerAngles = Vector3.zero;
		inactivePocketCoinsList.RemoveAt (0);
		activePocketCoinsList.Add (coin);
		// The world position comes from the pocket, and then the local y is forced to -5, so the
		// coin rises from below to local y 1 before flying to the gem target.
		coin.transform.position = pocketPosition;
		Vector3 refVector = coin.transform.localPosition;
		refVector.y = -5;
		coin.transform.localPosition = refVector;
		DOTween.Sequence ()
			.Append(coin.transform.DOLocalMoveY(1, 0.4f).SetEase(Ease.OutQuad))
			.Join(coin.transform.DOLocalRotate(coin.transform.localEulerAngles + Vector3.forward * 360, 0.6f, RotateMode.FastBeyond360))
			.AppendInterval(0.05f)
			.Append(coin.transform.DOMove(gemTargetPosition, 0.5f))
			.OnComplete(()=>{
				coin.SetActive(false);
				activePocketCoinsList.RemoveAt(0);
				inactivePocketCoinsList.Add(coin);
				Singleton<GamePlayController>.Instance.PocketCoinCollected();
			});
	}
}
