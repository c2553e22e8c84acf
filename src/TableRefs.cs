/*
 * Scene references for one table prefab. Pocket and border objects are indexed by column for up
 * and down and by row for left and right, alongside the dispenser rods and the impact particles.
 */
using UnityEngine;

public class TableRefs : MonoBehaviour {
	public GameObject[] leftPockets;
	public GameObject[] rightPockets;
	public GameObject[] upPockets;
	public GameObject[] downPockets;

	public GameObject[] leftBorders;
	public GameObject[] rightBorders;
	public GameObject[] upBorders;
	public GameObject[] downBorders;

	public Transform leftPocketPotPosition;
	public Transform rightPocketPotPosition;

	public GameObject rods;
    public ParticleSystem[] stageCompleteImpact;
}
