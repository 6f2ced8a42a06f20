using System.Data;

namespace Utility
{
    /// <summary>
    /// The outcome of one data-layer call: rows found or changed (-1 when the statement failed),
    /// the error's message, and the tables that a query returned.
    /// </summary>
    public class ProcStatus
    {
        public int retVal;
        public string msg;
        public DataSet ds;
    }
}
