-- db_mm, stores: indents and their passing, requisitions, issuance, issue returns, stock transfer and destruction.
-- Every stock movement is a row of stockledger (qty > 0 in, < 0 out; trantype names the document).

-- indents: an indent is entered, submitted (issubmitted = 1), then each line is passed: quantityapproved is what purchase orders
CREATE TABLE indentheader (
  id INT AUTO_INCREMENT PRIMARY KEY, indentnumber INT, indentdate DATE, indentpriority VARCHAR(50), indentorid INT, departmentid INT,
  billingdescription VARCHAR(500), remarks VARCHAR(500), costcentreid INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT, deactivatedon DATETIME,
  manualslipno VARCHAR(50), isjobwork TINYINT(1), productid INT, bomid INT, lotsize DECIMAL(18,4), fyid INT, reqnid INT,
  issubmitted TINYINT(1) NOT NULL DEFAULT 0, submittedon DATETIME);
CREATE TABLE indentdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, indentid INT NOT NULL, itemid INT NOT NULL, quantityrequired DECIMAL(18,4), quantityapproved DECIMAL(18,4),
  quantitywoff DECIMAL(18,4), suplname VARCHAR(200), itemrate DECIMAL(18,4), poid INT, coid INT, boid INT, approvedby INT, approvedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME, brandid INT, remarks VARCHAR(500), leadtimeremarks VARCHAR(500), requiredby DATE, suplid INT,
  stockinhand DECIMAL(18,4));

-- requisitions: a department asks a store for items; issuance adds to issuedquantity, a cancel writes the rest off (status P pending, I issued, C cancelled)
CREATE TABLE requisitionheader (
  id INT AUTO_INCREMENT PRIMARY KEY, reqnno INT, batchno VARCHAR(50), deptid INT, costcentreid INT, subcostcenterid INT, storeid INT, manualslipno VARCHAR(50),
  reqndate DATE, isconfirm TINYINT(1), remarks VARCHAR(500), coid INT, boid INT, confirmedby INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME, fyid INT, productid INT, bomid INT, lotsize DECIMAL(18,4), batchmfgdate DATE, batchexpirydate DATE, irdid INT,
  frommaintorder CHAR(1), status CHAR(1) NOT NULL DEFAULT 'P');
CREATE TABLE requisitiondetail (
  id INT AUTO_INCREMENT PRIMARY KEY, reqnid INT NOT NULL, itemid INT NOT NULL, brandid INT, grnid INT, arno VARCHAR(50), requestedquantity DECIMAL(18,4),
  exactrequestedquantity DECIMAL(18,4), issuedquantity DECIMAL(18,4) NOT NULL DEFAULT 0, woffquantity DECIMAL(18,4) NOT NULL DEFAULT 0, remarks VARCHAR(500),
  leadtimeremarks VARCHAR(500), receivedby VARCHAR(200), requiredby DATE);
CREATE TABLE requisitionarwise (
  id INT AUTO_INCREMENT PRIMARY KEY, reqnid INT NOT NULL, itemid INT, brandid INT, arno VARCHAR(50), requestedquantity DECIMAL(18,4),
  issuedquantity DECIMAL(18,4), woffquantity DECIMAL(18,4), remarks VARCHAR(500));
-- issuance of material against requisitions: each line takes its quantity out of the store (stockledger trantype ISSUE)
CREATE TABLE issuanceheader (
  id INT AUTO_INCREMENT PRIMARY KEY, issuanceno INT, reqnid INT, reqnno VARCHAR(50), batchno VARCHAR(50), deptid INT, costcentreid INT, subcostcentreid INT,
  storeid INT, manualslipno VARCHAR(50), issuancedate DATE, remarks VARCHAR(500), coid INT, boid INT, confirmedby INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, fyid INT, batchmfgdate DATE, batchexpirydate DATE, collectedby VARCHAR(200));
CREATE TABLE issuancedetail (
  id INT AUTO_INCREMENT PRIMARY KEY, issuanceid INT NOT NULL, itemid INT NOT NULL, brandid INT, grnid INT, arno VARCHAR(50), requestedquantity DECIMAL(18,4),
  exactrequestedquantity DECIMAL(18,4), issuedquantity DECIMAL(18,4), remarks VARCHAR(500), partno VARCHAR(50), batchno VARCHAR(50), expirydate DATE,
  mfgdate DATE, storeid INT, assay VARCHAR(50), lod VARCHAR(50));
-- batch-wise rows of issuances (trntype ISSUE) and stock transfers (trntype STKTFR)
CREATE TABLE issuancebatchwise (
  id INT AUTO_INCREMENT PRIMARY KEY, trntypeid INT, trntype VARCHAR(30), refid INT, itemid INT, issuedquantity DECIMAL(18,4), brandid INT, arnumber VARCHAR(50),
  batchno VARCHAR(50), expirydate DATE, mfgdate DATE, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, storeid INT,
  grnno VARCHAR(50), grndate DATE, supplier VARCHAR(200), suplid INT);
-- issue returns: material given back to the store (stockledger trantype ISSUERETURN)
CREATE TABLE issuereturnheader (
  id INT AUTO_INCREMENT PRIMARY KEY, issuereturnno INT, issuereturndate DATE, issuanceid INT, departmentid INT, storeid INT, costcentreid INT,
  remarks VARCHAR(500), coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, fyid INT);
CREATE TABLE issuereturndetail (
  id INT AUTO_INCREMENT PRIMARY KEY, issuereturnid INT NOT NULL, itemid INT NOT NULL, quantityreturned DECIMAL(18,4), arno VARCHAR(50), batch VARCHAR(50),
  returnreason VARCHAR(500));
-- stock transfers between stores (tfrtype R: a request, else a transfer); the stock moves when the transfer is confirmed (trantype STKTFR)
CREATE TABLE stktransferheader (
  id INT AUTO_INCREMENT PRIMARY KEY, stktransferno INT, manualslipno VARCHAR(50), departmentid INT, receivingstoreid INT, issuingstoreid INT,
  remarks VARCHAR(500), coid INT, boid INT, fyid INT, stktransferdate DATE, tfrtype VARCHAR(10), requestid INT, irdid INT,
  isconfirmed TINYINT(1) NOT NULL DEFAULT 0, confirmedby INT, confirmedon DATETIME, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME);
CREATE TABLE stktransferdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, stktransferid INT NOT NULL, itemid INT NOT NULL, quantity DECIMAL(18,4), arno VARCHAR(50), batchno VARCHAR(50),
  batchmfgdate DATE, batchexpdate DATE, remarks VARCHAR(500), issuingunit VARCHAR(50), oldcode VARCHAR(200), writeoffqty DECIMAL(18,4));
-- destruction (write-off) of material: the header names no store, so the stock leaves store 1, the main store (trantype DESTRUCTION)
CREATE TABLE destructionheader (
  id INT AUTO_INCREMENT PRIMARY KEY, destructionno INT, destructiondate DATE, olnrno VARCHAR(50), presenceofuserid1 INT, presenceofuserid2 INT,
  presenceofuserid3 INT, approvedbyproduction INT, approvedbystorehead INT, approvedbyqa INT, igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4), totalamt DECIMAL(18,4), coid INT, boid INT, remarks VARCHAR(500), fyid INT, othercharges DECIMAL(18,4), createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE destructiondetail (
  id INT AUTO_INCREMENT PRIMARY KEY, destructionid INT NOT NULL, itemid INT NOT NULL, suplid INT, quantity DECIMAL(18,4), itemrate DECIMAL(18,4), brandid INT,
  arnumber VARCHAR(50), grnno VARCHAR(50), batchno VARCHAR(50), batchmfgdate DATE, batchexpdate DATE, destructionreason VARCHAR(500), destructionmodeid INT,
  igstamount DECIMAL(18,4), cgstamount DECIMAL(18,4), sgstamount DECIMAL(18,4));

-- a transfer needs a second store, and no job of the surface saves stores
INSERT INTO store (id, name, code, coid, boid) VALUES (2, 'Production Store', 'PS', 1, 1);

DELIMITER //

-- Stock of an item in a store (all stores when storeid is 0 or NULL): the sum of its stockledger rows.
CREATE FUNCTION fn_storestock(p_itemid INT, p_storeid INT) RETURNS DECIMAL(18,4) READS SQL DATA
BEGIN
  RETURN (SELECT IFNULL(SUM(s.qty), 0) FROM stockledger s WHERE s.itemid = p_itemid AND (IFNULL(p_storeid, 0) = 0 OR s.storeid = p_storeid));
END //

-- ---------- indent look-ups ----------
CREATE PROCEDURE pr_getdepartment(coid INT, boid INT)
BEGIN
  SELECT d.id, d.name FROM db_masters.department d WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR d.coid = coid) ORDER BY d.name;
END //

CREATE PROCEDURE pr_getcostcentre(coid INT, boid INT)
BEGIN
  SELECT c.id, c.name FROM db_masters.costcentre c WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) ORDER BY c.name;
END //

CREATE PROCEDURE pr_getsubcostcentre(coid INT, boid INT, costcentreid INT)
BEGIN
  SELECT s.id, s.name, s.costcentreid FROM db_masters.subcostcentre s
   WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(costcentreid, 0) = 0 OR s.costcentreid = costcentreid)
   ORDER BY s.name;
END //

-- Indentors are the users of the company.
CREATE PROCEDURE pr_getindentor(coid INT, boid INT)
BEGIN
  SELECT u.id, u.name, u.username FROM db_general.users u WHERE u.isactive = 1 AND (IFNULL(coid, 0) = 0 OR u.coid = coid) ORDER BY u.name;
END //

-- A page of the indentors (name LIKE search) with how many indents each raised in the year, then the total count. userid is the
-- user who asks (the PO reports send it); it does not narrow the list.
CREATE PROCEDURE pr_getindentorlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, accesstoken VARCHAR(500), sort VARCHAR(50),
                                    sortorder VARCHAR(10), search VARCHAR(200), userid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS u.id, u.name, u.username,
         (SELECT COUNT(*) FROM indentheader h WHERE h.indentorid = u.id AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)) AS indents
    FROM db_general.users u
   WHERE u.isactive = 1 AND (IFNULL(coid, 0) = 0 OR u.coid = coid) AND (IFNULL(search, '') = '' OR u.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', u.name, LPAD(u.id, 10, '0')), NULL) DESC, IF(sort = 'name', u.name, LPAD(u.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the active items (Indents.getitemlist and bom.getitemlist), then the total count.
CREATE PROCEDURE pr_getitemlist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS i.id AS itemid, i.itemcode, i.itemname, i.oldcode, i.itemcategoryid, i.issuingunitid, i.hsncode, i.gstid,
         i.lastpurchaserate, i.leadtime, fn_storestock(i.id, 0) AS stockinhand
    FROM itemmaster i
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
   ORDER BY IF(TRIM(sortorder) = 'desc', IF(TRIM(sort) = 'itemname', i.itemname, IF(TRIM(sort) = 'itemcode', i.itemcode, LPAD(i.id, 10, '0'))), NULL) DESC,
            IF(TRIM(sort) = 'itemname', i.itemname, IF(TRIM(sort) = 'itemcode', i.itemcode, LPAD(i.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The last indent number of the company, branch and year, and the next one.
CREATE PROCEDURE pr_getlastindentno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.indentnumber), 0) AS lastindentno, IFNULL(MAX(h.indentnumber), 0) + 1 AS indentnumber
    FROM indentheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- The departments and the indentors that have raised indents in the year.
CREATE PROCEDURE pr_getindentdeptandindenter(coid INT, boid INT, fyid INT)
BEGIN
  SELECT DISTINCT d.id, d.name FROM indentheader h JOIN db_masters.department d ON d.id = h.departmentid
   WHERE h.coid <=> coid AND h.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid) ORDER BY d.name;
  SELECT DISTINCT u.id, u.name FROM indentheader h JOIN db_general.users u ON u.id = h.indentorid
   WHERE h.coid <=> coid AND h.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid) ORDER BY u.name;
END //

