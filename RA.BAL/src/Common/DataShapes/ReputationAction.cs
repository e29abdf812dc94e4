/*
 * Holds one vote by a user on a post. Two actions count as the same vote when post, user and type
 * match; Id, BlogGuid and IpAddress are ignored.
 */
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
            // Any int is accepted; a value other than 1 or 2 gives a ReputationActionType with no
            // name.
            set { this.Type = (ReputationActionType)value; }
        }

        /// <summary>
        /// Type is not set here, so it stays 0, which is no named kind. ActionTypeId therefore
        /// reads 0, not int.MinValue.
        /// </summary>
        public ReputationAction()
        {
            this.Id = NullValues.NullInt;
            this.PostGuid = NullValues.NullGuid;
            this.BlogGuid = NullValues.NullGuid;
            this.UserGuid = NullValues.NullGuid;
            this.IpAddress = NullValues.NullString;
        }

        /// <summary>
        /// Two actions are the same vote when they are on the same post, by the same user, of the same type
        /// </summary>
        public override bool Equals(object obj)
        {
            ReputationAction other = obj as ReputationAction;
            return !ReferenceEquals(other, null) && other.PostGuid == this.PostGuid
                && other.UserGuid == this.UserGuid && other.Type == this.Type;
        }

        public override int GetHashCode()
        {
            // XORs the same three fields that Equals compares, so equal actions hash alike.
            return this.PostGuid.GetHashCode() ^ this.UserGuid.GetHashCode() ^ this.Type.GetHashCode();
        }

        public static bool operator ==(ReputationAction left, ReputationAction right)
        {
            // Both null gives true and only left null gives false. Only right null reaches Equals,
            // whose as-cast yields null and so false.
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(ReputationAction left, ReputationAction right)
        {
            return !(left == right);
        }
    }
}
