/* The till's local database on PostgreSQL: the tables and columns of Data/Firebird/CashDesk/CreateShema.sql
   (see the comments there). SEQ of SYSLOG/DATASYNCLOG is serial, as the provider's inserts leave it out.
   Statements end with ';'. Run it in a database made for the till (see the README). */

/* System tables of every database: names from SyncConst and DBConst.PkHolder. */
CREATE TABLE SYSLOG (
	SEQ serial PRIMARY KEY,
	SYSTEMID integer NOT NULL,
	SAREAID integer NOT NULL,
	CASHIERID integer NOT NULL,
	EVENTTIME varchar(14) NOT NULL,
	EVENTCODE integer NOT NULL,
	EVENTDATA varchar(1024),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE DATASYNCLOG (
	SEQ serial PRIMARY KEY,
	SYSTEMID integer NOT NULL,
	EVENTTIME varchar(14) NOT NULL,
	SYNCACTION integer NOT NULL,
	EVENTDATA varchar(1024)
);
CREATE TABLE PKHOLDER (
	PKTABLENAME varchar(64) NOT NULL,
	PKFIELDNAME varchar(64) NOT NULL,
	LASTPK integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (PKTABLENAME, PKFIELDNAME)
);

/* DBUpdater.GetBaseSystemType / GetBaseVersion: the database belongs to the cash desk (SystemType.CashDesk),
   version "hi.low" (Const.LocalDBMinVersion). */
CREATE TABLE MPDBINFO (
	INFOKEY varchar(32) NOT NULL PRIMARY KEY,
	INFOVAL varchar(255)
);
INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', 'CashDesk');
INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('VER', '4.0');

/* Local cash profiles (LocalDbConst): the till's own settings, not synchronized. One is current (ISCURRENT = 1);
   CASHPROFILEID names its online profile, GUINAME the user interface (IUserInterface.GUIName). */
CREATE TABLE LOCALPROFILE (
	PROFILEID integer NOT NULL PRIMARY KEY,
	PROFILENAME varchar(255),
	ISCURRENT integer DEFAULT 0 NOT NULL,
	SAREAID integer DEFAULT 0 NOT NULL,
	CASHDESKID integer DEFAULT 0 NOT NULL,
	CASHDESKEXTID integer DEFAULT 0 NOT NULL,
	CASHDESKNAME varchar(255),
	DATASERVERPATH varchar(255),
	CASHPROFILEID integer,
	GUINAME varchar(255),
	SELFSERVICEHALLID integer DEFAULT 0 NOT NULL,
	SELFSERVICEPLACEID integer DEFAULT 0 NOT NULL,
	TRAININGMODE integer DEFAULT 0 NOT NULL,
	SHUTDOWNCOMP integer DEFAULT 0 NOT NULL,
	ASEXPLORER integer DEFAULT 0 NOT NULL
);
/* Devices of a local profile: DEVICETYPE is QuaneRen.Devices.DeviceType, DEVICENAME the driver's name,
   the port is PortType, number and address (a device path or a network address). */
CREATE TABLE LOCALDEVICE (
	PROFILEID integer NOT NULL,
	DEVICEID integer NOT NULL,
	DEVICETYPE integer NOT NULL,
	DEVICENAME varchar(255) NOT NULL,
	PORTTYPE integer DEFAULT 0 NOT NULL,
	PORTNUMBER integer DEFAULT 0 NOT NULL,
	PORTADDRESS varchar(255),
	PRIMARY KEY (PROFILEID, DEVICEID)
);
/* The driver's parameters of a device, by the parameter's key (the value as Parameter.ToString() gives it). */
CREATE TABLE LOCALDEVICEPARAM (
	PROFILEID integer NOT NULL,
	DEVICEID integer NOT NULL,
	PARAMKEY integer NOT NULL,
	PARAMVALUE varchar(1024),
	PRIMARY KEY (PROFILEID, DEVICEID, PARAMKEY)
);
/* The devices of the till's subsystems (SUBSYSTEM is Const.Subsystems: 1 printer, 2 caster, 5 scale,
   6 customer display, 7 pinpad ...). */
CREATE TABLE LOCALSUBSYSTEM (
	PROFILEID integer NOT NULL,
	SUBSYSTEM integer NOT NULL,
	DEVICEID integer NOT NULL,
	PRIMARY KEY (PROFILEID, SUBSYSTEM, DEVICEID)
);

/* Online cash profiles and their parameters, with the DataServer's columns: keys are CashPvg (integer
   values, 1 = yes) and CashSPvg (strings). */
CREATE TABLE CASHPROFILE (
	CASHPROFILEID integer NOT NULL PRIMARY KEY,
	CASHPROFILENAME varchar(255),
	SYSLOGPROFILEID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE CASHPROFILEPVG (
	CASHPROFILEID integer NOT NULL,
	CASHPROFILEPVGKEY integer NOT NULL,
	CASHPROFILEPVGVALUE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHPROFILEID, CASHPROFILEPVGKEY)
);
CREATE TABLE CASHPROFILESPVG (
	CASHPROFILEID integer NOT NULL,
	CASHPROFILESPVGKEY integer NOT NULL,
	CASHPROFILESPVGVALUE varchar(4000),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHPROFILEID, CASHPROFILESPVGKEY)
);

