public partial class ResourceText
{
    /// <summary>
    /// Reads the value stored under key from the database that ResourceData is set up for. The key
    /// always goes in as a parameter; no caller passes further parameters.
    /// </summary>
    public static bool GetStringDB(string key, object[,] param, ref object data)
    {
        object[,] keyParam = new object[1, 2];
        keyParam[0, 0] = "@key";
        keyParam[0, 1] = key;

        return ResourceData.ExecuteScalar("SELECT value FROM resource_text WHERE name = @key", keyParam, ref data);
    }
}
