using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Loops a swipe hint forever. The hand slides 200 units right while fading in, waits, and fades
/// out, then the callback moves it back and starts the sequence again.
/// </summary>
public class TutorialHand : MonoBehaviour {
	public TrailRenderer m_Trail;
	public Image m_TutorialHandImage;

	void Start () {
		PlaySwipeAnimation (SwipeAnimationCompleted);
	}

	void PlaySwipeAnimation (TweenCallback callback) {
		Sequence seq = DOTween.Sequence ();
		seq.Append (transform.DOLocalMoveX (transform.localPosition.x + 200, 0.7f).SetEase (Ease.OutCirc).OnStart(()=>{
			m_Trail.Clear ();
		}));
		seq.Join (m_TutorialHandImage.DOFade (1, 0.2f).SetEase (Ease.Linear));
		seq.AppendInterval (0.3f);
		seq.Append (m_TutorialHandImage.DOFade (0, 0.2f).SetEase (Ease.Linear));
		seq.AppendCallback (callback);
		seq.Play ();
	}

	void SwipeAnimationCompleted () {
		// Moving back first makes each pass start from the same x. Without it the hand would drift
		// 200 units further right on every loop.
		transform.localPosition += Vector3.left * 200;
		m_Trail.Clear ();
		PlaySwipeAnimation (SwipeAnimationCompleted);
	}
}