CREATE TABLE CASHPROFILEBPVG (
	CASHPROFILEID integer NOT NULL,
	CASHPROFILEBPVGKEY integer NOT NULL,
	CASHPROFILEBPVGVALUE bytea,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHPROFILEID, CASHPROFILEBPVGKEY)
);
/* The online profile's hot keys, as the SA manager's cash profile editor writes them: CASHPROFILEKEYKEY is FastKeys,
   CASHPROFILEKEYVALUE the key's code (System.Windows.Forms.Keys). */
CREATE TABLE CASHPROFILEKEY (
	CASHPROFILEID integer NOT NULL,
	CASHPROFILEKEYKEY integer NOT NULL,
	CASHPROFILEKEYVALUE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHPROFILEID, CASHPROFILEKEYKEY)
);

/* Cashiers, their groups and the groups' permissions (CASHIERPVGKEY is CashierPermissions, value 1 = allowed), and
   the sales areas a cashier under area control may work in; DataServer columns. CASHIERKEY is the cashier's
   password, read as text by 019's CashierMapper. */
CREATE TABLE CASHIERGRP (
	CASHIERGRPDISABLED integer,
	CASHIERGRPID integer NOT NULL PRIMARY KEY,
	CASHIERGRPNAME varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE CASHIER (
	CASHIERDISABLED integer,
	CASHIERGRPID integer,
	CASHIERID integer NOT NULL PRIMARY KEY,
	CASHIERKEY varchar(64),
	CASHIERNAME varchar(255),
	CASHIERSAREACONTROL integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE CASHIERPVG (
	CASHIERGRPID integer NOT NULL,
	CASHIERPVGKEY integer NOT NULL,
	CASHIERPVGVALUE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHIERGRPID, CASHIERPVGKEY)
);
CREATE TABLE SAREACASHIER (
	CASHIERID integer NOT NULL,
	SAREAID integer NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (CASHIERID, SAREAID)
);

/* The directories a sale reads (098's DataServer columns): articles, their packs with barcodes (EXBARC), the packs'
   number and string properties (NUMPROPERTY/NUMBERS, STRPROPERTY/STRINGS by PROPERTYGRPID) and prices by price level, discounts and offers (DISC, named by ART.OFFERID); and what a sale writes: the till's work days and
   sessions, the receipt lines (SALES: one row per line, SALESNUM the receipt, SALESTAG the line) and the receipt's
   extra data (SALESEXT, keys SalesExtKeys). Money in kopecks (minor units), quantities in pieces or kg. */
CREATE TABLE ART (
	ARTCODE integer,
	ARTID integer NOT NULL PRIMARY KEY,
	ARTNAME varchar(255),
	ARTSNAME varchar(255),
	GRPID integer,
	OFFERID integer,
	TAXGRPID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE PACK (
	ARTID integer,
	BARCID integer,
	ISDEFAULT integer,
	PACKDTYPE integer,
	PACKID integer NOT NULL PRIMARY KEY,
	PACKNAME varchar(255),
	PACKQUANT integer,
	PACKSHELFLIFE integer,
	PROPERTYGRPID integer,
	QUANTMASK integer,
	TAREID integer,
	UNITID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE EXBARC (
	EXBARCBODY varchar(255),
	EXBARCID integer NOT NULL PRIMARY KEY,
	EXBARCTYPE varchar(255),
	PACKID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE NUMPROPERTY (
	NUMBERID integer,
	NUMPROPERTYKEY integer NOT NULL,
	PROPERTYGRPID integer NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (PROPERTYGRPID, NUMPROPERTYKEY)
);
CREATE TABLE NUMBERS (
	NUMBERID integer NOT NULL PRIMARY KEY,
	NUMBERNAME varchar(255),
	NUMBERVALUE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE STRPROPERTY (
	PROPERTYGRPID integer NOT NULL,
	STRINGID integer,
	STRPROPERTYKEY integer NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (PROPERTYGRPID, STRPROPERTYKEY)
);
CREATE TABLE STRINGS (
	STRINGID integer NOT NULL PRIMARY KEY,
	STRINGNAME varchar(255),
	STRINGVALUE varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE PACKPRC (
	PACKBONUSMINPRICE numeric(15,2),
	PACKEXTMINPRICE numeric(15,2),
	PACKID integer NOT NULL,
	PACKMINPRICE numeric(15,2),
	PACKPRICE numeric(15,2),
	PRCLEVELID integer NOT NULL,
	TRFSCHEMEID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (PACKID, PRCLEVELID)
);
CREATE TABLE DISC (
	DISCCOND varchar(255),
	DISCDATE varchar(255),
	DISCID integer NOT NULL PRIMARY KEY,
	DISCMANUALINP integer,
	DISCNAME varchar(255),
	DISCTIME varchar(255),
	DISCVAL varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE WORKDAY (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	WORKDAYID integer NOT NULL,
	WORKDAYSTART varchar(14),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, WORKDAYID)
);
CREATE TABLE SESS (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	SESSID integer NOT NULL,
	SESSSTART varchar(14),
	WORKDAYID integer,
	CASHIERID integer,
	SESSCASHINIT numeric(15,2),
	SESSCASHIN numeric(15,2),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, SESSID)
);
CREATE TABLE SALES (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	SESSID integer NOT NULL,
	SALESNUM integer NOT NULL,
	SALESTAG integer NOT NULL,
	SALESCODE integer,
	PACKID integer,
	SALESCOUNT numeric(15,3),
	SALESPRICE numeric(15,2),
	SALESSUM numeric(15,2),
	SALESDISC numeric(15,2),
	SALESTIME varchar(14),
	SALESCANC integer,
	SALESREFUND integer,
	CASHIERID integer,
	SALESPOS integer DEFAULT 0 NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS)
);
CREATE TABLE SALESEXT (
	SALESEXTKEY integer NOT NULL,
	SALESEXTVALUE varchar(255),
	SALESNUM integer NOT NULL,
	SAREAID integer NOT NULL,
	SESSID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESEXTKEY)
);

/* Processing cash desk (270): the close of a work day and of a session (SyncConst WORKDAYEND, SESSEND), the
   session's cash-in sums, Z reports (ZREP), cash in/out (CASHIO), the till's number counters (CASHREQ, REQKEY =
   CashReqKey), the receipt's system articles (RPARTDIR) and the slots keeping unfinished action documents (CASHSLOT);
   a local profile may start the till in place of the shell (LOCALPROFILE.ASEXPLORER); SESS holds the cash-in sums.
   LOCALSUBSYSTEM holds its subsystems from 101 on (DeviceSubsystems). */
CREATE TABLE WORKDAYEND (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	WORKDAYID integer NOT NULL,
	WORKDAYEND varchar(14),
	CASHIERID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, WORKDAYID)
);
CREATE TABLE SESSEND (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	SESSID integer NOT NULL,
	SESSEND varchar(14),
	CASHIERID integer,
	SESSCASHOUT numeric(15,2),
	SESSCASHREST numeric(15,2),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, SESSID)
);
CREATE TABLE ZREP (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	WORKDAYID integer NOT NULL,
	ZREPTIME varchar(14) NOT NULL,
	CASHIERID integer,
	ZREPFISCNUM varchar(40),
	ZREPFPSN varchar(40),
	ZREPSALES varchar(255),
	ZREPREFS varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, WORKDAYID, ZREPTIME)
);
CREATE TABLE CASHIO (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	SESSID integer NOT NULL,
	CASHIOTIME varchar(14) NOT NULL,
	CASHIOSUM numeric(15,2),
	CASHIERID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, SESSID, CASHIOTIME)
);
CREATE TABLE CASHREQ (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	REQKEY integer NOT NULL,
	REQVALUE integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, REQKEY)
);
CREATE TABLE RPARTDIR (
	ARTKEY varchar(64) NOT NULL,
	ARTNUM integer NOT NULL,
	PRIMARY KEY (ARTKEY)
);
CREATE TABLE CASHSLOT (
	SLOTNUM integer NOT NULL,
	SLOTDATA bytea,
	PRIMARY KEY (SLOTNUM)
);
/* The packs' units (056's PackGateway reads them with the packs of an article). */
CREATE TABLE UNIT (
	UNITID integer NOT NULL PRIMARY KEY,
	UNITNAME varchar(40),
	UNITFULLNAME varchar(100),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);

