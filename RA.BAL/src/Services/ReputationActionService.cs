using System;
using System.Collections.Generic;
using System.Linq;
using RA.BAL.Persistence;
using RA.Common.DataShapes;
using System.Data.SqlClient;
using RA.BAL.Persistence.Persisters;
using RA.Common;

namespace RA.BAL.Services
{
    public class ReputationActionService : ServiceBase 
    {
        /// <summary>
        /// gets the reputation action object for a given userguid and postguid
        /// </summary>
        /// <param name="postGuid"></param>
        /// <param name="userGuid"></param>
        /// <returns></returns>
        public ReputationAction GetPostReputationAction(Guid postGuid, Guid userGuid)
        {
            const string sql = @"SELECT * 
                            FROM [dbo].[ReputationAction]
                            WHERE UserGuid = @UserGuid AND PostGuid = @PostGuid";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@UserGuid", userGuid));
            command.Parameters.Add(helper.CreateParameter("@PostGuid", postGuid));
            return helper.GetSingle<ReputationAction>(command);
        }

        /// <summary>
        /// gets the sum of all actions for this post guid
        /// </summary>
        /// <param name="postGuid"></param>
        /// <returns></returns>
        public int GetSumOfReputationActionsFor(Guid postGuid)
        {
            const string sql = @"SELECT sum(t.Value)
                            FROM [dbo].[ReputationAction] a
                            JOIN [dbo].[ReputationActionType] t on t.ActionTypeId = a.ActionTypeId
                            WHERE a.PostGuid = @PostGuid";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@PostGuid", postGuid));
            object result = helper.ExecuteScalar(command);
            return (result == null || result == DBNull.Value) ? 0 : (int)result;
        }

        /// <summary>
        /// gets a list of BlogPostVotes for a list of blog posts.
        /// </summary>
        /// <param name="postGuidList"></param>
        /// <param name="userGuid"></param>
        /// <returns></returns>
        public List<BlogPostVote> GetBlogPostVotesForPostGuidList(List<Guid> postGuidList, Guid userGuid)
        {
            if (postGuidList.Count == 0) return new List<BlogPostVote>();
            List<string> postGuidParameters = new List<string>();
            for (int i = 0; i < postGuidList.Count; i++)
            {
                postGuidParameters.Add("@PostGuid" + i);
            }
            string sql = @"SELECT * 
                            FROM [dbo].[ReputationAction]
                            WHERE UserGuid = @UserGuid 
                            AND PostGuid in (" + String.Join(",", postGuidParameters.ToArray()) + ")";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@UserGuid", userGuid));
            for (int i = 0; i < postGuidList.Count; i++)
            {
                command.Parameters.Add(helper.CreateParameter(postGuidParameters[i], postGuidList[i]));
            }
            return helper.GetList<BlogPostVote>(command);
        }

        /// <summary>
        /// Save a new vote
        /// </summary>
        /// <param name="type"></param>
        /// <param name="postGuid"></param>
        /// <param name="blogGuid"></param>
        /// <param name="userGuid"></param>
        /// <param name="ipAddress"></param>
        public void SaveVoteForPost(ReputationActionType type,Guid postGuid, Guid blogGuid, Guid userGuid, string ipAddress)
        {
            //check for vote by userguid first
            //if there, update,
            //else insert
            //first get reputation action .. we need it for id
            ReputationAction action = GetPostReputationAction(postGuid, userGuid);
            ReputationAction current = NewReputationAction(blogGuid, ipAddress, postGuid, type, userGuid);
            
            //to prevent update, if voting down, and clicking down agan... 
            if (action != null && current == action) return;

            current.Id = (action == null ? 
                Common.NullValues.NullInt : action.Id);
            
            //save/update current
            ReputationActionPersister persister = new ReputationActionPersister();
            persister.Save(current);
            
            //get sum of all 
            int sum = GetSumOfReputationActionsFor(postGuid);
            BlogService service = new BlogService();
            //save the sum as the voted score of the post
            service.SaveBlogPostScore(postGuid, sum);
        }

        /// <summary>
        /// delete an existing vote
        /// </summary>
        /// <param name="postGuid"></param>
        /// <param name="userGuid"></param>
        public void DeleteVoteForPost(Guid postGuid, Guid blogGuid, Guid userGuid, string ipAddress)
        {
            ReputationAction action = GetPostReputationAction(postGuid, userGuid);
            if (action == null) return;
            //else delete
            ReputationActionPersister persister = new ReputationActionPersister();
            persister.Delete(action);
            int sum = GetSumOfReputationActionsFor(postGuid);
            BlogService service = new BlogService();
            service.SaveBlogPostScore(postGuid, sum);

        }

        private ReputationAction NewReputationAction(Guid blogGuid, string ipAddress, Guid postGuid, ReputationActionType type, Guid userGuid)
        {
            return new ReputationAction()
                    {
                        BlogGuid = blogGuid,
                        IpAddress = ipAddress,
                        PostGuid = postGuid,
                        Type = type,
                        UserGuid = userGuid
                    };
        }

    }
}
