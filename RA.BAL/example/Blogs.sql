-- Example data for the SQL Server stand-in: two blogs whose feeds lie beside this script (paths from the
-- repository's root), and a few posts of the week of 2009-11-29 with their categories and scores.
INSERT INTO BlogProfile (BlogGuid, BlogName, BlogUrl, FeedUrl, AuthorName) VALUES
    ('6f1f2a4e-3a0b-4c1e-9a51-0c2d8f1e7a01', 'Ann''s Notes', 'http://127.0.0.1/ann', 'RA.BAL/example/ann.rss', 'Ann'),
    ('6f1f2a4e-3a0b-4c1e-9a51-0c2d8f1e7a02', 'Bob Writes', 'http://127.0.0.1/bob', 'RA.BAL/example/bob.atom', 'Bob');
INSERT INTO BlogPost (PostGuid, PostedUtc, BlogGuid, PostUrl, PostTitle, PostSummary, AuthorName) VALUES
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f01', '2009-11-30 09:00:00', '6f1f2a4e-3a0b-4c1e-9a51-0c2d8f1e7a01', 'http://127.0.0.1/ann/hello', 'Hello again', 'Back to writing.', 'Ann'),
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f02', '2009-12-01 10:30:00', '6f1f2a4e-3a0b-4c1e-9a51-0c2d8f1e7a02', 'http://127.0.0.1/bob/mvc', 'Routing in MVC', 'Routes and defaults.', 'Bob'),
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f03', '2009-12-03 16:00:00', '6f1f2a4e-3a0b-4c1e-9a51-0c2d8f1e7a01', 'http://127.0.0.1/ann/tea', 'Tea notes', 'Green or black.', 'Ann');
INSERT INTO Category (CategoryGuid, CategoryName, CategoryKey) VALUES
    ('a3e4c2d1-5b6f-4e7a-8c9d-0e1f2a3b4c01', 'Life', 'Life'),
    ('a3e4c2d1-5b6f-4e7a-8c9d-0e1f2a3b4c02', 'ASP.NET', 'ASPNET');
INSERT INTO PostCategory (PostGuid, CategoryGuid) VALUES
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f01', 'a3e4c2d1-5b6f-4e7a-8c9d-0e1f2a3b4c01'),
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f02', 'a3e4c2d1-5b6f-4e7a-8c9d-0e1f2a3b4c02'),
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f03', 'a3e4c2d1-5b6f-4e7a-8c9d-0e1f2a3b4c01');
INSERT INTO BlogPostReputationScore (PostGuid, Score) VALUES
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f02', 3),
    ('0d5c1b7e-8f8e-4d5a-b6a1-5e9a3c2b1f03', 1);
