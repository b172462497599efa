/// <summary>
/// Contract for the portal's state: wood and stone stock with add, remove and read calls, energy,
/// slime count, and win and lose checks.
/// </summary>
public interface IBase
{
    bool enoughWood();
    bool enoughStone();
    bool hasEnergy();

    void increaseWood(int w);

    void decreaseWood(int w);

    int GetStoneAmount();

    void increaseStone(int s);

    void decreaseStone(int s);

    int GetWoodAmount();

    void installEnergy();

    int GetSlimeCount();

    bool WinCheck();

    bool LoseCheck();
}
