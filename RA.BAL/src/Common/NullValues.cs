using System;

namespace RA.Common
{
    /// <summary>
    /// Markers for values that are not set; they go to the database as NULL and a NULL comes back as them
    /// </summary>
    public static class NullValues
    {
        public static readonly Guid NullGuid = Guid.Empty;
        public const int NullInt = int.MinValue;
        public const string NullString = null;
        public static readonly DateTime NullDate = DateTime.MinValue;
    }
}
