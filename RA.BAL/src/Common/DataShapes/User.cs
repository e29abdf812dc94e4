/*
 * Holds a registered user's ids, registration time, name, password, e-mail and tracking guid, each
 * starting at its NullValues marker.
 */
using System;

namespace RA.Common.DataShapes
{
    public class User
    {
        public int UserId { get; set; }
        public Guid UserGuid { get; set; }
        public DateTime RegisteredUtc { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public Guid TrackingGuid { get; set; }

        public User()
        {
            // int.MinValue and Guid.Empty mean unset, so SqlDao sends both as NULL until they are
            // filled.
            this.UserId = NullValues.NullInt;
            this.UserGuid = NullValues.NullGuid;
            this.RegisteredUtc = NullValues.NullDate;
            this.UserName = NullValues.NullString;
            this.Password = NullValues.NullString;
            this.Email = NullValues.NullString;
            this.TrackingGuid = NullValues.NullGuid;
        }
    }
}
