/// <summary>
/// The three marker cards of one character: A the character, B its transform, C its attack.
/// </summary>
public enum CardStyle
{
    Card_A,
    Card_B,
    Card_C,
}
