/*
 * Defines a per-level art asset, created from the editor's Create menu under LevelData. It holds
 * the ground materials and tile indexes, the decoration prefab lists and the background colour and
 * materials, including the LQ-prefixed entries. It also holds the layer-1 sprite, whose position
 * and size defaults apply to newly created assets.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "LevelData")]
public class LevelResources : ScriptableObject
{
    public Level Level;
    public Material GroundTopMaterial;
    public Material GroundTileMaterial;
    public List<int> TileIndexes;

    [Header("Decoration prefabs")]
    public List<BackgroundElement> BackgroundElements;
    public List<GroundDecorationElement> ForegroundElements;
    public List<GameObject> StaticBackgroundObjects;
    public List<GameObject> LQStaticBackgroundObjects;
    [Header("Background")]
    public Color BackgroundColor;
    public Material Layer0Material;
    public Material LQLayer0Material;

    [Header("Background Layer 1 Sprite")]
    public Sprite Layer1Sprite;
    public Vector2 Layer1LocalPosition = new Vector2(0, -6);
    public Vector2 Layer1SpriteSize = new Vector2(40, 20);
}
