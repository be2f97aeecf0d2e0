/* Keys that ReservePK hands out, per directory and key field. */
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0);
/* What the base is: the scale manager's system type and version (MPSettings.LocalDBMinVersion). */
INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', 'ScaleSystem'), ('VER', '4.13');
/* The mail settings MakeMailConfigFile reads (empty until set in the settings form). */
INSERT INTO SCALEMGRCONFIG (KEY, VALUE) VALUES ('SMTPSRV', ''), ('EMAILFROM', ''), ('EMAILTO', ''), ('EMAILMESSAGEREPEATTIME', '60');
/* Every other key MPSettings reads has its row (empty until set; the log keeps 30 days); the sales areas served: all.
   The values the code reads as they are: the pump's profile 1, its source an InterBase/Firebird base (one the settings
   form offers) sending in each cycle (Stream), no data source folder; SYNCFLAGS bits 1 sync (on), 2 pump, 4 mail; the parsers run periodically. */
INSERT INTO SCALEMGRCONFIG (KEY, VALUE) VALUES ('APPNAME', NULL), ('ARCDAYSTARTFROM', NULL), ('ARCLASTOPERTIME', NULL), ('ARCPERIODTYPE', NULL), ('ARCPERIODVAL', NULL), ('ARCSTARTATDAY', NULL), ('ARCSTARTATTIME', NULL), ('CLEARIGNOREDDIRS', NULL), ('COLLECTSCALESSTAT', NULL), ('DATAPUMPPROFILEID', '1'), ('FILELOGSIZE', NULL), ('LOCKPASSWORD', NULL), ('LOGDAYS', '30'), ('MAXDBCONN', NULL), ('PUMPCHANNELTYPE', NULL), ('PUMPDBLOGIN', NULL), ('PUMPDBNAME', NULL), ('PUMPDBPSW', NULL), ('PUMPDBSERVERLOCATION', NULL), ('PUMPDIRUPDATETYPE', NULL), ('PUMPDSLOCATION', ''), ('PUMPEXPORTTYPE', 'Stream'), ('PUMPMASK', NULL), ('PUMPSOURCETYPE', 'InterBase'), ('REWRITESCALES', NULL), ('SCALECOLUMNSPARAM', NULL), ('SCALEHALTRELOADCYCLES', NULL), ('SCALEMAILMESSAGEPATTERN', NULL), ('SCALEMAILRECEIVERS', NULL), ('SCALEMAILSENDER', NULL), ('SCALEMAILSENDPAUSE', NULL), ('SCALEMAILSENDPERIOD', NULL), ('SCALEMAILSUBJECT', NULL), ('SCALESENDTYPE', NULL), ('SENDSCALEMAILMESSAGE', NULL), ('SYNCFLAGS', '1'), ('SYNCSTARTTYPE', 'Periodic'), ('SYSID', NULL);
/* The pump's profile 1 (SyncConst.UserSyncProfileID): times in milliseconds, 0 packets = no limit. */
INSERT INTO PUMPPROFILE (PROFILEID, PROFILENAME) VALUES (1, 'Основной');
INSERT INTO DATAPUMPCONFIG (PROFILEID, KEY, VALUE) VALUES (1, 'PINGTIME', '30000'), (1, 'DATAQUANT', '1000'), (1, 'REPLYTIMEOUT', '30000'),
	(1, 'ERRORBLOCKINGTIME', '10000'), (1, 'NUMRECONNECT', '3'), (1, 'PACKETSINTERVAL', '0'), (1, 'DIRMAXPACKETS', '0');
INSERT INTO SAREACLIENTCONFIG (KEY, VALUE) VALUES ('SAREAID', '0');
/* The directories the parsers take (their update numbers: the pump's in DATASYNCDIRS, the parsers' in SCALEDIRS). */
INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES
	('ART', 0, 0, 0), ('ARTSDEPT', 0, 0, 0), ('PACK', 0, 0, 0), ('PACKPRC', 0, 0, 0), ('TARE', 0, 0, 0), ('STRINGS', 0, 0, 0),
	('STRPROPERTY', 0, 0, 0), ('PROPERTYGRP', 0, 0, 0), ('PRCLEVEL', 0, 0, 0), ('SAREA', 0, 0, 0), ('SDEPT', 0, 0, 0),
	('SCALEFIXEDKEYSMAP', 0, 0, 0) ON CONFLICT DO NOTHING;
INSERT INTO SCALEDIRS (DIRNAME, DIRUPDATENUM) VALUES
	('ART', 0), ('ARTSDEPT', 0), ('PACK', 0), ('PACKPRC', 0), ('TARE', 0), ('STRINGS', 0), ('STRPROPERTY', 0), ('PROPERTYGRP', 0),
	('PRCLEVEL', 0), ('SAREA', 0), ('SDEPT', 0), ('SCALEFIXEDKEYSMAP', 0);
