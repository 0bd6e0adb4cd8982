using UnityEngine;

/// <summary>
/// NONE is listed first, so it is the default value for unset fields.
/// </summary>
public enum Ressource
{
    NONE,
    RedBalls,
    BlueBalls,
    YellowBalls
}
