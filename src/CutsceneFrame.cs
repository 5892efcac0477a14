/*
 * Pairs two sprites in a serializable struct, so Unity can store it in serialized fields.
 */
using UnityEngine;

[System.Serializable]
public struct CutsceneFrame
{
    public Sprite firstIamge;
    public Sprite secondIamge;
}
