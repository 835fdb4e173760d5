/*
 * Serializable wrapper for one list of 2D points, so that PlatformData can store a list of
 * outlines. The loader turns each one into a single platform.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class pointsGroup
{
    public List<Vector2> pointsGroupList;
}
