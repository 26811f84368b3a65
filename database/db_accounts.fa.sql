-- db_accounts, finance and accounts: vouchers (the books, statements and trial balance read them), supplier payment
-- requirements and their cheques, year-opening balances, the purchase-service look-ups and the FA reports.

CREATE TABLE voucher (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, userid INT, voucherno BIGINT NOT NULL, rowno INT, voucherdate DATE NOT NULL,
  voucheramount DECIMAL(18,2) NOT NULL, vouchertype VARCHAR(10), vouchercategory VARCHAR(10), accountid INT NOT NULL, drcr CHAR(1) NOT NULL,
  narration VARCHAR(500), refid INT, isconfirm VARCHAR(5), trntype INT NOT NULL, cashbankid INT, totalamount DECIMAL(18,2), subtrntypeid INT,
  instno VARCHAR(50), remarks VARCHAR(500), instdate DATE, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- no job saves sub-categories of the voucher types (vouchertype ids of db_accounts.lookups.sql): seeded below
CREATE TABLE vouchersubcategory (id INT AUTO_INCREMENT PRIMARY KEY, trntypeid INT NOT NULL, name VARCHAR(100) NOT NULL);
INSERT INTO vouchersubcategory (trntypeid, name) VALUES (1, 'Supplier payment'), (1, 'Expense payment'), (2, 'Customer receipt'), (2, 'Other receipt'),
  (3, 'General journal'), (4, 'Cash to bank'), (4, 'Bank to cash'), (6, 'Purchase of services');
CREATE TABLE paymentrequirement (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, userid INT, reqno INT, reqdate DATE, accountid INT, currentbalance DECIMAL(18,2),
  amounttopay DECIMAL(18,2), bankacno VARCHAR(50), ifsc VARCHAR(20), bankid INT, remarks VARCHAR(500), paymenttype VARCHAR(20), poid VARCHAR(100),
  reqtime VARCHAR(20), status CHAR(1) NOT NULL DEFAULT 'P', passedamt DECIMAL(18,2), managementnotes VARCHAR(500), confirmedby INT, confirmedon DATETIME,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE chequeissued (
  id INT AUTO_INCREMENT PRIMARY KEY, reqid INT NOT NULL, chequeneft VARCHAR(20), tranamt DECIMAL(18,2), transdate DATE, bankacid INT, chequeno VARCHAR(50),
  nameoncheque VARCHAR(200), bankacno VARCHAR(50), ifsc VARCHAR(20), coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- Fills tmp_cb with the heads under a cash (type C), bank (B) or either (other) group, at any level.
CREATE PROCEDURE pr_fa_cashbankheads(type CHAR(1))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_cb;
  CREATE TEMPORARY TABLE tmp_cb AS
    WITH RECURSIVE cb AS (
      SELECT g.id FROM accountGroups g
       WHERE (IFNULL(type, '') <> 'B' AND g.name LIKE '%cash%') OR (IFNULL(type, '') <> 'C' AND g.name LIKE '%bank%')
      UNION
      SELECT g.id FROM accountGroups g JOIN cb c ON g.parentid = c.id)
    SELECT h.id FROM accountheads h WHERE h.groupid IN (SELECT c.id FROM cb c);
END //

-- The rows of one voucher (all rows carry its number, date and type). Insert gives it the next number of its type in the year when it has none;
-- Update replaces the rows of the voucher of that number; Delete removes them. Debits and credits that differ, or no rows, answer id 0.
CREATE PROCEDURE pr_savevoucher(voucher_tvp LONGTEXT, statementtype VARCHAR(20))
BEGIN
  DECLARE v_no BIGINT;
  DECLARE v_type INT;
  DECLARE v_co INT;
  DECLARE v_fy INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_v;
  CREATE TEMPORARY TABLE tmp_v AS
    SELECT NULLIF(j.COID, '') + 0 AS coid, NULLIF(j.BOID, '') + 0 AS boid, NULLIF(j.FYID, '') + 0 AS fyid, NULLIF(j.USERID, '') + 0 AS userid,
           NULLIF(j.VOUCHERNO, '') + 0 AS voucherno, NULLIF(j.ROWNO, '') + 0 AS rowno, db_general.fn_todate(j.VOUCHERDATE) AS voucherdate,
           IFNULL(NULLIF(j.VOUCHERAMOUNT, '') + 0, 0) AS voucheramount, j.VOUCHERTYPE AS vouchertype, j.VOUCHERCATEGORY AS vouchercategory,
           NULLIF(j.ACCOUNTID, '') + 0 AS accountid, LEFT(UPPER(j.DRCR), 1) AS drcr, j.NARRATION AS narration, NULLIF(j.REFID, '') + 0 AS refid,
           j.ISCONFIRM AS isconfirm, NULLIF(j.TRNTYPE, '') + 0 AS trntype, NULLIF(j.CASHBANKID, '') + 0 AS cashbankid,
           NULLIF(j.TOTALAMOUNT, '') + 0 AS totalamount, NULLIF(j.SUBTRNTYPEID, '') + 0 AS subtrntypeid, j.instno, j.remarks,
           db_general.fn_todate(j.instdate) AS instdate
      FROM JSON_TABLE(IFNULL(voucher_tvp, '[]'), '$[*]' COLUMNS(
           COID VARCHAR(20) PATH '$.COID', BOID VARCHAR(20) PATH '$.BOID', FYID VARCHAR(20) PATH '$.FYID', USERID VARCHAR(20) PATH '$.USERID',
           VOUCHERNO VARCHAR(20) PATH '$.VOUCHERNO', ROWNO VARCHAR(20) PATH '$.ROWNO', VOUCHERDATE VARCHAR(30) PATH '$.VOUCHERDATE',
           VOUCHERAMOUNT VARCHAR(30) PATH '$.VOUCHERAMOUNT', VOUCHERTYPE VARCHAR(10) PATH '$.VOUCHERTYPE',
           VOUCHERCATEGORY VARCHAR(10) PATH '$.VOUCHERCATEGORY', ACCOUNTID VARCHAR(20) PATH '$.ACCOUNTID', DRCR VARCHAR(5) PATH '$.DRCR',
           NARRATION VARCHAR(500) PATH '$.NARRATION', REFID VARCHAR(20) PATH '$.REFID', ISCONFIRM VARCHAR(5) PATH '$.ISCONFIRM',
           TRNTYPE VARCHAR(20) PATH '$.TRNTYPE', CASHBANKID VARCHAR(20) PATH '$.CASHBANKID', TOTALAMOUNT VARCHAR(30) PATH '$.TOTALAMOUNT',
           SUBTRNTYPEID VARCHAR(20) PATH '$.SUBTRNTYPEID', instno VARCHAR(50) PATH '$.instno', remarks VARCHAR(500) PATH '$.remarks',
           instdate VARCHAR(30) PATH '$.instdate')) j;
  SELECT MAX(t.voucherno), MAX(t.trntype), MAX(t.coid), MAX(t.fyid) INTO v_no, v_type, v_co, v_fy FROM tmp_v t;
  IF NOT EXISTS (SELECT 1 FROM tmp_v) OR v_type IS NULL THEN
    SELECT 0 AS id, 'A voucher type and at least one row are required' AS message;
  ELSEIF statementtype IN ('Update', 'Delete') AND NOT EXISTS (SELECT 1 FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type AND v.voucherno = v_no) THEN
    SELECT 0 AS id, 'Voucher not found' AS message;
  ELSEIF statementtype = 'Delete' THEN
    DELETE v FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type AND v.voucherno = v_no;
    SELECT v_no AS id, v_no AS voucherno, 'Deleted successfully' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', IFNULL(statementtype, '')) AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_v t LEFT JOIN accountheads h ON h.id = t.accountid WHERE h.id IS NULL OR t.drcr NOT IN ('D', 'C') OR t.voucherdate IS NULL) THEN
    SELECT 0 AS id, 'Every row needs an account head, D or C and the voucher date' AS message;
  ELSEIF (SELECT SUM(IF(t.drcr = 'D', t.voucheramount, -t.voucheramount)) FROM tmp_v t) <> 0 THEN
    SELECT 0 AS id, 'Debits and credits of the voucher differ' AS message;
  ELSE
    IF statementtype = 'Insert' AND IFNULL(v_no, 0) = 0 THEN
      SELECT IFNULL(MAX(v.voucherno), 0) + 1 INTO v_no FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type;
    ELSEIF statementtype = 'Insert' AND EXISTS (SELECT 1 FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type AND v.voucherno = v_no) THEN
      SET v_no = NULL;
    END IF;
    IF v_no IS NULL THEN
      SELECT 0 AS id, 'This voucher number is already used' AS message;
    ELSE
      DELETE v FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type AND v.voucherno = v_no;
      INSERT INTO voucher (coid, boid, fyid, userid, voucherno, rowno, voucherdate, voucheramount, vouchertype, vouchercategory, accountid, drcr, narration,
                           refid, isconfirm, trntype, cashbankid, totalamount, subtrntypeid, instno, remarks, instdate)
        SELECT t.coid, t.boid, t.fyid, t.userid, v_no, t.rowno, t.voucherdate, t.voucheramount, t.vouchertype, t.vouchercategory, t.accountid, t.drcr,
               t.narration, t.refid, t.isconfirm, v_type, t.cashbankid, t.totalamount, t.subtrntypeid, t.instno, t.remarks, t.instdate
          FROM tmp_v t ORDER BY t.rowno;
      SELECT MIN(v.id) AS id, v_no AS voucherno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message
        FROM voucher v WHERE v.coid <=> v_co AND v.fyid <=> v_fy AND v.trntype = v_type AND v.voucherno = v_no;
    END IF;
  END IF;
  DROP TEMPORARY TABLE tmp_v;
END //

-- The last number of the voucher type in the year and the next one.
CREATE PROCEDURE pr_getlastvoucherno(vouchertypeid INT, coid INT, boid INT, fyid INT, cashbankid INT)
BEGIN
  SELECT IFNULL(MAX(v.voucherno), 0) AS lastvoucherno, IFNULL(MAX(v.voucherno), 0) + 1 AS nextvoucherno
    FROM voucher v WHERE v.coid <=> coid AND v.fyid <=> fyid AND v.trntype = vouchertypeid;
END //

-- The rows of vouchers with their heads: those of voucher number voucherno (when given) or else of the date, of the type.
CREATE PROCEDURE pr_getcurrentvoucherdata(coid INT, boid INT, fyid INT, voucherno BIGINT, voucherdate DATE, trntypeid INT)
BEGIN
  SELECT v.id, v.voucherno, v.rowno, v.voucherdate, v.trntype, t.name AS vouchertypename, v.accountid, h.name AS accounthead, v.drcr, v.voucheramount,
         v.narration, v.cashbankid, v.subtrntypeid, v.instno, v.instdate, v.remarks
    FROM voucher v JOIN accountheads h ON h.id = v.accountid LEFT JOIN vouchertype t ON t.id = v.trntype
   WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND v.trntype = trntypeid
     AND IF(IFNULL(voucherno, 0) > 0, v.voucherno = voucherno, v.voucherdate = voucherdate)
   ORDER BY v.voucherno, v.rowno, v.id;
END //

-- One voucher for printing: its header (company, number, date, type, total), then its rows.
CREATE PROCEDURE pr_printvoucherdata(coid INT, boid INT, fyid INT, voucherno BIGINT, voucherdate DATE, trntypeid INT)
BEGIN
  SELECT c.name AS companyname, v.voucherno, MIN(v.voucherdate) AS voucherdate, t.name AS vouchertypename,
         SUM(IF(v.drcr = 'D', v.voucheramount, 0)) AS totalamount, MIN(v.narration) AS narration
    FROM voucher v LEFT JOIN vouchertype t ON t.id = v.trntype LEFT JOIN db_general.company c ON c.id = v.coid
   WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND v.trntype = trntypeid AND v.voucherno = voucherno
   GROUP BY c.name, v.voucherno, t.name;
  SELECT v.rowno, h.name AS accounthead, IF(v.drcr = 'D', v.voucheramount, NULL) AS debit, IF(v.drcr = 'C', v.voucheramount, NULL) AS credit,
         v.narration, v.instno, v.instdate
    FROM voucher v JOIN accountheads h ON h.id = v.accountid
   WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND v.trntype = trntypeid AND v.voucherno = voucherno
   ORDER BY v.rowno, v.id;
END //

-- The voucher register: a page of voucher rows (of the head and type when given, between the dates), then the total count.
CREATE PROCEDURE pr_getvoucherdata(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10), accountid BIGINT,
                                   fromdate DATETIME, todate DATETIME, trntypeid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS v.id, v.voucherno, v.voucherdate, v.trntype, t.name AS vouchertypename, v.accountid, h.name AS accounthead, v.drcr,
         v.voucheramount, v.narration
    FROM voucher v JOIN accountheads h ON h.id = v.accountid LEFT JOIN vouchertype t ON t.id = v.trntype
   WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND (IFNULL(accountid, 0) = 0 OR v.accountid = accountid)
     AND (IFNULL(trntypeid, 0) = 0 OR v.trntype = trntypeid) AND v.voucherdate BETWEEN IFNULL(DATE(fromdate), '1900-01-01') AND IFNULL(DATE(todate), '9999-12-31')
   ORDER BY IF(sortorder = 'desc', IF(sort = 'accounthead', h.name, CONCAT(v.voucherdate, LPAD(v.id, 10, '0'))), NULL) DESC,
            IF(sort = 'accounthead', h.name, CONCAT(v.voucherdate, LPAD(v.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The heads under cash and bank groups.
CREATE PROCEDURE pr_getCashBankAccounts(coid INT, boid INT)
BEGIN
  CALL pr_fa_cashbankheads(NULL);
  SELECT h.id, h.name AS accounthead, h.groupid, g.name AS groupname
    FROM accountheads h JOIN tmp_cb c ON c.id = h.id LEFT JOIN accountGroups g ON g.id = h.groupid
   WHERE IFNULL(coid, 0) = 0 OR h.coid = coid OR h.coid IS NULL
   ORDER BY h.name;
  DROP TEMPORARY TABLE tmp_cb;
END //

CREATE PROCEDURE pr_getvouchersubcategory(coid INT, boid INT, trntypeid INT)
BEGIN
  SELECT s.id, s.name, s.trntypeid FROM vouchersubcategory s WHERE IFNULL(trntypeid, 0) = 0 OR s.trntypeid = trntypeid ORDER BY s.id;
END //

-- The voucher categories are the voucher types.
CREATE PROCEDURE pr_vouchercategory()
BEGIN
  SELECT v.id, v.name, v.code FROM vouchertype v ORDER BY v.id;
END //

-- Statement of the heads in accountid (one id or a list), between the dates: the heads with their opening and closing balances (Dr > 0) and the
-- party of the head (actype S supplier, C customer, G other); their voucher rows with the running balance; the report header; and for every
-- voucher the rows of the other heads (oppositeacid: the head of the statement). vocherside D or C keeps only debits or credits, vochertype one
-- voucher type, narration LIKE. Paged callers (PageNumber) get the same.
CREATE PROCEDURE pr_getAccountStatement(PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(50), coid INT, boid INT, fyid INT,
                                        accountid VARCHAR(2000), fromdate DATE, todate DATE, vocherside VARCHAR(5), vochertype VARCHAR(20),
                                        narration VARCHAR(500))
BEGIN
  DECLARE v_from DATE DEFAULT IFNULL(fromdate, IFNULL((SELECT f.fromdate FROM db_general.financialyear f WHERE f.id = fyid), '1900-01-01'));
  DECLARE v_to DATE DEFAULT IFNULL(todate, '9999-12-31');
  DROP TEMPORARY TABLE IF EXISTS tmp_st, tmp_sh;
  CREATE TEMPORARY TABLE tmp_sh AS
    SELECT h.id, h.name AS accounthead, h.groupid, g.name AS groupname,
           h.openingbalance + IFNULL((SELECT SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) FROM voucher v
                                      WHERE v.accountid = h.id AND v.voucherdate < v_from AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)), 0) AS openingbalance,
           CAST(0 AS DECIMAL(18,2)) AS closingbalance, 0 AS minrowno
      FROM accountheads h LEFT JOIN accountGroups g ON g.id = h.groupid
     WHERE FIND_IN_SET(h.id, REPLACE(accountid, ' ', '')) > 0;
  CREATE TEMPORARY TABLE tmp_st AS
    SELECT v.id, CONCAT(v.trntype, '-', v.voucherno) AS vno, v.voucherdate AS vdate, v.narration,
           IF(v.drcr = 'D', v.voucheramount, 0) AS dramount, IF(v.drcr = 'C', v.voucheramount, 0) AS cramount, v.accountid,
           s.openingbalance + SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) OVER (PARTITION BY v.accountid ORDER BY v.voucherdate, v.id) AS rowtotal,
           v.trntype, v.voucherno, v.voucherdate, v.fyid
      FROM voucher v JOIN tmp_sh s ON s.id = v.accountid
     WHERE v.voucherdate BETWEEN v_from AND v_to AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)
       AND (IFNULL(vocherside, 'b') NOT IN ('d', 'c') OR v.drcr = vocherside) AND (IFNULL(vochertype, '') = '' OR v.trntype = vochertype)
       AND (IFNULL(narration, '') = '' OR v.narration LIKE CONCAT('%', narration, '%'));
  UPDATE tmp_sh s SET s.closingbalance = s.openingbalance + IFNULL((SELECT SUM(t.dramount - t.cramount) FROM tmp_st t WHERE t.accountid = s.id), 0);
  UPDATE tmp_sh s SET s.minrowno = IFNULL((SELECT MIN(t.id) FROM tmp_st t WHERE t.accountid = s.id), 0);
  SELECT s.id, s.accounthead, s.groupid, s.groupname, s.openingbalance, s.closingbalance, s.minrowno,
         IFNULL(p.partytype, 'G') AS actype, p.address1, p.address2, IFNULL(p.newcity, p.city) AS city, IFNULL(p.newstate, p.state) AS state, p.gstin
    FROM tmp_sh s LEFT JOIN db_masters.party p ON p.id = (SELECT MIN(q.id) FROM db_masters.party q WHERE q.associateacid = s.id)
   ORDER BY s.accounthead;
  SELECT t.id, t.vno, t.vdate, t.narration, t.dramount, t.cramount, t.accountid, t.rowtotal, t.trntype, t.voucherno, t.voucherdate
    FROM tmp_st t ORDER BY t.accountid, t.vdate, t.id;
  SELECT c.name AS companyname, b.name AS branchname, v_from AS fromdate, v_to AS todate
    FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT CONCAT(v.trntype, '-', v.voucherno) AS vno, t.accountid AS oppositeacid, h.name AS accounthead, v.voucheramount, v.drcr
    FROM (SELECT DISTINCT x.trntype, x.voucherno, x.fyid, x.accountid FROM tmp_st x) t
    JOIN voucher v ON v.trntype = t.trntype AND v.voucherno = t.voucherno AND v.fyid <=> t.fyid AND v.accountid <> t.accountid
    JOIN accountheads h ON h.id = v.accountid
   ORDER BY v.id;
  DROP TEMPORARY TABLE tmp_st, tmp_sh;
END //

-- A page of the voucher rows of one head between the dates (with the running balance from the opening), the total count, then the opening and
-- closing balances.
CREATE PROCEDURE pr_ministatementofaccount(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                           accountid BIGINT, fromdate DATETIME, todate DATETIME)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  DECLARE v_from DATE DEFAULT IFNULL(DATE(fromdate), '1900-01-01');
  DECLARE v_to DATE DEFAULT IFNULL(DATE(todate), '9999-12-31');
  DECLARE v_open DECIMAL(18,2);
  SELECT h.openingbalance + IFNULL((SELECT SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) FROM voucher v
                                    WHERE v.accountid = h.id AND v.voucherdate < v_from AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)), 0)
    INTO v_open FROM accountheads h WHERE h.id = accountid;
  SELECT SQL_CALC_FOUND_ROWS r.* FROM (
    SELECT v.id, v.voucherno, v.voucherdate, v.trntype, t.name AS vouchertypename, v.narration,
           IF(v.drcr = 'D', v.voucheramount, 0) AS dramount, IF(v.drcr = 'C', v.voucheramount, 0) AS cramount,
           v_open + SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) OVER (ORDER BY v.voucherdate, v.id) AS balance
      FROM voucher v LEFT JOIN vouchertype t ON t.id = v.trntype
     WHERE v.accountid = accountid AND v.voucherdate BETWEEN v_from AND v_to AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)) r
   ORDER BY IF(sortorder = 'desc', CONCAT(r.voucherdate, LPAD(r.id, 10, '0')), NULL) DESC, CONCAT(r.voucherdate, LPAD(r.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
  SELECT IFNULL(v_open, 0) AS openingbalance,
         IFNULL(v_open, 0) + IFNULL((SELECT SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) FROM voucher v
                                     WHERE v.accountid = accountid AND v.voucherdate BETWEEN v_from AND v_to AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)), 0) AS closingbalance;
