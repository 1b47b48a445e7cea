/// <summary>
/// Holds one resource entry as an integer type and an amount.
/// </summary>
public class ResourceData{
    public int type; 
    public int amount; 
    public ResourceData(int type, int amount)
    {
        this.type = type;
        this.amount = amount;
    } 
}