-- The brands (the item master's brand table).
CREATE PROCEDURE pr_getbrandlist(coid INT, boid INT)
BEGIN
  SELECT b.id, b.name FROM db_masters.brand b WHERE b.isactive = 1 AND (IFNULL(coid, 0) = 0 OR b.coid = coid) ORDER BY b.name;
END //

-- The indent screen's lists: departments, cost centres, indentors, stores, and the next indent number.
CREATE PROCEDURE pr_commonapiindent(coid INT, boid INT, fyid INT)
BEGIN
  CALL pr_getdepartment(coid, boid);
  CALL pr_getcostcentre(coid, boid);
  CALL pr_getindentor(coid, boid);
  SELECT s.id, s.name, s.code FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.id;
  CALL pr_getlastindentno(coid, boid, fyid);
END //

-- ---------- indent ----------
-- statementtype Insert adds the indent (the row of indentheader, numbered next in its year when indentnumber is blank) with its lines;
-- Update changes the indent indentid names and replaces its lines, while it is not submitted. Answers id, indentnumber and message.
CREATE PROCEDURE pr_saveindent(statementtype VARCHAR(20), userid INT, fyid INT, indentheader LONGTEXT, indentdetail LONGTEXT, reqnid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  CREATE TEMPORARY TABLE tmp_ih AS
    SELECT NULLIF(j.indentid, '') AS indentid, db_general.fn_todate(j.indentdate) AS indentdate, NULLIF(j.indentnumber, '') AS indentnumber,
           j.indentpriority, NULLIF(j.indentorid, '') AS indentorid, NULLIF(j.departmentid, '') AS departmentid, j.billingdescription, j.remarks,
           NULLIF(j.costcentreid, '') AS costcentreid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.manualslipno,
           IF(j.isjobwork IN ('1', 'true', 'True'), 1, 0) AS isjobwork, NULLIF(j.productid, '') AS productid, NULLIF(j.bomid, '') AS bomid,
           NULLIF(j.lotsize, '') AS lotsize
      FROM JSON_TABLE(indentheader, '$[*]' COLUMNS(
             indentid VARCHAR(20) PATH '$.indentid', indentdate VARCHAR(30) PATH '$.indentdate', indentnumber VARCHAR(20) PATH '$.indentnumber',
             indentpriority VARCHAR(50) PATH '$.indentpriority', indentorid VARCHAR(20) PATH '$.indentorid', departmentid VARCHAR(20) PATH '$.departmentid',
             billingdescription VARCHAR(500) PATH '$.billingdescription', remarks VARCHAR(500) PATH '$.remarks', costcentreid VARCHAR(20) PATH '$.costcentreid',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', manualslipno VARCHAR(50) PATH '$.manualslipno',
             isjobwork VARCHAR(10) PATH '$.isjobwork', productid VARCHAR(20) PATH '$.productid', bomid VARCHAR(20) PATH '$.bomid',
             lotsize VARCHAR(20) PATH '$.lotsize')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_id AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.quantityrequired, '') AS quantityrequired, j.suplname, NULLIF(j.itemrate, '') AS itemrate,
           NULLIF(j.brandid, '') AS brandid, j.remarks, j.leadtimeremarks, db_general.fn_todate(j.requiredby) AS requiredby,
           NULLIF(j.suplid, '') AS suplid, NULLIF(j.stockinhand, '') AS stockinhand
      FROM JSON_TABLE(indentdetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', quantityrequired VARCHAR(30) PATH '$.quantityrequired', suplname VARCHAR(200) PATH '$.suplname',
             itemrate VARCHAR(30) PATH '$.itemrate', brandid VARCHAR(20) PATH '$.brandid', remarks VARCHAR(500) PATH '$.remarks',
             leadtimeremarks VARCHAR(500) PATH '$.leadtimeremarks', requiredby VARCHAR(30) PATH '$.requiredby', suplid VARCHAR(20) PATH '$.suplid',
             stockinhand VARCHAR(30) PATH '$.stockinhand')) j;
  SELECT t.indentid INTO v_id FROM tmp_ih t;
  IF NOT EXISTS (SELECT 1 FROM tmp_ih) OR NOT EXISTS (SELECT 1 FROM tmp_id) THEN
    SELECT 0 AS id, NULL AS indentnumber, 'An indent needs a header and at least one item' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_id t WHERE t.itemid IS NULL OR IFNULL(t.quantityrequired, 0) <= 0) THEN
    SELECT 0 AS id, NULL AS indentnumber, 'Every item needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    SELECT IFNULL(t.indentnumber, (SELECT IFNULL(MAX(h.indentnumber), 0) + 1 FROM indentheader h
                                    WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> fyid)) INTO v_no FROM tmp_ih t;
    INSERT INTO indentheader (indentnumber, indentdate, indentpriority, indentorid, departmentid, billingdescription, remarks, costcentreid, coid, boid,
                              createdby, manualslipno, isjobwork, productid, bomid, lotsize, fyid, reqnid)
      SELECT v_no, IFNULL(t.indentdate, CURDATE()), t.indentpriority, t.indentorid, t.departmentid, t.billingdescription, t.remarks, t.costcentreid,
             t.coid, t.boid, userid, t.manualslipno, t.isjobwork, t.productid, t.bomid, t.lotsize, fyid, NULLIF(reqnid, 0)
        FROM tmp_ih t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO indentdetail (indentid, itemid, quantityrequired, suplname, itemrate, coid, boid, brandid, remarks, leadtimeremarks, requiredby, suplid, stockinhand)
      SELECT v_id, d.itemid, d.quantityrequired, d.suplname, d.itemrate, h.coid, h.boid, d.brandid, d.remarks, d.leadtimeremarks, d.requiredby, d.suplid,
             IFNULL(d.stockinhand, fn_storestock(d.itemid, 0))
        FROM tmp_id d JOIN indentheader h ON h.id = v_id;
    SELECT v_id AS id, v_no AS indentnumber, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM indentheader h WHERE h.id = v_id AND h.issubmitted = 0) THEN
    UPDATE indentheader h JOIN tmp_ih t ON t.indentid = h.id
       SET h.indentdate = IFNULL(t.indentdate, h.indentdate), h.indentpriority = t.indentpriority, h.indentorid = t.indentorid,
           h.departmentid = t.departmentid, h.billingdescription = t.billingdescription, h.remarks = t.remarks, h.costcentreid = t.costcentreid,
           h.manualslipno = t.manualslipno, h.isjobwork = t.isjobwork, h.productid = t.productid, h.bomid = t.bomid, h.lotsize = t.lotsize,
           h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM indentdetail d WHERE d.indentid = v_id;
    INSERT INTO indentdetail (indentid, itemid, quantityrequired, suplname, itemrate, coid, boid, brandid, remarks, leadtimeremarks, requiredby, suplid, stockinhand)
      SELECT v_id, d.itemid, d.quantityrequired, d.suplname, d.itemrate, h.coid, h.boid, d.brandid, d.remarks, d.leadtimeremarks, d.requiredby, d.suplid,
             IFNULL(d.stockinhand, fn_storestock(d.itemid, 0))
        FROM tmp_id d JOIN indentheader h ON h.id = v_id;
    SELECT v_id AS id, (SELECT h.indentnumber FROM indentheader h WHERE h.id = v_id) AS indentnumber, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, NULL AS indentnumber, CONCAT('Nothing to ', statementtype, ' (a submitted indent cannot be changed)') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ih;
  DROP TEMPORARY TABLE tmp_id;
END //