END //

-- The books between the dates. mode C: cash book, B: bank book, A: both (the rows of the other heads of vouchers that move a cash or bank head, as
-- receipts (dramount) and payments (cramount)); J: journal (vouchers that move no cash or bank head); X: cash book and journal together.
-- The days (date, opening, sum of credits, sum of debits, closing), then the rows (id, vno, vdate, accountid, accounthead, narration, dramount,
-- cramount, running balance, rowno).
CREATE PROCEDURE pr_fa_book(coid INT, fyid INT, fromdate DATE, todate DATE, mode CHAR(1))
BEGIN
  DECLARE v_from DATE DEFAULT IFNULL(fromdate, '1900-01-01');
  DECLARE v_open DECIMAL(18,2) DEFAULT 0;
  CALL pr_fa_cashbankheads(IF(mode IN ('C', 'B'), mode, NULL));
  DROP TEMPORARY TABLE IF EXISTS tmp_bv, tmp_bk, tmp_bk2;
  CREATE TEMPORARY TABLE tmp_bv AS
    SELECT DISTINCT v.trntype, v.voucherno, v.fyid FROM voucher v JOIN tmp_cb c ON c.id = v.accountid
     WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid);
  IF mode <> 'J' THEN
    SELECT IFNULL(SUM(h.openingbalance), 0) INTO v_open FROM accountheads h JOIN tmp_cb c ON c.id = h.id;
    SELECT v_open + IFNULL(SUM(IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)), 0) INTO v_open FROM voucher v JOIN tmp_cb c ON c.id = v.accountid
     WHERE v.coid <=> coid AND v.voucherdate < v_from AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid);
  END IF;
  CREATE TEMPORARY TABLE tmp_bk AS
    SELECT v.id, CONCAT(v.trntype, '-', v.voucherno) AS vno, v.voucherdate AS vdate, v.accountid, h.name AS accounthead, v.narration,
           IF(x.voucherno IS NULL, IF(v.drcr = 'D', v.voucheramount, 0), IF(v.drcr = 'C', v.voucheramount, 0)) AS dramount,
           IF(x.voucherno IS NULL, IF(v.drcr = 'C', v.voucheramount, 0), IF(v.drcr = 'D', v.voucheramount, 0)) AS cramount, v.rowno
      FROM voucher v JOIN accountheads h ON h.id = v.accountid
      LEFT JOIN tmp_bv x ON x.trntype = v.trntype AND x.voucherno = v.voucherno AND x.fyid <=> v.fyid
     WHERE v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND v.voucherdate BETWEEN v_from AND IFNULL(todate, '9999-12-31')
       AND v.accountid NOT IN (SELECT c.id FROM tmp_cb c)
       AND IF(mode = 'J', x.voucherno IS NULL, mode = 'X' OR x.voucherno IS NOT NULL);
  CREATE TEMPORARY TABLE tmp_bk2 AS SELECT b.vdate, SUM(b.dramount) AS sumdr, SUM(b.cramount) AS sumcr FROM tmp_bk b GROUP BY b.vdate;
  SELECT d.vdate AS date, v_open + IFNULL(SUM(IF(p.vdate < d.vdate, p.sumdr - p.sumcr, 0)), 0) AS opening, d.sumcr, d.sumdr,
         v_open + IFNULL(SUM(IF(p.vdate <= d.vdate, p.sumdr - p.sumcr, 0)), 0) AS closing
    FROM (SELECT b.vdate, SUM(b.dramount) AS sumdr, SUM(b.cramount) AS sumcr FROM tmp_bk b GROUP BY b.vdate) d JOIN tmp_bk2 p
   GROUP BY d.vdate, d.sumcr, d.sumdr ORDER BY d.vdate;
  SELECT b.id, b.vno, b.vdate, b.accountid, b.accounthead, b.narration, b.dramount, b.cramount,
         v_open + SUM(b.dramount - b.cramount) OVER (ORDER BY b.vdate, b.id) AS rowtotal, b.rowno
    FROM tmp_bk b ORDER BY b.vdate, b.id;
  DROP TEMPORARY TABLE tmp_bv, tmp_bk, tmp_bk2, tmp_cb;
