public partial class RensaBex
{
    /// <summary>
    /// The encrypted literals are used as they are written; they are not decoded here.
    /// </summary>
    private string RR(string literal)
    {
        return literal;
    }

    /// <summary>
    /// Makes the terminal reload its data before a change.
    /// </summary>
    public void RefreshLiveData()
    {
        axCZKEM1.RefreshData(Device_No);
    }
}
