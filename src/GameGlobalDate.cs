/*
 * Static registries of tracked cards, one dictionary per CardStyle keyed by RoleList.Name; ListOf
 * routes every call by style, so one name can sit once in each list. IsMoreCard totals all three
 * lists against MaxCard, and SetCardModel shows or hides every stored model.
 */
using System.Collections.Generic;

/// <summary>
/// Cards on the table, one list per card style, keyed by character Name.
/// </summary>
public class GameGlobalDate
{
    public static Dictionary<string, RoleList> CardListA = new Dictionary<string, RoleList>();
    public static Dictionary<string, RoleList> CardListB = new Dictionary<string, RoleList>();
    public static Dictionary<string, RoleList> CardListC = new Dictionary<string, RoleList>();

    /// <summary>
    /// Most cards handled at once; more than this hides every model.
    /// </summary>
    const int MaxCard = 8;

    /// <summary>
    /// Card_A, and any value other than B or C, goes to CardListA.
    /// </summary>
    static Dictionary<string, RoleList> ListOf(RoleList _rl)
    {
        switch (_rl.cardStyle)
        {
            case CardStyle.Card_B:
                return CardListB;
            case CardStyle.Card_C:
                return CardListC;
            default:
                return CardListA;
        }
    }

    public static void AddCardList(RoleList _rl)
    {
        // Assigning by key replaces an earlier card of the same name and style instead of
        // throwing; a null Name throws.
        ListOf(_rl)[_rl.Name] = _rl;
    }

    public static void RomoveCardList(RoleList _rl)
    {
        ListOf(_rl).Remove(_rl.Name);
    }

    public static bool IsContain(RoleList _rl)
    {
        return ListOf(_rl).ContainsKey(_rl.Name);
    }

    public static bool IsMoreCard()
    {
        // Nine cards across the three lists gives true; eight gives false.
        return CardListA.Count + CardListB.Count + CardListC.Count > MaxCard;
    }

    public static void SetCardModel(bool show)
    {
        foreach (Dictionary<string, RoleList> list in new[] { CardListA, CardListB, CardListC })
        {
            foreach (RoleList _rl in list.Values)
            {
                if (_rl.target != null)
                    _rl.target.SetActive(show);
            }
        }
    }
}
