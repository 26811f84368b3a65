-- db_mm, production plan and MRP: a plan lists the products to make (for a customer's order or for stock) and how many;
-- the gross requirement explodes those quantities through the products' BOMs (db_mm.bom.sql) into the components needed.

CREATE TABLE planheader (
  id INT AUTO_INCREMENT PRIMARY KEY, plandate DATE, planno INT, startlotno VARCHAR(50), lotid INT, stdlotsize DECIMAL(18,4), minlotsize DECIMAL(18,4),
  maxlotsize DECIMAL(18,4), lotsize DECIMAL(18,4), planreldt DATE, status VARCHAR(20), remarks VARCHAR(500), coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, updatedby INT, updatedon DATETIME);
CREATE TABLE plandetail (
  id INT AUTO_INCREMENT PRIMARY KEY, planid INT NOT NULL, itemid INT, customerid INT, cwono VARCHAR(50), qty DECIMAL(18,4), wodtlid INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- The plan screen's lists: the items that have a BOM (what a plan can make), then the customers.
CREATE PROCEDURE pr_getitemlistplan(coid INT, boid INT)
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.issuingunitid, b.id AS bomid, b.version
    FROM itemmaster i JOIN bomheader b ON b.id = fn_itembom(i.id) WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
END //

-- A page of the plans (number, status or a planned item LIKE search) with the quantity planned, then the count.
CREATE PROCEDURE pr_getplanlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * v_size;
  SELECT SQL_CALC_FOUND_ROWS h.id AS planid, h.planno, h.plandate, h.startlotno, h.lotsize, h.planreldt, h.status, h.remarks,
         (SELECT COUNT(*) FROM plandetail d WHERE d.planid = h.id) AS items, (SELECT SUM(d.qty) FROM plandetail d WHERE d.planid = h.id) AS qty
    FROM planheader h
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.planno LIKE CONCAT('%', search, '%') OR h.status LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM plandetail d JOIN itemmaster i ON i.id = d.itemid WHERE d.planid = h.id AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', LPAD(h.id, 10, '0'), NULL) DESC, LPAD(h.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The plan, then its lines with the items' and customers' names.
CREATE PROCEDURE pr_getplandata(coid INT, boid INT, planid INT)
BEGIN
  SELECT h.id AS planid, h.plandate, h.planno, h.startlotno, h.lotid, h.stdlotsize, h.minlotsize, h.maxlotsize, h.lotsize, h.planreldt, h.status,
         h.remarks, h.coid, h.boid, h.createdby, h.createdon, h.updatedby, h.updatedon
    FROM planheader h WHERE h.id = planid;
  SELECT d.id, d.planid, d.itemid, i.itemcode, i.itemname, d.customerid, p.name AS customer, d.cwono, d.createdon, d.qty, d.wodtlid
    FROM plandetail d LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = d.customerid
   WHERE d.planid = planid ORDER BY d.id;
END //

-- The active BOMs of the product (type: of that type) with their versions.
CREATE PROCEDURE pr_getbomversion(coid INT, boid INT, productid INT, type VARCHAR(10))
BEGIN
  SELECT b.id AS bomid, b.version, b.type, b.drawingno, b.batchsize
    FROM bomheader b WHERE b.productid = productid AND b.isactive = 1 AND (IFNULL(type, '') = '' OR b.type = type) ORDER BY b.version DESC;
END //

-- statementtype Insert adds the plan (one header row; the next number when planno is empty) with its lines; Update changes the plan
-- the row's planid names and replaces its lines. Answers id, planno and a message (id 0 when nothing was saved).
CREATE PROCEDURE pr_saveplan(statementtype VARCHAR(20), userid INT, planheader LONGTEXT, plandetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DECLARE v_msg VARCHAR(300);
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.planid, '') AS planid, db_general.fn_todate(j.plandate) AS plandate, NULLIF(j.planno, '') AS planno, j.startlotno,
           NULLIF(j.lotid, '') AS lotid, NULLIF(j.stdlotsize, '') AS stdlotsize, NULLIF(j.minlotsize, '') AS minlotsize,
           NULLIF(j.maxlotsize, '') AS maxlotsize, NULLIF(j.lotsize, '') AS lotsize, db_general.fn_todate(j.planreldt) AS planreldt, j.status, j.remarks,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(planheader, '$[*]' COLUMNS(
             planid VARCHAR(20) PATH '$.planid', plandate VARCHAR(30) PATH '$.plandate', planno VARCHAR(20) PATH '$.planno',
             startlotno VARCHAR(50) PATH '$.startlotno', lotid VARCHAR(20) PATH '$.lotid', stdlotsize VARCHAR(30) PATH '$.stdlotsize',
             minlotsize VARCHAR(30) PATH '$.minlotsize', maxlotsize VARCHAR(30) PATH '$.maxlotsize', lotsize VARCHAR(30) PATH '$.lotsize',
             planreldt VARCHAR(30) PATH '$.planreldt', status VARCHAR(20) PATH '$.status', remarks VARCHAR(500) PATH '$.remarks',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.customerid, '') AS customerid, j.cwono, NULLIF(j.qty, '') AS qty, NULLIF(j.wodtlid, '') AS wodtlid
      FROM JSON_TABLE(plandetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', customerid VARCHAR(20) PATH '$.customerid', cwono VARCHAR(50) PATH '$.cwono',
             qty VARCHAR(30) PATH '$.qty', wodtlid VARCHAR(20) PATH '$.wodtlid')) j;
  SELECT t.planid INTO v_id FROM tmp_h t;
  IF NOT EXISTS (SELECT 1 FROM tmp_h) OR NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SET v_msg = 'A plan needs a header and at least one item';
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.itemid IS NULL OR IFNULL(d.qty, 0) <= 0) THEN
    SET v_msg = 'Every item needs a quantity above zero';
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM planheader h WHERE h.id = v_id) THEN
    SET v_msg = 'Plan not found';
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SET v_msg = CONCAT('Unknown statement type ', statementtype);
  END IF;
  IF v_msg IS NOT NULL THEN
    SELECT 0 AS id, NULL AS planno, v_msg AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(t.planno, (SELECT IFNULL(MAX(h.planno), 0) + 1 FROM planheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)) INTO v_no FROM tmp_h t;
      INSERT INTO planheader (plandate, planno, startlotno, lotid, stdlotsize, minlotsize, maxlotsize, lotsize, planreldt, status, remarks, coid, boid, createdby)
        SELECT IFNULL(t.plandate, CURDATE()), v_no, t.startlotno, t.lotid, t.stdlotsize, t.minlotsize, t.maxlotsize, t.lotsize, t.planreldt, t.status,
               t.remarks, t.coid, t.boid, userid
          FROM tmp_h t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE planheader h JOIN tmp_h t
         SET h.plandate = IFNULL(t.plandate, h.plandate), h.startlotno = t.startlotno, h.lotid = t.lotid, h.stdlotsize = t.stdlotsize,
             h.minlotsize = t.minlotsize, h.maxlotsize = t.maxlotsize, h.lotsize = t.lotsize, h.planreldt = t.planreldt, h.status = t.status,
             h.remarks = t.remarks, h.updatedby = userid, h.updatedon = NOW()
       WHERE h.id = v_id;
      SELECT h.planno INTO v_no FROM planheader h WHERE h.id = v_id;
      DELETE d FROM plandetail d WHERE d.planid = v_id;
    END IF;
    INSERT INTO plandetail (planid, itemid, customerid, cwono, qty, wodtlid)
      SELECT v_id, d.itemid, d.customerid, d.cwono, d.qty, d.wodtlid FROM tmp_d d;
    SELECT v_id AS id, v_no AS planno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