END //

CREATE PROCEDURE pr_CashBook(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE, type CHAR(1))
BEGIN
  CALL pr_fa_book(coid, fyid, fromdate, todate, IF(type IN ('C', 'B'), type, 'A'));
END //

CREATE PROCEDURE pr_PrintJournal(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE)
BEGIN
  CALL pr_fa_book(coid, fyid, fromdate, todate, 'J');
END //

CREATE PROCEDURE pr_PrintCashJournal(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE)
BEGIN
  CALL pr_fa_book(coid, fyid, fromdate, todate, 'X');
END //

-- Trial balance as at todate (opening balance and the vouchers of the year up to todate): a row per head (rowtype H; name: its group) and per
-- group of those heads (rowtype G; name: its parent group), with debit and credit: the net balance, or for trntype G the gross sums.
-- subledgerid keeps the heads of that group.
CREATE PROCEDURE pr_grouptrial(coid INT, boid INT, fyid INT, trntype VARCHAR(10), fromdate DATE, todate DATE, subledgerid INT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_tb;
  CREATE TEMPORARY TABLE tmp_tb AS
    SELECT h.id, h.name, h.groupid,
           GREATEST(h.openingbalance, 0) + IFNULL(SUM(IF(v.drcr = 'D', v.voucheramount, 0)), 0) AS dr,
           GREATEST(-h.openingbalance, 0) + IFNULL(SUM(IF(v.drcr = 'C', v.voucheramount, 0)), 0) AS cr
      FROM accountheads h
      LEFT JOIN voucher v ON v.accountid = h.id AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid) AND v.voucherdate <= IFNULL(todate, '9999-12-31')
     WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid OR h.coid IS NULL) AND (IFNULL(subledgerid, 0) = 0 OR h.groupid = subledgerid)
     GROUP BY h.id, h.name, h.groupid, h.openingbalance
    HAVING dr <> 0 OR cr <> 0;
  IF IFNULL(trntype, '') <> 'G' THEN
    -- MariaDB assigns left to right: dr holds the net balance while cr is set from it
    UPDATE tmp_tb t SET t.dr = t.dr - t.cr, t.cr = GREATEST(-t.dr, 0), t.dr = GREATEST(t.dr, 0);
  END IF;
  SELECT r.* FROM (
    SELECT 'G' AS rowtype, g.id, g.name AS title, g.parentid AS groupid, g.name AS accounthead, SUM(t.dr) AS debit, SUM(t.cr) AS credit,
           IFNULL(p.name, '') AS name, g.name AS sortkey, 0 AS sortlevel
      FROM tmp_tb t JOIN accountGroups g ON g.id = t.groupid LEFT JOIN accountGroups p ON p.id = g.parentid
     GROUP BY g.id, g.name, g.parentid, p.name
    UNION ALL
    SELECT 'H', t.id, t.name, t.groupid, t.name, t.dr, t.cr, IFNULL(g.name, ''), IFNULL(g.name, ''), 1
      FROM tmp_tb t LEFT JOIN accountGroups g ON g.id = t.groupid) r
   ORDER BY r.sortkey, r.sortlevel, r.accounthead;
  DROP TEMPORARY TABLE tmp_tb;
