using System;

namespace CariVu.Services.Exceptions
{
    /// <summary>
    /// The practice software's data store failed while media were committed.
    /// </summary>
    public class DataWarehouseException : Exception
    {
        public DataWarehouseException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
