/// <summary>
/// A farm animal's state: waiting for food, silver ready to collect, or producing.
/// </summary>
public enum AnimalStatus
{
    Hungry,
    Collect,
    Producing,
}
