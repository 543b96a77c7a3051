-- Brings a database file of an older version to the current schema (1.7) and records that version.
-- Run statement by statement, split on semicolons. Tables an older file already has are kept as they are.
CREATE TABLE IF NOT EXISTS "LibraryItem" ("Id" nvarchar NOT NULL, "Title" nvarchar NOT NULL, "Type" nvarchar NOT NULL, "Index" integer NOT NULL, "HasChildren" bit NOT NULL, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "Movie" ("Id" nvarchar NOT NULL, "Title" nvarchar, "Year" integer, "Rated" nvarchar, "Released" datetime, "Plot" nvarchar, "Poster" nvarchar, "Runtime" nvarchar, "Rating" decimal, "Votes" integer, "IMDBId" nvarchar, "CreateDate" datetime NOT NULL, "FullPath" nvarchar, "FileName" nvarchar, "Size" decimal, "SizeText" nvarchar, "PosterImage" blob, "Status" nvarchar, "PlayCount" integer NOT NULL, "WeightedRating" decimal, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "Music" ("Id" nvarchar NOT NULL, "FileName" nvarchar NOT NULL, "FullPath" nvarchar NOT NULL, "Title" nvarchar, "Artist" nvarchar, "Album" nvarchar, "Genre" nvarchar, "Composer" nvarchar, "Size" decimal, "SizeText" nvarchar, "Time" decimal, "TimeText" nvarchar, "Score" decimal NOT NULL, "TagStatus" nvarchar, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "Profile" ("Id" nvarchar NOT NULL, "Name" nvarchar NOT NULL, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "ProfileMusic" ("ProfileId" nvarchar NOT NULL, "MusicId" nvarchar NOT NULL, "Score" decimal NOT NULL, PRIMARY KEY ("ProfileId", "MusicId"));
CREATE TABLE IF NOT EXISTS "ProfileMovie" ("ProfileId" nvarchar NOT NULL, "MovieId" nvarchar NOT NULL, "Watched" bit NOT NULL, "Star" integer NOT NULL, "PlayCount" integer NOT NULL, "Unread" bit NOT NULL, "Recommendation" integer NOT NULL, "IsInWishList" bit NOT NULL, "LastPlayed" datetime, PRIMARY KEY ("ProfileId", "MovieId"));
CREATE TABLE IF NOT EXISTS "AlternativeLocation" ("Id" nvarchar NOT NULL, "MovieId" nvarchar NOT NULL, "Location" nvarchar NOT NULL, "Size" decimal, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "RecommendedMovie" ("Id" nvarchar NOT NULL, "QueryTitle" nvarchar NOT NULL, "RecommendedMovieTitle" nvarchar, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "ScannedDirectory" ("FullPath" nvarchar NOT NULL, "KeepEye" bit NOT NULL, "IsScanned" bit NOT NULL, "LastScanned" datetime, "IsAddedByUser" bit NOT NULL, "IsSystemFolder" bit NOT NULL, PRIMARY KEY ("FullPath"));
CREATE TABLE IF NOT EXISTS "DBUpdate" ("Id" nvarchar NOT NULL, "Version" nvarchar NOT NULL, "UpdateDate" datetime NOT NULL, PRIMARY KEY ("Id"));
CREATE TABLE IF NOT EXISTS "LibraryMovie" ("LibraryItemId" nvarchar NOT NULL, "MovieId" nvarchar NOT NULL, PRIMARY KEY ("LibraryItemId", "MovieId"));
CREATE TABLE IF NOT EXISTS "LibraryMusic" ("LibraryItemId" nvarchar NOT NULL, "MusicId" nvarchar NOT NULL, PRIMARY KEY ("LibraryItemId", "MusicId"));
CREATE TABLE IF NOT EXISTS "ParentChild" ("ChildId" nvarchar NOT NULL, "ParentId" nvarchar NOT NULL, PRIMARY KEY ("ChildId", "ParentId"));
INSERT INTO "DBUpdate" ("Id", "Version", "UpdateDate") VALUES ('1.7', '1.7', datetime('now'));
