-- The RA database: the tables that the business layer's SQL names, the vote types, and User_Insert.
-- BlogPost and BlogProfile have no Score column: a post's score lives in BlogPostReputationScore.
CREATE TABLE [dbo].[BlogProfile] (
    [BlogId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BlogGuid] UNIQUEIDENTIFIER NOT NULL UNIQUE,
    [BlogName] NVARCHAR(100) NOT NULL,
    [BlogUrl] NVARCHAR(200) NOT NULL,
    [FeedUrl] NVARCHAR(200) NULL,
    [AuthorName] NVARCHAR(50) NULL,
    [Image] NVARCHAR(200) NULL
);

CREATE TABLE [dbo].[BlogPost] (
    [PostGuid] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [PostedUtc] DATETIME NOT NULL,
    [BlogGuid] UNIQUEIDENTIFIER NOT NULL,
    [PostUrl] NVARCHAR(200) NOT NULL,
    [PostTitle] NVARCHAR(200) NULL,
    [PostSummary] NVARCHAR(2000) NULL,
    [PostBody] NVARCHAR(4000) NULL,
    [AuthorName] NVARCHAR(50) NULL
);

CREATE TABLE [dbo].[BlogPostReputationScore] (
    [PostGuid] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [Score] INT NOT NULL
);

CREATE TABLE [dbo].[Category] (
    [CategoryGuid] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [CategoryName] NVARCHAR(50) NOT NULL,
    [CategoryKey] NVARCHAR(50) NULL
);

CREATE TABLE [dbo].[PostCategory] (
    [PostGuid] UNIQUEIDENTIFIER NOT NULL,
    [CategoryGuid] UNIQUEIDENTIFIER NOT NULL,
    PRIMARY KEY ([PostGuid], [CategoryGuid])
);

CREATE TABLE [dbo].[ReputationActionType] (
    [ActionTypeId] INT NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(50) NOT NULL,
    [Value] INT NOT NULL
);

INSERT INTO [dbo].[ReputationActionType] ([ActionTypeId], [Name], [Value]) VALUES (1, 'VoteUp', 1);
INSERT INTO [dbo].[ReputationActionType] ([ActionTypeId], [Name], [Value]) VALUES (2, 'VoteDown', -1);

CREATE TABLE [dbo].[ReputationAction] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PostGuid] UNIQUEIDENTIFIER NOT NULL,
    [BlogGuid] UNIQUEIDENTIFIER NULL,
    [ActionTypeId] INT NOT NULL,
    [UserGuid] UNIQUEIDENTIFIER NOT NULL,
    [IpAddress] NVARCHAR(25) NULL
);

CREATE TABLE [dbo].[SubmittedBlogUrl] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SubmittedByUserGuid] UNIQUEIDENTIFIER NULL,
    [SubmittedOnUtc] DATETIME NULL,
    [IpAddress] NVARCHAR(20) NULL,
    [Status] INT NULL,
    [BlogUrl] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[User] (
    [UserId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserGuid] UNIQUEIDENTIFIER NOT NULL UNIQUE,
    [RegisteredUtc] DATETIME NULL,
    [UserName] NVARCHAR(50) NULL,
    [Password] NVARCHAR(50) NULL,
    [Email] NVARCHAR(100) NULL,
    [TrackingGuid] UNIQUEIDENTIFIER NULL
);
GO

CREATE PROCEDURE [dbo].[User_Insert]
    @UserGuid UNIQUEIDENTIFIER,
    @RegisteredUtc DATETIME,
    @UserName NVARCHAR(50),
    @Password NVARCHAR(50),
    @Email NVARCHAR(100),
    @TrackingGuid UNIQUEIDENTIFIER,
    @NewUserId INT OUTPUT
AS
BEGIN
    INSERT INTO [dbo].[User] ([UserGuid], [RegisteredUtc], [UserName], [Password], [Email], [TrackingGuid])
    VALUES (@UserGuid, @RegisteredUtc, @UserName, @Password, @Email, @TrackingGuid);
    SET @NewUserId = SCOPE_IDENTITY();
END
GO
