/* Keys that ReservePK hands out, per directory and key field. */
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0);
/* What the base is: the scale manager's system type and version (MPSettings.LocalDBMinVersion). */
INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', 'ScaleSystem'), ('VER', '4.13');
/* The mail settings MakeMailConfigFile reads (empty until set in the settings form). */
INSERT INTO SCALEMGRCONFIG (KEY, VALUE) VALUES ('SMTPSRV', ''), ('EMAILFROM', ''), ('EMAILTO', ''), ('EMAILMESSAGEREPEATTIME', '60');
/* The directories the parsers take (their update numbers: the pump's in DATASYNCDIRS, the parsers' in SCALEDIRS). */
INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES
	('ART', 0, 0, 0), ('ARTSDEPT', 0, 0, 0), ('PACK', 0, 0, 0), ('PACKPRC', 0, 0, 0), ('TARE', 0, 0, 0), ('STRINGS', 0, 0, 0),
	('STRPROPERTY', 0, 0, 0), ('PROPERTYGRP', 0, 0, 0), ('PRCLEVEL', 0, 0, 0), ('SAREA', 0, 0, 0), ('SDEPT', 0, 0, 0),
	('SCALEFIXEDKEYSMAP', 0, 0, 0) ON CONFLICT DO NOTHING;
INSERT INTO SCALEDIRS (DIRNAME, DIRUPDATENUM) VALUES
	('ART', 0), ('ARTSDEPT', 0), ('PACK', 0), ('PACKPRC', 0), ('TARE', 0), ('STRINGS', 0), ('STRPROPERTY', 0), ('PROPERTYGRP', 0),
	('PRCLEVEL', 0), ('SAREA', 0), ('SDEPT', 0), ('SCALEFIXEDKEYSMAP', 0);
