/*
 * Tests UserService: creating a user from a tracking guid, inserting one, and finding users by
 * tracking guid, user guid and email.
 */
using System;
using RA.BAL.Services;
using RA.Common.DataShapes;
using Xunit;

namespace RA.Tests
{
    public class UserServiceTests : DatabaseTest
    {
        [Fact]
        public void CreatedUserGetsItsNewIdAndIsFoundAgain()
        {
            UserService service = new UserService();
            Guid trackingGuid = Guid.NewGuid();
            User created = service.CreateUser(trackingGuid);
            User other = new User { UserGuid = Guid.NewGuid(), UserName = "ann", Email = "ann@example.com", RegisteredUtc = new DateTime(2009, 12, 1) };
            // InsertUser fills UserId on the object passed in.
            service.InsertUser(other);

            Assert.True(created.UserId > 0);
            // On a database built anew for this test, the inserted user's id follows the created
            // one's.
            Assert.Equal(created.UserId + 1, other.UserId);
            Assert.Equal(created.UserId, service.GetUserByTrackingGuid(trackingGuid).UserId);
            Assert.Equal("ann", service.GetUserByGuid(other.UserGuid).UserName);
            Assert.Equal(other.UserGuid, service.GetUserByEmail("ann@example.com").UserGuid);
            // An unknown email yields null.
            Assert.Null(service.GetUserByEmail("bob@example.com"));
        }
    }
}
