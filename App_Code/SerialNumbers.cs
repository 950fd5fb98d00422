using System;

/// <summary>
/// Activation records kept in the database that ResourceData is set up for.
/// </summary>
public class SerialNumbers
{
    /// <summary>
    /// True when a record exists for the serial; an empty product ID or key matches any. With no
    /// database configured nothing is found.
    /// </summary>
    public bool AnyActivationRecord(string serial_no, string product_id, string activation_key)
    {
        string strSQL = "SELECT COUNT(*) FROM activation WHERE SerialNo = @serial AND (@product = '' OR ProductID = @product) AND (@key = '' OR ActivationKey = @key)";

        object[,] param = new object[3, 2];
        param[0, 0] = "@serial";
        param[0, 1] = serial_no;
        param[1, 0] = "@product";
        param[1, 1] = product_id;
        param[2, 0] = "@key";
        param[2, 1] = activation_key;

        object count = null;
        return ResourceData.ExecuteScalar(strSQL, param, ref count) && Convert.ToInt32(count) > 0;
    }
}
