-- Small sample: the first Tokaido post towns (sections 1-3), and towns with no section between them
-- (4-5, 5-6 and 54-55) so that "no road section" can be tested. Coordinates are approximate.
SET NAMES utf8mb4;
USE xsvx1019711_obtanix;

INSERT INTO tkd_v1_postTown (id, name, latitude, longitude) VALUES
	(1, '日本橋', 35.6840, 139.7744),
	(2, '品川', 35.6197, 139.7397),
	(3, '川崎', 35.5311, 139.7029),
	(4, '神奈川', 35.4740, 139.6290),
	(5, '保土ケ谷', 35.4460, 139.5960),
	(6, '戸塚', 35.3990, 139.5350),
	(54, '大津', 35.0075, 135.8650),
	(55, '三条大橋', 35.0090, 135.7720);

-- fromPostTownId < toPostTownId; the box is the two towns plus about 0.01 degrees.
INSERT INTO tkd_v1_roadSection (id, fromPostTownId, toPostTownId, minLatitude, minLongitude, maxLatitude, maxLongitude) VALUES
	(1, 1, 2, 35.6097, 139.7297, 35.6940, 139.7844),
	(2, 2, 3, 35.5211, 139.6929, 35.6297, 139.7497),
	(3, 3, 4, 35.4640, 139.6190, 35.5411, 139.7129);

INSERT INTO tkd_v1_spot (id, roadSectionId, latitude, longitude, name1, name2, summary, url, modelFlag, modelAngle, address, priority) VALUES
	(1, 1, 35.6838, 139.7745, '日本橋', 'にほんばし', '五街道の起点。東海道はここから京都の三条大橋へ向かう。', 'https://www.example.jp/tokaido/spots/1', 1, 90, '東京都中央区日本橋1丁目', 1.0),
	(2, 1, 35.6391, 139.7402, '高輪大木戸跡', 'たかなわおおきどあと', '江戸の南の入口に築かれた石垣が残る。', NULL, 0, 0, '東京都港区高輪2丁目', 0.5),
	(3, 1, 35.6383, 139.7398, '泉岳寺', 'せんがくじ', '赤穂義士の墓所がある寺。', 'https://www.example.jp/tokaido/spots/3', 1, 180, '東京都港区高輪2丁目11-1', 0.8),
	(4, 2, 35.6170, 139.7415, '品川寺', 'ほんせんじ', '江戸六地蔵の第一番、銅造地蔵菩薩坐像がある。', 'https://www.example.jp/tokaido/spots/4', 0, 0, '東京都品川区南品川3丁目5-17', 0.6),
	(5, 2, 35.5906, 139.7418, '鈴ヶ森刑場跡', 'すずがもりけいじょうあと', '江戸時代の刑場の跡。', 'https://www.example.jp/tokaido/spots/5', 1, 45, '東京都品川区南大井2丁目5-6', 0.7),
	(6, 2, 35.5395, 139.7075, '六郷の渡し跡', 'ろくごうのわたしあと', '多摩川を舟で渡った渡し場の跡。', NULL, 0, 0, '東京都大田区仲六郷4丁目', 0.4),
	(7, 3, 35.5317, 139.7017, '田中本陣跡', 'たなかほんじんあと', '川崎宿の本陣の一つがあった所。', NULL, 0, 0, '神奈川県川崎市川崎区本町1丁目', 0.5),
	(8, 3, 35.5065, 139.6775, '鶴見橋', 'つるみばし', '鶴見川に架かる橋。', 'https://www.example.jp/tokaido/spots/8', 1, 270, '神奈川県横浜市鶴見区鶴見中央', 0.6),
	(9, 3, 35.4745, 139.6240, '神奈川台関門跡', 'かながわだいかんもんあと', '開港後に置かれた関門の跡。', NULL, 0, 0, '神奈川県横浜市神奈川区台町', 0.5);

