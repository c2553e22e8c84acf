/*
 * Inspector-assigned references to a ball's renderer, inner transform, rigidbody and red light
 * object.
 */
using UnityEngine;

public class BallRefs : MonoBehaviour
{

    public MeshRenderer ballMeshRenderer;
    public Transform innerBall;
    public Rigidbody ballRB;

    public GameObject redLight;


}
