/* Keys that ReservePK hands out, per directory and key field. */
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0);
