/// <summary>
/// What a card is, as Card.SetCard deals it: the hand pile, a plain or joker card, or a card under an
/// overlay that blocks it until removed.
/// </summary>
public enum CardType
{
    Hand,
    Normal,
    Joker,
    Bandage,
    Key,
    Lock,
    Moss,
    Vine,
    UpDown,
    Chain,
    Kelp,
    Leaf,
    MossUpDown,
    VineUpDown,
}
