/*
 * Asset that describes one platform layout for loadLeveOnscene. Each polygon group becomes one
 * platform. Names, positions and cloud flags line up with the groups by index, and an empty array
 * makes the loader use its default.
 */
using UnityEngine;

public class PlatformData : ScriptableObject
{
    public string PlatformName;

    public Vector3 parentPosition;

    public Vector3[] Childspositions;

    public System.Collections.Generic.List<pointsGroup> polygon2DPOintsGroups;

    public string[] ChildsNames;

    public bool[] isCloud;

    public Vector3[] TriggersPosition;

    public AnimationClip[] TriggersAnimations;

    public float[] TriggersAnimationSpeed;

    public bool[] TriggerDestroyOrNotWhenPassed;
}