-- A page of the indents of the year (type 'p': not yet submitted, 's': submitted, else all; number, department or indentor LIKE search),
-- then the total count.
CREATE PROCEDURE pr_getindentlist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, fyid INT, accesstoken VARCHAR(500), type VARCHAR(10),
                                  sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS indentid, h.indentnumber, h.indentdate, h.indentpriority, h.indentorid, u.name AS indentor, h.departmentid,
         d.name AS department, h.costcentreid, h.manualslipno, h.remarks, h.issubmitted,
         IF(EXISTS (SELECT 1 FROM indentdetail x WHERE x.indentid = h.id AND x.approvedon IS NULL), 0, 1) AS ispassed
    FROM indentheader h LEFT JOIN db_general.users u ON u.id = h.indentorid LEFT JOIN db_masters.department d ON d.id = h.departmentid
   WHERE h.isactive = 1 AND h.coid <=> coid AND h.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
     AND (IFNULL(type, '') NOT IN ('p', 's') OR h.issubmitted = IF(type = 's', 1, 0))
     AND (IFNULL(search, '') = '' OR h.indentnumber LIKE CONCAT('%', search, '%') OR d.name LIKE CONCAT('%', search, '%')
          OR u.name LIKE CONCAT('%', search, '%') OR h.manualslipno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'indentnumber', LPAD(h.indentnumber, 10, '0'), IF(sort = 'indentdate', h.indentdate, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'indentnumber', LPAD(h.indentnumber, 10, '0'), IF(sort = 'indentdate', h.indentdate, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The indent, then its lines with the items' names and their stock now.
CREATE PROCEDURE pr_getindentdata(coid INT, boid INT, indentid INT)
BEGIN
  SELECT h.id AS indentid, h.indentdate, h.indentnumber, h.indentpriority, h.indentorid, u.name AS indentor, h.departmentid, d.name AS department,
         h.billingdescription, h.remarks, h.costcentreid, h.coid, h.boid, h.isactive, h.createdby, h.createdon, h.modifiedby, h.modifiedon,
         h.manualslipno, h.isjobwork, h.productid, h.bomid, h.lotsize, h.fyid, h.reqnid, h.issubmitted, h.submittedon
    FROM indentheader h LEFT JOIN db_general.users u ON u.id = h.indentorid LEFT JOIN db_masters.department d ON d.id = h.departmentid
   WHERE h.id = indentid;
  SELECT x.id, x.indentid, x.itemid, i.itemcode, i.itemname, x.quantityrequired, x.quantityapproved, x.quantitywoff, x.suplname, x.itemrate, x.poid,
         x.approvedby, x.approvedon, x.brandid, x.remarks, x.leadtimeremarks, x.requiredby, x.suplid, x.stockinhand, fn_storestock(x.itemid, 0) AS currentstock
    FROM indentdetail x LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE x.indentid = indentid ORDER BY x.id;
END //

-- A submitted indent goes to passing; answers id and message.
CREATE PROCEDURE pr_submitindent(indentid INT)
BEGIN
  UPDATE indentheader h SET h.issubmitted = 1, h.submittedon = NOW() WHERE h.id = indentid AND h.issubmitted = 0;
  IF ROW_COUNT() > 0 THEN
    SELECT indentid AS id, 'Submitted for passing' AS message;
  ELSE
    SELECT 0 AS id, 'Indent not found or already submitted' AS message;
  END IF;
END //

-- A page of the items that have been indented in the year (code or name LIKE search; category, item), with the quantities
-- required, approved and still waiting to be passed; then the total count.
CREATE PROCEDURE pr_getitemlistfromindents(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                           search VARCHAR(200), searchtype VARCHAR(50), categoryid INT, itemid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS i.id AS itemid, i.itemcode, i.itemname, i.itemcategoryid, SUM(x.quantityrequired) AS quantityrequired,
         SUM(IFNULL(x.quantityapproved, 0)) AS quantityapproved, SUM(IF(x.approvedon IS NULL, x.quantityrequired, 0)) AS quantitypending,
         COUNT(DISTINCT h.id) AS indents
    FROM indentdetail x JOIN indentheader h ON h.id = x.indentid JOIN itemmaster i ON i.id = x.itemid
   WHERE h.isactive = 1 AND h.coid <=> coid AND h.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
     AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid) AND (IFNULL(itemid, 0) = 0 OR i.id = itemid)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   GROUP BY i.id, i.itemcode, i.itemname, i.itemcategoryid
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemcode', i.itemcode, IF(sort = 'itemname', i.itemname, LPAD(i.id, 10, '0'))), NULL) DESC,
            IF(sort = 'itemcode', i.itemcode, IF(sort = 'itemname', i.itemname, LPAD(i.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- ---------- indent passing ----------
-- A page of the lines of submitted indents that are not passed yet (department, indentor, dates, item, number LIKE search), then the total count.
CREATE PROCEDURE pr_getindentdetailforpassing(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              deptid INT, indenterid INT, fromdate VARCHAR(30), todate VARCHAR(30), search VARCHAR(200), itemid INT, orderid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS x.itemid, x.indentid, x.brandid, x.quantityrequired AS qtyapproved, 0 AS woffqty, h.indentnumber, h.indentdate,
         h.indentpriority, h.departmentid, d.name AS department, h.indentorid, u.name AS indentor, i.itemcode, i.itemname, x.quantityrequired,
         x.itemrate, x.requiredby, x.remarks, fn_storestock(x.itemid, 0) AS stockinhand, x.id AS indentdetailid
    FROM indentdetail x JOIN indentheader h ON h.id = x.indentid LEFT JOIN itemmaster i ON i.id = x.itemid
         LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN db_general.users u ON u.id = h.indentorid
   WHERE h.isactive = 1 AND h.issubmitted = 1 AND x.approvedon IS NULL AND h.coid <=> coid AND h.boid <=> boid
     AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid) AND (IFNULL(deptid, 0) = 0 OR h.departmentid = deptid)
     AND (IFNULL(indenterid, 0) = 0 OR h.indentorid = indenterid) AND (IFNULL(itemid, 0) = 0 OR x.itemid = itemid)
     AND (db_general.fn_todate(fromdate) IS NULL OR h.indentdate >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR h.indentdate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR h.indentnumber LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%')
          OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, IF(sort = 'indentdate', h.indentdate, LPAD(x.id, 10, '0'))), NULL) DESC,
            IF(sort = 'itemname', i.itemname, IF(sort = 'indentdate', h.indentdate, LPAD(x.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Passes one item of an indent: the approved quantity (what purchase then orders) and the quantity written off. Called once a row.
CREATE PROCEDURE pr_saveindentpassing(coid INT, boid INT, userid INT, itemid INT, indentid INT, brandid INT, qtyapproved DECIMAL(18,4), woffqty DECIMAL(18,4))
BEGIN
  UPDATE indentdetail x JOIN indentheader h ON h.id = x.indentid
     SET x.quantityapproved = IFNULL(qtyapproved, 0), x.quantitywoff = IFNULL(woffqty, 0), x.brandid = IF(IFNULL(brandid, 0) = 0, x.brandid, brandid),
         x.approvedby = userid, x.approvedon = NOW()
   WHERE x.indentid = indentid AND x.itemid = itemid AND h.issubmitted = 1;
END //

-- ---------- material requisition ----------
CREATE PROCEDURE pr_getstore(coid INT, boid INT)
BEGIN
  SELECT s.id, s.name, s.code FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.id;
END //

-- The last requisition number of the company, branch and year, and the next one.
CREATE PROCEDURE pr_getlastreqnno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(r.reqnno), 0) AS lastreqnno, IFNULL(MAX(r.reqnno), 0) + 1 AS reqnno
    FROM requisitionheader r WHERE r.coid <=> coid AND r.boid <=> boid AND r.fyid <=> fyid;
END //

-- The requisition screen's lists: departments, cost centres, sub cost centres, stores, items with their stock, and the next number.
CREATE PROCEDURE pr_commonapirequisition(coid INT, boid INT, fyid INT)
BEGIN
  CALL pr_getdepartment(coid, boid);
  CALL pr_getcostcentre(coid, boid);
  CALL pr_getsubcostcentre(coid, boid, 0);
  CALL pr_getstore(coid, boid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.issuingunitid, fn_storestock(i.id, 0) AS stockinhand
    FROM itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  CALL pr_getlastreqnno(coid, boid, fyid);
END //

-- The quantity of the item that each department's pending requisitions hold, then the item's stock store by store.
CREATE PROCEDURE pr_getdeptwisereservedstock(coid INT, boid INT, itemid INT)
BEGIN
  SELECT r.deptid, d.name AS department, SUM(x.requestedquantity - x.issuedquantity - x.woffquantity) AS reservedquantity
    FROM requisitiondetail x JOIN requisitionheader r ON r.id = x.reqnid LEFT JOIN db_masters.department d ON d.id = r.deptid
   WHERE x.itemid = itemid AND r.status = 'P' AND r.coid <=> coid AND r.boid <=> boid AND x.requestedquantity > x.issuedquantity + x.woffquantity
   GROUP BY r.deptid, d.name;
  SELECT s.id AS storeid, s.name AS store, fn_storestock(itemid, s.id) AS stock FROM store s WHERE s.isactive = 1 ORDER BY s.id;
END //

-- The item's lead time, then its suppliers (item_supplier of the item master) with their rates and lead times.
CREATE PROCEDURE pr_getsupplierwiseleadtime(coid INT, boid INT, itemid INT)
BEGIN
  SELECT i.id AS itemid, i.itemname, i.leadtime FROM itemmaster i WHERE i.id = itemid;
  SELECT s.suplid, p.name AS supplier, s.brandid, s.suplitemrate, s.leadtimeair, s.leadtimesurface, s.priority
    FROM item_supplier s LEFT JOIN db_masters.party p ON p.id = s.suplid
   WHERE s.itemid = itemid AND s.isactive = 1 ORDER BY s.priority, s.id;
END //

-- statementtype Insert adds the requisition (numbered next in its year when reqnno is blank) with its lines and AR-wise rows;
-- Update changes the requisition reqnid names and replaces its lines while nothing is issued against it. Answers id, reqnno and message.
CREATE PROCEDURE pr_saverequisition(statementtype VARCHAR(20), userid INT, fyid INT, requisitionheader LONGTEXT, requisitiondetail LONGTEXT,
                                    requisitionarwise LONGTEXT, frommaintorder CHAR(1))
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  CREATE TEMPORARY TABLE tmp_rh AS
    SELECT NULLIF(j.reqnid, '') AS reqnid, NULLIF(j.reqnno, '') AS reqnno, j.batchno, NULLIF(j.deptid, '') AS deptid,
           NULLIF(j.costcentreid, '') AS costcentreid, NULLIF(j.subcostcenterid, '') AS subcostcenterid, NULLIF(j.storeid, '') AS storeid,
           j.manualslipno, db_general.fn_todate(j.reqndate) AS reqndate, IF(j.isconfirm IN ('1', 'true', 'True'), 1, 0) AS isconfirm, j.remarks,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.confirmedby, '') AS confirmedby, NULLIF(j.productid, '') AS productid,
           NULLIF(j.bomid, '') AS bomid, NULLIF(j.lotsize, '') AS lotsize, db_general.fn_todate(j.batchmfgdate) AS batchmfgdate,
           db_general.fn_todate(j.batchexpirydate) AS batchexpirydate, NULLIF(j.irdid, '') AS irdid
      FROM JSON_TABLE(requisitionheader, '$[*]' COLUMNS(
             reqnid VARCHAR(20) PATH '$.reqnid', reqnno VARCHAR(20) PATH '$.reqnno', batchno VARCHAR(50) PATH '$.batchno', deptid VARCHAR(20) PATH '$.deptid',
             costcentreid VARCHAR(20) PATH '$.costcentreid', subcostcenterid VARCHAR(20) PATH '$.subcostcenterid', storeid VARCHAR(20) PATH '$.storeid',
             manualslipno VARCHAR(50) PATH '$.manualslipno', reqndate VARCHAR(30) PATH '$.reqndate', isconfirm VARCHAR(10) PATH '$.isconfirm',
             remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', confirmedby VARCHAR(20) PATH '$.confirmedby',
             productid VARCHAR(20) PATH '$.productid', bomid VARCHAR(20) PATH '$.bomid', lotsize VARCHAR(30) PATH '$.lotsize',
             batchmfgdate VARCHAR(30) PATH '$.batchmfgdate', batchexpirydate VARCHAR(30) PATH '$.batchexpirydate', irdid VARCHAR(20) PATH '$.irdid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_rd AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.brandid, '') AS brandid, NULLIF(j.grnid, '') AS grnid, j.arno,
           NULLIF(j.requestedquantity, '') AS requestedquantity, NULLIF(j.exactrequestedquantity, '') AS exactrequestedquantity, j.remarks,
           j.leadtimeremarks, j.receivedby, db_general.fn_todate(j.requiredby) AS requiredby
      FROM JSON_TABLE(requisitiondetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', brandid VARCHAR(20) PATH '$.brandid', grnid VARCHAR(20) PATH '$.grnid', arno VARCHAR(50) PATH '$.arno',
             requestedquantity VARCHAR(30) PATH '$.requestedquantity', exactrequestedquantity VARCHAR(30) PATH '$.exactrequestedquantity',
             remarks VARCHAR(500) PATH '$.remarks', leadtimeremarks VARCHAR(500) PATH '$.leadtimeremarks', receivedby VARCHAR(200) PATH '$.receivedby',
             requiredby VARCHAR(30) PATH '$.requiredby')) j;
  CREATE TEMPORARY TABLE tmp_ra AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.brandid, '') AS brandid, j.arno, NULLIF(j.requestedquantity, '') AS requestedquantity, j.remarks
      FROM JSON_TABLE(IFNULL(requisitionarwise, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', brandid VARCHAR(20) PATH '$.brandid', arno VARCHAR(50) PATH '$.arno',
             requestedquantity VARCHAR(30) PATH '$.requestedquantity', remarks VARCHAR(500) PATH '$.remarks')) j;
  SELECT t.reqnid INTO v_id FROM tmp_rh t;
  IF NOT EXISTS (SELECT 1 FROM tmp_rh) OR NOT EXISTS (SELECT 1 FROM tmp_rd) THEN
    SELECT 0 AS id, NULL AS reqnno, 'A requisition needs a header and at least one item' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_rh t WHERE t.storeid IS NULL) THEN
    SELECT 0 AS id, NULL AS reqnno, 'The store is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_rd t WHERE t.itemid IS NULL OR IFNULL(t.requestedquantity, 0) <= 0) THEN
    SELECT 0 AS id, NULL AS reqnno, 'Every item needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    SELECT IFNULL(t.reqnno, (SELECT IFNULL(MAX(r.reqnno), 0) + 1 FROM requisitionheader r WHERE r.coid <=> t.coid AND r.boid <=> t.boid AND r.fyid <=> fyid))
      INTO v_no FROM tmp_rh t;
    INSERT INTO requisitionheader (reqnno, batchno, deptid, costcentreid, subcostcenterid, storeid, manualslipno, reqndate, isconfirm, remarks, coid, boid,
                                   confirmedby, createdby, fyid, productid, bomid, lotsize, batchmfgdate, batchexpirydate, irdid, frommaintorder)
      SELECT v_no, t.batchno, t.deptid, t.costcentreid, t.subcostcenterid, t.storeid, t.manualslipno, IFNULL(t.reqndate, CURDATE()), t.isconfirm, t.remarks,
             t.coid, t.boid, t.confirmedby, userid, fyid, t.productid, t.bomid, t.lotsize, t.batchmfgdate, t.batchexpirydate, t.irdid, frommaintorder
        FROM tmp_rh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO requisitiondetail (reqnid, itemid, brandid, grnid, arno, requestedquantity, exactrequestedquantity, remarks, leadtimeremarks, receivedby, requiredby)
      SELECT v_id, d.itemid, d.brandid, d.grnid, d.arno, d.requestedquantity, IFNULL(d.exactrequestedquantity, d.requestedquantity), d.remarks,
             d.leadtimeremarks, d.receivedby, d.requiredby FROM tmp_rd d;
    INSERT INTO requisitionarwise (reqnid, itemid, brandid, arno, requestedquantity, issuedquantity, woffquantity, remarks)
      SELECT v_id, a.itemid, a.brandid, a.arno, a.requestedquantity, 0, 0, a.remarks FROM tmp_ra a;
    SELECT v_id AS id, v_no AS reqnno, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM requisitionheader r WHERE r.id = v_id AND r.status = 'P')
         AND NOT EXISTS (SELECT 1 FROM requisitiondetail x WHERE x.reqnid = v_id AND x.issuedquantity > 0) THEN
    UPDATE requisitionheader r JOIN tmp_rh t ON t.reqnid = r.id
       SET r.batchno = t.batchno, r.deptid = t.deptid, r.costcentreid = t.costcentreid, r.subcostcenterid = t.subcostcenterid, r.storeid = t.storeid,
           r.manualslipno = t.manualslipno, r.reqndate = IFNULL(t.reqndate, r.reqndate), r.isconfirm = t.isconfirm, r.remarks = t.remarks,
           r.productid = t.productid, r.bomid = t.bomid, r.lotsize = t.lotsize, r.modifiedby = userid, r.modifiedon = NOW();
    DELETE x FROM requisitiondetail x WHERE x.reqnid = v_id;
    DELETE a FROM requisitionarwise a WHERE a.reqnid = v_id;
    INSERT INTO requisitiondetail (reqnid, itemid, brandid, grnid, arno, requestedquantity, exactrequestedquantity, remarks, leadtimeremarks, receivedby, requiredby)
      SELECT v_id, d.itemid, d.brandid, d.grnid, d.arno, d.requestedquantity, IFNULL(d.exactrequestedquantity, d.requestedquantity), d.remarks,
             d.leadtimeremarks, d.receivedby, d.requiredby FROM tmp_rd d;
    INSERT INTO requisitionarwise (reqnid, itemid, brandid, arno, requestedquantity, issuedquantity, woffquantity, remarks)
      SELECT v_id, a.itemid, a.brandid, a.arno, a.requestedquantity, 0, 0, a.remarks FROM tmp_ra a;
    SELECT v_id AS id, (SELECT r.reqnno FROM requisitionheader r WHERE r.id = v_id) AS reqnno, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, NULL AS reqnno, CONCAT('Nothing to ', statementtype, ' (a requisition issued against or cancelled cannot be changed)') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_rh;
  DROP TEMPORARY TABLE tmp_rd;
  DROP TEMPORARY TABLE tmp_ra;
END //

-- The requisition, its lines (with what is still pending and the store's stock; forreqn 'N': only the lines still pending, as the issuance
-- screen takes them), then its AR-wise rows.
CREATE PROCEDURE pr_getrequisitiondata(coid INT, boid INT, fyid INT, reqnid INT, forreqn CHAR(1))
BEGIN
  SELECT r.id AS reqnid, r.reqnno, r.batchno, r.deptid, d.name AS department, r.costcentreid, c.name AS costcentre, r.subcostcenterid, r.storeid,
         s.name AS store, r.manualslipno, r.reqndate, r.isconfirm, r.remarks, r.coid, r.boid, r.confirmedby, r.createdby, r.createdon, r.modifiedby,
         r.modifiedon, r.fyid, r.productid, r.bomid, r.lotsize, r.batchmfgdate, r.batchexpirydate, r.irdid, r.status
    FROM requisitionheader r LEFT JOIN db_masters.department d ON d.id = r.deptid LEFT JOIN db_masters.costcentre c ON c.id = r.costcentreid
         LEFT JOIN store s ON s.id = r.storeid
   WHERE r.id = reqnid;
  SELECT x.id, x.reqnid, x.itemid, i.itemcode, i.itemname, x.brandid, x.grnid, x.arno, x.requestedquantity, x.exactrequestedquantity, x.issuedquantity,
         x.woffquantity, x.requestedquantity - x.issuedquantity - x.woffquantity AS pendingquantity, x.remarks, x.leadtimeremarks, x.receivedby,
         x.requiredby, fn_storestock(x.itemid, r.storeid) AS stockinstore
    FROM requisitiondetail x JOIN requisitionheader r ON r.id = x.reqnid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE x.reqnid = reqnid AND (IFNULL(forreqn, 'Y') <> 'N' OR x.requestedquantity > x.issuedquantity + x.woffquantity)
   ORDER BY x.id;
  SELECT a.id, a.reqnid, a.itemid, a.brandid, a.arno, a.requestedquantity, a.issuedquantity, a.woffquantity, a.remarks
    FROM requisitionarwise a WHERE a.reqnid = reqnid ORDER BY a.id;
END //

-- A page of the requisitions of the year (store, department, status P/I/C; number, slip, department or item LIKE search), then the total count.
CREATE PROCEDURE pr_getrequisitionlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                       search VARCHAR(200), searchtype VARCHAR(50), storeid INT, status VARCHAR(10), deptid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id AS reqnid, r.reqnno, r.reqndate, r.manualslipno, r.deptid, d.name AS department, r.storeid, s.name AS store,
         r.costcentreid, r.remarks, r.status, r.batchno
    FROM requisitionheader r LEFT JOIN db_masters.department d ON d.id = r.deptid LEFT JOIN store s ON s.id = r.storeid
   WHERE r.coid <=> coid AND r.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR r.fyid = fyid) AND (IFNULL(storeid, 0) = 0 OR r.storeid = storeid)
     AND (IFNULL(deptid, 0) = 0 OR r.deptid = deptid) AND (IFNULL(status, '') = '' OR r.status = status)
     AND (IFNULL(search, '') = '' OR r.reqnno LIKE CONCAT('%', search, '%') OR r.manualslipno LIKE CONCAT('%', search, '%')
          OR d.name LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM requisitiondetail x JOIN itemmaster i ON i.id = x.itemid WHERE x.reqnid = r.id AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'reqnno', LPAD(r.reqnno, 10, '0'), IF(sort = 'reqndate', r.reqndate, LPAD(r.id, 10, '0'))), NULL) DESC,
            IF(sort = 'reqnno', LPAD(r.reqnno, 10, '0'), IF(sort = 'reqndate', r.reqndate, LPAD(r.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Cancels what is still pending of the requisition: the rest of each line is written off and the requisition closed.
CREATE PROCEDURE pr_cancelpendingreqn(coid INT, boid INT, reqnid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM requisitionheader r WHERE r.id = reqnid AND r.status = 'P') THEN
    SELECT 0 AS id, 'Requisition not found or not pending' AS message;
  ELSE
    UPDATE requisitiondetail x SET x.woffquantity = x.requestedquantity - x.issuedquantity
     WHERE x.reqnid = reqnid AND x.requestedquantity > x.issuedquantity + x.woffquantity;
    UPDATE requisitionheader r SET r.status = 'C' WHERE r.id = reqnid;
    SELECT reqnid AS id, 'Pending quantity cancelled' AS message;
  END IF;
END //

-- The requisition for printing: company and branch, the requisition, its lines.
CREATE PROCEDURE pr_printrequisitiondata(coid INT, boid INT, reqnid INT)
BEGIN
  SELECT c.name AS company, b.name AS branch FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT r.id AS reqnid, r.reqnno, r.reqndate, r.manualslipno, d.name AS department, cc.name AS costcentre, s.name AS store, r.remarks, r.status,
         u.name AS createdby
    FROM requisitionheader r LEFT JOIN db_masters.department d ON d.id = r.deptid LEFT JOIN db_masters.costcentre cc ON cc.id = r.costcentreid
         LEFT JOIN store s ON s.id = r.storeid LEFT JOIN db_general.users u ON u.id = r.createdby
   WHERE r.id = reqnid;
  SELECT i.itemcode, i.itemname, x.requestedquantity, x.issuedquantity, x.woffquantity, x.requiredby, x.remarks
    FROM requisitiondetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.reqnid = reqnid ORDER BY x.id;
END //

-- The requisition slip: one row a line, with the requisition's heading repeated, and the store's stock.
CREATE PROCEDURE pr_print_requisition(coid INT, boid INT, reqnid INT)
BEGIN
  SELECT r.reqnno, r.reqndate, d.name AS department, s.name AS store, i.itemcode, i.itemname, x.requestedquantity, x.issuedquantity,
         x.requestedquantity - x.issuedquantity - x.woffquantity AS pendingquantity, fn_storestock(x.itemid, r.storeid) AS stockinstore, x.remarks
    FROM requisitiondetail x JOIN requisitionheader r ON r.id = x.reqnid LEFT JOIN itemmaster i ON i.id = x.itemid
         LEFT JOIN db_masters.department d ON d.id = r.deptid LEFT JOIN store s ON s.id = r.storeid
   WHERE r.id = reqnid ORDER BY x.id;
END //

-- The lines of the requisition whose pending quantity the store cannot meet, with the shortfall to indent.
CREATE PROCEDURE pr_getautoindentfromissuance(coid INT, boid INT, reqnid INT)
BEGIN
  SELECT r.id AS reqnid, r.reqnno, r.deptid AS departmentid, r.costcentreid, r.storeid FROM requisitionheader r WHERE r.id = reqnid;
  SELECT x.itemid, i.itemcode, i.itemname, x.brandid, x.requestedquantity - x.issuedquantity - x.woffquantity AS pendingquantity,
         fn_storestock(x.itemid, r.storeid) AS stockinhand,
         x.requestedquantity - x.issuedquantity - x.woffquantity - GREATEST(fn_storestock(x.itemid, r.storeid), 0) AS quantityrequired
    FROM requisitiondetail x JOIN requisitionheader r ON r.id = x.reqnid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE x.reqnid = reqnid AND x.requestedquantity - x.issuedquantity - x.woffquantity > GREATEST(fn_storestock(x.itemid, r.storeid), 0)
   ORDER BY x.id;
END //

-- ---------- issuance ----------
CREATE PROCEDURE pr_getlastissuanceno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.issuanceno), 0) AS lastissuanceno, IFNULL(MAX(h.issuanceno), 0) + 1 AS issuanceno
    FROM issuanceheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- The requisitions not yet issued in full, then their pending lines with the store's stock.
CREATE PROCEDURE pr_getpendingreqn(coid INT, boid INT)
BEGIN
  SELECT r.id AS reqnid, r.reqnno, r.reqndate, r.deptid, d.name AS department, r.costcentreid, r.subcostcenterid, r.storeid, s.name AS store,
         r.manualslipno, r.batchno, r.remarks
    FROM requisitionheader r LEFT JOIN db_masters.department d ON d.id = r.deptid LEFT JOIN store s ON s.id = r.storeid
   WHERE r.status = 'P' AND r.coid <=> coid AND r.boid <=> boid
     AND EXISTS (SELECT 1 FROM requisitiondetail x WHERE x.reqnid = r.id AND x.requestedquantity > x.issuedquantity + x.woffquantity)
   ORDER BY r.id;
  SELECT x.id, x.reqnid, x.itemid, i.itemcode, i.itemname, x.brandid, x.requestedquantity, x.issuedquantity,
         x.requestedquantity - x.issuedquantity - x.woffquantity AS pendingquantity, fn_storestock(x.itemid, r.storeid) AS stockinstore
    FROM requisitiondetail x JOIN requisitionheader r ON r.id = x.reqnid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE r.status = 'P' AND r.coid <=> coid AND r.boid <=> boid AND x.requestedquantity > x.issuedquantity + x.woffquantity
   ORDER BY x.reqnid, x.id;
END //

-- Reads the batch rows of an issuance or a stock transfer (batchwise) into tmp_sb (the caller drops it).
CREATE PROCEDURE pr_readstockbatches(batchwise LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_sb AS
    SELECT NULLIF(j.trntypeid, '') AS trntypeid, NULLIF(j.itemid, '') AS itemid, NULLIF(j.issuedquantity, '') AS issuedquantity,
           NULLIF(j.brandid, '') AS brandid, j.arnumber, j.batchno, db_general.fn_todate(j.expirydate) AS expirydate, db_general.fn_todate(j.mfgdate) AS mfgdate,
           NULLIF(j.storeid, '') AS storeid, j.grnno, db_general.fn_todate(j.grndate) AS grndate, j.supplier, NULLIF(j.suplid, '') AS suplid
      FROM JSON_TABLE(IFNULL(batchwise, '[]'), '$[*]' COLUMNS(
             trntypeid VARCHAR(20) PATH '$.trntypeid', itemid VARCHAR(20) PATH '$.itemid', issuedquantity VARCHAR(30) PATH '$.issuedquantity',
             brandid VARCHAR(20) PATH '$.brandid', arnumber VARCHAR(50) PATH '$.arnumber', batchno VARCHAR(50) PATH '$.batchno',
             expirydate VARCHAR(30) PATH '$.expirydate', mfgdate VARCHAR(30) PATH '$.mfgdate', storeid VARCHAR(20) PATH '$.storeid',
             grnno VARCHAR(50) PATH '$.grnno', grndate VARCHAR(30) PATH '$.grndate', supplier VARCHAR(200) PATH '$.supplier', suplid VARCHAR(20) PATH '$.suplid')) j;
END //

-- statementtype Insert issues the lines out of the store (a stockledger row each, qty < 0, trantype ISSUE), keeps the batch-wise rows and adds
-- the quantities to the requisition's issued quantities (a requisition issued in full is closed). Refused: no store, a quantity not above zero,
-- more than the requisition still asks, more than the store holds. Answers id, issuanceno and message.
CREATE PROCEDURE pr_saveissuance(statementtype VARCHAR(20), userid INT, fyid INT, issuanceheader LONGTEXT, issuancedetail LONGTEXT, issuancebatchwise LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_reqnid INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_sh AS
    SELECT NULLIF(j.issuanceno, '') AS issuanceno, NULLIF(j.reqnid, '') AS reqnid, j.reqnno, j.batchno, NULLIF(j.deptid, '') AS deptid,
           NULLIF(j.costcentreid, '') AS costcentreid, NULLIF(j.subcostcentreid, '') AS subcostcentreid, NULLIF(j.storeid, '') AS storeid,
           j.manualslipno, db_general.fn_todate(j.issuancedate) AS issuancedate, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.confirmedby, '') AS confirmedby, db_general.fn_todate(j.batchmfgdate) AS batchmfgdate,
           db_general.fn_todate(j.batchexpirydate) AS batchexpirydate, j.collectedby
      FROM JSON_TABLE(issuanceheader, '$[*]' COLUMNS(
             issuanceno VARCHAR(20) PATH '$.issuanceno', reqnid VARCHAR(20) PATH '$.reqnid', reqnno VARCHAR(50) PATH '$.reqnno',
             batchno VARCHAR(50) PATH '$.batchno', deptid VARCHAR(20) PATH '$.deptid', costcentreid VARCHAR(20) PATH '$.costcentreid',
             subcostcentreid VARCHAR(20) PATH '$.subcostcentreid', storeid VARCHAR(20) PATH '$.storeid', manualslipno VARCHAR(50) PATH '$.manualslipno',
             issuancedate VARCHAR(30) PATH '$.issuancedate', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid', confirmedby VARCHAR(20) PATH '$.confirmedby', batchmfgdate VARCHAR(30) PATH '$.batchmfgdate',
             batchexpirydate VARCHAR(30) PATH '$.batchexpirydate', collectedby VARCHAR(200) PATH '$.collectedby')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_sd AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.brandid, '') AS brandid, NULLIF(j.grnid, '') AS grnid, j.arno,
           NULLIF(j.requestedquantity, '') AS requestedquantity, NULLIF(j.exactrequestedquantity, '') AS exactrequestedquantity,
           NULLIF(j.issuedquantity, '') AS issuedquantity, j.remarks, j.partno, j.batchno, db_general.fn_todate(j.expirydate) AS expirydate,
           db_general.fn_todate(j.mfgdate) AS mfgdate, NULLIF(j.storeid, '') AS storeid, j.assay, j.lod
      FROM JSON_TABLE(issuancedetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', brandid VARCHAR(20) PATH '$.brandid', grnid VARCHAR(20) PATH '$.grnid', arno VARCHAR(50) PATH '$.arno',
             requestedquantity VARCHAR(30) PATH '$.requestedquantity', exactrequestedquantity VARCHAR(30) PATH '$.exactrequestedquantity',
             issuedquantity VARCHAR(30) PATH '$.issuedquantity', remarks VARCHAR(500) PATH '$.remarks', partno VARCHAR(50) PATH '$.partno',
             batchno VARCHAR(50) PATH '$.batchno', expirydate VARCHAR(30) PATH '$.expirydate', mfgdate VARCHAR(30) PATH '$.mfgdate',
             storeid VARCHAR(20) PATH '$.storeid', assay VARCHAR(50) PATH '$.assay', lod VARCHAR(50) PATH '$.lod')) j;
  CALL pr_readstockbatches(issuancebatchwise);
  UPDATE tmp_sd d JOIN tmp_sh h SET d.storeid = IFNULL(d.storeid, h.storeid);
  SELECT h.reqnid INTO v_reqnid FROM tmp_sh h;
  CREATE TEMPORARY TABLE tmp_ss AS SELECT d.itemid, d.storeid, SUM(d.issuedquantity) AS qty FROM tmp_sd d GROUP BY d.itemid, d.storeid;
  IF NOT EXISTS (SELECT 1 FROM tmp_sh) OR NOT EXISTS (SELECT 1 FROM tmp_sd) THEN
    SET v_msg = 'An issuance needs a header and at least one item';
  ELSEIF statementtype <> 'Insert' THEN
    SET v_msg = CONCAT('Nothing to ', statementtype, ' (an issuance cannot be changed; return the material instead)');
  ELSEIF EXISTS (SELECT 1 FROM tmp_sd d WHERE d.storeid IS NULL) THEN
    SET v_msg = 'The store is required';
  ELSEIF EXISTS (SELECT 1 FROM tmp_sd d WHERE d.itemid IS NULL OR IFNULL(d.issuedquantity, 0) <= 0) THEN
    SET v_msg = 'Every item needs an issued quantity above zero';
  ELSEIF v_reqnid IS NOT NULL AND NOT EXISTS (SELECT 1 FROM requisitionheader r WHERE r.id = v_reqnid AND r.status = 'P') THEN
    SET v_msg = 'The requisition is not pending';
  ELSE
    SELECT CONCAT('Issued quantity of ', IFNULL(i.itemname, t.itemid), ' is more than the requisition asks') INTO v_msg
      FROM (SELECT s.itemid, SUM(s.qty) AS qty FROM tmp_ss s GROUP BY s.itemid) t LEFT JOIN itemmaster i ON i.id = t.itemid
     WHERE v_reqnid IS NOT NULL AND t.qty > IFNULL((SELECT SUM(x.requestedquantity - x.issuedquantity - x.woffquantity) FROM requisitiondetail x
                                                     WHERE x.reqnid = v_reqnid AND x.itemid = t.itemid), 0)
     LIMIT 1;
    IF v_msg IS NULL THEN
      SELECT CONCAT('Not enough stock of ', IFNULL(i.itemname, t.itemid), ' in the store (', fn_storestock(t.itemid, t.storeid), ')') INTO v_msg
        FROM tmp_ss t LEFT JOIN itemmaster i ON i.id = t.itemid WHERE t.qty > fn_storestock(t.itemid, t.storeid) LIMIT 1;
    END IF;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS issuanceno, v_msg AS message;
  ELSE
    SELECT IFNULL(t.issuanceno, (SELECT IFNULL(MAX(h.issuanceno), 0) + 1 FROM issuanceheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> fyid))
      INTO v_no FROM tmp_sh t;
    INSERT INTO issuanceheader (issuanceno, reqnid, reqnno, batchno, deptid, costcentreid, subcostcentreid, storeid, manualslipno, issuancedate, remarks,
                                coid, boid, confirmedby, createdby, fyid, batchmfgdate, batchexpirydate, collectedby)
      SELECT v_no, t.reqnid, IFNULL(t.reqnno, (SELECT r.reqnno FROM requisitionheader r WHERE r.id = t.reqnid)), t.batchno, t.deptid, t.costcentreid,
             t.subcostcentreid, t.storeid, t.manualslipno, IFNULL(t.issuancedate, CURDATE()), t.remarks, t.coid, t.boid, t.confirmedby, userid, fyid,
             t.batchmfgdate, t.batchexpirydate, t.collectedby
        FROM tmp_sh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO issuancedetail (issuanceid, itemid, brandid, grnid, arno, requestedquantity, exactrequestedquantity, issuedquantity, remarks, partno, batchno,
                                expirydate, mfgdate, storeid, assay, lod)
      SELECT v_id, d.itemid, d.brandid, d.grnid, d.arno, d.requestedquantity, d.exactrequestedquantity, d.issuedquantity, d.remarks, d.partno, d.batchno,
             d.expirydate, d.mfgdate, d.storeid, d.assay, d.lod FROM tmp_sd d;
    INSERT INTO issuancebatchwise (trntypeid, trntype, refid, itemid, issuedquantity, brandid, arnumber, batchno, expirydate, mfgdate, coid, boid, createdby,
                                   storeid, grnno, grndate, supplier, suplid)
      SELECT b.trntypeid, 'ISSUE', v_id, b.itemid, b.issuedquantity, b.brandid, b.arnumber, b.batchno, b.expirydate, b.mfgdate, h.coid, h.boid, userid,
             IFNULL(b.storeid, h.storeid), b.grnno, b.grndate, b.supplier, b.suplid
        FROM tmp_sb b JOIN issuanceheader h ON h.id = v_id;
    INSERT INTO stockledger (itemid, storeid, brandid, trantype, tranid, tranno, trandate, qty, batchno, arno, grnid, expirydate, mfgdate, coid, boid, fyid, createdby)
      SELECT d.itemid, d.storeid, d.brandid, 'ISSUE', v_id, v_no, h.issuancedate, -d.issuedquantity, d.batchno, d.arno, d.grnid, d.expirydate, d.mfgdate,
             h.coid, h.boid, fyid, userid
        FROM tmp_sd d JOIN issuanceheader h ON h.id = v_id;
    IF v_reqnid IS NOT NULL THEN
      UPDATE requisitiondetail x JOIN (SELECT s.itemid, SUM(s.qty) AS qty FROM tmp_ss s GROUP BY s.itemid) t ON t.itemid = x.itemid
         SET x.issuedquantity = x.issuedquantity + t.qty WHERE x.reqnid = v_reqnid;
      UPDATE requisitionheader r SET r.status = 'I'
       WHERE r.id = v_reqnid AND NOT EXISTS (SELECT 1 FROM requisitiondetail x WHERE x.reqnid = v_reqnid AND x.requestedquantity > x.issuedquantity + x.woffquantity);
    END IF;
    SELECT v_id AS id, v_no AS issuanceno, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_sh;
  DROP TEMPORARY TABLE tmp_sd;
  DROP TEMPORARY TABLE tmp_sb;
  DROP TEMPORARY TABLE tmp_ss;
END //

-- The issuance, its lines with the store's stock now, then its batch-wise rows.
CREATE PROCEDURE pr_getissuancedata(coid INT, boid INT, issuanceid INT)
BEGIN
  SELECT h.id AS issuanceid, h.issuanceno, h.reqnid, h.reqnno, h.batchno, h.deptid, d.name AS department, h.costcentreid, h.subcostcentreid, h.storeid,
         s.name AS store, h.manualslipno, h.issuancedate, h.remarks, h.coid, h.boid, h.confirmedby, h.createdby, h.createdon, h.modifiedby, h.modifiedon,
         h.fyid, h.batchmfgdate, h.batchexpirydate, h.collectedby
    FROM issuanceheader h LEFT JOIN db_masters.department d ON d.id = h.deptid LEFT JOIN store s ON s.id = h.storeid
   WHERE h.id = issuanceid;
  SELECT x.id, x.issuanceid, x.itemid, i.itemcode, i.itemname, x.brandid, x.grnid, x.arno, x.requestedquantity, x.exactrequestedquantity, x.issuedquantity,
         x.remarks, x.partno, x.batchno, x.expirydate, x.mfgdate, x.storeid, x.assay, x.lod, fn_storestock(x.itemid, x.storeid) AS stockinstore
    FROM issuancedetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.issuanceid = issuanceid ORDER BY x.id;
  SELECT b.id, b.trntypeid, b.trntype, b.refid, b.itemid, b.issuedquantity, b.brandid, b.arnumber, b.batchno, b.expirydate, b.mfgdate, b.storeid,
         b.grnno, b.grndate, b.supplier, b.suplid
    FROM issuancebatchwise b WHERE b.trntype = 'ISSUE' AND b.refid = issuanceid ORDER BY b.id;
END //

-- A page of the issuances of the year (store; number, requisition number, slip or department LIKE search), then the total count.
CREATE PROCEDURE pr_getissuancelist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                    storeid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS issuanceid, h.issuanceno, h.issuancedate, h.reqnid, h.reqnno, h.deptid, d.name AS department, h.storeid,
         s.name AS store, h.manualslipno, h.collectedby, h.remarks
    FROM issuanceheader h LEFT JOIN db_masters.department d ON d.id = h.deptid LEFT JOIN store s ON s.id = h.storeid
   WHERE h.coid <=> coid AND h.boid <=> boid AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid) AND (IFNULL(storeid, 0) = 0 OR h.storeid = storeid)
     AND (IFNULL(search, '') = '' OR h.issuanceno LIKE CONCAT('%', search, '%') OR h.reqnno LIKE CONCAT('%', search, '%')
          OR h.manualslipno LIKE CONCAT('%', search, '%') OR d.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'issuanceno', LPAD(h.issuanceno, 10, '0'), IF(sort = 'issuancedate', h.issuancedate, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'issuanceno', LPAD(h.issuanceno, 10, '0'), IF(sort = 'issuancedate', h.issuancedate, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The issue slip: company and branch, the issuance, its lines.
CREATE PROCEDURE pr_printissuancedata(coid INT, boid INT, issuanceid INT)
BEGIN
  SELECT c.name AS company, b.name AS branch FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT h.issuanceno, h.issuancedate, h.reqnno, d.name AS department, s.name AS store, h.manualslipno, h.collectedby, h.remarks, u.name AS issuedby
    FROM issuanceheader h LEFT JOIN db_masters.department d ON d.id = h.deptid LEFT JOIN store s ON s.id = h.storeid
         LEFT JOIN db_general.users u ON u.id = h.createdby
   WHERE h.id = issuanceid;
  SELECT i.itemcode, i.itemname, x.requestedquantity, x.issuedquantity, x.batchno, x.arno, x.remarks
    FROM issuancedetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.issuanceid = issuanceid ORDER BY x.id;
END //

-- ---------- issue return ----------
CREATE PROCEDURE pr_getlastissuereturnno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.issuereturnno), 0) AS lastissuereturnno, IFNULL(MAX(h.issuereturnno), 0) + 1 AS issuereturnno
    FROM issuereturnheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- statementtype Insert takes the lines back into the store (a stockledger row each, qty > 0, trantype ISSUERETURN); refused: no store,
-- a quantity not above zero, or more than the issuance named gave out less what came back already. Answers id, issuereturnno and message.
CREATE PROCEDURE pr_saveissuereturn(statementtype VARCHAR(20), userid INT, issuereturnheader LONGTEXT, issuereturndetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_issuanceid INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_rrh AS
    SELECT NULLIF(j.issuereturnno, '') AS issuereturnno, NULLIF(j.issuanceid, '') AS issuanceid, NULLIF(j.departmentid, '') AS departmentid,
           NULLIF(j.storeid, '') AS storeid, NULLIF(j.costcentreid, '') AS costcentreid, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(issuereturnheader, '$[*]' COLUMNS(
             issuereturnno VARCHAR(20) PATH '$.issuereturnno', issuanceid VARCHAR(20) PATH '$.issuanceid', departmentid VARCHAR(20) PATH '$.departmentid',
             storeid VARCHAR(20) PATH '$.storeid', costcentreid VARCHAR(20) PATH '$.costcentreid', remarks VARCHAR(500) PATH '$.remarks',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_rrd AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.quantityreturned, '') AS quantityreturned, j.arno, j.batch, j.returnreason
      FROM JSON_TABLE(issuereturndetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', quantityreturned VARCHAR(30) PATH '$.quantityreturned', arno VARCHAR(50) PATH '$.arno',
             batch VARCHAR(50) PATH '$.batch', returnreason VARCHAR(500) PATH '$.returnreason')) j;
  UPDATE tmp_rrh t SET t.storeid = IFNULL(t.storeid, (SELECT h.storeid FROM issuanceheader h WHERE h.id = t.issuanceid));
  SELECT t.issuanceid INTO v_issuanceid FROM tmp_rrh t;
  CREATE TEMPORARY TABLE tmp_rrs AS SELECT d.itemid, SUM(d.quantityreturned) AS qty FROM tmp_rrd d GROUP BY d.itemid;
  IF NOT EXISTS (SELECT 1 FROM tmp_rrh) OR NOT EXISTS (SELECT 1 FROM tmp_rrd) THEN
    SET v_msg = 'An issue return needs a header and at least one item';
  ELSEIF statementtype <> 'Insert' THEN
    SET v_msg = CONCAT('Nothing to ', statementtype, ' (an issue return cannot be changed)');
  ELSEIF EXISTS (SELECT 1 FROM tmp_rrh t WHERE t.storeid IS NULL) THEN
    SET v_msg = 'The store is required';
  ELSEIF EXISTS (SELECT 1 FROM tmp_rrd d WHERE d.itemid IS NULL OR IFNULL(d.quantityreturned, 0) <= 0) THEN
    SET v_msg = 'Every item needs a returned quantity above zero';
  ELSE
    SELECT CONCAT('Returned quantity of ', IFNULL(i.itemname, t.itemid), ' is more than the issuance gave out') INTO v_msg
      FROM tmp_rrs t LEFT JOIN itemmaster i ON i.id = t.itemid
     WHERE v_issuanceid IS NOT NULL
       AND t.qty > IFNULL((SELECT SUM(x.issuedquantity) FROM issuancedetail x WHERE x.issuanceid = v_issuanceid AND x.itemid = t.itemid), 0)
                 - IFNULL((SELECT SUM(y.quantityreturned) FROM issuereturndetail y JOIN issuereturnheader z ON z.id = y.issuereturnid
                            WHERE z.issuanceid = v_issuanceid AND y.itemid = t.itemid), 0)
     LIMIT 1;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS issuereturnno, v_msg AS message;
  ELSE
    SELECT IFNULL(t.issuereturnno, (SELECT IFNULL(MAX(h.issuereturnno), 0) + 1 FROM issuereturnheader h
                                     WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid)) INTO v_no FROM tmp_rrh t;
    INSERT INTO issuereturnheader (issuereturnno, issuereturndate, issuanceid, departmentid, storeid, costcentreid, remarks, coid, boid, createdby, fyid)
      SELECT v_no, CURDATE(), t.issuanceid, t.departmentid, t.storeid, t.costcentreid, t.remarks, t.coid, t.boid, userid, t.fyid FROM tmp_rrh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO issuereturndetail (issuereturnid, itemid, quantityreturned, arno, batch, returnreason)
      SELECT v_id, d.itemid, d.quantityreturned, d.arno, d.batch, d.returnreason FROM tmp_rrd d;
    INSERT INTO stockledger (itemid, storeid, trantype, tranid, tranno, trandate, qty, batchno, arno, coid, boid, fyid, createdby)
      SELECT d.itemid, h.storeid, 'ISSUERETURN', v_id, v_no, h.issuereturndate, d.quantityreturned, d.batch, d.arno, h.coid, h.boid, h.fyid, userid
        FROM tmp_rrd d JOIN issuereturnheader h ON h.id = v_id;
    SELECT v_id AS id, v_no AS issuereturnno, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_rrh;
  DROP TEMPORARY TABLE tmp_rrd;
  DROP TEMPORARY TABLE tmp_rrs;
END //

-- The issue return, then its lines with the store's stock now.
CREATE PROCEDURE pr_getissuereturndata(coid INT, boid INT, issuereturnid INT)
BEGIN
  SELECT h.id AS issuereturnid, h.issuereturnno, h.issuereturndate, h.issuanceid, s2.issuanceno, h.departmentid, d.name AS department, h.storeid,
         s.name AS store, h.costcentreid, h.remarks, h.coid, h.boid, h.createdby, h.createdon, h.fyid
    FROM issuereturnheader h LEFT JOIN issuanceheader s2 ON s2.id = h.issuanceid LEFT JOIN db_masters.department d ON d.id = h.departmentid
         LEFT JOIN store s ON s.id = h.storeid
   WHERE h.id = issuereturnid;
  SELECT x.id, x.issuereturnid, x.itemid, i.itemcode, i.itemname, x.quantityreturned, x.arno, x.batch, x.returnreason,
         fn_storestock(x.itemid, h.storeid) AS stockinstore
    FROM issuereturndetail x JOIN issuereturnheader h ON h.id = x.issuereturnid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE x.issuereturnid = issuereturnid ORDER BY x.id;
END //

-- A page of the issue returns (number, issuance number or department LIKE search), then the total count.
CREATE PROCEDURE pr_getissuereturnlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS issuereturnid, h.issuereturnno, h.issuereturndate, h.issuanceid, s2.issuanceno, h.departmentid, d.name AS department,
         h.storeid, s.name AS store, h.remarks
    FROM issuereturnheader h LEFT JOIN issuanceheader s2 ON s2.id = h.issuanceid LEFT JOIN db_masters.department d ON d.id = h.departmentid
         LEFT JOIN store s ON s.id = h.storeid
   WHERE h.coid <=> coid AND h.boid <=> boid
     AND (IFNULL(search, '') = '' OR h.issuereturnno LIKE CONCAT('%', search, '%') OR s2.issuanceno LIKE CONCAT('%', search, '%')
          OR d.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'issuereturnno', LPAD(h.issuereturnno, 10, '0'), LPAD(h.id, 10, '0')), NULL) DESC,
            IF(sort = 'issuereturnno', LPAD(h.issuereturnno, 10, '0'), LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- ---------- stock transfer ----------
CREATE PROCEDURE pr_getlaststktransferno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.stktransferno), 0) AS laststktransferno, IFNULL(MAX(h.stktransferno), 0) + 1 AS stktransferno
    FROM stktransferheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- The stock transfer screen's lists: stores, departments, items with their stock, open transfer requests, and the next number.
CREATE PROCEDURE pr_commonapistktransfer(coid INT, boid INT, fyid INT)
BEGIN
  CALL pr_getstore(coid, boid);
  CALL pr_getdepartment(coid, boid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.oldcode, i.issuingunitid, fn_storestock(i.id, 0) AS stockinhand
    FROM itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  SELECT h.id AS stktransferid, h.stktransferno, h.stktransferdate, h.issuingstoreid, h.receivingstoreid, h.departmentid
    FROM stktransferheader h
   WHERE h.tfrtype = 'R' AND h.coid <=> coid AND h.boid <=> boid
     AND EXISTS (SELECT 1 FROM stktransferdetail x WHERE x.stktransferid = h.id
                  AND x.quantity > IFNULL((SELECT SUM(y.quantity) FROM stktransferdetail y JOIN stktransferheader z ON z.id = y.stktransferid
                                            WHERE z.requestid = h.id AND y.itemid = x.itemid), 0))
   ORDER BY h.id;
  CALL pr_getlaststktransferno(coid, boid, fyid);
END //

-- statementtype Insert adds a transfer request (tfrtype R) or a transfer from the issuing store to the receiving store, with its lines and
-- batch-wise rows; a transfer moves no stock until it is confirmed (pr_stockconfirm). Update changes one not yet confirmed.
-- Refused: the same store on both sides, a quantity not above zero, a transfer of more than the issuing store holds. Answers id, stktransferno, message.
CREATE PROCEDURE pr_savestktransfer(statementtype VARCHAR(20), userid INT, tfrtype VARCHAR(10), stktransferheader LONGTEXT, stktransferdetail LONGTEXT,
                                    stkbatchwise LONGTEXT, irdid INT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_th AS
    SELECT NULLIF(j.stktransferid, '') AS stktransferid, NULLIF(j.stktransferno, '') AS stktransferno, j.manualslipno,
           NULLIF(j.departmentid, '') AS departmentid, NULLIF(j.receivingstoreid, '') AS receivingstoreid, NULLIF(j.issuingstoreid, '') AS issuingstoreid,
           j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid,
           db_general.fn_todate(j.stktransferdate) AS stktransferdate, IFNULL(NULLIF(tfrtype, ''), NULLIF(j.tfrtype, '')) AS tfrtype,
           NULLIF(j.requestid, '') AS requestid
      FROM JSON_TABLE(stktransferheader, '$[*]' COLUMNS(
             stktransferid VARCHAR(20) PATH '$.stktransferid', stktransferno VARCHAR(20) PATH '$.stktransferno', manualslipno VARCHAR(50) PATH '$.manualslipno',
             departmentid VARCHAR(20) PATH '$.departmentid', receivingstoreid VARCHAR(20) PATH '$.receivingstoreid',
             issuingstoreid VARCHAR(20) PATH '$.issuingstoreid', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid', stktransferdate VARCHAR(30) PATH '$.stktransferdate',
             tfrtype VARCHAR(10) PATH '$.tfrtype', requestid VARCHAR(20) PATH '$.requestid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_td AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.quantity, '') AS quantity, j.arno, j.batchno, db_general.fn_todate(j.batchmfgdate) AS batchmfgdate,
           db_general.fn_todate(j.batchexpdate) AS batchexpdate, j.remarks, j.issuingunit, j.oldcode, NULLIF(j.writeoffqty, '') AS writeoffqty
      FROM JSON_TABLE(stktransferdetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', quantity VARCHAR(30) PATH '$.quantity', arno VARCHAR(50) PATH '$.arno', batchno VARCHAR(50) PATH '$.batchno',
             batchmfgdate VARCHAR(30) PATH '$.batchmfgdate', batchexpdate VARCHAR(30) PATH '$.batchexpdate', remarks VARCHAR(500) PATH '$.remarks',
             issuingunit VARCHAR(50) PATH '$.issuingunit', oldcode VARCHAR(200) PATH '$.oldcode', writeoffqty VARCHAR(30) PATH '$.writeoffqty')) j;
  CALL pr_readstockbatches(stkbatchwise);
  SELECT t.stktransferid INTO v_id FROM tmp_th t;
  CREATE TEMPORARY TABLE tmp_ts AS SELECT d.itemid, SUM(d.quantity) AS qty FROM tmp_td d GROUP BY d.itemid;
  IF NOT EXISTS (SELECT 1 FROM tmp_th) OR NOT EXISTS (SELECT 1 FROM tmp_td) THEN
    SET v_msg = 'A stock transfer needs a header and at least one item';
  ELSEIF EXISTS (SELECT 1 FROM tmp_th t WHERE t.issuingstoreid IS NULL OR t.receivingstoreid IS NULL OR t.issuingstoreid = t.receivingstoreid) THEN
    SET v_msg = 'The issuing and receiving stores are required and must differ';
  ELSEIF EXISTS (SELECT 1 FROM tmp_td d WHERE d.itemid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity above zero';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM stktransferheader h WHERE h.id = v_id AND h.isconfirmed = 0) THEN
    SET v_msg = 'Nothing to Update (a confirmed transfer cannot be changed)';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  ELSE
    SELECT CONCAT('Not enough stock of ', IFNULL(i.itemname, s.itemid), ' in the issuing store (', fn_storestock(s.itemid, t.issuingstoreid), ')') INTO v_msg
      FROM tmp_ts s JOIN tmp_th t LEFT JOIN itemmaster i ON i.id = s.itemid
     WHERE IFNULL(t.tfrtype, '') <> 'R' AND s.qty > fn_storestock(s.itemid, t.issuingstoreid) LIMIT 1;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS stktransferno, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(t.stktransferno, (SELECT IFNULL(MAX(h.stktransferno), 0) + 1 FROM stktransferheader h
                                       WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid)) INTO v_no FROM tmp_th t;
      INSERT INTO stktransferheader (stktransferno, manualslipno, departmentid, receivingstoreid, issuingstoreid, remarks, coid, boid, fyid, stktransferdate,
                                     tfrtype, requestid, irdid, createdby)
        SELECT v_no, t.manualslipno, t.departmentid, t.receivingstoreid, t.issuingstoreid, t.remarks, t.coid, t.boid, t.fyid, IFNULL(t.stktransferdate, CURDATE()),
               t.tfrtype, t.requestid, NULLIF(irdid, 0), userid
          FROM tmp_th t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE stktransferheader h JOIN tmp_th t ON t.stktransferid = h.id
         SET h.manualslipno = t.manualslipno, h.departmentid = t.departmentid, h.receivingstoreid = t.receivingstoreid, h.issuingstoreid = t.issuingstoreid,
             h.remarks = t.remarks, h.stktransferdate = IFNULL(t.stktransferdate, h.stktransferdate), h.requestid = t.requestid, h.modifiedby = userid,
             h.modifiedon = NOW();
      DELETE x FROM stktransferdetail x WHERE x.stktransferid = v_id;
      DELETE b FROM issuancebatchwise b WHERE b.trntype = 'STKTFR' AND b.refid = v_id;
      SELECT h.stktransferno INTO v_no FROM stktransferheader h WHERE h.id = v_id;
    END IF;
    INSERT INTO stktransferdetail (stktransferid, itemid, quantity, arno, batchno, batchmfgdate, batchexpdate, remarks, issuingunit, oldcode, writeoffqty)
      SELECT v_id, d.itemid, d.quantity, d.arno, d.batchno, d.batchmfgdate, d.batchexpdate, d.remarks, d.issuingunit, d.oldcode, d.writeoffqty FROM tmp_td d;
    INSERT INTO issuancebatchwise (trntypeid, trntype, refid, itemid, issuedquantity, brandid, arnumber, batchno, expirydate, mfgdate, coid, boid, createdby,
                                   storeid, grnno, grndate, supplier, suplid)
      SELECT b.trntypeid, 'STKTFR', v_id, b.itemid, b.issuedquantity, b.brandid, b.arnumber, b.batchno, b.expirydate, b.mfgdate, h.coid, h.boid, userid,
             IFNULL(b.storeid, h.issuingstoreid), b.grnno, b.grndate, b.supplier, b.suplid
        FROM tmp_sb b JOIN stktransferheader h ON h.id = v_id;
    SELECT v_id AS id, v_no AS stktransferno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_th;
  DROP TEMPORARY TABLE tmp_td;
  DROP TEMPORARY TABLE tmp_sb;
  DROP TEMPORARY TABLE tmp_ts;
END //

-- The transfer, its lines with the stock of both stores now, then its batch-wise rows.
CREATE PROCEDURE pr_getstktransferdata(coid INT, boid INT, stktransferid INT)
BEGIN
  SELECT h.id AS stktransferid, h.stktransferno, h.manualslipno, h.departmentid, d.name AS department, h.receivingstoreid, r.name AS receivingstore,
         h.issuingstoreid, s.name AS issuingstore, h.remarks, h.coid, h.boid, h.fyid, h.stktransferdate, h.tfrtype, h.requestid, h.irdid, h.isconfirmed,
         h.confirmedby, h.confirmedon, h.createdby, h.createdon
    FROM stktransferheader h LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store r ON r.id = h.receivingstoreid
         LEFT JOIN store s ON s.id = h.issuingstoreid
   WHERE h.id = stktransferid;
  SELECT x.id, x.stktransferid, x.itemid, i.itemcode, i.itemname, x.quantity, x.arno, x.batchno, x.batchmfgdate, x.batchexpdate, x.remarks, x.issuingunit,
         x.oldcode, x.writeoffqty, fn_storestock(x.itemid, h.issuingstoreid) AS issuingstorestock, fn_storestock(x.itemid, h.receivingstoreid) AS receivingstorestock
    FROM stktransferdetail x JOIN stktransferheader h ON h.id = x.stktransferid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE x.stktransferid = stktransferid ORDER BY x.id;
  SELECT b.id, b.trntypeid, b.trntype, b.refid, b.itemid, b.issuedquantity, b.brandid, b.arnumber, b.batchno, b.expirydate, b.mfgdate, b.storeid,
         b.grnno, b.grndate, b.supplier, b.suplid
    FROM issuancebatchwise b WHERE b.trntype = 'STKTFR' AND b.refid = stktransferid ORDER BY b.id;
END //

-- A page of the transfers (tfrtype; isconfirmed 1: confirmed, 2: not yet, else all; department; number, slip or store LIKE search), then the total count.
CREATE PROCEDURE pr_getstktransferlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                       tfrtype VARCHAR(10), isconfirmed INT, deptid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS stktransferid, h.stktransferno, h.stktransferdate, h.manualslipno, h.tfrtype, h.requestid, h.departmentid,
         d.name AS department, h.issuingstoreid, s.name AS issuingstore, h.receivingstoreid, r.name AS receivingstore, h.isconfirmed, h.confirmedon, h.remarks
    FROM stktransferheader h LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store r ON r.id = h.receivingstoreid
         LEFT JOIN store s ON s.id = h.issuingstoreid
   WHERE h.coid <=> coid AND h.boid <=> boid AND (IFNULL(tfrtype, '') = '' OR h.tfrtype = tfrtype) AND (IFNULL(deptid, 0) = 0 OR h.departmentid = deptid)
     AND (IFNULL(isconfirmed, 0) NOT IN (1, 2) OR h.isconfirmed = IF(isconfirmed = 1, 1, 0))
     AND (IFNULL(search, '') = '' OR h.stktransferno LIKE CONCAT('%', search, '%') OR h.manualslipno LIKE CONCAT('%', search, '%')
          OR s.name LIKE CONCAT('%', search, '%') OR r.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'stktransferno', LPAD(h.stktransferno, 10, '0'), IF(sort = 'stktransferdate', h.stktransferdate, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'stktransferno', LPAD(h.stktransferno, 10, '0'), IF(sort = 'stktransferdate', h.stktransferdate, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A transfer request, then its lines with what is still to transfer and the issuing store's stock.
CREATE PROCEDURE pr_getdatafromstktfrrequisition(coid INT, boid INT, stkreqnid INT)
BEGIN
  SELECT h.id AS requestid, h.stktransferno, h.stktransferdate, h.departmentid, h.issuingstoreid, h.receivingstoreid, h.remarks
    FROM stktransferheader h WHERE h.id = stkreqnid AND h.tfrtype = 'R';
  SELECT x.itemid, i.itemcode, i.itemname, i.oldcode, x.quantity AS requestedquantity,
         x.quantity - IFNULL((SELECT SUM(y.quantity) FROM stktransferdetail y JOIN stktransferheader z ON z.id = y.stktransferid
                               WHERE z.requestid = h.id AND y.itemid = x.itemid), 0) AS quantity,
         fn_storestock(x.itemid, h.issuingstoreid) AS issuingstorestock, x.remarks
    FROM stktransferdetail x JOIN stktransferheader h ON h.id = x.stktransferid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE h.id = stkreqnid AND h.tfrtype = 'R' ORDER BY x.id;
END //

-- The transfer slip: company and branch, the transfer, its lines.
CREATE PROCEDURE pr_printstktransferdata(coid INT, boid INT, stktransferid INT)
BEGIN
  SELECT c.name AS company, b.name AS branch FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT h.stktransferno, h.stktransferdate, h.manualslipno, h.tfrtype, d.name AS department, s.name AS issuingstore, r.name AS receivingstore,
         h.isconfirmed, h.confirmedon, h.remarks
    FROM stktransferheader h LEFT JOIN db_masters.department d ON d.id = h.departmentid LEFT JOIN store r ON r.id = h.receivingstoreid
         LEFT JOIN store s ON s.id = h.issuingstoreid
   WHERE h.id = stktransferid;
  SELECT i.itemcode, i.itemname, x.quantity, x.batchno, x.arno, x.issuingunit, x.remarks
    FROM stktransferdetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.stktransferid = stktransferid ORDER BY x.id;
END //

-- Confirms the transfers stktrnsfrid names (one id or several, comma-separated): each line leaves the issuing store and enters the receiving
-- store (two stockledger rows, trantype STKTFR). Refused when one is a request, already confirmed, or more than the issuing store holds.
CREATE PROCEDURE pr_stockconfirm(userid INT, coid INT, boid INT, stktrnsfrid VARCHAR(1000))
BEGIN
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_sc AS
    SELECT h.id, h.issuingstoreid, h.receivingstoreid, h.isconfirmed, h.tfrtype FROM stktransferheader h
     WHERE FIND_IN_SET(h.id, REPLACE(IFNULL(stktrnsfrid, ''), ' ', '')) > 0;
  CREATE TEMPORARY TABLE tmp_scq AS
    SELECT x.itemid, t.issuingstoreid, SUM(x.quantity) AS qty FROM stktransferdetail x JOIN tmp_sc t ON t.id = x.stktransferid GROUP BY x.itemid, t.issuingstoreid;
  IF NOT EXISTS (SELECT 1 FROM tmp_sc) THEN
    SET v_msg = 'Stock transfer not found';
  ELSEIF EXISTS (SELECT 1 FROM tmp_sc t WHERE t.isconfirmed = 1 OR IFNULL(t.tfrtype, '') = 'R') THEN
    SET v_msg = 'A transfer request or a confirmed transfer cannot be confirmed';
  ELSE
    SELECT CONCAT('Not enough stock of ', IFNULL(i.itemname, q.itemid), ' in the issuing store (', fn_storestock(q.itemid, q.issuingstoreid), ')') INTO v_msg
      FROM tmp_scq q LEFT JOIN itemmaster i ON i.id = q.itemid WHERE q.qty > fn_storestock(q.itemid, q.issuingstoreid) LIMIT 1;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, v_msg AS message;
  ELSE
    INSERT INTO stockledger (itemid, storeid, trantype, tranid, tranno, trandate, qty, batchno, arno, mfgdate, expirydate, coid, boid, fyid, createdby)
      SELECT x.itemid, IF(k.n = 1, h.issuingstoreid, h.receivingstoreid), 'STKTFR', h.id, h.stktransferno, CURDATE(), IF(k.n = 1, -x.quantity, x.quantity),
             x.batchno, x.arno, x.batchmfgdate, x.batchexpdate, h.coid, h.boid, h.fyid, userid
        FROM stktransferdetail x JOIN stktransferheader h ON h.id = x.stktransferid JOIN tmp_sc t ON t.id = h.id
             JOIN (SELECT 1 AS n UNION ALL SELECT 2) k
       ORDER BY h.id, x.id, k.n;
    UPDATE stktransferheader h JOIN tmp_sc t ON t.id = h.id SET h.isconfirmed = 1, h.confirmedby = userid, h.confirmedon = NOW();
    SELECT (SELECT MIN(t.id) FROM tmp_sc t) AS id, 'Stock transfer confirmed' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_sc;
  DROP TEMPORARY TABLE tmp_scq;
END //

-- ---------- destruction ----------
CREATE PROCEDURE pr_getlastdestructionno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.destructionno), 0) AS lastdestructionno, IFNULL(MAX(h.destructionno), 0) + 1 AS destructionno
    FROM destructionheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
END //

-- statementtype Insert writes the lines off: each leaves store 1, the main store (a stockledger row, qty < 0, trantype DESTRUCTION).
-- Refused: a quantity not above zero, more than the store holds. Answers id, destructionno and message.
CREATE PROCEDURE pr_savedestruction(statementtype VARCHAR(20), userid INT, destructionheader LONGTEXT, destructiondetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_dh AS
    SELECT NULLIF(j.destructionno, '') AS destructionno, j.olnrno, NULLIF(j.presenceofuserid1, '') AS presenceofuserid1,
           NULLIF(j.presenceofuserid2, '') AS presenceofuserid2, NULLIF(j.presenceofuserid3, '') AS presenceofuserid3,
           NULLIF(j.approvedbyproduction, '') AS approvedbyproduction, NULLIF(j.approvedbystorehead, '') AS approvedbystorehead,
           NULLIF(j.approvedbyqa, '') AS approvedbyqa, NULLIF(j.igstamt, '') AS igstamt, NULLIF(j.cgstamt, '') AS cgstamt, NULLIF(j.sgstamt, '') AS sgstamt,
           NULLIF(j.totalamt, '') AS totalamt, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.remarks, NULLIF(j.fyid, '') AS fyid,
           NULLIF(j.othercharges, '') AS othercharges
      FROM JSON_TABLE(destructionheader, '$[*]' COLUMNS(
             destructionno VARCHAR(20) PATH '$.destructionno', olnrno VARCHAR(50) PATH '$.olnrno', presenceofuserid1 VARCHAR(20) PATH '$.presenceofuserid1',
             presenceofuserid2 VARCHAR(20) PATH '$.presenceofuserid2', presenceofuserid3 VARCHAR(20) PATH '$.presenceofuserid3',
             approvedbyproduction VARCHAR(20) PATH '$.approvedbyproduction', approvedbystorehead VARCHAR(20) PATH '$.approvedbystorehead',
             approvedbyqa VARCHAR(20) PATH '$.approvedbyqa', igstamt VARCHAR(30) PATH '$.igstamt', cgstamt VARCHAR(30) PATH '$.cgstamt',
             sgstamt VARCHAR(30) PATH '$.sgstamt', totalamt VARCHAR(30) PATH '$.totalamt', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             remarks VARCHAR(500) PATH '$.remarks', fyid VARCHAR(20) PATH '$.fyid', othercharges VARCHAR(30) PATH '$.othercharges')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_dd AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.suplid, '') AS suplid, NULLIF(j.quantity, '') AS quantity, NULLIF(j.itemrate, '') AS itemrate,
           NULLIF(j.brandid, '') AS brandid, j.arnumber, j.grnno, j.batchno, db_general.fn_todate(j.batchmfgdate) AS batchmfgdate,
           db_general.fn_todate(j.batchexpdate) AS batchexpdate, j.destructionreason, NULLIF(j.destructionmodeid, '') AS destructionmodeid,
           NULLIF(j.igstamount, '') AS igstamount, NULLIF(j.cgstamount, '') AS cgstamount, NULLIF(j.sgstamount, '') AS sgstamount
      FROM JSON_TABLE(destructiondetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', suplid VARCHAR(20) PATH '$.suplid', quantity VARCHAR(30) PATH '$.quantity',
             itemrate VARCHAR(30) PATH '$.itemrate', brandid VARCHAR(20) PATH '$.brandid', arnumber VARCHAR(50) PATH '$.arnumber',
             grnno VARCHAR(50) PATH '$.grnno', batchno VARCHAR(50) PATH '$.batchno', batchmfgdate VARCHAR(30) PATH '$.batchmfgdate',
             batchexpdate VARCHAR(30) PATH '$.batchexpdate', destructionreason VARCHAR(500) PATH '$.destructionreason',
             destructionmodeid VARCHAR(20) PATH '$.destructionmodeid', igstamount VARCHAR(30) PATH '$.igstamount', cgstamount VARCHAR(30) PATH '$.cgstamount',
             sgstamount VARCHAR(30) PATH '$.sgstamount')) j;
  CREATE TEMPORARY TABLE tmp_ds AS SELECT d.itemid, SUM(d.quantity) AS qty FROM tmp_dd d GROUP BY d.itemid;
  IF NOT EXISTS (SELECT 1 FROM tmp_dh) OR NOT EXISTS (SELECT 1 FROM tmp_dd) THEN
    SET v_msg = 'A destruction needs a header and at least one item';
  ELSEIF statementtype <> 'Insert' THEN
    SET v_msg = CONCAT('Nothing to ', statementtype, ' (a destruction cannot be changed)');
  ELSEIF EXISTS (SELECT 1 FROM tmp_dd d WHERE d.itemid IS NULL OR IFNULL(d.quantity, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity above zero';
  ELSE
    SELECT CONCAT('Not enough stock of ', IFNULL(i.itemname, s.itemid), ' to destroy (', fn_storestock(s.itemid, 1), ')') INTO v_msg
      FROM tmp_ds s LEFT JOIN itemmaster i ON i.id = s.itemid WHERE s.qty > fn_storestock(s.itemid, 1) LIMIT 1;
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS destructionno, v_msg AS message;
  ELSE
    SELECT IFNULL(t.destructionno, (SELECT IFNULL(MAX(h.destructionno), 0) + 1 FROM destructionheader h
                                     WHERE h.coid <=> t.coid AND h.boid <=> t.boid AND h.fyid <=> t.fyid)) INTO v_no FROM tmp_dh t;
    INSERT INTO destructionheader (destructionno, destructiondate, olnrno, presenceofuserid1, presenceofuserid2, presenceofuserid3, approvedbyproduction,
                                   approvedbystorehead, approvedbyqa, igstamt, cgstamt, sgstamt, totalamt, coid, boid, remarks, fyid, othercharges, createdby)
      SELECT v_no, CURDATE(), t.olnrno, t.presenceofuserid1, t.presenceofuserid2, t.presenceofuserid3, t.approvedbyproduction, t.approvedbystorehead,
             t.approvedbyqa, t.igstamt, t.cgstamt, t.sgstamt, t.totalamt, t.coid, t.boid, t.remarks, t.fyid, t.othercharges, userid
        FROM tmp_dh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO destructiondetail (destructionid, itemid, suplid, quantity, itemrate, brandid, arnumber, grnno, batchno, batchmfgdate, batchexpdate,
                                   destructionreason, destructionmodeid, igstamount, cgstamount, sgstamount)
      SELECT v_id, d.itemid, d.suplid, d.quantity, d.itemrate, d.brandid, d.arnumber, d.grnno, d.batchno, d.batchmfgdate, d.batchexpdate, d.destructionreason,
             d.destructionmodeid, d.igstamount, d.cgstamount, d.sgstamount FROM tmp_dd d;
    INSERT INTO stockledger (itemid, storeid, brandid, trantype, tranid, tranno, trandate, qty, rate, batchno, arno, expirydate, mfgdate, coid, boid, fyid, createdby)
      SELECT d.itemid, 1, d.brandid, 'DESTRUCTION', v_id, v_no, h.destructiondate, -d.quantity, d.itemrate, d.batchno, d.arnumber, d.batchexpdate,
             d.batchmfgdate, h.coid, h.boid, h.fyid, userid
        FROM tmp_dd d JOIN destructionheader h ON h.id = v_id;
    SELECT v_id AS id, v_no AS destructionno, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_dh;
  DROP TEMPORARY TABLE tmp_dd;
  DROP TEMPORARY TABLE tmp_ds;
END //

-- The destruction, then its lines with the items' names and the value destroyed.
CREATE PROCEDURE pr_getdestructiondata(coid INT, boid INT, destructionid INT)
BEGIN
  SELECT h.id AS destructionid, h.destructionno, h.destructiondate, h.olnrno, h.presenceofuserid1, h.presenceofuserid2, h.presenceofuserid3,
         h.approvedbyproduction, h.approvedbystorehead, h.approvedbyqa, h.igstamt, h.cgstamt, h.sgstamt, h.totalamt, h.coid, h.boid, h.remarks, h.fyid,
         h.othercharges, h.createdby, h.createdon
    FROM destructionheader h WHERE h.id = destructionid;
  SELECT x.id, x.destructionid, x.itemid, i.itemcode, i.itemname, x.suplid, x.quantity, x.itemrate, x.quantity * IFNULL(x.itemrate, 0) AS amount, x.brandid,
         x.arnumber, x.grnno, x.batchno, x.batchmfgdate, x.batchexpdate, x.destructionreason, x.destructionmodeid, x.igstamount, x.cgstamount, x.sgstamount
    FROM destructiondetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.destructionid = destructionid ORDER BY x.id;
END //

-- The destruction note: company and branch, the destruction with the names of those present, its lines.
CREATE PROCEDURE pr_printdestruction(coid INT, boid INT, destructionid INT)
BEGIN
  SELECT c.name AS company, b.name AS branch FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT h.destructionno, h.destructiondate, h.olnrno, u1.name AS presence1, u2.name AS presence2, u3.name AS presence3, h.totalamt, h.othercharges, h.remarks
    FROM destructionheader h LEFT JOIN db_general.users u1 ON u1.id = h.presenceofuserid1 LEFT JOIN db_general.users u2 ON u2.id = h.presenceofuserid2
         LEFT JOIN db_general.users u3 ON u3.id = h.presenceofuserid3
   WHERE h.id = destructionid;
  SELECT i.itemcode, i.itemname, x.quantity, x.itemrate, x.quantity * IFNULL(x.itemrate, 0) AS amount, x.batchno, x.arnumber, x.destructionreason
    FROM destructiondetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.destructionid = destructionid ORDER BY x.id;
END //

-- A page of the destructions (number, OLNR number or remarks LIKE search), then the total count.
CREATE PROCEDURE pr_getdestructionlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS destructionid, h.destructionno, h.destructiondate, h.olnrno, h.totalamt, h.remarks,
         (SELECT SUM(x.quantity) FROM destructiondetail x WHERE x.destructionid = h.id) AS quantity
    FROM destructionheader h
   WHERE h.coid <=> coid AND h.boid <=> boid
     AND (IFNULL(search, '') = '' OR h.destructionno LIKE CONCAT('%', search, '%') OR h.olnrno LIKE CONCAT('%', search, '%')
          OR h.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'destructionno', LPAD(h.destructionno, 10, '0'), LPAD(h.id, 10, '0')), NULL) DESC,
            IF(sort = 'destructionno', LPAD(h.destructionno, 10, '0'), LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- ---------- BOM-based indents and requisitions (over the BOM tables of the BOM job) ----------
-- The BOM bomid, then its components with the quantity a lot of lotsize takes (wastage included), the stock, and what is short to indent.
CREATE PROCEDURE pr_getitemlistforbomindent(coid INT, boid INT, bomid INT, lotsize INT, fyid INT, type VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.productid, i.itemcode, i.itemname, b.type, b.version, lotsize AS lotsize
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid WHERE b.id = bomid;
  SELECT t.itemid, t.itemcode, t.itemname, t.brandid, t.unit, t.quantityperunit, t.quantityrequired, t.stockinhand,
         GREATEST(t.quantityrequired - GREATEST(t.stockinhand, 0), 0) AS quantitytoindent
    FROM (SELECT d.cid AS itemid, i.itemcode, i.itemname, d.brandid, d.unit, d.quantity AS quantityperunit,
                 CAST(d.quantity * IFNULL(lotsize, 1) * (1 + IFNULL(d.wastagepercent, 0) / 100) AS DECIMAL(18,4)) AS quantityrequired, fn_storestock(d.cid, 0) AS stockinhand, d.id
            FROM bomdetail d LEFT JOIN itemmaster i ON i.id = d.cid WHERE d.bomid = bomid) t
   ORDER BY t.id;
END //

-- The BOM of the product (of type type, 'S' when not given; the version bomversion, else the active one), then its components with the
-- quantity a lot of lotsize takes (wastage included) and their stock, as requisition lines.
CREATE PROCEDURE pr_getitemsforbombasereqn(productid INT, bomversion INT, lotsize INT, type CHAR(1))
BEGIN
  DECLARE v_bomid INT;
  SELECT b.id INTO v_bomid FROM bomheader b
   WHERE b.productid = productid AND b.type = IFNULL(NULLIF(TRIM(type), ''), 'S') AND (IFNULL(bomversion, 0) = 0 OR b.version = bomversion)
   ORDER BY IF(IFNULL(bomversion, 0) = 0, b.isactive, 1) DESC, b.id DESC LIMIT 1;
  SELECT b.id AS bomid, b.productid, i.itemname, b.type, b.version, lotsize AS lotsize
    FROM bomheader b LEFT JOIN itemmaster i ON i.id = b.productid WHERE b.id = v_bomid;
  SELECT d.cid AS itemid, i.itemcode, i.itemname, d.brandid, d.unit, d.quantity AS quantityperunit,
         CAST(d.quantity * IFNULL(lotsize, 1) * (1 + IFNULL(d.wastagepercent, 0) / 100) AS DECIMAL(18,4)) AS requestedquantity, fn_storestock(d.cid, 0) AS stockinhand
    FROM bomdetail d LEFT JOIN itemmaster i ON i.id = d.cid WHERE d.bomid = v_bomid ORDER BY d.id;
END //

DELIMITER ;
