/// <summary>
/// The task numbers that SlimeAI, SlimeUnit and infoScript share
/// </summary>
public enum ObjectType
{
    /// <summary>
    /// The tests compare objectives with these raw numbers, so keep each value.
    /// </summary>
    STONE = 0,
    WOOD = 1,
    ENERGY = 2,
    BREEDING = 3,
    DEFEND = 4,
    SLEEPING = 5,
    IMPEDE = 6,
    DONATE = 7,
    DESTROY = 8,
}
