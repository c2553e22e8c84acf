using UnityEngine;

/// <summary>
/// Sits on the level elements root. The table prefab arrays are read at tableId - 1.
/// </summary>
public class GameControllerRefs : MonoBehaviour
{
    public GameObject cueBall;
    public GameObject ballPrefab;
    public Transform ballContrainer;
    public ParticleSystem ballPotParticle;
    public Transform gemParent;
    public Transform gemObj;
    public GameObject gemContainer;
    public GameObject[] simpleTablesPrefab;
    public GameObject[] bossTablesPrefab;
    public GameObject[] bonusTablesPrefab;
    public Transform poolTableContainer;
    public GameObject glowTilePrefab;
    public Transform TilesContainer;
    public GameObject bonusGemPrefab;
    public Transform bonusGemsContainer;
    public GameObject pocketCoinPrefab;
    public GameObject hurdlePrefab;
    public Transform hurdlesContainer;
}
