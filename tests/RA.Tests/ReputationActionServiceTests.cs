/*
 * Tests that ReputationActionService keeps one vote per user per post and that the votes show in
 * the score BlogService reads. Each test instance gets new guids for a post, a blog and two users.
 * No blog or post rows are created, so votes rest on guids alone.
 */
using System;
using System.Collections.Generic;
using RA.BAL.Services;
using RA.Common.DataShapes;
using Xunit;

namespace RA.Tests
{
    public class ReputationActionServiceTests : DatabaseTest
    {
        private readonly ReputationActionService _service = new ReputationActionService();
        private readonly BlogService _blogService = new BlogService();
        private readonly Guid _post = Guid.NewGuid();
        private readonly Guid _blog = Guid.NewGuid();
        private readonly Guid _ann = Guid.NewGuid();
        private readonly Guid _bob = Guid.NewGuid();

        [Fact]
        public void VotesOfTwoUsersAddUpToThePostsScore()
        {
            _service.SaveVoteForPost(ReputationActionType.VoteUp, _post, _blog, _ann, "127.0.0.1");
            // Up votes from two different users count separately, giving a sum of 2.
            _service.SaveVoteForPost(ReputationActionType.VoteUp, _post, _blog, _bob, "127.0.0.1");

            Assert.Equal(2, _service.GetSumOfReputationActionsFor(_post));
            Assert.Equal(2, _blogService.GetBlogPostScore(_post));
            // Only Ann's votes on the listed posts are returned, and the extra unknown guid
            // contributes nothing.
            BlogPostVote vote = Assert.Single(_service.GetBlogPostVotesForPostGuidList(new List<Guid> { _post, Guid.NewGuid() }, _ann));
            Assert.Equal((int)ReputationActionType.VoteUp, vote.ActionTypeId);
        }

        [Fact]
        public void ChangedVoteReplacesTheFirstAndTheSameVoteAgainChangesNothing()
        {
            _service.SaveVoteForPost(ReputationActionType.VoteUp, _post, _blog, _ann, "127.0.0.1");
            int firstId = _service.GetPostReputationAction(_post, _ann).Id;
            // A changed vote updates the existing action instead of adding one, which is why the
            // Id stays the same.
            _service.SaveVoteForPost(ReputationActionType.VoteDown, _post, _blog, _ann, "127.0.0.1");
            // Repeating the same vote from another IP changes nothing, so the stored IP stays the
            // first one.
            _service.SaveVoteForPost(ReputationActionType.VoteDown, _post, _blog, _ann, "127.0.0.2");

            ReputationAction action = _service.GetPostReputationAction(_post, _ann);
            Assert.Equal(firstId, action.Id);
            Assert.Equal(ReputationActionType.VoteDown, action.Type);
            Assert.Equal("127.0.0.1", action.IpAddress);
            // One down vote sums to -1, because the earlier up vote was replaced, not added to.
            Assert.Equal(-1, _service.GetSumOfReputationActionsFor(_post));
        }

        [Fact]
        public void DeletedVoteLowersTheScore()
        {
            // Deleting a vote that does not exist is allowed and leaves nothing behind.
            _service.DeleteVoteForPost(_post, _blog, _ann, "127.0.0.1");
            _service.SaveVoteForPost(ReputationActionType.VoteUp, _post, _blog, _ann, "127.0.0.1");
            _service.SaveVoteForPost(ReputationActionType.VoteUp, _post, _blog, _bob, "127.0.0.1");
            // Only Ann's vote goes. Bob's remains, leaving a score of 1.
            _service.DeleteVoteForPost(_post, _blog, _ann, "127.0.0.1");

            Assert.Null(_service.GetPostReputationAction(_post, _ann));
            Assert.Equal(1, _blogService.GetBlogPostScore(_post));
        }
    }
}
