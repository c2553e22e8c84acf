/*
 * A scene singleton holding inspector-set cue ball textures and ball materials.
 */
using UnityEngine;

public class UIIconsData : Singleton<UIIconsData>
{
    public Texture[] cueBallsTextures;
    public Material cueBallMaterial;
    public Material[] ballsMaterials;
}
