-- db_mm, DPR: what a production department made, received into a store. A DPR is entered (and may be changed) until it is
-- confirmed; the confirmation puts each line's quantity into the store's stock (stockledger, trantype DPR, qty > 0).
-- The rejected quantity of a line is recorded beside it and does not enter stock.

CREATE TABLE dprheader (
  id INT AUTO_INCREMENT PRIMARY KEY, dprdate DATE, dprnumber INT, departmentid INT, remarks VARCHAR(500), coid INT, boid INT, fyid INT, storeid INT,
  manualslipno VARCHAR(50), isconfirmed TINYINT(1) NOT NULL DEFAULT 0, confirmedby INT, confirmedon DATETIME,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE dprdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, dprid INT NOT NULL, itemid INT, quantity DECIMAL(18,4), rejectedquantity DECIMAL(18,4), rejectionreason VARCHAR(500),
  batchno VARCHAR(50), mfgdate DATE, expirydate DATE, coid INT, boid INT, approvedby INT, approvedon DATETIME, brandid INT, bomid INT,
  arnumber VARCHAR(50), qcrequired TINYINT(1), sampleqty DECIMAL(18,4), remarks VARCHAR(500));

DELIMITER //

-- The DPR screen's lists: departments, stores, items (with their BOM), and the next DPR number.
CREATE PROCEDURE pr_commonapidpr(coid INT, boid INT, fyid INT)
BEGIN
  SELECT d.id, d.name FROM db_masters.department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
  SELECT s.id, s.name FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.name;
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.issuingunitid, fn_itembom(i.id) AS bomid FROM itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT IFNULL(MAX(h.dprnumber), 0) + 1 AS dprnumber FROM dprheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- A page of the items a DPR can take (categoryid, itemid; search LIKE in the name, or in the code when searchtype is 'code'),
-- with their BOM and the stock of all stores, then the count.
CREATE PROCEDURE pr_getitemlistfromdpr(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), searchtype VARCHAR(20), categoryid INT, itemid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS i.id AS itemid, i.itemcode, i.itemname, i.itemcategoryid, i.issuingunitid, fn_itembom(i.id) AS bomid,
         (SELECT IFNULL(SUM(l.qty), 0) FROM stockledger l WHERE l.itemid = i.id) AS stock
    FROM itemmaster i
   WHERE i.isactive = 1 AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid) AND (IFNULL(itemid, 0) = 0 OR i.id = itemid)
     AND (IFNULL(search, '') = '' OR IF(searchtype = 'code', i.itemcode, i.itemname) LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemcode', i.itemcode, i.itemname), NULL) DESC, IF(sort = 'itemcode', i.itemcode, i.itemname)
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getlastdprno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.dprnumber), 0) AS lastdprno, IFNULL(MAX(h.dprnumber), 0) + 1 AS dprnumber
    FROM dprheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- A page of the DPRs (isconfirmed 0: open ones, 1: confirmed ones, else all; fromstore/tostore: of that store; number, department
-- or slip LIKE search), then the count.
CREATE PROCEDURE pr_getdprlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  isconfirmed INT, fromstore INT, tostore INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS h.id AS dprid, h.dprnumber, h.dprdate, h.departmentid, d.name AS department, h.storeid, s.name AS store, h.manualslipno,
         h.remarks, h.isconfirmed, h.confirmedon, (SELECT SUM(x.quantity) FROM dprdetail x WHERE x.dprid = h.id) AS quantity
    FROM dprheader h LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store s ON s.id = h.storeid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (isconfirmed NOT IN (0, 1) OR isconfirmed IS NULL OR h.isconfirmed = isconfirmed)
     AND (IFNULL(fromstore, 0) = 0 OR h.storeid = fromstore) AND (IFNULL(tostore, 0) = 0 OR h.storeid = tostore)
     AND (IFNULL(search, '') = '' OR h.dprnumber LIKE CONCAT('%', search, '%') OR d.name LIKE CONCAT('%', search, '%')
          OR h.manualslipno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'department', d.name, LPAD(h.id, 10, '0')), NULL) DESC, IF(sort = 'department', d.name, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The DPR, then its lines with the items' names.
CREATE PROCEDURE pr_getdprdata(coid INT, boid INT, dprid INT)
BEGIN
  SELECT h.id AS dprid, h.dprdate, h.dprnumber, h.departmentid, d.name AS department, h.remarks, h.coid, h.boid, h.confirmedby, h.confirmedon,
         h.isconfirmed, h.createdby, h.createdon, h.modifiedby, h.modifiedon, h.manualslipno, h.fyid, h.storeid, s.name AS store
    FROM dprheader h LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store s ON s.id = h.storeid WHERE h.id = dprid;
  SELECT x.id, x.dprid, x.itemid, i.itemcode, i.itemname, x.quantity, x.rejectedquantity, x.rejectionreason, x.batchno, x.mfgdate, x.expirydate, x.coid,
         x.boid, x.approvedby, x.approvedon, x.brandid, x.bomid, x.arnumber, x.qcrequired, x.sampleqty, x.remarks
    FROM dprdetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.dprid = dprid ORDER BY x.id;
END //

-- statementtype Insert adds the DPR (one header row) with its lines; Update changes the open DPR the row's dprid names and replaces its
-- lines. Answers id, dprnumber and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savedpr(statementtype VARCHAR(20), userid INT, dprheader LONGTEXT, dprdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.dprid, '') AS dprid, db_general.fn_todate(j.dprdate) AS dprdate, NULLIF(j.dprnumber, '') AS dprnumber,
           NULLIF(j.departmentid, '') AS departmentid, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.manualslipno,
           NULLIF(j.fyid, '') AS fyid, NULLIF(j.storeid, '') AS storeid
      FROM JSON_TABLE(dprheader, '$[*]' COLUMNS(
             dprid VARCHAR(20) PATH '$.dprid', dprdate VARCHAR(30) PATH '$.dprdate', dprnumber VARCHAR(20) PATH '$.dprnumber',
             departmentid VARCHAR(20) PATH '$.departmentid', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid', manualslipno VARCHAR(50) PATH '$.manualslipno', fyid VARCHAR(20) PATH '$.fyid',
             storeid VARCHAR(20) PATH '$.storeid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.quantity, '') AS quantity, NULLIF(j.rejectedquantity, '') AS rejectedquantity, j.rejectionreason,
           j.batchno, db_general.fn_todate(j.mfgdate) AS mfgdate, db_general.fn_todate(j.expirydate) AS expirydate, NULLIF(j.coid, '') AS coid,
           NULLIF(j.boid, '') AS boid, NULLIF(j.approvedby, '') AS approvedby, NULLIF(j.approvedon, '') AS approvedon, NULLIF(j.brandid, '') AS brandid,
           NULLIF(j.bomid, '') AS bomid, j.arnumber, IF(j.qcrequired IN ('1', 'true', 'True'), 1, 0) AS qcrequired, NULLIF(j.sampleqty, '') AS sampleqty,
           j.remarks
      FROM JSON_TABLE(dprdetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', quantity VARCHAR(30) PATH '$.quantity', rejectedquantity VARCHAR(30) PATH '$.rejectedquantity',
             rejectionreason VARCHAR(500) PATH '$.rejectionreason', batchno VARCHAR(50) PATH '$.batchno', mfgdate VARCHAR(30) PATH '$.mfgdate',
             expirydate VARCHAR(30) PATH '$.expirydate', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             approvedby VARCHAR(20) PATH '$.approvedby', approvedon VARCHAR(30) PATH '$.approvedon', brandid VARCHAR(20) PATH '$.brandid',
             bomid VARCHAR(20) PATH '$.bomid', arnumber VARCHAR(50) PATH '$.arnumber', qcrequired VARCHAR(10) PATH '$.qcrequired',
             sampleqty VARCHAR(30) PATH '$.sampleqty', remarks VARCHAR(500) PATH '$.remarks')) j;
  SELECT t.dprid INTO v_id FROM tmp_h t;
  IF NOT EXISTS (SELECT 1 FROM tmp_h) OR NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SET v_msg = 'A DPR needs a header and at least one item';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.itemid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity above zero';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM dprheader h WHERE h.id = v_id) THEN
    SET v_msg = 'DPR not found';
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM dprheader h WHERE h.id = v_id AND h.isconfirmed = 1) THEN
    SET v_msg = 'DPR is confirmed; it cannot be changed';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS dprnumber, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(t.dprnumber, (SELECT IFNULL(MAX(h.dprnumber), 0) + 1 FROM dprheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid))
        INTO v_no FROM tmp_h t;
      INSERT INTO dprheader (dprdate, dprnumber, departmentid, remarks, coid, boid, fyid, storeid, manualslipno, createdby)
        SELECT IFNULL(t.dprdate, CURDATE()), v_no, t.departmentid, t.remarks, t.coid, t.boid, t.fyid, IFNULL(t.storeid, 1), t.manualslipno, userid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE dprheader h JOIN tmp_h t
         SET h.dprdate = IFNULL(t.dprdate, h.dprdate), h.departmentid = t.departmentid, h.remarks = t.remarks, h.storeid = IFNULL(t.storeid, h.storeid),
             h.manualslipno = t.manualslipno, h.modifiedby = userid, h.modifiedon = NOW()
       WHERE h.id = v_id;
      SELECT h.dprnumber INTO v_no FROM dprheader h WHERE h.id = v_id;
      DELETE x FROM dprdetail x WHERE x.dprid = v_id;
    END IF;
    INSERT INTO dprdetail (dprid, itemid, quantity, rejectedquantity, rejectionreason, batchno, mfgdate, expirydate, coid, boid, approvedby, approvedon,
                           brandid, bomid, arnumber, qcrequired, sampleqty, remarks)
      SELECT v_id, d.itemid, d.quantity, d.rejectedquantity, d.rejectionreason, d.batchno, d.mfgdate, d.expirydate, d.coid, d.boid, d.approvedby,
             d.approvedon, d.brandid, IFNULL(d.bomid, fn_itembom(d.itemid)), d.arnumber, d.qcrequired, d.sampleqty, d.remarks
        FROM tmp_d d;
    SELECT v_id AS id, v_no AS dprnumber, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

-- Confirms an open DPR: each line's quantity enters the DPR's store (stockledger, trantype DPR). Answers id and a message (id 0: not done).
CREATE PROCEDURE pr_dprconfirm(userid INT, coid INT, boid INT, dprid VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dprheader h WHERE h.id = dprid) THEN
    SELECT 0 AS id, 'DPR not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM dprheader h WHERE h.id = dprid AND h.isconfirmed = 1) THEN
    SELECT 0 AS id, 'DPR is already confirmed' AS message;
  ELSE
    UPDATE dprheader h SET h.isconfirmed = 1, h.confirmedby = userid, h.confirmedon = NOW() WHERE h.id = dprid;
    INSERT INTO stockledger (itemid, storeid, brandid, trantype, tranid, tranno, trandate, qty, batchno, arno, expirydate, mfgdate, coid, boid, fyid, createdby)
      SELECT x.itemid, h.storeid, x.brandid, 'DPR', h.id, h.dprnumber, h.dprdate, x.quantity, x.batchno, x.arnumber, x.expirydate, x.mfgdate, h.coid, h.boid,
             h.fyid, userid
        FROM dprdetail x JOIN dprheader h ON h.id = x.dprid WHERE x.dprid = dprid AND x.quantity > 0 ORDER BY x.id;
    SELECT CAST(dprid AS SIGNED) AS id, 'Confirmed successfully' AS message;
  END IF;
END //

-- The DPR register: the lines of the DPRs dated fromdate to todate (itemid: a comma-separated list of items; categoryid; fromstoreid/
-- tostoreid: of that store), then the totals by item.
CREATE PROCEDURE reports_dprregister(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE, itemid VARCHAR(4000), categoryid INT, fromstoreid INT,
  tostoreid INT)
BEGIN
  CREATE TEMPORARY TABLE tmp_r AS
    SELECT h.id AS dprid, h.dprnumber, h.dprdate, d.name AS department, s.name AS store, h.isconfirmed, x.itemid, i.itemcode, i.itemname,
           x.quantity, IFNULL(x.rejectedquantity, 0) AS rejectedquantity, x.rejectionreason, x.batchno
      FROM dprdetail x JOIN dprheader h ON h.id = x.dprid LEFT JOIN itemmaster i ON i.id = x.itemid
           LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store s ON s.id = h.storeid
     WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (fromdate IS NULL OR h.dprdate >= fromdate) AND (todate IS NULL OR h.dprdate <= todate)
       AND (IFNULL(itemid, '') IN ('', '0') OR FIND_IN_SET(x.itemid, REPLACE(itemid, ' ', '')) > 0)
       AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid)
       AND (IFNULL(fromstoreid, 0) = 0 OR h.storeid = fromstoreid) AND (IFNULL(tostoreid, 0) = 0 OR h.storeid = tostoreid);
  SELECT r.dprid, r.dprnumber, r.dprdate, r.department, r.store, r.isconfirmed, r.itemid, r.itemcode, r.itemname, r.quantity, r.rejectedquantity,
         r.rejectionreason, r.batchno
    FROM tmp_r r ORDER BY r.dprdate, r.dprnumber, r.itemname;
  SELECT r.itemid, r.itemcode, r.itemname, SUM(r.quantity) AS quantity, SUM(r.rejectedquantity) AS rejectedquantity
    FROM tmp_r r GROUP BY r.itemid, r.itemcode, r.itemname ORDER BY r.itemname;
  DROP TEMPORARY TABLE tmp_r;
END //

DELIMITER ;
