/// <summary>
/// Stock record for one prefab id, holding cost, size and total stock; the constructor starts
/// Remain equal to Stock.
/// </summary>
public class JibStockInfo
{
    public int IdPrefab;
    public int Cost;
    public int Stock;
    public int Remain;
    public float Size;
    public JibStockInfo(int id, int cost, int stock, float size)
    {
        IdPrefab = id;
        Cost = cost;
        Stock = stock;
        Remain = stock;
        Size = size;

    }
}
