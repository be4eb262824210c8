/*
 * Serializable data that pairs a dish name with an animation name and a game name for each phase.
 */
using UnityEngine;

[System.Serializable]
public class ScrollPhaseData
{
    public string animationName;
    public string gameName;
}

[System.Serializable]
public class ScrollDishData
{
    public string dishName;
    public ScrollPhaseData[] phaseData;
}
