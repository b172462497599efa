/// <summary>
/// Contract for a resource that can have its amount reduced and can report a seen status.
/// </summary>
public interface IResourceUnit 
{

    void ReduceAmount(int n);
    bool SeenStatus();
}