INSERT INTO tkd_v1_spotPhone (spotId, roadSectionId, phoneNumber) VALUES
	(3, 1, '03-0000-0003'),
	(4, 2, '03-0000-0004'),
	(8, 3, '045-000-0008');

INSERT INTO tkd_v1_spotPicture (spotId, roadSectionId, pictureId, assetBundleName, assetName) VALUES
	(1, 1, 1, 'spot/pictures', 's1_p1'),
	(1, 1, 2, 'spot/pictures', 's1_p2'),
	(1, 1, 3, 'spot/pictures', 's1_p3'),
	(3, 1, 1, 'spot/pictures', 's3_p1'),
	(3, 1, 2, 'spot/pictures', 's3_p2'),
	(5, 2, 1, 'spot/pictures', 's5_p1'),
	(5, 2, 2, 'spot/pictures', 's5_p2');

INSERT INTO tkd_v1_spotDetailType (id, name) VALUES
	(1, '営業時間'),
	(2, '定休日'),
	(3, '入場料');

INSERT INTO tkd_v1_spotDetail (spotId, roadSectionId, spotDetailTypeId, value) VALUES
	(1, 1, 3, '無料'),
	(3, 1, 1, '7:00～18:00'),
	(3, 1, 2, 'なし'),
	(3, 1, 3, '境内無料'),
	(4, 2, 1, '9:00～17:00'),
	(4, 2, 2, 'なし'),
	(5, 2, 3, '無料');

INSERT INTO tkd_v1_fixedViewSpot (id, roadSectionId, name, summary, latitude, longitude) VALUES
	(1, 1, '日本橋', '日本橋の北詰から南を望む。', 35.6845, 139.7741),
	(2, 1, '八ツ山橋', '品川宿の入口。', 35.6213, 139.7400),
	(3, 2, '鈴ヶ森', '刑場跡から海側を望む。', 35.5906, 139.7418),
	(4, 3, '鶴見橋', '鶴見川の流れを望む。', 35.5065, 139.6775),
	(5, 3, '神奈川台', '台町の坂から港を望む。', 35.4745, 139.6240);

INSERT INTO tkd_v1_locationType (id, name, priority) VALUES
	(1, '宿場', 1.0),
	(2, '寺社', 0.6),
	(3, '川・橋', 0.4),
	(4, '地名', 0.2);

INSERT INTO tkd_v1_locationTypeFont (locationTypeId, fontSize, fontColor) VALUES
	(1, 32, '#FFFFFF'),
	(2, 24, '#FFD700'),
	(3, 20, '#87CEEB'),
	(4, 18, '#DDDDDD');

INSERT INTO tkd_v1_location (id, roadSectionId, locationTypeId, name, latitude, longitude) VALUES
	(1, 1, 1, '日本橋', 35.6840, 139.7744),
	(2, 1, 2, '泉岳寺', 35.6383, 139.7398),
	(3, 1, 4, '高輪', 35.6380, 139.7370),
	(4, 1, 1, '品川宿', 35.6197, 139.7397),
	(5, 2, 1, '品川宿', 35.6197, 139.7397),
	(6, 2, 2, '品川寺', 35.6170, 139.7415),
	(7, 2, 4, '大森', 35.5880, 139.7300),
	(8, 2, 3, '六郷川', 35.5380, 139.7080),
	(9, 2, 1, '川崎宿', 35.5311, 139.7029),
	(10, 3, 1, '川崎宿', 35.5311, 139.7029),
	(11, 3, 3, '鶴見川', 35.5065, 139.6775),
	(12, 3, 4, '生麦', 35.4950, 139.6650),
	(13, 3, 1, '神奈川宿', 35.4740, 139.6290);

-- The app's version is 1.0.0; no later version, so no update is asked for.
INSERT INTO tkd_v1_version (version, endOfSupportDate) VALUES
	('0.9.0', '2016-03-31'),
	('1.0.0', '2099-12-31');

-- type 1: show the news page.
INSERT INTO tkd_v1_notification (id, type) VALUES
	('News', 1);
