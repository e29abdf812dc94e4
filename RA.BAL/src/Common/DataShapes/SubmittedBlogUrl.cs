/*
 * Records a blog address submitted by a user, with when, from which IP address and its status;
 * every property starts at its NullValues marker.
 */
using System;

namespace RA.Common.DataShapes
{
    public class SubmittedBlogUrl
    {
        public int Id { get; set; }
        public Guid SubmittedByUserGuid { get; set; }
        public DateTime SubmittedOnUtc { get; set; }
        public string IpAddress { get; set; }
        public int Status { get; set; }
        public string BlogUrl { get; set; }

        public SubmittedBlogUrl()
        {
            this.Id = NullValues.NullInt;
            this.SubmittedByUserGuid = NullValues.NullGuid;
            // DateTime.MinValue here means unset and goes to the database as NULL through SqlDao.
            this.SubmittedOnUtc = NullValues.NullDate;
            this.IpAddress = NullValues.NullString;
            this.Status = NullValues.NullInt;
            this.BlogUrl = NullValues.NullString;
        }
    }
}
