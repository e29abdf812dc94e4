using System;

namespace RA.Common.DataShapes
{
    public class ReputationAction
    {
        public int Id { get; set; }
        public Guid PostGuid { get; set; }
        public Guid BlogGuid { get; set; }
        public ReputationActionType Type { get; set; }
        public Guid UserGuid { get; set; }
        public string IpAddress { get; set; }

        /// <summary>
        /// The column that holds Type
        /// </summary>
        public int ActionTypeId
        {
            get { return (int)this.Type; }
            set { this.Type = (ReputationActionType)value; }
        }

        public ReputationAction()
        {
            this.Id = NullValues.NullInt;
            this.PostGuid = NullValues.NullGuid;
            this.BlogGuid = NullValues.NullGuid;
            this.UserGuid = NullValues.NullGuid;
            this.IpAddress = NullValues.NullString;
        }
    }
}
