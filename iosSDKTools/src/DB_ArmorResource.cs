/*
 * Bundles UI widget references into serializable structs, so each group can be filled in as one
 * nested field: two sets of attribute labels, two background sprites and three button objects.
 */
using System;

[Serializable]
public struct AttributeLabels
{
    public UILabel life;
    public UILabel min_attack;
    public UILabel max_attack;
    public UILabel min_mdefend;
    public UILabel max_mdefend;
    public UILabel min_adefend;
    public UILabel max_adefend;
}

/// <summary>
/// Holds the same seven label fields as AttributeLabels, but as a separate type.
/// </summary>
[Serializable]
public struct AttributeUpLabels
{
    public UILabel life;
    public UILabel min_attack;
    public UILabel max_attack;
    public UILabel min_mdefend;
    public UILabel max_mdefend;
    public UILabel min_adefend;
    public UILabel max_adefend;
}

[Serializable]
public struct BackGround
{
    public UISprite leftBg;
    public UISprite rightBg;
}

[Serializable]
public struct Buttons
{
    public UnityEngine.GameObject OnkeyUp;
    public UnityEngine.GameObject Up;
    public UnityEngine.GameObject LevelUp;
}
