-- db_sop, customer ledger: advances and receipts of customers against their orders (custledger), confirmed by accounts.
CREATE TABLE custledger (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  userid BIGINT,
  customerid BIGINT,
  oaid BIGINT,
  accountid BIGINT,
  vtype VARCHAR(200),
  refid BIGINT,
  refno VARCHAR(200),
  dated DATE,
  amount DECIMAL(18,4),
  pytmode VARCHAR(200),
  instrument_no VARCHAR(200),
  instrument_date DATE,
  remarks TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  confirmed TINYINT(1) NOT NULL DEFAULT 0, confirmedby INT, confirmedon DATETIME);

DELIMITER //

-- Saves ledger rows (Insert; Update of unconfirmed rows by id). Each row needs a customer and an amount above 0, else id 0 and a message.
CREATE PROCEDURE pr_savecustledger(statementtype VARCHAR(20), coid INT, boid INT, userid INT, fyid INT, ledgerdata LONGTEXT)
BEGIN
  DECLARE v_id BIGINT;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF JSON_LENGTH(IFNULL(ledgerdata, '[]')) = 0 OR EXISTS (SELECT 1 FROM JSON_TABLE(ledgerdata, '$[*]' COLUMNS(customerid VARCHAR(20) PATH '$.customerid', amount VARCHAR(30) PATH '$.amount')) j
                WHERE NOT EXISTS (SELECT 1 FROM db_masters.party p WHERE p.id = j.customerid AND p.partytype = 'C') OR IFNULL(NULLIF(j.amount, ''), 0) <= 0) THEN
    SELECT 0 AS id, 'Customer and an amount above 0 are required' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM JSON_TABLE(ledgerdata, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id')) j
                LEFT JOIN custledger l ON l.id = j.id WHERE l.id IS NULL OR l.confirmed = 1) THEN
    SELECT 0 AS id, 'Ledger entry not found or already confirmed' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_ledger AS SELECT j.* FROM JSON_TABLE(IFNULL(ledgerdata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', coid VARCHAR(500) PATH '$.coid', boid VARCHAR(500) PATH '$.boid', fyid VARCHAR(500) PATH '$.fyid',
             userid VARCHAR(500) PATH '$.userid', customerid VARCHAR(500) PATH '$.customerid', oaid VARCHAR(500) PATH '$.oaid',
             accountid VARCHAR(500) PATH '$.accountid', vtype VARCHAR(500) PATH '$.vtype', refid VARCHAR(500) PATH '$.refid',
             refno VARCHAR(500) PATH '$.refno', dated VARCHAR(500) PATH '$.dated', amount VARCHAR(500) PATH '$.amount',
             pytmode VARCHAR(500) PATH '$.pytmode', instrument_no VARCHAR(500) PATH '$.instrument_no',
             instrument_date VARCHAR(500) PATH '$.instrument_date', remarks VARCHAR(500) PATH '$.remarks',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO custledger (coid, boid, fyid, userid, customerid, oaid, accountid, vtype, refid, refno, dated, amount, pytmode, instrument_no, instrument_date,
           remarks, createdby, createdon, modifiedby, modifiedon)
        SELECT coid, boid, fyid, userid, NULLIF(j.customerid, ''), NULLIF(j.oaid, ''), NULLIF(j.accountid, ''), j.vtype, NULLIF(j.refid, ''),
           j.refno, db_general.fn_todate(j.dated), NULLIF(j.amount, ''), j.pytmode, j.instrument_no, db_general.fn_todate(j.instrument_date),
           j.remarks, userid, NOW(), j.modifiedby, db_general.fn_todate(j.modifiedon)
          FROM tmp_ledger j;
      SET v_id = LAST_INSERT_ID();
      SELECT v_id AS id, 'Saved successfully' AS message;
    ELSE
      UPDATE custledger t JOIN tmp_ledger j ON t.id = j.id
         SET t.coid = t.coid, t.boid = t.boid, t.fyid = t.fyid, t.userid = t.userid, t.customerid = NULLIF(j.customerid, ''),
             t.oaid = NULLIF(j.oaid, ''), t.accountid = NULLIF(j.accountid, ''), t.vtype = j.vtype, t.refid = NULLIF(j.refid, ''),
             t.refno = j.refno, t.dated = db_general.fn_todate(j.dated), t.amount = NULLIF(j.amount, ''), t.pytmode = j.pytmode,
             t.instrument_no = j.instrument_no, t.instrument_date = db_general.fn_todate(j.instrument_date), t.remarks = j.remarks,
             t.createdby = t.createdby, t.createdon = t.createdon, t.modifiedby = userid, t.modifiedon = NOW();
      SELECT CAST(JSON_VALUE(ledgerdata, '$[0].id') AS UNSIGNED) AS id, 'Updated successfully' AS message;
    END IF;
    DROP TEMPORARY TABLE tmp_ledger;
  END IF;
END //

-- One ledger row with its customer and order, then the customer's orders with their amounts received (confirmed rows) so far.
CREATE PROCEDURE pr_getcustledgerdata(coid INT, boid INT, fyid INT, id BIGINT)
BEGIN
  SELECT l.id, l.coid, l.boid, l.fyid, l.userid, l.customerid, l.oaid, l.accountid, l.vtype, l.refid, l.refno, l.dated, l.amount, l.pytmode,
         l.instrument_no, l.instrument_date, l.remarks, l.createdby, l.createdon, l.modifiedby, l.modifiedon, l.confirmed, l.confirmedon, p.name AS customername, o.oano, a.name AS accountname
    FROM custledger l LEFT JOIN db_masters.party p ON p.id = l.customerid LEFT JOIN customerorder o ON o.id = l.oaid
    LEFT JOIN db_accounts.accountheads a ON a.id = l.accountid WHERE l.id = id;
  SELECT o.id AS oaid, o.oano, o.oadate, o.orderamt,
         (SELECT IFNULL(SUM(x.amount), 0) FROM custledger x WHERE x.oaid = o.id AND x.confirmed = 1) AS received,
         o.orderamt - (SELECT IFNULL(SUM(x.amount), 0) FROM custledger x WHERE x.oaid = o.id AND x.confirmed = 1) AS balance
    FROM customerorder o WHERE o.customerid = (SELECT l.customerid FROM custledger l WHERE l.id = id) ORDER BY o.id;
END //

-- The look-ups of the ledger screen: customers, their orders with amount and confirmed receipts, account heads.
CREATE PROCEDURE pr_commonapicustledger(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT p.id, p.name, p.gstin FROM db_masters.party p WHERE p.partytype = 'C' AND p.isactive = 1 ORDER BY p.name;
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.orderamt,
         (SELECT IFNULL(SUM(x.amount), 0) FROM custledger x WHERE x.oaid = o.id AND x.confirmed = 1) AS received
    FROM customerorder o WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) ORDER BY o.id;
  SELECT a.id, a.name FROM db_accounts.accountheads a ORDER BY a.name;
END //

-- Accounts confirms the ledger rows whose ids are listed (comma-separated) in checkbyacct; passtype 'R' takes confirmation back.
CREATE PROCEDURE pr_confirmcustledgerforsale(coid INT, boid INT, userid INT, menuid INT, passtype CHAR(1), checkbyacct VARCHAR(4000))
BEGIN
  DECLARE v_n INT;
  UPDATE custledger l SET l.confirmed = IF(passtype = 'R', 0, 1), l.confirmedby = userid, l.confirmedon = NOW()
   WHERE FIND_IN_SET(l.id, REPLACE(IFNULL(checkbyacct, ''), ' ', '')) > 0 AND l.confirmed = IF(passtype = 'R', 1, 0);
  SET v_n = ROW_COUNT();
  SELECT v_n AS id, IF(v_n = 0, 'Nothing to confirm', IF(passtype = 'R', 'Taken back', 'Confirmed successfully')) AS message;
END //

-- A page of ledger rows for the two lists below (onlyconfirmed, when given, 0 or 1; requestedid, when given, the one row), then the count.
CREATE PROCEDURE pr_custledgerpage(PageNumber INT, PageSize INT, coid INT, fyid INT, sortorder VARCHAR(10), search VARCHAR(200), type CHAR(1),
  fromdate VARCHAR(30), todate VARCHAR(30), onlyconfirmed TINYINT, requestedid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS l.id, l.dated, l.customerid, p.name AS customername, l.oaid, o.oano, l.vtype, l.refno, l.amount, l.pytmode,
         l.instrument_no, l.instrument_date, l.remarks, l.confirmed, l.confirmedon
    FROM custledger l LEFT JOIN db_masters.party p ON p.id = l.customerid LEFT JOIN customerorder o ON o.id = l.oaid
   WHERE (onlyconfirmed IS NULL OR l.confirmed = onlyconfirmed) AND (IFNULL(requestedid, 0) = 0 OR l.id = requestedid)
     AND (IFNULL(coid, 0) = 0 OR l.coid = coid) AND (IFNULL(fyid, 0) = 0 OR l.fyid = fyid)
     AND (IFNULL(type, '') = '' OR l.vtype = type) AND (IFNULL(fromdate, '') = '' OR l.dated >= db_general.fn_todate(fromdate))
     AND (IFNULL(todate, '') = '' OR l.dated <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR l.refno LIKE CONCAT('%', search, '%') OR o.oano LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', l.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', l.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of ledger rows (type filters vtype; dates on dated), then the count.
CREATE PROCEDURE pr_getcustledgerlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, custtype CHAR(1),
  sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), type CHAR(1),
  fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  CALL pr_custledgerpage(PageNumber, PageSize, coid, fyid, sortorder, search, type, fromdate, todate, NULL, NULL);
END //

-- Rows waiting for accounts (passtype 'P') or confirmed ones (any other passtype), then the count.
CREATE PROCEDURE pr_getcustledgerconfirmedpendinglist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, menuid INT,
  custtype CHAR(1), passtype CHAR(1), requestedid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), search VARCHAR(200), type CHAR(1), fromdate VARCHAR(30),
  todate VARCHAR(30))
BEGIN
  CALL pr_custledgerpage(PageNumber, PageSize, coid, fyid, sortorder, search, type, fromdate, todate, IF(passtype = 'P', 0, 1), requestedid);
END //

DELIMITER ;
