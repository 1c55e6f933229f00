-- Tables of src/Milero/DB/MasterDb.cs. Recreates the database from scratch.
DROP DATABASE IF EXISTS xsvx1019711_obtanix;
CREATE DATABASE xsvx1019711_obtanix CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
USE xsvx1019711_obtanix;

CREATE TABLE tkd_v1_postTown (
	id INT NOT NULL,
	name VARCHAR(64) NOT NULL,
	latitude DOUBLE NOT NULL,
	longitude DOUBLE NOT NULL,
	PRIMARY KEY (id)
);

-- fromPostTownId is the smaller town id (ClosestRoadSectionIdQuerySql joins on MIN/MAX).
CREATE TABLE tkd_v1_roadSection (
	id INT NOT NULL,
	fromPostTownId INT NOT NULL,
	toPostTownId INT NOT NULL,
	minLatitude DOUBLE NOT NULL,
	minLongitude DOUBLE NOT NULL,
	maxLatitude DOUBLE NOT NULL,
	maxLongitude DOUBLE NOT NULL,
	PRIMARY KEY (id),
	UNIQUE KEY (fromPostTownId, toPostTownId)
);

CREATE TABLE tkd_v1_spot (
	id INT NOT NULL,
	roadSectionId INT NOT NULL,
	latitude DOUBLE NOT NULL,
	longitude DOUBLE NOT NULL,
	name1 VARCHAR(128) NOT NULL,
	name2 VARCHAR(128) NULL,
	summary TEXT NULL,
	url VARCHAR(512) NULL,
	modelFlag INT NOT NULL DEFAULT 0,
	modelAngle INT NOT NULL DEFAULT 0,
	address VARCHAR(255) NULL,
	priority FLOAT NOT NULL DEFAULT 0,
	PRIMARY KEY (id, roadSectionId),
	KEY (roadSectionId)
);

CREATE TABLE tkd_v1_spotPhone (
	spotId INT NOT NULL,
	roadSectionId INT NOT NULL,
	phoneNumber VARCHAR(32) NOT NULL,
	PRIMARY KEY (spotId, roadSectionId)
);

CREATE TABLE tkd_v1_spotPicture (
	spotId INT NOT NULL,
	roadSectionId INT NOT NULL,
	pictureId INT NOT NULL,
	assetBundleName VARCHAR(128) NOT NULL,
	assetName VARCHAR(128) NOT NULL,
	PRIMARY KEY (spotId, roadSectionId, pictureId)
);

CREATE TABLE tkd_v1_spotDetailType (
	id INT NOT NULL,
	name VARCHAR(64) NOT NULL,
	PRIMARY KEY (id)
);

CREATE TABLE tkd_v1_spotDetail (
	spotId INT NOT NULL,
	roadSectionId INT NOT NULL,
	spotDetailTypeId INT NOT NULL,
	value TEXT NOT NULL,
	PRIMARY KEY (spotId, roadSectionId, spotDetailTypeId)
);

CREATE TABLE tkd_v1_fixedViewSpot (
	id INT NOT NULL,
	roadSectionId INT NOT NULL,
	name VARCHAR(128) NOT NULL,
	summary TEXT NULL,
	latitude DOUBLE NOT NULL,
	longitude DOUBLE NOT NULL,
	PRIMARY KEY (id),
	KEY (roadSectionId)
);

CREATE TABLE tkd_v1_locationType (
	id INT NOT NULL,
	name VARCHAR(64) NOT NULL,
	priority FLOAT NOT NULL,
	PRIMARY KEY (id)
);

-- One font row per location type.
CREATE TABLE tkd_v1_locationTypeFont (
	locationTypeId INT NOT NULL,
	fontSize INT NOT NULL,
	fontColor VARCHAR(9) NOT NULL,
	PRIMARY KEY (locationTypeId)
);

CREATE TABLE tkd_v1_location (
	id INT NOT NULL,
	roadSectionId INT NOT NULL,
	locationTypeId INT NOT NULL,
	name VARCHAR(128) NOT NULL,
	latitude DOUBLE NOT NULL,
	longitude DOUBLE NOT NULL,
	PRIMARY KEY (id),
	KEY (roadSectionId)
);

-- Versions are compared as strings, so keep one fixed format (e.g. 1.0.0).
CREATE TABLE tkd_v1_version (
	version VARCHAR(16) NOT NULL,
	endOfSupportDate DATE NOT NULL,
	PRIMARY KEY (version)
);

-- type: 0 do not show, 1 show (NotificationType).
CREATE TABLE tkd_v1_notification (
	id VARCHAR(32) NOT NULL,
	type INT NOT NULL,
	PRIMARY KEY (id)
);
