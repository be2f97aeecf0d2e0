/* Sync-profile editor (111 ProfileMaker) on Firebird 3: the tables it reads and writes. Names from SyncConst.
   Apply to a new database: isql-fb -user SYSDBA -password masterkey -i CreateShema.sql 127.0.0.1/30503:/path/profiles.fdb
   (after CREATE DATABASE '127.0.0.1/30503:/path/profiles.fdb' user 'SYSDBA' password 'masterkey' default character set UTF8;) */
/* The shops' sync profiles (SAMGRACTION) and the directory fields each one sends (SAMGRACTIONFIELDS). */
CREATE TABLE SAMGRACTION (
	ACTIONID integer NOT NULL PRIMARY KEY,
	ACTIONNAME varchar(100),
	ISACTIVE integer DEFAULT 1 NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE SAMGRACTIONFIELDS (
	ACTIONID integer NOT NULL,
	DIRNAME varchar(64) NOT NULL,
	FIELDNAME varchar(64) NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (ACTIONID, DIRNAME, FIELDNAME)
);
/* The pump's directories (PUMPDIR 1 received, SOURCETYPE 1 through the sales area manager) and the sync directories
   whose UPDATENUM the editor raises. */
CREATE TABLE DATAPUMPDIRS (
	DIRNAME varchar(64) NOT NULL,
	SOURCETYPE integer DEFAULT 0 NOT NULL,
	PUMPDIR integer DEFAULT 0 NOT NULL,
	PUMPPRIORITY integer DEFAULT 0 NOT NULL,
	PUMPUPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (DIRNAME, SOURCETYPE)
);
CREATE TABLE DATASYNCDIRS (
	DIRNAME varchar(64) NOT NULL PRIMARY KEY,
	SYNCDIR integer DEFAULT 0 NOT NULL,
	SYNCPRIORITY integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
/* The editor raises UPDATENUM of its two tables here (it updates the rows, it never adds them). */
INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('SAMGRACTION', 0, 0, 0);
INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('SAMGRACTIONFIELDS', 0, 0, 0);
COMMIT;
