using UnityEngine;

/// <summary>
/// None is listed first, so it is the default value for unset fields.
/// </summary>
public enum Ressource
{
    None,
    RedBalls,
    BlueBalls,
    YellowBalls
}