END //

-- Sets the year-opening balance (yob, debit > 0) of head id.
CREATE PROCEDURE pr_saveyearopening(coid INT, boid INT, userid INT, id BIGINT, yob DECIMAL(18,2), fyid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM accountheads h WHERE h.id = id) THEN
    SELECT 0 AS id, 'Account head not found' AS message;
  ELSE
    UPDATE accountheads h SET h.openingbalance = IFNULL(yob, 0), h.fyid = fyid, h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = id;
    SELECT id AS id, 'Year opening saved' AS message;
  END IF;
END //

-- The purchase-service screen's look-ups: suppliers, account heads (not cash or bank), GST rates, then the sub-categories of purchase vouchers.
CREATE PROCEDURE pr_commainapipurservice(coid INT, boid VARCHAR(20))
BEGIN
  SELECT p.id, p.name, p.gstin, p.pan, p.tds_applicable, p.tds_rate, p.associateacid FROM db_masters.party p
   WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid OR p.coid IS NULL) ORDER BY p.name;
  CALL pr_fa_cashbankheads(NULL);
  SELECT h.id, h.name AS accounthead, h.groupid FROM accountheads h WHERE h.id NOT IN (SELECT c.id FROM tmp_cb c) ORDER BY h.name;
  DROP TEMPORARY TABLE tmp_cb;
  SELECT g.id, g.description, g.igst, g.cgst, g.sgst FROM db_mm.gstmaster g ORDER BY g.id;
  SELECT s.id, s.name FROM vouchersubcategory s WHERE s.trntypeid = 6 ORDER BY s.id;
