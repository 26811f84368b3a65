-- db_mm, gate passes: returnable (RGP, with the receipt of what comes back) and non-returnable (NRGP).
-- An RGP line is pending until what was sent has come back (rgpdetail.qtyreceived, summed from the receipts).

CREATE TABLE rgpheader (
  id INT AUTO_INCREMENT PRIMARY KEY, rgpno INT, rgpdate DATE, orderid INT, partyid INT, outtime VARCHAR(20), transportid INT, vehicletypeid INT,
  vehiclename VARCHAR(100), vehicleno VARCHAR(50), userid INT, cosigneeid INT, deliveryaddress VARCHAR(500), approvedby INT, approvedon DATETIME,
  grno VARCHAR(50), grdate DATE, deptid INT, storeid INT, boid INT, coid INT, fyid INT, remarks VARCHAR(500), employeeid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE rgpdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, rgpid INT NOT NULL, itemid INT, qtysent DECIMAL(18,4), rate DECIMAL(18,4), brandid INT, approxvalue DECIMAL(18,2),
  qtyrecdunused DECIMAL(18,4), qtyrecdwoff DECIMAL(18,4), qtyrecdrejected DECIMAL(18,4), itemspecification VARCHAR(500),
  qtyreceived DECIMAL(18,4) NOT NULL DEFAULT 0);
CREATE TABLE rgpexpdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, rgpid INT NOT NULL, itemid INT, qty DECIMAL(18,4), brandid INT, expecteddate DATE, itemspecification VARCHAR(500));
CREATE TABLE rgprecdback (
  id INT AUTO_INCREMENT PRIMARY KEY, rgpid INT NOT NULL, rgpno INT, returndate DATE, orderid INT, partyid INT, intime VARCHAR(20), transportid INT,
  vehicletypeid INT, vehiclename VARCHAR(100), vehicleno VARCHAR(50), userid INT, deptid INT, storeid INT, boid INT, coid INT, fyid INT,
  remarks VARCHAR(500), employeeid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE rgprecdbackdetail (id INT AUTO_INCREMENT PRIMARY KEY, recdbackid INT NOT NULL, rgpid INT, itemid INT, qtyreceived DECIMAL(18,4));

CREATE TABLE nrgpheader (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, nrgpno INT, nrgpdate DATE, partyid INT, invid INT, invno VARCHAR(50), invdate DATE,
  outtime VARCHAR(20), transportid INT, vehicletypeid INT, vehiclename VARCHAR(100), vehicleno VARCHAR(50), employeeid INT, deptid INT, storeid INT,
  remarks VARCHAR(500), deliveryaddress VARCHAR(500), nrgptype VARCHAR(20), approvedby INT, approvedon DATETIME, notedesc VARCHAR(500),
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE nrgpdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, nrgpid INT NOT NULL, itemid INT, brandid INT, gstid INT, hsncode VARCHAR(20), itemuom VARCHAR(50),
  quantity DECIMAL(18,4), rate DECIMAL(18,4), weight DECIMAL(18,4), igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2), sgstamount DECIMAL(18,2),
  amount DECIMAL(18,2));

DELIMITER //

