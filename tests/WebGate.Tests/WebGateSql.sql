/* The test's own sales table, beside the web gate's and the SQL functions plug-in's tables that the MobileDataServer
   database gets from 098's shipped script. */
CREATE TABLE CLIENTSALES (
	CLIENTID integer NOT NULL,
	GROUPID integer NOT NULL,
	QTY integer NOT NULL
);
INSERT INTO CLIENTSALES VALUES (1, 10, 2), (1, 11, 5), (2, 10, 7);