END //

-- The purchase-service register between the dates (text, yyyy-MM-dd or dd/MM/yyyy): the company, then the vouchers with their suppliers.
CREATE PROCEDURE pr_report_purchaseserviceregister(coid INT, boid INT, userid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT c.name AS companyname, db_general.fn_todate(fromdate) AS fromdate, db_general.fn_todate(todate) AS todate FROM db_general.company c WHERE c.id = coid;
  SELECT s.id, s.spvno, s.spvdate, p.name AS partyname, p.gstin, s.partybillno, s.partybilldate, s.basicamount, s.disamount, s.taxableamount,
         s.igstamount, s.cgstamount, s.sgstamountt, s.tdsamount, s.roundoffamount, s.totalamount, s.remarks
    FROM purchaseservice s LEFT JOIN db_masters.party p ON p.id = s.partyid
   WHERE s.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND s.spvdate BETWEEN IFNULL(db_general.fn_todate(fromdate), '1900-01-01') AND IFNULL(db_general.fn_todate(todate), '9999-12-31')
   ORDER BY s.spvdate, s.id;
END //

-- The TDS deducted on purchase-service vouchers between the dates: the company, then the vouchers with TDS.
CREATE PROCEDURE pr_report_tdsregister(coid INT, boid INT, userid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT c.name AS companyname, db_general.fn_todate(fromdate) AS fromdate, db_general.fn_todate(todate) AS todate FROM db_general.company c WHERE c.id = coid;
  SELECT s.id, s.spvno, s.spvdate, p.name AS partyname, p.pan, s.partybillno, s.taxableamount, s.tdspercent, s.tdsamount
    FROM purchaseservice s LEFT JOIN db_masters.party p ON p.id = s.partyid
   WHERE s.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid) AND IFNULL(s.tdsamount, 0) <> 0
     AND s.spvdate BETWEEN IFNULL(db_general.fn_todate(fromdate), '1900-01-01') AND IFNULL(db_general.fn_todate(todate), '9999-12-31')
   ORDER BY s.spvdate, s.id;
END //

-- Income (flag I: heads under groups named income or sales) or expenses (other flags: groups named expense or purchase) between the dates:
-- the amount by head, then by month January to December (whole rupees).
CREATE PROCEDURE pr_getIncomeExpenseAnalysis(coid INT, boid INT, fyid INT, fromdate DATETIME, todate DATETIME, accesstoken VARCHAR(500), flag VARCHAR(10))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_ie;
  CREATE TEMPORARY TABLE tmp_ie AS
    WITH RECURSIVE grp AS (
      SELECT g.id FROM accountGroups g
       WHERE IF(flag = 'I', g.name LIKE '%income%' OR g.name LIKE '%sales%', g.name LIKE '%expense%' OR g.name LIKE '%purchase%')
      UNION
      SELECT g.id FROM accountGroups g JOIN grp x ON g.parentid = x.id)
    SELECT v.accountid, h.name AS accounthead, MONTH(v.voucherdate) AS mon,
           IF(flag = 'I', IF(v.drcr = 'C', v.voucheramount, -v.voucheramount), IF(v.drcr = 'D', v.voucheramount, -v.voucheramount)) AS amount
      FROM voucher v JOIN accountheads h ON h.id = v.accountid
     WHERE h.groupid IN (SELECT x.id FROM grp x) AND v.coid <=> coid AND (IFNULL(fyid, 0) = 0 OR v.fyid = fyid)
       AND v.voucherdate BETWEEN IFNULL(DATE(fromdate), '1900-01-01') AND IFNULL(DATE(todate), '9999-12-31');
  SELECT t.accountid, t.accounthead, SUM(t.amount) AS amount FROM tmp_ie t GROUP BY t.accountid, t.accounthead ORDER BY t.accounthead;
  SELECT CAST(ROUND(IFNULL((SELECT SUM(t.amount) FROM tmp_ie t WHERE t.mon = m.mon), 0)) AS SIGNED) AS amount, m.mon AS month
    FROM (WITH RECURSIVE n AS (SELECT 1 AS mon UNION ALL SELECT n.mon + 1 FROM n WHERE n.mon < 12) SELECT n.mon FROM n) m ORDER BY m.mon;
  DROP TEMPORARY TABLE tmp_ie;
END //

-- Supplier payment requirements (rows of payment). action Insert adds them (the next number of the year when reqno is 0), Update changes the
-- pending ones; a head that is no supplier's account, or no amount to pay, answers id 0.
CREATE PROCEDURE pr_savepaymentrequirment(action VARCHAR(20), payment LONGTEXT, coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_pr;
  CREATE TEMPORARY TABLE tmp_pr AS
    SELECT CAST(NULLIF(j.id, '') AS SIGNED) AS id, NULLIF(j.reqno, '') + 0 AS reqno, db_general.fn_todate(j.reqdate) AS reqdate, NULLIF(j.accountid, '') + 0 AS accountid,
           NULLIF(j.currentbalance, '') + 0 AS currentbalance, IFNULL(NULLIF(j.amounttopay, '') + 0, 0) AS amounttopay, j.bankacno, j.ifsc,
           NULLIF(j.bankid, '') + 0 AS bankid, j.remarks, j.paymenttype, j.poid, j.reqtime
      FROM JSON_TABLE(IFNULL(payment, '[]'), '$[*]' COLUMNS(
           id VARCHAR(20) PATH '$.id', reqno VARCHAR(20) PATH '$.reqno', reqdate VARCHAR(30) PATH '$.reqdate', accountid VARCHAR(20) PATH '$.accountid',
           currentbalance VARCHAR(30) PATH '$.currentbalance', amounttopay VARCHAR(30) PATH '$.amounttopay', bankacno VARCHAR(50) PATH '$.bankacno',
           ifsc VARCHAR(20) PATH '$.ifsc', bankid VARCHAR(20) PATH '$.bankid', remarks VARCHAR(500) PATH '$.remarks',
           paymenttype VARCHAR(20) PATH '$.paymenttype', poid VARCHAR(100) PATH '$.poid', reqtime VARCHAR(20) PATH '$.reqtime')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_pr) OR EXISTS (SELECT 1 FROM tmp_pr t WHERE t.amounttopay <= 0
                   OR NOT EXISTS (SELECT 1 FROM db_masters.party p WHERE p.associateacid = t.accountid AND p.partytype = 'S')) THEN
    SELECT 0 AS id, 'A supplier''s account and an amount to pay are required' AS message;
  ELSEIF action = 'Update' AND EXISTS (SELECT 1 FROM tmp_pr t LEFT JOIN paymentrequirement r ON r.id = t.id AND r.status = 'P' WHERE r.id IS NULL) THEN
    SELECT 0 AS id, 'Only pending requirements can be changed' AS message;
  ELSEIF action = 'Update' THEN
    UPDATE paymentrequirement r JOIN tmp_pr t ON t.id = r.id
       SET r.reqdate = t.reqdate, r.accountid = t.accountid, r.currentbalance = t.currentbalance, r.amounttopay = t.amounttopay, r.bankacno = t.bankacno,
           r.ifsc = t.ifsc, r.bankid = t.bankid, r.remarks = t.remarks, r.paymenttype = t.paymenttype, r.poid = t.poid, r.reqtime = t.reqtime;
    SELECT MIN(t.id) AS id, 'Updated successfully' AS message FROM tmp_pr t;
  ELSE
    SELECT IFNULL(MAX(r.reqno), 0) INTO v_id FROM paymentrequirement r WHERE r.coid <=> coid AND r.fyid <=> fyid;
    INSERT INTO paymentrequirement (coid, boid, fyid, userid, reqno, reqdate, accountid, currentbalance, amounttopay, bankacno, ifsc, bankid, remarks,
                                    paymenttype, poid, reqtime)
      SELECT coid, boid, fyid, userid, IF(IFNULL(t.reqno, 0) = 0, v_id + ROW_NUMBER() OVER (), t.reqno), IFNULL(t.reqdate, CURDATE()), t.accountid,
             t.currentbalance, t.amounttopay, t.bankacno, t.ifsc, t.bankid, t.remarks, t.paymenttype, t.poid, t.reqtime
        FROM tmp_pr t;
    SELECT r.id, r.reqno, 'Saved successfully' AS message FROM paymentrequirement r WHERE r.id = LAST_INSERT_ID();
  END IF;
  DROP TEMPORARY TABLE tmp_pr;
END //

-- Passes pending requirements (rows of payment: id, passedamt, managementnotes); a passed amount above the amount to pay answers id 0.
CREATE PROCEDURE pr_confirmpaymentrequirment(payment LONGTEXT, accesstoken VARCHAR(500))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_pc;
  CREATE TEMPORARY TABLE tmp_pc AS
    SELECT CAST(NULLIF(j.id, '') AS SIGNED) AS id, NULLIF(j.userid, '') + 0 AS userid, IFNULL(NULLIF(j.passedamt, '') + 0, 0) AS passedamt, j.managementnotes
      FROM JSON_TABLE(IFNULL(payment, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', userid VARCHAR(20) PATH '$.userid',
           passedamt VARCHAR(30) PATH '$.passedamt', managementnotes VARCHAR(500) PATH '$.managementnotes')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_pc) OR EXISTS (SELECT 1 FROM tmp_pc t LEFT JOIN paymentrequirement r ON r.id = t.id AND r.status = 'P' WHERE r.id IS NULL) THEN
    SELECT 0 AS id, 'Requirement not found or already passed' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_pc t JOIN paymentrequirement r ON r.id = t.id WHERE t.passedamt <= 0 OR t.passedamt > r.amounttopay) THEN
    SELECT 0 AS id, 'The passed amount must be above 0 and not above the amount to pay' AS message;
  ELSE
    UPDATE paymentrequirement r JOIN tmp_pc t ON t.id = r.id
       SET r.status = 'C', r.passedamt = t.passedamt, r.managementnotes = t.managementnotes, r.confirmedby = t.userid, r.confirmedon = NOW();
    SELECT MIN(t.id) AS id, 'Passed successfully' AS message FROM tmp_pc t;
  END IF;
  DROP TEMPORARY TABLE tmp_pc;
END //

-- One requirement with its supplier and head, then its cheques.
CREATE PROCEDURE pr_getPaymentRequirementDetail(coid INT, boid INT, id INT, accesstoken VARCHAR(500))
BEGIN
  SELECT r.*, h.name AS accounthead, p.id AS partyid, p.name AS partyname
    FROM paymentrequirement r LEFT JOIN accountheads h ON h.id = r.accountid
    LEFT JOIN db_masters.party p ON p.id = (SELECT MIN(q.id) FROM db_masters.party q WHERE q.associateacid = r.accountid)
   WHERE r.id = id;
  SELECT c.* FROM chequeissued c WHERE c.reqid = id ORDER BY c.id;
END //

-- A page of the requirements (flag P pending, C passed; supplier, head or remarks LIKE search) with the amount issued, then the total count.
CREATE PROCEDURE pr_getpaymentrequirmentlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                             flag VARCHAR(10), accesstoken VARCHAR(500))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id, r.reqno, r.reqdate, r.accountid, h.name AS accounthead, p.name AS partyname, r.amounttopay, r.passedamt, r.status,
         r.paymenttype, r.remarks, r.managementnotes, IFNULL((SELECT SUM(c.tranamt) FROM chequeissued c WHERE c.reqid = r.id), 0) AS issuedamt
    FROM paymentrequirement r LEFT JOIN accountheads h ON h.id = r.accountid
    LEFT JOIN db_masters.party p ON p.id = (SELECT MIN(q.id) FROM db_masters.party q WHERE q.associateacid = r.accountid)
   WHERE r.coid <=> coid AND (IFNULL(flag, '') NOT IN ('P', 'C') OR r.status = flag)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR h.name LIKE CONCAT('%', search, '%') OR r.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'partyname', p.name, LPAD(r.id, 10, '0')), NULL) DESC, IF(sort = 'partyname', p.name, LPAD(r.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The banks of the supplier whose account is accountid.
CREATE PROCEDURE pr_getSupplierBanker(accountid INT)
BEGIN
  SELECT b.id, b.partyid, p.name AS partyname, b.bankid, b.bankacno, b.branch, b.ifsc
    FROM db_masters.party p JOIN db_masters.party_banks b ON b.partyid = p.id AND b.isactive = 1
   WHERE p.associateacid = accountid AND p.partytype = 'S' ORDER BY b.id;
END //

-- Cheques or transfers (rows of payment) of passed requirements; more than the amount passed answers id 0.
CREATE PROCEDURE pr_savechequeissueddetail(action VARCHAR(20), payment LONGTEXT, coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_ci;
  CREATE TEMPORARY TABLE tmp_ci AS
    SELECT NULLIF(j.reqid, '') + 0 AS reqid, j.chequeneft, IFNULL(NULLIF(j.tranamt, '') + 0, 0) AS tranamt, db_general.fn_todate(j.transdate) AS transdate,
           NULLIF(j.bankacid, '') + 0 AS bankacid, j.chequeno, j.nameoncheque, j.bankacno, j.ifsc
      FROM JSON_TABLE(IFNULL(payment, '[]'), '$[*]' COLUMNS(
           reqid VARCHAR(20) PATH '$.reqid', chequeneft VARCHAR(20) PATH '$.chequeneft', tranamt VARCHAR(30) PATH '$.tranamt',
           transdate VARCHAR(30) PATH '$.transdate', bankacid VARCHAR(20) PATH '$.bankacid', chequeno VARCHAR(50) PATH '$.chequeno',
           nameoncheque VARCHAR(200) PATH '$.nameoncheque', bankacno VARCHAR(50) PATH '$.bankacno', ifsc VARCHAR(20) PATH '$.ifsc')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ci) OR EXISTS (SELECT 1 FROM tmp_ci t LEFT JOIN paymentrequirement r ON r.id = t.reqid AND r.status = 'C' WHERE r.id IS NULL) THEN
    SELECT 0 AS id, 'Only passed requirements can be paid' AS message;
  ELSEIF EXISTS (SELECT 1 FROM paymentrequirement r
                  WHERE r.id IN (SELECT t.reqid FROM tmp_ci t)
                    AND IFNULL((SELECT SUM(c.tranamt) FROM chequeissued c WHERE c.reqid = r.id), 0)
                      + (SELECT SUM(t.tranamt) FROM tmp_ci t WHERE t.reqid = r.id) > r.passedamt) THEN
    SELECT 0 AS id, 'More than the amount passed' AS message;
  ELSE
    INSERT INTO chequeissued (reqid, chequeneft, tranamt, transdate, bankacid, chequeno, nameoncheque, bankacno, ifsc, coid, boid, fyid, createdby)
      SELECT t.reqid, t.chequeneft, t.tranamt, IFNULL(t.transdate, CURDATE()), t.bankacid, t.chequeno, t.nameoncheque, t.bankacno, t.ifsc, coid, boid, fyid, userid
        FROM tmp_ci t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ci;
END //

-- The cheques issued to the supplier whose account is accountid.
CREATE PROCEDURE pr_getPartyWiseChequeIssuedList(coid INT, boid INT, accountid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT c.id, c.reqid, r.reqno, c.chequeneft, c.chequeno, c.transdate, c.tranamt, c.nameoncheque, c.bankacno, c.ifsc, h.name AS bankaccount
    FROM chequeissued c JOIN paymentrequirement r ON r.id = c.reqid LEFT JOIN accountheads h ON h.id = c.bankacid
   WHERE r.accountid = accountid AND c.coid <=> coid ORDER BY c.transdate, c.id;
END //

-- The cheques and transfers dated in the month of the year, with their suppliers.
CREATE PROCEDURE pr_getChequeCalendar(coid INT, boid INT, month INT, year INT, accesstoken VARCHAR(500))
BEGIN
  SELECT c.id, c.transdate, c.chequeneft, c.chequeno, c.tranamt, c.nameoncheque, p.name AS partyname, r.reqno
    FROM chequeissued c JOIN paymentrequirement r ON r.id = c.reqid
    LEFT JOIN db_masters.party p ON p.id = (SELECT MIN(q.id) FROM db_masters.party q WHERE q.associateacid = r.accountid)
   WHERE c.coid <=> coid AND MONTH(c.transdate) = month AND YEAR(c.transdate) = year ORDER BY c.transdate, c.id;
END //

-- A page of the cheques to print (flag: cheque or NEFT when given; name on cheque, number or supplier LIKE search), then the total count.
CREATE PROCEDURE pr_getPrintChequeList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                       flag VARCHAR(20), accesstoken VARCHAR(500))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.reqid, r.reqno, c.chequeneft, c.chequeno, c.transdate, c.tranamt, c.nameoncheque, p.name AS partyname,
         h.name AS bankaccount
    FROM chequeissued c JOIN paymentrequirement r ON r.id = c.reqid LEFT JOIN accountheads h ON h.id = c.bankacid
    LEFT JOIN db_masters.party p ON p.id = (SELECT MIN(q.id) FROM db_masters.party q WHERE q.associateacid = r.accountid)
   WHERE c.coid <=> coid AND (IFNULL(flag, '') = '' OR c.chequeneft = flag)
     AND (IFNULL(search, '') = '' OR c.nameoncheque LIKE CONCAT('%', search, '%') OR c.chequeno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'nameoncheque', c.nameoncheque, LPAD(c.id, 10, '0')), NULL) DESC,
            IF(sort = 'nameoncheque', c.nameoncheque, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