-- A page of the RGPs (party name, RGP number or vehicle LIKE search) with what was sent and what is still to come back, then the count.
CREATE PROCEDURE pr_getrgplist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS h.id AS rgpid, h.rgpno, h.rgpdate, h.partyid, p.name AS party, h.deptid, h.storeid, h.vehicleno, h.remarks,
         (SELECT SUM(d.qtysent) FROM rgpdetail d WHERE d.rgpid = h.id) AS qtysent,
         (SELECT SUM(d.qtysent - d.qtyreceived) FROM rgpdetail d WHERE d.rgpid = h.id) AS qtypending
    FROM rgpheader h LEFT JOIN db_masters.party p ON p.id = h.partyid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR h.rgpno LIKE CONCAT('%', search, '%') OR h.vehicleno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'party', p.name, LPAD(h.id, 10, '0')), NULL) DESC, IF(sort = 'party', p.name, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the receipts back (party name or RGP number LIKE search) with the quantity each brought back, then the count.
CREATE PROCEDURE pr_getrgprecdbacklist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS r.id AS recdbackid, r.rgpid, h.rgpno, h.rgpdate, r.returndate, r.partyid, p.name AS party, r.vehicleno, r.remarks,
         (SELECT SUM(d.qtyreceived) FROM rgprecdbackdetail d WHERE d.recdbackid = r.id) AS qtyreceived
    FROM rgprecdback r JOIN rgpheader h ON h.id = r.rgpid LEFT JOIN db_masters.party p ON p.id = r.partyid
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (IFNULL(boid, 0) = 0 OR r.boid = boid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR h.rgpno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'party', p.name, LPAD(r.id, 10, '0')), NULL) DESC, IF(sort = 'party', p.name, LPAD(r.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The parties, departments, stores and employees that the RGP and NRGP screens pick from.
CREATE PROCEDURE pr_gatepassparties(coid INT)
BEGIN
  SELECT p.id, p.name, p.partytype, p.address1, p.gstin FROM db_masters.party p
   WHERE p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT d.id, d.name FROM db_masters.department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
  SELECT s.id, s.name FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.name;
  SELECT e.id, e.empno, e.empname FROM db_masters.employee e WHERE IFNULL(coid, 0) = 0 OR e.coid = coid ORDER BY e.empname;
END //

-- The RGP screen's lists: suppliers and customers, departments, stores, employees, items, and the next RGP number.
CREATE PROCEDURE pr_commonapirgp(coid INT, boid INT, fyid INT)
BEGIN
  CALL pr_gatepassparties(coid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.issuingunitid, i.lastpurchaserate FROM itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT IFNULL(MAX(h.rgpno), 0) + 1 AS rgpno FROM rgpheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- The RGP, its lines (with what has come back and what is pending), then the expected returns.
CREATE PROCEDURE pr_getrgpdata(coid INT, boid INT, rgpid INT)
BEGIN
  SELECT h.id AS rgpid, h.rgpno, h.rgpdate, h.orderid, h.partyid, p.name AS party, h.outtime, h.transportid, h.vehicletypeid, h.vehiclename, h.vehicleno,
         h.userid, h.cosigneeid, h.deliveryaddress, h.approvedby, h.approvedon, h.grno, h.grdate, h.deptid, h.storeid, h.boid, h.coid, h.fyid,
         h.remarks, h.employeeid, h.createdby, h.createdon
    FROM rgpheader h LEFT JOIN db_masters.party p ON p.id = h.partyid WHERE h.id = rgpid;
  SELECT d.id, d.rgpid, d.itemid, i.itemcode, i.itemname, d.qtysent, d.rate, d.brandid, d.approxvalue, d.qtyrecdunused, d.qtyrecdwoff,
         d.qtyrecdrejected, d.itemspecification, d.qtyreceived, d.qtysent - d.qtyreceived AS qtypending
    FROM rgpdetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.rgpid = rgpid ORDER BY d.id;
  SELECT x.id, x.rgpid, x.itemid, i.itemname, x.qty, x.brandid, x.expecteddate, x.itemspecification
    FROM rgpexpdetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.rgpid = rgpid ORDER BY x.id;
END //

-- The receipt-back screen of an RGP: the RGP, its lines with what is still pending, then the receipts back so far, line by line.
CREATE PROCEDURE pr_getrgprecdbackdata(coid INT, boid INT, rgpid INT)
BEGIN
  SELECT h.id AS rgpid, h.rgpno, h.rgpdate, h.orderid, h.partyid, p.name AS party, h.deptid, h.storeid, h.employeeid, h.coid, h.boid, h.fyid
    FROM rgpheader h LEFT JOIN db_masters.party p ON p.id = h.partyid WHERE h.id = rgpid;
  SELECT d.rgpid, d.itemid, i.itemcode, i.itemname, d.qtysent, d.qtyreceived, d.qtysent - d.qtyreceived AS qtypending
    FROM rgpdetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.rgpid = rgpid ORDER BY d.id;
  SELECT r.id AS recdbackid, r.returndate, r.intime, r.vehicleno, r.remarks, x.itemid, i.itemname, x.qtyreceived
    FROM rgprecdback r JOIN rgprecdbackdetail x ON x.recdbackid = r.id LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE r.rgpid = rgpid ORDER BY r.id, x.id;
END //

CREATE PROCEDURE pr_getlastrgpno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.rgpno), 0) AS lastrgpno, IFNULL(MAX(h.rgpno), 0) + 1 AS rgpno
    FROM rgpheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- statementtype Insert adds the RGP (one header row) with its lines and expected returns; Update changes the RGP the header's id
-- names and replaces its lines, while nothing of it has come back. Answers id, rgpno and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savergp(statementtype VARCHAR(20), userid INT, rgpheader LONGTEXT, rgpdetail LONGTEXT, rgpexpdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.rgpno, '') AS rgpno, db_general.fn_todate(j.rgpdate) AS rgpdate, NULLIF(j.orderid, '') AS orderid,
           NULLIF(j.partyid, '') AS partyid, j.outtime, NULLIF(j.transportid, '') AS transportid, NULLIF(j.vehicletypeid, '') AS vehicletypeid,
           j.vehiclename, j.vehicleno, NULLIF(j.userid, '') AS userid, NULLIF(j.cosigneeid, '') AS cosigneeid, j.deliveryaddress,
           NULLIF(j.approvedby, '') AS approvedby, NULLIF(j.approvedon, '') AS approvedon, j.grno, db_general.fn_todate(j.grdate) AS grdate,
           NULLIF(j.deptid, '') AS deptid, NULLIF(j.storeid, '') AS storeid, NULLIF(j.boid, '') AS boid, NULLIF(j.coid, '') AS coid,
           NULLIF(j.fyid, '') AS fyid, j.remarks, NULLIF(j.employeeid, '') AS employeeid
      FROM JSON_TABLE(rgpheader, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', rgpno VARCHAR(20) PATH '$.rgpno', rgpdate VARCHAR(30) PATH '$.rgpdate', orderid VARCHAR(20) PATH '$.orderid',
             partyid VARCHAR(20) PATH '$.partyid', outtime VARCHAR(20) PATH '$.outtime', transportid VARCHAR(20) PATH '$.transportid',
             vehicletypeid VARCHAR(20) PATH '$.vehicletypeid', vehiclename VARCHAR(100) PATH '$.vehiclename', vehicleno VARCHAR(50) PATH '$.vehicleno',
             userid VARCHAR(20) PATH '$.userid', cosigneeid VARCHAR(20) PATH '$.cosigneeid', deliveryaddress VARCHAR(500) PATH '$.deliveryaddress',
             approvedby VARCHAR(20) PATH '$.approvedby', approvedon VARCHAR(30) PATH '$.approvedon', grno VARCHAR(50) PATH '$.grno',
             grdate VARCHAR(30) PATH '$.grdate', deptid VARCHAR(20) PATH '$.deptid', storeid VARCHAR(20) PATH '$.storeid', boid VARCHAR(20) PATH '$.boid',
             coid VARCHAR(20) PATH '$.coid', fyid VARCHAR(20) PATH '$.fyid', remarks VARCHAR(500) PATH '$.remarks',
             employeeid VARCHAR(20) PATH '$.employeeid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.qtysent, '') AS qtysent, NULLIF(j.rate, '') AS rate, NULLIF(j.brandid, '') AS brandid,
           NULLIF(j.approxvalue, '') AS approxvalue, NULLIF(j.qtyrecdunused, '') AS qtyrecdunused, NULLIF(j.qtyrecdwoff, '') AS qtyrecdwoff,
           NULLIF(j.qtyrecdrejected, '') AS qtyrecdrejected, j.itemspecification
      FROM JSON_TABLE(rgpdetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', qtysent VARCHAR(30) PATH '$.qtysent', rate VARCHAR(30) PATH '$.rate', brandid VARCHAR(20) PATH '$.brandid',
             approxvalue VARCHAR(30) PATH '$.approxvalue', qtyrecdunused VARCHAR(30) PATH '$.qtyrecdunused', qtyrecdwoff VARCHAR(30) PATH '$.qtyrecdwoff',
             qtyrecdrejected VARCHAR(30) PATH '$.qtyrecdrejected', itemspecification VARCHAR(500) PATH '$.itemspecification')) j;
  CREATE TEMPORARY TABLE tmp_x AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.qty, '') AS qty, NULLIF(j.brandid, '') AS brandid,
           db_general.fn_todate(j.expecteddate) AS expecteddate, j.itemspecification
      FROM JSON_TABLE(IFNULL(rgpexpdetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', qty VARCHAR(30) PATH '$.qty', brandid VARCHAR(20) PATH '$.brandid',
             expecteddate VARCHAR(30) PATH '$.expecteddate', itemspecification VARCHAR(500) PATH '$.itemspecification')) j;
  SELECT t.id INTO v_id FROM tmp_h t;
  IF NOT EXISTS (SELECT 1 FROM tmp_h) OR NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SET v_msg = 'An RGP needs a header and at least one item';
  ELSEIF (SELECT t.partyid FROM tmp_h t) IS NULL THEN
    SET v_msg = 'Party is required';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.itemid IS NULL OR IFNULL(d.qtysent, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity sent above zero';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM rgpheader h WHERE h.id = v_id) THEN
    SET v_msg = 'RGP not found';
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM rgprecdback r WHERE r.rgpid = v_id) THEN
    SET v_msg = 'Items of this RGP have come back; it cannot be changed';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS rgpno, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(t.rgpno, (SELECT IFNULL(MAX(h.rgpno), 0) + 1 FROM rgpheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid))
        INTO v_no FROM tmp_h t;
      INSERT INTO rgpheader (rgpno, rgpdate, orderid, partyid, outtime, transportid, vehicletypeid, vehiclename, vehicleno, userid, cosigneeid,
                             deliveryaddress, approvedby, approvedon, grno, grdate, deptid, storeid, boid, coid, fyid, remarks, employeeid, createdby)
        SELECT v_no, IFNULL(t.rgpdate, CURDATE()), t.orderid, t.partyid, t.outtime, t.transportid, t.vehicletypeid, t.vehiclename, t.vehicleno,
               IFNULL(t.userid, userid), t.cosigneeid, t.deliveryaddress, t.approvedby, t.approvedon, t.grno, t.grdate, t.deptid, t.storeid, t.boid,
               t.coid, t.fyid, t.remarks, t.employeeid, userid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE rgpheader h JOIN tmp_h t
         SET h.rgpdate = IFNULL(t.rgpdate, h.rgpdate), h.orderid = t.orderid, h.partyid = t.partyid, h.outtime = t.outtime, h.transportid = t.transportid,
             h.vehicletypeid = t.vehicletypeid, h.vehiclename = t.vehiclename, h.vehicleno = t.vehicleno, h.cosigneeid = t.cosigneeid,
             h.deliveryaddress = t.deliveryaddress, h.approvedby = t.approvedby, h.approvedon = t.approvedon, h.grno = t.grno, h.grdate = t.grdate,
             h.deptid = t.deptid, h.storeid = t.storeid, h.remarks = t.remarks, h.employeeid = t.employeeid, h.modifiedby = userid, h.modifiedon = NOW()
       WHERE h.id = v_id;
      SELECT h.rgpno INTO v_no FROM rgpheader h WHERE h.id = v_id;
      DELETE d FROM rgpdetail d WHERE d.rgpid = v_id;
      DELETE x FROM rgpexpdetail x WHERE x.rgpid = v_id;
    END IF;
    INSERT INTO rgpdetail (rgpid, itemid, qtysent, rate, brandid, approxvalue, qtyrecdunused, qtyrecdwoff, qtyrecdrejected, itemspecification)
      SELECT v_id, d.itemid, d.qtysent, d.rate, d.brandid, d.approxvalue, d.qtyrecdunused, d.qtyrecdwoff, d.qtyrecdrejected, d.itemspecification FROM tmp_d d;
    INSERT INTO rgpexpdetail (rgpid, itemid, qty, brandid, expecteddate, itemspecification)
      SELECT v_id, x.itemid, x.qty, x.brandid, x.expecteddate, x.itemspecification FROM tmp_x x;
    SELECT v_id AS id, v_no AS rgpno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
  DROP TEMPORARY TABLE tmp_x;
