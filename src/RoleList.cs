using UnityEngine;

/// <summary>
/// One tracked card: which marker (FM), which character (Name), which of its three cards, and
/// the model shown on it.
/// </summary>
public class RoleList
{
    public int FM;
    public string Name;
    public int No;
    public bool active;
    public CardStyle cardStyle;
    /// <summary>
    /// Last event posted for this card: "F" found, "L" lost ("C"/"D" for the fight toggle).
    /// </summary>
    public string TrableStyle;
    public GameObject target;
    public Transform parent;
    /// <summary>
    /// B and C cards show Resources/LOGO/Logo_{Logo}.
    /// </summary>
    public int Logo;
}