/* What the software-register drivers' reports (099 PrinterDbManager, for 064/065) read from the till's tables: a
   receipt's lines are SALESTAG 0 (1 payments, 2 the receipt), numbered by SALESPOS within the receipt; SALESBARC the
   line's barcode, SALESTYPE the quantity's kind (1 pieces, 0 weight), PACKCOUNT what the count is divided by for
   weight goods, FRECNUM the register's receipt number ('0' not printed), SRECNUM the till's own; CASHIOINP the cash
   movement's kind (0 out, 1 in, 2 and 3 the department refunds); the cashier of a work day; ZREPID of a Z report.
   The report counters (REPORTINFO: REPORTNUMBER of 099, REPORTNUMBERFIX of the bank terminals 039/002) and the
   cancelled orders (ORDERCANCELINFO) of 099; the sales areas (SAREA), which 047's BKSCERTTRANSACTION refers to. */
ALTER TABLE SALES ADD SALESBARC varchar(255);
ALTER TABLE SALES ADD SALESTYPE integer;
ALTER TABLE SALES ADD PACKCOUNT integer;
ALTER TABLE SALES ADD FRECNUM varchar(40) DEFAULT '0';
ALTER TABLE SALES ADD SRECNUM integer DEFAULT 0;
ALTER TABLE CASHIO ADD CASHIOINP smallint;
ALTER TABLE WORKDAY ADD CASHIERID integer;
ALTER TABLE ZREP ADD ZREPID integer DEFAULT 0;
CREATE TABLE REPORTINFO (
	REPORTID integer NOT NULL,
	REPORTNUMBER integer DEFAULT 0 NOT NULL,
	REPORTNUMBERFIX integer DEFAULT 0 NOT NULL
);
CREATE TABLE ORDERCANCELINFO (
	ID integer NOT NULL,
	AMOUNT integer NOT NULL,
	NUM varchar(255) NOT NULL,
	TAB varchar(255) NOT NULL,
	PLACE varchar(255) NOT NULL
);
CREATE TABLE SAREA (
	SAREAID integer NOT NULL PRIMARY KEY,
	SAREANAME varchar(255),
	SAREAADDR varchar(255),
	FIRMID integer,
	CASHPROFILEID integer,
	CURRENCYID integer,
	PRCLEVELID integer,
	WAREHOUSEID integer,
	ASKPINCODE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
/* Messages of the till's message service (181 MessageCenter, 043's clients); the SA manager's message screens write them.
   MSGSUBCOND: a set of messages by name; MSGSUBCONDITEM: its messages in order, each a name, the condition
   its client parses (with the validity period in [] before it, 181 MessageParamBase) and the text (mask) shown.
   MSGSUB: a subscription: a client by its ClientId written as Guid.ToString() (e.g. bfc1aa53-2820-4e44-a185-d8834093db7f),
   an output subsystem (BottomLine, PaymentWindow, ReceiptPrint, ReceiptSecondaryPrint) and the set of messages it gives
   there. What a client gets for a subsystem (ICashDeskMessageClientParamLoader.LoadParameters):
   SELECT I.MSGCOND, I.MSGTEXT FROM MSGSUB S, MSGSUBCOND C, MSGSUBCONDITEM I WHERE S.MSGCLIENTID = :MSGCLIENTID
   AND S.MSGSUBSYSTEM = :MSGSUBSYSTEM AND S.DELFLAG = 0 AND C.MSGSUBCONDID = S.MSGSUBCONDID AND C.DELFLAG = 0
   AND I.MSGSUBCONDID = C.MSGSUBCONDID ORDER BY S.MSGSUBID, I.ITEMORDER */
CREATE TABLE MSGSUBCOND (
	MSGSUBCONDID integer NOT NULL PRIMARY KEY,
	MSGSUBCONDNAME varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE MSGSUBCONDITEM (
	MSGSUBCONDID integer NOT NULL,
	ITEMORDER integer NOT NULL,
	ITEMNAME varchar(255),
	MSGCOND varchar(1000),
	MSGTEXT varchar(1000),
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (MSGSUBCONDID, ITEMORDER)
);
CREATE TABLE MSGSUB (
	MSGSUBID integer NOT NULL PRIMARY KEY,
	MSGSUBNAME varchar(255),
	MSGCLIENTID varchar(40) NOT NULL,
	MSGSUBSYSTEM varchar(40) NOT NULL,
	MSGSUBCONDID integer NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);

/* The processing till (095-097): the firm and loyalty club of the sales area, from which 095's
   PCashProfileController.LoadExtParameters takes the base currency and the club's account types (019 FirmMapper,
   LoyaltyClubMapper); the client data, card and questionnaire requests it files for the server (056
   BackRequestGateway, ClientFormResultGateway: BACKREQUEST and CLNTFORMRESULT with their items, keys from PKHOLDER),
   as the server's scripts hold them. */
CREATE TABLE FIRM (
	FIRMID integer NOT NULL PRIMARY KEY,
	FIRMNAME varchar(255),
	FIRMADDR varchar(255),
	DOCPREFIX varchar(16),
	TAXIDENTNUM varchar(255),
	REGISTRYNUM varchar(255),
	PHONES varchar(255),
	MAILADDR varchar(255),
	CERTIFICATENUM varchar(255),
	CURRENCYID integer,
	LOYALTYCLUBID integer,
	ASKPINCODE integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE LOYALTYCLUB (
	LOYALTYCLUBID integer NOT NULL PRIMARY KEY,
	LOYALTYCLUBNAME varchar(255),
	CURRENCYID integer,
	ASKPINCODE integer,
	ACCUMACCOUNTTYPEID integer,
	BONUSACCOUNTTYPEID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE BACKREQUEST (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	REQUESTID integer NOT NULL,
	REQUESTTYPE integer DEFAULT 0 NOT NULL,
	REQUESTTIME varchar(14) NOT NULL,
	ITEMSCOUNT integer DEFAULT 0 NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, REQUESTID)
);
CREATE TABLE BACKREQUESTITEMS (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	REQUESTID integer NOT NULL,
	REQUESTKEY integer NOT NULL,
	REQUESTVAL varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, REQUESTID, REQUESTKEY)
);
CREATE TABLE CLNTFORMRESULT (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	CLNTFORMRESULTID integer NOT NULL,
	CLNTID integer NOT NULL,
	CLNTFORMID integer NOT NULL,
	FILLTIME varchar(14),
	ITEMSCOUNT integer DEFAULT 0 NOT NULL,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, CLNTFORMRESULTID)
);
CREATE TABLE CLNTFORMRESULTITEMS (
	SAREAID integer NOT NULL,
	SYSTEMID integer NOT NULL,
	CLNTFORMRESULTID integer NOT NULL,
	CLNTFORMITEMID integer NOT NULL,
	CLNTFORMITEMVAL varchar(255),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (SAREAID, SYSTEMID, CLNTFORMRESULTID, CLNTFORMITEMID)
);
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('BACKREQUEST', 'REQUESTID', 0);
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('CLNTFORMRESULT', 'CLNTFORMRESULTID', 0);

/* The sales area's departments and the articles' departments, as the data server syncs them to the till
   (166 SyncConst SDept, ArtSDept; DBConst.SDeptDirs: the ARTSDEPT rows of this sales area's departments): the till
   writes a receipt's department as SALESEXT 37, which the register reports (099) read. */
CREATE TABLE SDEPT (
	SDEPTID integer NOT NULL PRIMARY KEY,
	SAREAID integer,
	SDEPTNAME varchar(100),
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL
);
CREATE TABLE ARTSDEPT (
	ARTID integer NOT NULL,
	SDEPTID integer NOT NULL,
	KEYID integer,
	DELFLAG integer DEFAULT 0 NOT NULL,
	UPDATENUM integer DEFAULT 0 NOT NULL,
	PRIMARY KEY (ARTID, SDEPTID)
);
