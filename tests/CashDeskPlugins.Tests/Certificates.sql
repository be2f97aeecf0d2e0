/* The certificate service's own tables, beside the web gate's in the MobileDataServer database: a certificate's
   nominal sum (kopecks), whether it is blocked and sold (044 sells it), its payments (an annulment is a negative one). One payment of a
   certificate per receipt and sign: the SQL plug-in runs a selecting function twice (schema, then rows), the second
   run returns the row the first one made. */
CREATE TABLE CERTIFICATE (
	CERTKEY varchar(64) NOT NULL PRIMARY KEY,
	CERTSUM integer NOT NULL,
	LOCKED smallint NOT NULL DEFAULT 0,
	SOLD smallint NOT NULL DEFAULT 1
);
CREATE TABLE CERTPAYMENT (
	PAYMENTID serial PRIMARY KEY,
	CERTKEY varchar(64) NOT NULL REFERENCES CERTIFICATE,
	PAYSUM integer NOT NULL,
	PAYTIME timestamp NOT NULL DEFAULT LOCALTIMESTAMP,
	SAREAID integer NOT NULL,
	CASHDESKID integer NOT NULL,
	SESSID integer NOT NULL,
	SRECNUM integer NOT NULL,
	UNIQUE (CERTKEY, SAREAID, CASHDESKID, SESSID, SRECNUM, PAYSUM)
);
INSERT INTO CERTIFICATE (CERTKEY, CERTSUM, LOCKED) VALUES ('CERT-A', 50000, 0), ('CERT-B', 100000, 0), ('CERT-C', 40000, 0),
	('CERT-X', 10000, 1);
INSERT INTO CERTIFICATE (CERTKEY, CERTSUM, LOCKED, SOLD) VALUES ('CERT-S', 150000, 0, 0), ('CERT-O', 20000, 0, 0);
