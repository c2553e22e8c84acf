using UnityEngine;

/// <summary>
/// Holds the release and final positions for potted balls. Its callbacks have no body.
/// </summary>
public class PotController : MonoBehaviour
{
    public Transform BallReleasePos;
    public Transform BallFinalPos;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnCollisionEnter(Collision collision)
    {
    }
}