END //

-- Records what came back against an RGP (one header row; lines by item): each line takes its quantity off the item's pending
-- quantity, and no line may bring back more than is pending. Answers id and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savergprecdback(statementtype VARCHAR(20), userid INT, rgprecdbackheader LONGTEXT, rgprecdbackdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_rgpid INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.rgpid, '') AS rgpid, NULLIF(j.rgpno, '') AS rgpno, db_general.fn_todate(j.returndate) AS returndate, NULLIF(j.orderid, '') AS orderid,
           NULLIF(j.partyid, '') AS partyid, j.intime, NULLIF(j.transportid, '') AS transportid, NULLIF(j.vehicletypeid, '') AS vehicletypeid,
           j.vehiclename, j.vehicleno, NULLIF(j.userid, '') AS userid, NULLIF(j.deptid, '') AS deptid, NULLIF(j.storeid, '') AS storeid,
           NULLIF(j.boid, '') AS boid, NULLIF(j.coid, '') AS coid, NULLIF(j.fyid, '') AS fyid, j.remarks, NULLIF(j.employeeid, '') AS employeeid
      FROM JSON_TABLE(rgprecdbackheader, '$[*]' COLUMNS(
             rgpid VARCHAR(20) PATH '$.rgpid', rgpno VARCHAR(20) PATH '$.rgpno', returndate VARCHAR(30) PATH '$.returndate',
             orderid VARCHAR(20) PATH '$.orderid', partyid VARCHAR(20) PATH '$.partyid', intime VARCHAR(20) PATH '$.intime',
             transportid VARCHAR(20) PATH '$.transportid', vehicletypeid VARCHAR(20) PATH '$.vehicletypeid', vehiclename VARCHAR(100) PATH '$.vehiclename',
             vehicleno VARCHAR(50) PATH '$.vehicleno', userid VARCHAR(20) PATH '$.userid', deptid VARCHAR(20) PATH '$.deptid',
             storeid VARCHAR(20) PATH '$.storeid', boid VARCHAR(20) PATH '$.boid', coid VARCHAR(20) PATH '$.coid', fyid VARCHAR(20) PATH '$.fyid',
             remarks VARCHAR(500) PATH '$.remarks', employeeid VARCHAR(20) PATH '$.employeeid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.itemid, '') AS itemid, SUM(NULLIF(j.qtyreceived, '')) AS qtyreceived
      FROM JSON_TABLE(rgprecdbackdetail, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', qtyreceived VARCHAR(30) PATH '$.qtyreceived')) j
     GROUP BY NULLIF(j.itemid, '');
  SELECT t.rgpid INTO v_rgpid FROM tmp_h t;
  IF NOT EXISTS (SELECT 1 FROM tmp_h) OR NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SET v_msg = 'A receipt needs a header and at least one item';
  ELSEIF NOT EXISTS (SELECT 1 FROM rgpheader h WHERE h.id = v_rgpid) THEN
    SET v_msg = 'RGP not found';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE IFNULL(d.qtyreceived, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity received above zero';
  ELSE
    SELECT CONCAT('Quantity received of ', IFNULL(i.itemname, d.itemid), ' is more than pending (', IFNULL(SUM(r.qtysent - r.qtyreceived), 0), ')') INTO v_msg
      FROM tmp_d d LEFT JOIN rgpdetail r ON r.rgpid = v_rgpid AND r.itemid = d.itemid LEFT JOIN itemmaster i ON i.id = d.itemid
     GROUP BY d.itemid, i.itemname, d.qtyreceived HAVING d.qtyreceived > IFNULL(SUM(r.qtysent - r.qtyreceived), 0) LIMIT 1;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, v_msg AS message;
  ELSE
    INSERT INTO rgprecdback (rgpid, rgpno, returndate, orderid, partyid, intime, transportid, vehicletypeid, vehiclename, vehicleno, userid, deptid,
                             storeid, boid, coid, fyid, remarks, employeeid, createdby)
      SELECT t.rgpid, h.rgpno, IFNULL(t.returndate, CURDATE()), t.orderid, IFNULL(t.partyid, h.partyid), t.intime, t.transportid, t.vehicletypeid,
             t.vehiclename, t.vehicleno, IFNULL(t.userid, userid), t.deptid, t.storeid, t.boid, t.coid, t.fyid, t.remarks, t.employeeid, userid
        FROM tmp_h t JOIN rgpheader h ON h.id = t.rgpid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO rgprecdbackdetail (recdbackid, rgpid, itemid, qtyreceived) SELECT v_id, v_rgpid, d.itemid, d.qtyreceived FROM tmp_d d;
    UPDATE rgpdetail r JOIN tmp_d d ON d.itemid = r.itemid SET r.qtyreceived = r.qtyreceived + d.qtyreceived WHERE r.rgpid = v_rgpid;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

-- A page of the NRGPs (party name, NRGP number or vehicle LIKE search; invid > 0: those of that invoice), then the count.
CREATE PROCEDURE pr_getnrgplist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), invid VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS h.id AS nrgpid, h.nrgpno, h.nrgpdate, h.partyid, p.name AS party, h.invid, h.invno, h.invdate, h.nrgptype, h.vehicleno,
         h.remarks, (SELECT SUM(d.amount) FROM nrgpdetail d WHERE d.nrgpid = h.id) AS amount
    FROM nrgpheader h LEFT JOIN db_masters.party p ON p.id = h.partyid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(invid, '0') IN ('', '0') OR h.invid = invid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR h.nrgpno LIKE CONCAT('%', search, '%') OR h.vehicleno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'party', p.name, LPAD(h.id, 10, '0')), NULL) DESC, IF(sort = 'party', p.name, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The NRGP screen's lists: parties, departments, stores, employees, items (with HSN and GST rate), GST rates, and the next number.
CREATE PROCEDURE pr_commonapinrgp(coid INT, boid INT, fyid INT)
BEGIN
  CALL pr_gatepassparties(coid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.hsncode, i.gstid, i.issuingunitid, i.lastpurchaserate FROM itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT g.id AS gstid, g.description, g.igst, g.cgst, g.sgst FROM gstmaster g ORDER BY g.description;
  SELECT IFNULL(MAX(h.nrgpno), 0) + 1 AS nrgpno FROM nrgpheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- The NRGP, then its lines with the items' names.
CREATE PROCEDURE pr_getnrgpdata(coid INT, boid INT, nrgpid INT)
BEGIN
  SELECT h.id AS nrgpid, h.coid, h.boid, h.fyid, h.nrgpno, h.nrgpdate, h.partyid, p.name AS party, h.invid, h.invno, h.invdate, h.outtime, h.transportid,
         h.vehicletypeid, h.vehiclename, h.vehicleno, h.employeeid, h.deptid, h.storeid, h.remarks, h.deliveryaddress, h.nrgptype, h.approvedby,
         h.approvedon, h.notedesc, h.createdby, h.createdon
    FROM nrgpheader h LEFT JOIN db_masters.party p ON p.id = h.partyid WHERE h.id = nrgpid;
  SELECT d.id, d.nrgpid, d.itemid, i.itemcode, i.itemname, d.brandid, d.gstid, d.hsncode, d.itemuom, d.quantity, d.rate, d.weight, d.igstamount,
         d.cgstamount, d.sgstamount, d.amount
    FROM nrgpdetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.nrgpid = nrgpid ORDER BY d.id;
END //

CREATE PROCEDURE pr_getlastnrgpno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.nrgpno), 0) AS lastnrgpno, IFNULL(MAX(h.nrgpno), 0) + 1 AS nrgpno
    FROM nrgpheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- statementtype Insert adds the NRGP (one header row) with its lines; Update changes the NRGP the header's nrgpid names and replaces
-- its lines. Answers id, nrgpno and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_savenrgp(statementtype VARCHAR(20), userid INT, nrgpheader LONGTEXT, nrgpdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.nrgpid, '') AS nrgpid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid,
           NULLIF(j.nrgpno, '') AS nrgpno, db_general.fn_todate(j.nrgpdate) AS nrgpdate, NULLIF(j.partyid, '') AS partyid, NULLIF(j.invid, '') AS invid,
           j.invno, db_general.fn_todate(j.invdate) AS invdate, j.outtime, NULLIF(j.transportid, '') AS transportid,
           NULLIF(j.vehicletypeid, '') AS vehicletypeid, j.vehiclename, j.vehicleno, NULLIF(j.employeeid, '') AS employeeid, NULLIF(j.deptid, '') AS deptid,
           NULLIF(j.storeid, '') AS storeid, j.remarks, j.deliveryaddress, j.nrgptype, NULLIF(j.approvedby, '') AS approvedby,
           NULLIF(j.approvedon, '') AS approvedon, j.notedesc
      FROM JSON_TABLE(nrgpheader, '$[*]' COLUMNS(
             nrgpid VARCHAR(20) PATH '$.nrgpid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid',
             nrgpno VARCHAR(20) PATH '$.nrgpno', nrgpdate VARCHAR(30) PATH '$.nrgpdate', partyid VARCHAR(20) PATH '$.partyid',
             invid VARCHAR(20) PATH '$.invid', invno VARCHAR(50) PATH '$.invno', invdate VARCHAR(30) PATH '$.invdate', outtime VARCHAR(20) PATH '$.outtime',
             transportid VARCHAR(20) PATH '$.transportid', vehicletypeid VARCHAR(20) PATH '$.vehicletypeid', vehiclename VARCHAR(100) PATH '$.vehiclename',
             vehicleno VARCHAR(50) PATH '$.vehicleno', employeeid VARCHAR(20) PATH '$.employeeid', deptid VARCHAR(20) PATH '$.deptid',
             storeid VARCHAR(20) PATH '$.storeid', remarks VARCHAR(500) PATH '$.remarks', deliveryaddress VARCHAR(500) PATH '$.deliveryaddress',
             nrgptype VARCHAR(20) PATH '$.nrgptype', approvedby VARCHAR(20) PATH '$.approvedby', approvedon VARCHAR(30) PATH '$.approvedon',
             notedesc VARCHAR(500) PATH '$.notedesc')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.brandid, '') AS brandid, NULLIF(j.gstid, '') AS gstid, j.hsncode, j.itemuom,
           NULLIF(j.quantity, '') AS quantity, NULLIF(j.rate, '') AS rate, NULLIF(j.weight, '') AS weight, NULLIF(j.igstamount, '') AS igstamount,
           NULLIF(j.cgstamount, '') AS cgstamount, NULLIF(j.sgstamount, '') AS sgstamount, NULLIF(j.amount, '') AS amount
      FROM JSON_TABLE(nrgpdetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', brandid VARCHAR(20) PATH '$.brandid', gstid VARCHAR(20) PATH '$.gstid', hsncode VARCHAR(20) PATH '$.hsncode',
             itemuom VARCHAR(50) PATH '$.itemuom', quantity VARCHAR(30) PATH '$.quantity', rate VARCHAR(30) PATH '$.rate', weight VARCHAR(30) PATH '$.weight',
             igstamount VARCHAR(30) PATH '$.igstamount', cgstamount VARCHAR(30) PATH '$.cgstamount', sgstamount VARCHAR(30) PATH '$.sgstamount',
             amount VARCHAR(30) PATH '$.amount')) j;
  SELECT t.nrgpid INTO v_id FROM tmp_h t;
  IF NOT EXISTS (SELECT 1 FROM tmp_h) OR NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SET v_msg = 'An NRGP needs a header and at least one item';
  ELSEIF (SELECT t.partyid FROM tmp_h t) IS NULL THEN
    SET v_msg = 'Party is required';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.itemid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity above zero';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM nrgpheader h WHERE h.id = v_id) THEN
    SET v_msg = 'NRGP not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS nrgpno, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(t.nrgpno, (SELECT IFNULL(MAX(h.nrgpno), 0) + 1 FROM nrgpheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid))
        INTO v_no FROM tmp_h t;
      INSERT INTO nrgpheader (coid, boid, fyid, nrgpno, nrgpdate, partyid, invid, invno, invdate, outtime, transportid, vehicletypeid, vehiclename,
                              vehicleno, employeeid, deptid, storeid, remarks, deliveryaddress, nrgptype, approvedby, approvedon, notedesc, createdby)
        SELECT t.coid, t.boid, t.fyid, v_no, IFNULL(t.nrgpdate, CURDATE()), t.partyid, t.invid, t.invno, t.invdate, t.outtime, t.transportid,
               t.vehicletypeid, t.vehiclename, t.vehicleno, t.employeeid, t.deptid, t.storeid, t.remarks, t.deliveryaddress, t.nrgptype, t.approvedby,
               t.approvedon, t.notedesc, userid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE nrgpheader h JOIN tmp_h t
         SET h.nrgpdate = IFNULL(t.nrgpdate, h.nrgpdate), h.partyid = t.partyid, h.invid = t.invid, h.invno = t.invno, h.invdate = t.invdate,
             h.outtime = t.outtime, h.transportid = t.transportid, h.vehicletypeid = t.vehicletypeid, h.vehiclename = t.vehiclename,
             h.vehicleno = t.vehicleno, h.employeeid = t.employeeid, h.deptid = t.deptid, h.storeid = t.storeid, h.remarks = t.remarks,
             h.deliveryaddress = t.deliveryaddress, h.nrgptype = t.nrgptype, h.approvedby = t.approvedby, h.approvedon = t.approvedon,
             h.notedesc = t.notedesc, h.modifiedby = userid, h.modifiedon = NOW()
       WHERE h.id = v_id;
      SELECT h.nrgpno INTO v_no FROM nrgpheader h WHERE h.id = v_id;
      DELETE d FROM nrgpdetail d WHERE d.nrgpid = v_id;
    END IF;
    INSERT INTO nrgpdetail (nrgpid, itemid, brandid, gstid, hsncode, itemuom, quantity, rate, weight, igstamount, cgstamount, sgstamount, amount)
      SELECT v_id, d.itemid, d.brandid, d.gstid, d.hsncode, d.itemuom, d.quantity, d.rate, d.weight, d.igstamount, d.cgstamount, d.sgstamount,
             IFNULL(d.amount, d.quantity * IFNULL(d.rate, 0))
        FROM tmp_d d;
    SELECT v_id AS id, v_no AS nrgpno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

DELIMITER ;