-- The gross requirement of the plans planid (one id or a comma-separated list; oaid: only the lines of that customer order): every
-- planned product is exploded through the BOMs, down to level levels (all when not given), and each component's quantity per unit
-- is multiplied by the planned quantity. First the requirement by item (gross, the stock of all stores, the net still to find), then
-- line by line (product, level, parent, component, quantity).
CREATE PROCEDURE pr_mrpgrossreqd(coid INT, boid INT, userid INT, planid VARCHAR(4000), level INT, oaid INT)
BEGIN
  DECLARE v_done INT DEFAULT 0;
  DECLARE v_item INT;
  DECLARE v_qty DECIMAL(18,4);
  DECLARE c_lines CURSOR FOR
    SELECT d.itemid, SUM(d.qty) FROM plandetail d JOIN planheader h ON h.id = d.planid
     WHERE FIND_IN_SET(h.id, REPLACE(IFNULL(planid, ''), ' ', '')) > 0 AND (IFNULL(oaid, 0) = 0 OR d.cwono = oaid)
     GROUP BY d.itemid;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;
  CREATE TEMPORARY TABLE tmp_req (productid INT, plannedqty DECIMAL(18,4), level INT, parentitemid INT, itemid INT, qty DECIMAL(24,6));
  OPEN c_lines;
  read_loop: LOOP
    FETCH c_lines INTO v_item, v_qty;
    IF v_done = 1 THEN LEAVE read_loop; END IF;
    CALL pr_explode_into_tmp(v_item, NULL);
    INSERT INTO tmp_req (productid, plannedqty, level, parentitemid, itemid, qty)
      SELECT v_item, v_qty, x.level, x.parentitemid, x.itemid, x.qty * v_qty FROM tmp_explode x
       WHERE x.level > 0 AND (IFNULL(level, 0) = 0 OR x.level <= level);
    DROP TEMPORARY TABLE tmp_explode;
  END LOOP;
  CLOSE c_lines;
  SELECT r.itemid, i.itemcode, i.itemname, i.issuingunitid, MIN(r.level) AS level, SUM(r.qty) AS grossqty,
         (SELECT IFNULL(SUM(l.qty), 0) FROM stockledger l WHERE l.itemid = r.itemid) AS stock,
         GREATEST(SUM(r.qty) - (SELECT IFNULL(SUM(l.qty), 0) FROM stockledger l WHERE l.itemid = r.itemid), 0) AS netqty
    FROM tmp_req r LEFT JOIN itemmaster i ON i.id = r.itemid
   GROUP BY r.itemid, i.itemcode, i.itemname, i.issuingunitid ORDER BY MIN(r.level), i.itemname;
  SELECT r.productid, p.itemname AS product, r.plannedqty, r.level, r.parentitemid, q.itemname AS parentitem, r.itemid, i.itemcode, i.itemname, r.qty
    FROM tmp_req r LEFT JOIN itemmaster i ON i.id = r.itemid LEFT JOIN itemmaster p ON p.id = r.productid LEFT JOIN itemmaster q ON q.id = r.parentitemid;
  DROP TEMPORARY TABLE tmp_req;
END //

DELIMITER ;
