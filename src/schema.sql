-- The nine tables that DBContext maps; run on every start, so each is created only when missing.
CREATE TABLE IF NOT EXISTS "TaiKhoan" ("ID" int4 PRIMARY KEY, "MaKH" text, "RunningStatus" text, "TrangThai" text);
CREATE TABLE IF NOT EXISTS "JoinGroup_Master" ("ID_Master" int4 PRIMARY KEY, "MaKH" text, "TrangThai" text, "NgayTao" timestamp);
CREATE TABLE IF NOT EXISTS "JoinGroup_Detail" ("ID_Detail" int4 PRIMARY KEY, "ID_Master" int4 NOT NULL, "TrangThai" text, "NgayThaoTac" timestamp);
CREATE TABLE IF NOT EXISTS "PostToGroup_Master" ("ID_Master" int4 PRIMARY KEY, "MaKH" text, "TrangThai" text, "NgayTao" timestamp);
CREATE TABLE IF NOT EXISTS "PostToGroup_Detail" ("ID_Detail" int4 PRIMARY KEY, "ID_Master" int4 NOT NULL, "TrangThai" text, "NgayThaoTac" timestamp);
CREATE TABLE IF NOT EXISTS "CommentToPost_Master" ("ID_Master" int4 PRIMARY KEY, "MaKH" text, "TrangThai" text, "NgayTao" timestamp);
CREATE TABLE IF NOT EXISTS "CommentToPost_Detail" ("ID_Detail" int4 PRIMARY KEY, "ID_Master" int4 NOT NULL, "TrangThai" text, "NgayThaoTac" timestamp, "NoiDung_REP" text);
CREATE TABLE IF NOT EXISTS "SentMesFriend_Master" ("ID_Master" int4 PRIMARY KEY, "MaKH" text, "TrangThai" text, "NgayTao" timestamp);
CREATE TABLE IF NOT EXISTS "SentMesFriend_Detail" ("ID_Detail" int4 PRIMARY KEY, "ID_Master" int4 NOT NULL, "TrangThai" text, "NgayThaoTac" timestamp, "TenFBThaoTac" text);
