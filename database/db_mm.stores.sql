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

-- A page of the indentors (name LIKE search) with how many indents each raised in the year, then the total count.
CREATE PROCEDURE pr_getindentorlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, accesstoken VARCHAR(500), sort VARCHAR(50),
                                    sortorder VARCHAR(10), search VARCHAR(200))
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

DELIMITER ;
