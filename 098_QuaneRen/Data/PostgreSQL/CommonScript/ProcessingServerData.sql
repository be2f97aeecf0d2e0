/* Keys that ReservePK hands out, per directory and key field. */
INSERT INTO PKHOLDER (PKTABLENAME, PKFIELDNAME, LASTPK) VALUES ('UNIT', 'UNITID', 0);
/* The processing center's own settings (PCSERVERCFG keys are SyncConst.PCServerCfg): system 1, the root center, its
   account service on port 7576, started with the service. */
INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES (37, '1'), (22, '1'), (25, '7576'), (36, '1');
