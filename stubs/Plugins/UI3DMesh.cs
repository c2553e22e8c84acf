// Stand-in for the UI's 3D mesh renderer plugin: it holds the materials a mesh would draw with.
using UnityEngine;

public class UI3DMesh : MonoBehaviour
{
    public Material[] m_Materials;

    public void ResetData()
    {
    }
}
