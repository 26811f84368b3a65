-- db_production, production: work orders and their batches, batch release into job cards, movement-card templates, job movement
-- cards, furnace planning, machine production stages, CNC programs, material composition and drawings.
-- A work order line gets a batch (allocatebatch); releasing part of a batch makes a job card (jobcard); movement cards move a job
-- from stage to stage; a card moved to the furnace is planned in a furnace lot.

CREATE TABLE woheader (
  id INT AUTO_INCREMENT PRIMARY KEY, wodate DATE, wono VARCHAR(50), wocategoryid INT, remarks VARCHAR(500), status VARCHAR(20),
  expectedstartdate DATE, expectedcompletiondate DATE, actualstartdate DATE, actualcompletiondate DATE, coid INT, boid INT, fyid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE wodetail (
  id INT AUTO_INCREMENT PRIMARY KEY, woid INT NOT NULL, oaid INT, itemid INT NOT NULL, bomid INT, quantity DECIMAL(18,4), expectedcompletiondate DATE,
  deliverypromised DATE, wipstage VARCHAR(100), wipcost DECIMAL(18,2), itemtypeid INT);
-- a batch of a work-order line; released parts of it become job cards
CREATE TABLE batch (
  id INT AUTO_INCREMENT PRIMARY KEY, batchno VARCHAR(50), batchdate DATE, woid INT, wodtlid INT, itemid INT, quantity DECIMAL(18,4),
  supervisorid INT, coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE batchrelease (
  id INT AUTO_INCREMENT PRIMARY KEY, batchid INT NOT NULL, qtytobereleased DECIMAL(18,4), releasedate DATE, jobid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE jobcard (
  id INT AUTO_INCREMENT PRIMARY KEY, jobno VARCHAR(50), jobdate DATE, batchid INT, woid INT, itemid INT, quantity DECIMAL(18,4),
  status CHAR(1) NOT NULL DEFAULT 'O', coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- production stages (also the activities of a movement card) and the reasons a card names
CREATE TABLE prdnstage (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE prdnreason (id INT AUTO_INCREMENT PRIMARY KEY, reasontype VARCHAR(20) NOT NULL, name VARCHAR(100) NOT NULL);
CREATE TABLE machineprdnstage (id INT AUTO_INCREMENT PRIMARY KEY, machineid INT NOT NULL, srno INT, stageid INT NOT NULL, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE mctemplate (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, templatename VARCHAR(200) NOT NULL, itemid INT, effectivefromdate DATE,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE mctemplateitem (id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, itemid INT, effectivefromdate DATE);
CREATE TABLE mctemplateactivity (
  id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, activityid INT, activity VARCHAR(200), operationsequence INT, stdtimehrs INT,
  stdtimemins INT, stdtimesecs INT, costperhour DECIMAL(18,2), remarks VARCHAR(500));
CREATE TABLE mctemplatemachine (
  id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, machineid INT, activityid INT, sequenceorder INT, machine VARCHAR(200),
  toolsconsumable VARCHAR(500), stdtimehrs INT, stdtimemins INT, stdtimesecs INT, costperhour DECIMAL(18,2), remarks VARCHAR(500),
  alternateofmachineid INT);
CREATE TABLE jobmovement (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, cardno VARCHAR(50), jcnid INT, woid INT, batchsize DECIMAL(18,4),
  batchref VARCHAR(100), supervisorid INT, templateid INT, fromstageid INT, tostageid INT, dateofrelease DATE, timeofrelease VARCHAR(20),
  ttldowntimehh INT, ttldowntime INT, remarks VARCHAR(500), isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, downtimereasonid INT, ismovedtofurnace TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE jobmovementitem (
  id INT AUTO_INCREMENT PRIMARY KEY, jobmovementid INT NOT NULL, itemid INT, jobqty DECIMAL(18,4), qtyofferedtoqc DECIMAL(18,4),
  isrework TINYINT(1), okqty DECIMAL(18,4), toreworkqty DECIMAL(18,4), reworkreasonid INT, rejqty DECIMAL(18,4), rejreasonid INT, qcid INT,
  qcdoneon DATE, qcdoneat VARCHAR(20), fromstageid INT, tostageid INT, rectqty DECIMAL(18,4));
CREATE TABLE jobmovementmachine (
  id INT AUTO_INCREMENT PRIMARY KEY, jobmovementid INT NOT NULL, itemid INT, machineid INT, operatorid INT, actualtimetakenhh INT,
  actualtimetakenmm INT, inspectorid INT);
CREATE TABLE furnaceplanning (
  id INT AUTO_INCREMENT PRIMARY KEY, lotno VARCHAR(50), dated DATE, startdate DATE, enddate DATE, status VARCHAR(20), coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, remarks VARCHAR(500));
CREATE TABLE furnaceplanningdtl (
  id INT AUTO_INCREMENT PRIMARY KEY, furnplanningid INT NOT NULL, jcnid INT, cycletime VARCHAR(20), startdate DATE, enddate DATE,
  starttime VARCHAR(20), endtime VARCHAR(20), actcompdate DATE, actualtimetkn VARCHAR(20), ovlattop VARCHAR(50), ovlatbotm VARCHAR(50),
  hrdnsattop VARCHAR(50), hrdnsatbotm VARCHAR(50), remarks VARCHAR(500), isselected TINYINT(1));
CREATE TABLE cncprogrammaster (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, holesizeid INT, catgid INT, drawingno VARCHAR(100), revno VARCHAR(50), size VARCHAR(50),
  padwidt VARCHAR(50), noofholes INT, noofrows INT, programno VARCHAR(100) NOT NULL, progrevno VARCHAR(50), colourcodeid INT, fileno VARCHAR(100),
  lastissueto INT, recbfrm INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, createdby INT, modifiedon DATETIME, modifiedby INT, issuedon DATE,
  receivedon DATE, remarks VARCHAR(500), srno INT);
CREATE TABLE materialcomposition (
  id INT AUTO_INCREMENT PRIMARY KEY, materialgradeid INT, sampleno VARCHAR(100) NOT NULL, sampledate DATE, jobtype VARCHAR(100),
  customername VARCHAR(200), make VARCHAR(100), samplemake VARCHAR(100), receiptdate DATE, sentby VARCHAR(100), testingtype VARCHAR(100),
  spectrolab VARCHAR(100), hardnesstest VARCHAR(100), carbon DECIMAL(9,4), silicon DECIMAL(9,4), manganese DECIMAL(9,4), sulphur DECIMAL(9,4),
  phosphorus DECIMAL(9,4), chromium DECIMAL(9,4), mo DECIMAL(9,4), nickel DECIMAL(9,4), coid INT, boid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, suplreportgrade VARCHAR(100));
CREATE TABLE drawingmaster (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, srno INT, drawingno VARCHAR(100) NOT NULL, deptid INT, catgid INT, itemid INT,
  drawdob DATE, revno VARCHAR(50), revdate DATE, noofpages INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, createdby INT, modifiedon DATETIME,
  modifiedby INT, drgdescription VARCHAR(500));

-- the stages a movement card and a machine name, and the reasons a card gives (no job of the surface saves them)
INSERT INTO prdnstage (id, name) VALUES (1, 'Cutting'), (2, 'Machining'), (3, 'Heat treatment'), (4, 'Grinding'), (5, 'Inspection');
INSERT INTO prdnreason (reasontype, name) VALUES ('downtime', 'Power failure'), ('downtime', 'Machine breakdown'), ('rework', 'Oversize'),
  ('rejection', 'Crack');

DELIMITER //

-- ---------------------------------------------------------------- work orders

-- Saves a work order and its lines (Insert or Update, which replaces the lines); the number is the next of the year when not given.
CREATE PROCEDURE pr_savewo(statementtype VARCHAR(20), userid INT, woheader LONGTEXT, wodetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_wh AS
    SELECT NULLIF(j.woid, '') AS woid, db_general.fn_todate(j.wodate) AS wodate, NULLIF(j.wono, '') AS wono, NULLIF(j.wocategoryid, '') AS wocategoryid,
           j.remarks, j.status, db_general.fn_todate(j.expectedstartdate) AS expectedstartdate,
           db_general.fn_todate(j.expectedcompletiondate) AS expectedcompletiondate, db_general.fn_todate(j.actualstartdate) AS actualstartdate,
           db_general.fn_todate(j.actualcompletiondate) AS actualcompletiondate, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(woheader, '$[*]' COLUMNS(woid VARCHAR(20) PATH '$.woid', wodate VARCHAR(30) PATH '$.wodate', wono VARCHAR(50) PATH '$.wono',
             wocategoryid VARCHAR(20) PATH '$.wocategoryid', remarks VARCHAR(500) PATH '$.remarks', status VARCHAR(20) PATH '$.status',
             expectedstartdate VARCHAR(30) PATH '$.expectedstartdate', expectedcompletiondate VARCHAR(30) PATH '$.expectedcompletiondate',
             actualstartdate VARCHAR(30) PATH '$.actualstartdate', actualcompletiondate VARCHAR(30) PATH '$.actualcompletiondate',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_wd AS
    SELECT NULLIF(j.oaid, '') AS oaid, NULLIF(j.itemid, '') AS itemid, NULLIF(j.bomid, '') AS bomid, NULLIF(j.quantity, '') AS quantity,
           db_general.fn_todate(j.expectedcompletiondate) AS expectedcompletiondate, db_general.fn_todate(j.deliverypromised) AS deliverypromised,
           j.wipstage, NULLIF(j.wipcost, '') AS wipcost, NULLIF(j.itemtypeid, '') AS itemtypeid
      FROM JSON_TABLE(wodetail, '$[*]' COLUMNS(oaid VARCHAR(20) PATH '$.oaid', itemid VARCHAR(20) PATH '$.itemid', bomid VARCHAR(20) PATH '$.bomid',
             quantity VARCHAR(30) PATH '$.quantity', expectedcompletiondate VARCHAR(30) PATH '$.expectedcompletiondate',
             deliverypromised VARCHAR(30) PATH '$.deliverypromised', wipstage VARCHAR(100) PATH '$.wipstage', wipcost VARCHAR(30) PATH '$.wipcost',
             itemtypeid VARCHAR(20) PATH '$.itemtypeid')) j;
  SELECT IFNULL(t.woid, 0) INTO v_id FROM tmp_wh t;
  IF NOT EXISTS (SELECT 1 FROM tmp_wh) OR NOT EXISTS (SELECT 1 FROM tmp_wd) THEN
    SELECT 0 AS id, NULL AS wono, 'A work order needs a header and at least one item' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_wd d WHERE IFNULL(d.itemid, 0) = 0 OR IFNULL(d.quantity, 0) <= 0) THEN
    SELECT 0 AS id, NULL AS wono, 'Every item needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO woheader (wodate, wono, wocategoryid, remarks, status, expectedstartdate, expectedcompletiondate, actualstartdate, actualcompletiondate,
                          coid, boid, fyid, createdby)
      SELECT IFNULL(t.wodate, CURDATE()), IFNULL(t.wono, (SELECT CONCAT('WO/', COUNT(*) + 1) FROM woheader w WHERE w.coid <=> t.coid AND w.fyid <=> t.fyid)),
             t.wocategoryid, t.remarks, IFNULL(t.status, 'Open'), t.expectedstartdate, t.expectedcompletiondate, t.actualstartdate, t.actualcompletiondate,
             t.coid, t.boid, t.fyid, userid FROM tmp_wh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO wodetail (woid, oaid, itemid, bomid, quantity, expectedcompletiondate, deliverypromised, wipstage, wipcost, itemtypeid)
      SELECT v_id, d.oaid, d.itemid, d.bomid, d.quantity, d.expectedcompletiondate, d.deliverypromised, d.wipstage, d.wipcost, d.itemtypeid FROM tmp_wd d;
    SELECT v_id AS id, (SELECT w.wono FROM woheader w WHERE w.id = v_id) AS wono, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM woheader w WHERE w.id = v_id)
         AND NOT EXISTS (SELECT 1 FROM batch b WHERE b.woid = v_id) THEN
    UPDATE woheader w JOIN tmp_wh t ON t.woid = w.id
       SET w.wodate = IFNULL(t.wodate, w.wodate), w.wocategoryid = t.wocategoryid, w.remarks = t.remarks, w.status = IFNULL(t.status, w.status),
           w.expectedstartdate = t.expectedstartdate, w.expectedcompletiondate = t.expectedcompletiondate, w.actualstartdate = t.actualstartdate,
           w.actualcompletiondate = t.actualcompletiondate, w.modifiedby = userid, w.modifiedon = NOW();
    DELETE x FROM wodetail x WHERE x.woid = v_id;
    INSERT INTO wodetail (woid, oaid, itemid, bomid, quantity, expectedcompletiondate, deliverypromised, wipstage, wipcost, itemtypeid)
      SELECT v_id, d.oaid, d.itemid, d.bomid, d.quantity, d.expectedcompletiondate, d.deliverypromised, d.wipstage, d.wipcost, d.itemtypeid FROM tmp_wd d;
    SELECT v_id AS id, (SELECT w.wono FROM woheader w WHERE w.id = v_id) AS wono, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, NULL AS wono, CONCAT('Nothing to ', statementtype, ' (a work order with batches cannot be changed)') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_wh;
  DROP TEMPORARY TABLE tmp_wd;
END //

-- A page of the work orders (number, remarks or an item's name LIKE search), then the total count.
CREATE PROCEDURE pr_getwolist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS w.id AS woid, w.wono, w.wodate, w.wocategoryid, w.remarks, w.status, w.expectedstartdate, w.expectedcompletiondate,
         (SELECT COUNT(*) FROM wodetail d WHERE d.woid = w.id) AS noofitems, w.coid, w.boid, w.fyid
    FROM woheader w
   WHERE w.coid <=> coid AND w.boid <=> boid
     AND (IFNULL(search, '') = '' OR w.wono LIKE CONCAT('%', search, '%') OR w.remarks LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM wodetail d JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.woid = w.id AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'asc', NULL, IF(sort = 'wono', w.wono, LPAD(w.id, 10, '0'))) DESC, IF(sort = 'wono', w.wono, LPAD(w.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The work order; its lines with their batch (0 when none); the lines' delivery schedule; the item types of the lines' items.
CREATE PROCEDURE pr_getwodata(coid INT, boid INT, woid INT)
BEGIN
  SELECT w.id AS woid, w.wono, w.wodate, w.wocategoryid, w.remarks, w.status, w.expectedstartdate, w.expectedcompletiondate, w.actualstartdate,
         w.actualcompletiondate, w.coid, w.boid, w.fyid, w.isactive
    FROM woheader w WHERE w.id = woid;
  SELECT d.id, d.itemid, IFNULL(d.oaid, 0) AS oaid, IFNULL(d.bomid, 0) AS bomid, d.woid, i.itemname, i.itemcode, i.oldcode, d.expectedcompletiondate,
         d.quantity AS woquantity, IFNULL(b.quantity, 0) AS quantity, u.name AS uom, IFNULL(b.id, 0) AS batchid, b.batchno, b.batchdate,
         IFNULL(b.supervisorid, 0) AS supervisorid, e.empname AS supervisor, IFNULL(d.itemtypeid, 0) AS itemtypeid
    FROM wodetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
         LEFT JOIN batch b ON b.id = (SELECT MAX(x.id) FROM batch x WHERE x.wodtlid = d.id) LEFT JOIN db_masters.employee e ON e.id = b.supervisorid
   WHERE d.woid = woid ORDER BY d.id;
  SELECT d.itemid, d.deliverypromised AS deliverydate, d.quantity AS qtytobedispatch, IFNULL(d.oaid, 0) AS orderid
    FROM wodetail d WHERE d.woid = woid ORDER BY d.id;
  SELECT t.itemid, t.typeid, y.name AS typename
    FROM db_mm.item_type t LEFT JOIN db_masters.itemtypes y ON y.id = t.typeid
   WHERE t.itemid IN (SELECT d.itemid FROM wodetail d WHERE d.woid = woid);
END //

-- Items that can go on a work order: without oaid (stock orders: oaid 0) every item; with oaid (one id or a comma list) the lines of those
-- customer orders (export when the order's type is 2), what is pending to dispatch, on SWOs and still to put on a work order (ordered less
-- what work orders of that order line hold); each with stock, what open work orders hold and its batches (wip). Then their types; then the
-- formulation rows of the orders' SWOs (a row without an item belongs to its SWO's item).
CREATE PROCEDURE pr_getcustomerorderitemsforWO(coid INT, boid INT, oaid VARCHAR(50), itemid BIGINT, woid INT)
BEGIN
  DECLARE v_oa VARCHAR(50) DEFAULT REPLACE(IFNULL(oaid, ''), ' ', '');
  CREATE OR REPLACE TEMPORARY TABLE tmp_woitems AS
    SELECT o.id AS oaid, o.oano, d.itemid, IF(o.ordertype = '2', 0, d.orderedquantity) AS domqty,
           IF(o.ordertype = '2', d.orderedquantity, 0) AS expqty, d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS finalqty
      FROM db_sop.customerorderdetail d JOIN db_sop.customerorder o ON o.id = d.orderid
     WHERE FIND_IN_SET(d.orderid, v_oa) > 0 AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid)
    UNION ALL
    SELECT 0, '', i.id, 0, 0, 0 FROM db_mm.itemmaster i
     WHERE v_oa IN ('', '0') AND i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) AND (IFNULL(itemid, 0) = 0 OR i.id = itemid);
  SELECT t.oaid, t.oano, 0 AS planid, i.id AS itemid, i.itemcode, i.oldcode, i.itemname, u.name AS uom, t.domqty, t.expqty,
         IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = i.id), 0) AS stock, IFNULL(i.lastpurchaserate, 0) AS costprice,
         IFNULL((SELECT SUM(d.quantity) FROM wodetail d JOIN woheader w ON w.id = d.woid WHERE d.itemid = i.id AND w.status <> 'Closed'), 0) AS onwo,
         IFNULL((SELECT SUM(b.quantity) FROM batch b WHERE b.itemid = i.id), 0) AS wip, t.finalqty,
         IFNULL((SELECT MIN(y.typeid) FROM db_mm.item_type y WHERE y.itemid = i.id), 0) AS itemtypeid, t.finalqty AS pendingqty, i.coid, i.boid,
         IFNULL((SELECT SUM(sd.qty) FROM db_sop.saleworkorder sw JOIN db_sop.saleworkorderdetail sd ON sd.swoid = sw.id
                  WHERE sw.oaid = t.oaid AND sd.itemid = t.itemid), 0) AS onsalewo,
         GREATEST(t.domqty + t.expqty - IFNULL((SELECT SUM(d.quantity) FROM wodetail d WHERE d.oaid = t.oaid AND d.itemid = t.itemid), 0), 0) AS pendingforwo
    FROM tmp_woitems t JOIN db_mm.itemmaster i ON i.id = t.itemid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   ORDER BY t.oaid, i.itemname;
  SELECT t.itemid, t.typeid, y.name AS typename
    FROM db_mm.item_type t LEFT JOIN db_masters.itemtypes y ON y.id = t.typeid
   WHERE IF(v_oa IN ('', '0'), IFNULL(itemid, 0) = 0 OR t.itemid = itemid, t.itemid IN (SELECT x.itemid FROM tmp_woitems x));
  SELECT b.feedtypeid, b.rmtypeid, IFNULL(b.itemid, w.itemid) AS itemid, b.batchkgs, b.percentage, b.kgs, b.swoid, b.min, b.max, b.average,
         s.name AS feedtype, y.name AS rmtype
    FROM db_sop.saleworkorderbseg b JOIN db_sop.saleworkorder w ON w.id = b.swoid LEFT JOIN db_masters.businesssegment s ON s.id = b.feedtypeid
         LEFT JOIN db_masters.itemtypes y ON y.id = b.rmtypeid
   WHERE FIND_IN_SET(w.oaid, v_oa) > 0 AND (IFNULL(itemid, 0) = 0 OR IFNULL(b.itemid, w.itemid) = itemid)
   ORDER BY b.swoid, b.id;
  DROP TEMPORARY TABLE tmp_woitems;
END //

-- Gives a work-order line a batch (batchid 0: a new batch numbered after the work order) or changes the batch's supervisor and quantity.
CREATE PROCEDURE pr_allocatebatch(userid INT, dtlid INT, supervisorid INT, batchid INT, quantity DECIMAL(18,4))
BEGIN
  DECLARE v_qty DECIMAL(18,4);
  SELECT d.quantity INTO v_qty FROM wodetail d WHERE d.id = dtlid;
  IF v_qty IS NULL THEN
    SELECT 0 AS id, 'Work order line not found' AS message;
  ELSEIF IFNULL(quantity, 0) <= 0 OR quantity > v_qty THEN
    SELECT 0 AS id, 'The quantity must be above zero and at most the line''s quantity' AS message;
  ELSEIF IFNULL(batchid, 0) = 0 THEN
    INSERT INTO batch (batchno, batchdate, woid, wodtlid, itemid, quantity, supervisorid, coid, boid, fyid, createdby)
      SELECT CONCAT(w.wono, '/B', (SELECT COUNT(*) + 1 FROM batch x WHERE x.woid = w.id)), CURDATE(), w.id, d.id, d.itemid, quantity, supervisorid,
             w.coid, w.boid, w.fyid, userid
        FROM wodetail d JOIN woheader w ON w.id = d.woid WHERE d.id = dtlid;
    SELECT LAST_INSERT_ID() AS id, 'Batch allocated' AS message;
  ELSE
    UPDATE batch b SET b.supervisorid = supervisorid, b.quantity = quantity WHERE b.id = batchid AND b.wodtlid = dtlid;
    SELECT IF(ROW_COUNT() > 0, batchid, 0) AS id, IF(ROW_COUNT() > 0, 'Batch updated', 'Batch not found on this line') AS message;
  END IF;
END //

-- The bill of materials of what the batch (batchid 0: every line of the work order) makes: each product (its line's bomid, else its
-- own BOM) exploded through the BOMs down to level levels (1: the first; all when 0) and multiplied by the batch's (or line's) quantity;
-- one row a component and level.
CREATE PROCEDURE batchwisegrossrequirement(coid INT, boid INT, fyid INT, woid INT, level INT, batchid INT, userid INT)
BEGIN
  DECLARE v_done INT DEFAULT 0;
  DECLARE v_item, v_bom INT;
  DECLARE v_qty DECIMAL(18,4);
  DECLARE c_made CURSOR FOR
    SELECT d.itemid, NULLIF(d.bomid, 0), d.quantity FROM wodetail d WHERE IFNULL(batchid, 0) = 0 AND d.woid = woid
    UNION ALL SELECT b.itemid, NULLIF(d.bomid, 0), b.quantity FROM batch b LEFT JOIN wodetail d ON d.id = b.wodtlid WHERE b.id = batchid;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;
  CREATE TEMPORARY TABLE tmp_gr (id INT AUTO_INCREMENT PRIMARY KEY, level INT, itemid INT, qty DECIMAL(24,6));
  OPEN c_made;
  read_loop: LOOP
    FETCH c_made INTO v_item, v_bom, v_qty;
    IF v_done = 1 THEN LEAVE read_loop; END IF;
    CALL db_mm.pr_explode_into_tmp(v_item, v_bom);
    INSERT INTO tmp_gr (level, itemid, qty)
      SELECT x.level, x.itemid, x.qty * v_qty FROM db_mm.tmp_explode x
       WHERE x.level > 0 AND (IFNULL(level, 0) <= 0 OR x.level <= level) ORDER BY x.id;
    DROP TEMPORARY TABLE db_mm.tmp_explode;
  END LOOP;
  CLOSE c_made;
  SELECT g.itemid, i.itemcode, i.itemname, u.name AS uom, g.level, SUM(g.qty) AS quantity
    FROM tmp_gr g LEFT JOIN db_mm.itemmaster i ON i.id = g.itemid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   GROUP BY g.level, g.itemid, i.itemcode, i.itemname, u.name ORDER BY g.level, MIN(g.id);
  DROP TEMPORARY TABLE tmp_gr;
END //

-- ---------------------------------------------------------------- machine production stages

CREATE PROCEDURE pr_commonapiprdnstages(coid INT, boid INT)
BEGIN
  SELECT m.id, m.MachineName AS name FROM db_masters.mst_machine m WHERE IFNULL(coid, 0) = 0 OR m.coid = coid ORDER BY m.MachineName;
  SELECT s.id, s.name FROM prdnstage s WHERE s.isactive = 1 ORDER BY s.id;
END //

-- A page of the machines with stages (their stages in order), then the total count.
CREATE PROCEDURE pr_getmachineprdnstageslist(PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS ms.machineid AS id, ms.machineid, m.MachineName AS machine, COUNT(*) AS noofstages,
         GROUP_CONCAT(s.name ORDER BY ms.srno SEPARATOR ', ') AS stages
    FROM machineprdnstage ms LEFT JOIN db_masters.mst_machine m ON m.id = ms.machineid LEFT JOIN prdnstage s ON s.id = ms.stageid
   GROUP BY ms.machineid, m.MachineName
   ORDER BY IF(sortorder = 'asc', NULL, ms.machineid) DESC, ms.machineid
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The machine (id = machine id), then its stages in order.
CREATE PROCEDURE pr_getgetmachineprdnstagesdata(id INT)
BEGIN
  SELECT m.id AS machineid, m.MachineName AS machine FROM db_masters.mst_machine m WHERE m.id = id;
  SELECT ms.id, ms.machineid, ms.srno, ms.stageid, s.name AS stage
    FROM machineprdnstage ms LEFT JOIN prdnstage s ON s.id = ms.stageid WHERE ms.machineid = id ORDER BY ms.srno;
END //

-- Replaces the stages of each machine named in the array.
CREATE PROCEDURE pr_savemachineprdnstages(statementtype VARCHAR(20), userid INT, machineprdnstages LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_ms AS
    SELECT NULLIF(j.machineid, '') AS machineid, NULLIF(j.srno, '') AS srno, NULLIF(j.stageid, '') AS stageid
      FROM JSON_TABLE(machineprdnstages, '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', srno VARCHAR(20) PATH '$.srno',
             stageid VARCHAR(20) PATH '$.stageid')) j;
  IF (SELECT COUNT(*) FROM tmp_ms t WHERE IFNULL(t.machineid, 0) > 0 AND t.stageid IN (SELECT s.id FROM prdnstage s))
     <> (SELECT COUNT(*) + IF(COUNT(*) = 0, 1, 0) FROM tmp_ms x) THEN
    SELECT 0 AS id, 'Each row needs a machine and a known stage' AS message;
  ELSE
    DELETE ms FROM machineprdnstage ms WHERE ms.machineid IN (SELECT t.machineid FROM tmp_ms t);
    INSERT INTO machineprdnstage (machineid, srno, stageid, createdby) SELECT t.machineid, t.srno, t.stageid, userid FROM tmp_ms t;
    SELECT (SELECT CAST(MIN(t.machineid) AS INT) FROM tmp_ms t) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ms;
END //

-- ---------------------------------------------------------------- batches

-- A page of the batches the user supervises or made (all when userid is 0; number, work order or item LIKE search), then the total count.
CREATE PROCEDURE pr_getuserbatches(coid INT, boid INT, fyid INT, userid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                   search VARCHAR(200), searchtype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS b.id AS batchid, b.batchno, b.batchdate, b.woid, w.wono, b.itemid, i.itemcode, i.itemname, b.quantity,
         IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0) AS releasedqty,
         b.quantity - IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0) AS pendingqty,
         b.supervisorid, e.empname AS supervisor
    FROM batch b LEFT JOIN woheader w ON w.id = b.woid LEFT JOIN db_mm.itemmaster i ON i.id = b.itemid LEFT JOIN db_masters.employee e ON e.id = b.supervisorid
   WHERE b.coid <=> coid AND b.boid <=> boid AND (IFNULL(userid, 0) = 0 OR b.createdby = userid OR b.supervisorid = userid)
     AND (IFNULL(search, '') = '' OR b.batchno LIKE CONCAT('%', search, '%') OR w.wono LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, LPAD(b.id, 10, '0')) DESC, LPAD(b.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The batch with what is released and pending, then its releases (with the job card each made).
CREATE PROCEDURE pr_getbatchdata(userid INT, batchid INT)
BEGIN
  SELECT b.id AS batchid, b.batchno, b.batchdate, b.woid, w.wono, b.wodtlid, b.itemid, i.itemcode, i.itemname, b.quantity,
         IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0) AS releasedqty,
         b.quantity - IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0) AS pendingqty,
         b.supervisorid, e.empname AS supervisor, b.coid, b.boid, b.fyid
    FROM batch b LEFT JOIN woheader w ON w.id = b.woid LEFT JOIN db_mm.itemmaster i ON i.id = b.itemid LEFT JOIN db_masters.employee e ON e.id = b.supervisorid
   WHERE b.id = batchid;
  SELECT r.id, r.batchid, r.qtytobereleased, r.releasedate, r.jobid, j.jobno FROM batchrelease r LEFT JOIN jobcard j ON j.id = r.jobid
   WHERE r.batchid = batchid ORDER BY r.id;
END //

-- What p_qty of the item p_itemid needs against the stock: the components of its BOM (p_bomid, else its own), each with its item type,
-- level 1, the quantity, the stock of all stores and netReqd (quantity less stock, not below 0); an item with no BOM needs itself
-- (of type p_itemtypeid).
CREATE PROCEDURE pr_bomnetrequirement(p_itemid INT, p_bomid INT, p_qty DECIMAL(18,4), p_itemtypeid INT)
BEGIN
  CALL db_mm.pr_explode_into_tmp(p_itemid, p_bomid);
  DELETE x FROM db_mm.tmp_explode x WHERE x.level > 1 OR x.itemid IS NULL;
  IF (SELECT COUNT(*) FROM db_mm.tmp_explode x) > 1 THEN DELETE x FROM db_mm.tmp_explode x WHERE x.level = 0; END IF;
  SELECT x.itemid, i.itemcode, i.itemname, u.name AS uom, x.itemtypeid, 1 AS level, x.quantity, x.stock, GREATEST(x.quantity - x.stock, 0) AS netReqd
    FROM (SELECT e.itemid, MIN(e.id) AS id, CAST(SUM(e.qty) * p_qty AS DECIMAL(24,6)) AS quantity,
                 IF(MIN(e.level) = 0, IFNULL(p_itemtypeid, 0), IFNULL((SELECT MIN(t.typeid) FROM db_mm.item_type t WHERE t.itemid = e.itemid), 0)) AS itemtypeid,
                 IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = e.itemid), 0) AS stock
            FROM db_mm.tmp_explode e GROUP BY e.itemid) x
         LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   ORDER BY x.id;
  DROP TEMPORARY TABLE db_mm.tmp_explode;
END //

-- What the batch still to be released needs against the stock (pr_bomnetrequirement of the batch's item and its line's BOM).
CREATE PROCEDURE batchwisenetrequirement(coid INT, boid INT, fyid INT, batchid BIGINT)
BEGIN
  DECLARE v_item, v_bom, v_type INT;
  DECLARE v_qty DECIMAL(18,4);
  SELECT b.itemid, NULLIF(d.bomid, 0), IFNULL(d.itemtypeid, 0),
         b.quantity - IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0) INTO v_item, v_bom, v_type, v_qty
    FROM batch b LEFT JOIN wodetail d ON d.id = b.wodtlid WHERE b.id = batchid;
  CALL pr_bomnetrequirement(v_item, v_bom, v_qty, v_type);
END //

-- The same for a job card: what its quantity needs against the stock.
CREATE PROCEDURE jobwisenetrequirement(coid INT, boid INT, fyid INT, jobid BIGINT)
BEGIN
  DECLARE v_item, v_bom, v_type INT;
  DECLARE v_qty DECIMAL(18,4);
  SELECT j.itemid, NULLIF(d.bomid, 0), IFNULL(d.itemtypeid, 0), j.quantity INTO v_item, v_bom, v_type, v_qty
    FROM jobcard j LEFT JOIN batch b ON b.id = j.batchid LEFT JOIN wodetail d ON d.id = b.wodtlid WHERE j.id = jobid;
  CALL pr_bomnetrequirement(v_item, v_bom, v_qty, v_type);
END //

-- A stores requisition (db_mm, store 1, production department 4) for the items given with a quantity, named after the batch or job
-- (calledfrom 'batch' or 'job', refid its id); the stores' requisition list shows it.
CREATE PROCEDURE generateRequisition(coid INT, boid INT, fyid INT, userid INT, calledfrom VARCHAR(20), refid BIGINT, itemarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_ref VARCHAR(50);
  CREATE TEMPORARY TABLE tmp_ri AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.netReqd, '') AS netreqd, NULLIF(j.quantity, '') AS quantity
      FROM JSON_TABLE(itemarray, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', netReqd VARCHAR(30) PATH '$.netReqd',
             quantity VARCHAR(30) PATH '$.quantity')) j;
  DELETE t FROM tmp_ri t WHERE IFNULL(t.quantity, 0) <= 0;
  SET v_ref = IF(calledfrom = 'job', (SELECT j.jobno FROM jobcard j WHERE j.id = refid), (SELECT b.batchno FROM batch b WHERE b.id = refid));
  IF NOT EXISTS (SELECT 1 FROM tmp_ri) OR EXISTS (SELECT 1 FROM tmp_ri t WHERE IFNULL(t.itemid, 0) = 0) THEN
    SELECT 0 AS id, NULL AS reqnno, 'At least one item with a quantity above zero is required' AS message;
  ELSE
    INSERT INTO db_mm.requisitionheader (reqnno, batchno, deptid, storeid, reqndate, isconfirm, remarks, coid, boid, createdby, fyid)
      SELECT IFNULL(MAX(r.reqnno), 0) + 1, v_ref, 4, 1, CURDATE(), 0, CONCAT('From ', calledfrom, ' ', IFNULL(v_ref, refid)), coid, boid, userid, fyid
        FROM db_mm.requisitionheader r WHERE r.coid <=> coid AND r.boid <=> boid AND r.fyid <=> fyid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO db_mm.requisitiondetail (reqnid, itemid, requestedquantity, exactrequestedquantity)
      SELECT v_id, t.itemid, t.quantity, IFNULL(t.netreqd, t.quantity) FROM tmp_ri t;
    SELECT v_id AS id, (SELECT r.reqnno FROM db_mm.requisitionheader r WHERE r.id = v_id) AS reqnno, 'Requisition generated' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ri;
END //

-- Releases part of a batch: each row (at most what is pending) becomes a job card.
CREATE PROCEDURE pr_releasebatch(releasebatch LONGTEXT, userid INT)
BEGIN
  DECLARE v_batch INT;
  DECLARE v_qty DECIMAL(18,4);
  DECLARE v_date DATE;
  DECLARE v_job INT;
  SELECT NULLIF(j.batchid, ''), NULLIF(j.qtytobereleased, ''), db_general.fn_todate(j.releasedate) INTO v_batch, v_qty, v_date
    FROM JSON_TABLE(releasebatch, '$[*]' COLUMNS(batchid VARCHAR(20) PATH '$.batchid', qtytobereleased VARCHAR(30) PATH '$.qtytobereleased',
           releasedate VARCHAR(30) PATH '$.releasedate')) j LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM batch b WHERE b.id = v_batch) THEN
    SELECT 0 AS id, 'Batch not found' AS message;
  ELSEIF IFNULL(v_qty, 0) <= 0 OR v_qty > (SELECT b.quantity - IFNULL((SELECT SUM(r.qtytobereleased) FROM batchrelease r WHERE r.batchid = b.id), 0)
                                            FROM batch b WHERE b.id = v_batch) THEN
    SELECT 0 AS id, 'The quantity must be above zero and at most what is pending' AS message;
  ELSE
    INSERT INTO jobcard (jobno, jobdate, batchid, woid, itemid, quantity, coid, boid, fyid, createdby)
      SELECT CONCAT(b.batchno, '/J', (SELECT COUNT(*) + 1 FROM jobcard x WHERE x.batchid = b.id)), IFNULL(v_date, CURDATE()), b.id, b.woid, b.itemid,
             v_qty, b.coid, b.boid, b.fyid, userid
        FROM batch b WHERE b.id = v_batch;
    SET v_job = LAST_INSERT_ID();
    INSERT INTO batchrelease (batchid, qtytobereleased, releasedate, jobid, createdby) VALUES (v_batch, v_qty, IFNULL(v_date, CURDATE()), v_job, userid);
    SELECT v_job AS id, (SELECT j.jobno FROM jobcard j WHERE j.id = v_job) AS jobno, 'Batch released' AS message;
  END IF;
END //

-- ---------------------------------------------------------------- job cards

-- A page of the job cards (number, batch, work order or item LIKE search; searchtype 'open' only the open ones), then the total count.
CREATE PROCEDURE pr_getjobcards(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                searchtype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS j.id AS jobid, j.jobno, j.jobdate, j.batchid, b.batchno, j.woid, w.wono, j.itemid, i.itemcode, i.itemname, j.quantity,
         j.status
    FROM jobcard j LEFT JOIN batch b ON b.id = j.batchid LEFT JOIN woheader w ON w.id = j.woid LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid
   WHERE j.coid <=> coid AND j.boid <=> boid AND (IFNULL(searchtype, '') <> 'open' OR j.status = 'O')
     AND (IFNULL(search, '') = '' OR j.jobno LIKE CONCAT('%', search, '%') OR b.batchno LIKE CONCAT('%', search, '%')
          OR w.wono LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, LPAD(j.id, 10, '0')) DESC, LPAD(j.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The job card, then its movement cards.
CREATE PROCEDURE pr_getjobdata(userid INT, jobid INT)
BEGIN
  SELECT j.id AS jobid, j.jobno, j.jobdate, j.batchid, b.batchno, j.woid, w.wono, j.itemid, i.itemcode, i.itemname, j.quantity, j.status,
         j.coid, j.boid, j.fyid
    FROM jobcard j LEFT JOIN batch b ON b.id = j.batchid LEFT JOIN woheader w ON w.id = j.woid LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid
   WHERE j.id = jobid;
  SELECT m.id, m.cardno, m.dateofrelease, m.fromstageid, f.name AS fromstage, m.tostageid, t.name AS tostage, m.ismovedtofurnace
    FROM jobmovement m LEFT JOIN prdnstage f ON f.id = m.fromstageid LEFT JOIN prdnstage t ON t.id = m.tostageid
   WHERE m.jcnid = jobid ORDER BY m.id;
END //

-- ---------------------------------------------------------------- movement-card templates

CREATE PROCEDURE pr_commonapimovementcard(coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  SELECT s.id, s.name FROM prdnstage s WHERE s.isactive = 1 ORDER BY s.id;
  SELECT m.id, m.MachineName AS name FROM db_masters.mst_machine m WHERE IFNULL(coid, 0) = 0 OR m.coid = coid ORDER BY m.MachineName;
END //

-- Saves a template with its items, activities and machines (Insert, or Update replacing them); a name is taken once.
CREATE PROCEDURE pr_savemovementcardtemplate(statementtype VARCHAR(20), userid INT, templateheader LONGTEXT, itemparameters LONGTEXT,
                                             templateparameters LONGTEXT, templatemachines LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_name VARCHAR(200);
  DECLARE v_coid INT;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.name), ''), NULLIF(j.coid, '') INTO v_id, v_name, v_coid
    FROM JSON_TABLE(templateheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.Id', name VARCHAR(200) PATH '$.Templatename', coid VARCHAR(20) PATH '$.Coid')) j
   LIMIT 1;
  IF v_name IS NULL THEN
    SELECT 0 AS id, 'The template name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM mctemplate t WHERE t.templatename = v_name AND t.coid <=> v_coid AND t.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'A template of this name already exists' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM mctemplate t WHERE t.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO mctemplate (templatename, createdby) VALUES (v_name, userid);
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE mctemplate t SET t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = v_id;
    END IF;
    UPDATE mctemplate t, JSON_TABLE(templateheader, '$[0]' COLUMNS(coid VARCHAR(20) PATH '$.Coid', boid VARCHAR(20) PATH '$.Boid',
             itemid VARCHAR(20) PATH '$.Itemid', eff VARCHAR(30) PATH '$.Effectivefromdate', isactive VARCHAR(10) PATH '$.Isactive')) j
       SET t.templatename = v_name, t.coid = NULLIF(j.coid, ''), t.boid = NULLIF(j.boid, ''), t.itemid = NULLIF(j.itemid, ''),
           t.effectivefromdate = db_general.fn_todate(j.eff), t.isactive = IFNULL(j.isactive, 'True') IN ('1', 'true', 'True')
     WHERE t.id = v_id;
    DELETE x FROM mctemplateitem x WHERE x.templateid = v_id;
    DELETE x FROM mctemplateactivity x WHERE x.templateid = v_id;
    DELETE x FROM mctemplatemachine x WHERE x.templateid = v_id;
    INSERT INTO mctemplateitem (templateid, itemid, effectivefromdate)
      SELECT v_id, NULLIF(j.itemid, ''), db_general.fn_todate(j.eff)
        FROM JSON_TABLE(IFNULL(itemparameters, '[]'), '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.Itemid', eff VARCHAR(30) PATH '$.Effectivefromdate')) j;
    INSERT INTO mctemplateactivity (templateid, activityid, activity, operationsequence, stdtimehrs, stdtimemins, stdtimesecs, costperhour, remarks)
      SELECT v_id, NULLIF(j.activityid, ''), j.activity, NULLIF(j.seq, ''), NULLIF(j.h, ''), NULLIF(j.m, ''), NULLIF(j.s, ''), NULLIF(j.cost, ''), j.remarks
        FROM JSON_TABLE(IFNULL(templateparameters, '[]'), '$[*]' COLUMNS(activityid VARCHAR(20) PATH '$.Activityid', activity VARCHAR(200) PATH '$.Activity',
               seq VARCHAR(20) PATH '$.Operationsequence', h VARCHAR(20) PATH '$.Stdtimehrs', m VARCHAR(20) PATH '$.Stdtimemins',
               s VARCHAR(20) PATH '$.Stdtimesecs', cost VARCHAR(30) PATH '$.Costperhour', remarks VARCHAR(500) PATH '$.Remarks')) j;
    INSERT INTO mctemplatemachine (templateid, machineid, activityid, sequenceorder, machine, toolsconsumable, stdtimehrs, stdtimemins, stdtimesecs,
                                   costperhour, remarks, alternateofmachineid)
      SELECT v_id, NULLIF(j.machineid, ''), NULLIF(j.activityid, ''), NULLIF(j.seq, ''), j.machine, j.tools, NULLIF(j.h, ''), NULLIF(j.m, ''),
             NULLIF(j.s, ''), NULLIF(j.cost, ''), j.remarks, NULLIF(j.alt, '')
        FROM JSON_TABLE(IFNULL(templatemachines, '[]'), '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', activityid VARCHAR(20) PATH '$.activityid',
               seq VARCHAR(20) PATH '$.sequenceorder', machine VARCHAR(200) PATH '$.machine', tools VARCHAR(500) PATH '$.toolsconsumable',
               h VARCHAR(20) PATH '$.stdtimehrs', m VARCHAR(20) PATH '$.stdtimemins', s VARCHAR(20) PATH '$.stdtimesecs',
               cost VARCHAR(30) PATH '$.costperhour', remarks VARCHAR(500) PATH '$.remarks', alt VARCHAR(20) PATH '$.alternateofmachineid')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- A page of the templates (name or item LIKE search), then the total count.
CREATE PROCEDURE pr_getmovementtemplates(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS t.id, t.templatename, t.itemid, i.itemname, t.effectivefromdate, t.isactive,
         (SELECT COUNT(*) FROM mctemplateactivity a WHERE a.templateid = t.id) AS noofactivities
    FROM mctemplate t LEFT JOIN db_mm.itemmaster i ON i.id = t.itemid
   WHERE t.coid <=> coid AND (IFNULL(search, '') = '' OR t.templatename LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0'))) DESC,
            IF(sort = 'templatename', t.templatename, LPAD(t.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The template, its items, activities and machines.
CREATE PROCEDURE pr_getmovementtemplatedata(coid INT, boid INT, templateid INT)
BEGIN
  SELECT t.id, t.coid, t.boid, t.templatename, t.itemid, i.itemname, t.effectivefromdate, t.isactive, t.createdby, t.createdon, t.modifiedby, t.modifiedon
    FROM mctemplate t LEFT JOIN db_mm.itemmaster i ON i.id = t.itemid WHERE t.id = templateid;
  SELECT x.id, x.templateid, x.itemid, i.itemname, x.effectivefromdate FROM mctemplateitem x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid
   WHERE x.templateid = templateid ORDER BY x.id;
  SELECT a.id, a.templateid, a.activityid, a.activity, a.operationsequence, a.stdtimehrs, a.stdtimemins, a.stdtimesecs, a.costperhour, a.remarks
    FROM mctemplateactivity a WHERE a.templateid = templateid ORDER BY a.operationsequence, a.id;
  SELECT m.id, m.templateid, m.machineid, m.activityid, m.sequenceorder, m.machine, m.toolsconsumable, m.stdtimehrs, m.stdtimemins, m.stdtimesecs,
         m.costperhour, m.remarks, m.alternateofmachineid
    FROM mctemplatemachine m WHERE m.templateid = templateid ORDER BY m.sequenceorder, m.id;
END //

-- ---------------------------------------------------------------- job movement cards

-- Open job cards, stages, machines, employees (supervisors, operators, inspectors), reasons, templates.
CREATE PROCEDURE pr_jobmovementcardcommanapi(coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT j.id, j.jobno, j.itemid, i.itemname, j.quantity, j.woid, j.batchid FROM jobcard j LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid
   WHERE j.status = 'O' AND j.coid <=> coid ORDER BY j.id DESC;
  SELECT s.id, s.name FROM prdnstage s WHERE s.isactive = 1 ORDER BY s.id;
  SELECT m.id, m.MachineName AS name FROM db_masters.mst_machine m WHERE IFNULL(coid, 0) = 0 OR m.coid = coid ORDER BY m.MachineName;
  SELECT e.id, e.empname AS name FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
  SELECT r.id, r.reasontype, r.name FROM prdnreason r ORDER BY r.reasontype, r.id;
  SELECT t.id, t.templatename AS name FROM mctemplate t WHERE t.isactive = 1 AND t.coid <=> coid ORDER BY t.templatename;
END //

-- The job card's item as it stands at the stage: its quantity, what cards have already moved on from the stage, and what is left.
CREATE PROCEDURE pr_getjcnitemsdata(coid INT, boid INT, fyid INT, deptid INT, jcnid BIGINT, stageid INT)
BEGIN
  SELECT j.itemid, i.itemcode, i.itemname, j.quantity AS jobqty,
         IFNULL((SELECT SUM(x.okqty) FROM jobmovementitem x JOIN jobmovement m ON m.id = x.jobmovementid
                  WHERE m.jcnid = j.id AND x.itemid = j.itemid AND (IFNULL(stageid, 0) = 0 OR m.fromstageid = stageid)), 0) AS movedqty,
         j.quantity - IFNULL((SELECT SUM(x.okqty) FROM jobmovementitem x JOIN jobmovement m ON m.id = x.jobmovementid
                  WHERE m.jcnid = j.id AND x.itemid = j.itemid AND (IFNULL(stageid, 0) = 0 OR m.fromstageid = stageid)), 0) AS pendingqty
    FROM jobcard j LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid WHERE j.id = jcnid;
END //

-- Saves a movement card with its items and machines (Insert numbers it; Update replaces them); it needs a job card and an item.
CREATE PROCEDURE pr_savejobmovementcard(statementtype VARCHAR(20), userid INT, jobheader LONGTEXT, itemparameters LONGTEXT, machineparameters LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_mh AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid, NULLIF(j.cardno, '') AS cardno,
           NULLIF(j.jcnid, '') AS jcnid, NULLIF(j.woid, '') AS woid, NULLIF(j.batchsize, '') AS batchsize, j.batchref,
           NULLIF(j.supervisorid, '') AS supervisorid, NULLIF(j.templateid, '') AS templateid, NULLIF(j.fromstageid, '') AS fromstageid,
           NULLIF(j.tostageid, '') AS tostageid, db_general.fn_todate(j.dateofrelease) AS dateofrelease, j.timeofrelease,
           NULLIF(j.ttldowntimehh, '') AS ttldowntimehh, NULLIF(j.ttldowntime, '') AS ttldowntime, j.remarks,
           NULLIF(j.downtimereasonid, '') AS downtimereasonid, IFNULL(j.ismovedtofurnace, '') IN ('1', 'true', 'True') AS ismovedtofurnace
      FROM JSON_TABLE(jobheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             fyid VARCHAR(20) PATH '$.fyid', cardno VARCHAR(50) PATH '$.cardno', jcnid VARCHAR(20) PATH '$.jcnid', woid VARCHAR(20) PATH '$.woid',
             batchsize VARCHAR(30) PATH '$.batchsize', batchref VARCHAR(100) PATH '$.batchref', supervisorid VARCHAR(20) PATH '$.supervisorid',
             templateid VARCHAR(20) PATH '$.templateid', fromstageid VARCHAR(20) PATH '$.fromstageid', tostageid VARCHAR(20) PATH '$.tostageid',
             dateofrelease VARCHAR(30) PATH '$.dateofrelease', timeofrelease VARCHAR(20) PATH '$.timeofrelease',
             ttldowntimehh VARCHAR(20) PATH '$.ttldowntimehh', ttldowntime VARCHAR(20) PATH '$.ttldowntime', remarks VARCHAR(500) PATH '$.remarks',
             downtimereasonid VARCHAR(20) PATH '$.downtimereasonid', ismovedtofurnace VARCHAR(10) PATH '$.ismovedtofurnace')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_mi AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.jobqty, '') AS jobqty, NULLIF(j.qtyofferedtoqc, '') AS qtyofferedtoqc,
           IFNULL(j.isrework, '') IN ('1', 'true', 'True') AS isrework, NULLIF(j.okqty, '') AS okqty, NULLIF(j.toreworkqty, '') AS toreworkqty,
           NULLIF(j.reworkreasonid, '') AS reworkreasonid, NULLIF(j.rejqty, '') AS rejqty, NULLIF(j.rejreasonid, '') AS rejreasonid,
           NULLIF(j.qcid, '') AS qcid, db_general.fn_todate(j.qcdoneon) AS qcdoneon, j.qcdoneat, NULLIF(j.fromstageid, '') AS fromstageid,
           NULLIF(j.tostageid, '') AS tostageid, NULLIF(j.rectqty, '') AS rectqty
      FROM JSON_TABLE(itemparameters, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', jobqty VARCHAR(30) PATH '$.jobqty',
             qtyofferedtoqc VARCHAR(30) PATH '$.qtyofferedtoqc', isrework VARCHAR(10) PATH '$.isrework', okqty VARCHAR(30) PATH '$.okqty',
             toreworkqty VARCHAR(30) PATH '$.toreworkqty', reworkreasonid VARCHAR(20) PATH '$.reworkreasonid', rejqty VARCHAR(30) PATH '$.rejqty',
             rejreasonid VARCHAR(20) PATH '$.rejreasonid', qcid VARCHAR(20) PATH '$.qcid', qcdoneon VARCHAR(30) PATH '$.qcdoneon',
             qcdoneat VARCHAR(20) PATH '$.qcdoneat', fromstageid VARCHAR(20) PATH '$.fromstageid', tostageid VARCHAR(20) PATH '$.tostageid',
             rectqty VARCHAR(30) PATH '$.rectqty')) j;
  SELECT IFNULL(t.id, 0) INTO v_id FROM tmp_mh t;
  IF NOT EXISTS (SELECT 1 FROM tmp_mh t JOIN jobcard j ON j.id = t.jcnid) THEN
    SELECT 0 AS id, NULL AS cardno, 'A movement card needs a job card' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_mi t WHERE IFNULL(t.itemid, 0) > 0) THEN
    SELECT 0 AS id, NULL AS cardno, 'A movement card needs at least one item' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM jobmovement m WHERE m.id = v_id)) THEN
    SELECT 0 AS id, NULL AS cardno, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO jobmovement (cardno, createdby) SELECT IFNULL(t.cardno, CONCAT('MC/', (SELECT COUNT(*) + 1 FROM jobmovement m))), userid FROM tmp_mh t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE jobmovement m SET m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = v_id;
    END IF;
    UPDATE jobmovement m JOIN tmp_mh t
       SET m.coid = t.coid, m.boid = t.boid, m.fyid = t.fyid, m.jcnid = t.jcnid, m.woid = t.woid, m.batchsize = t.batchsize, m.batchref = t.batchref,
           m.supervisorid = t.supervisorid, m.templateid = t.templateid, m.fromstageid = t.fromstageid, m.tostageid = t.tostageid,
           m.dateofrelease = IFNULL(t.dateofrelease, CURDATE()), m.timeofrelease = t.timeofrelease, m.ttldowntimehh = t.ttldowntimehh,
           m.ttldowntime = t.ttldowntime, m.remarks = t.remarks, m.downtimereasonid = t.downtimereasonid, m.ismovedtofurnace = t.ismovedtofurnace
     WHERE m.id = v_id;
    DELETE x FROM jobmovementitem x WHERE x.jobmovementid = v_id;
    DELETE x FROM jobmovementmachine x WHERE x.jobmovementid = v_id;
    INSERT INTO jobmovementitem (jobmovementid, itemid, jobqty, qtyofferedtoqc, isrework, okqty, toreworkqty, reworkreasonid, rejqty, rejreasonid, qcid,
                                 qcdoneon, qcdoneat, fromstageid, tostageid, rectqty)
      SELECT v_id, t.itemid, t.jobqty, t.qtyofferedtoqc, t.isrework, t.okqty, t.toreworkqty, t.reworkreasonid, t.rejqty, t.rejreasonid, t.qcid,
             t.qcdoneon, t.qcdoneat, t.fromstageid, t.tostageid, t.rectqty FROM tmp_mi t WHERE IFNULL(t.itemid, 0) > 0;
    INSERT INTO jobmovementmachine (jobmovementid, itemid, machineid, operatorid, actualtimetakenhh, actualtimetakenmm, inspectorid)
      SELECT v_id, NULLIF(j.itemid, ''), NULLIF(j.machineid, ''), NULLIF(j.operatorid, ''), NULLIF(j.hh, ''), NULLIF(j.mm, ''), NULLIF(j.inspectorid, '')
        FROM JSON_TABLE(IFNULL(machineparameters, '[]'), '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', machineid VARCHAR(20) PATH '$.machineid',
               operatorid VARCHAR(20) PATH '$.operatorid', hh VARCHAR(20) PATH '$.actualtimetakenhh', mm VARCHAR(20) PATH '$.actualtimetakenmm',
               inspectorid VARCHAR(20) PATH '$.inspectorid')) j;
    SELECT v_id AS id, (SELECT m.cardno FROM jobmovement m WHERE m.id = v_id) AS cardno, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_mh;
  DROP TEMPORARY TABLE tmp_mi;
END //

-- A page of the movement cards (card, job or item LIKE search), then the total count.
CREATE PROCEDURE pr_getjobmovementcards(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.cardno, m.dateofrelease, m.jcnid, j.jobno, j.itemid, i.itemname, m.fromstageid, f.name AS fromstage,
         m.tostageid, t.name AS tostage, m.supervisorid, e.empname AS supervisor, m.ismovedtofurnace
    FROM jobmovement m LEFT JOIN jobcard j ON j.id = m.jcnid LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid LEFT JOIN prdnstage f ON f.id = m.fromstageid
         LEFT JOIN prdnstage t ON t.id = m.tostageid LEFT JOIN db_masters.employee e ON e.id = m.supervisorid
   WHERE m.coid <=> coid AND m.boid <=> boid
     AND (IFNULL(search, '') = '' OR m.cardno LIKE CONCAT('%', search, '%') OR j.jobno LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, LPAD(m.id, 10, '0')) DESC, LPAD(m.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The movement card, its items, its machines.
CREATE PROCEDURE pr_getjobmovementcarddata(coid INT, boid INT, id INT)
BEGIN
  SELECT m.id, m.coid, m.boid, m.fyid, m.cardno, m.jcnid, j.jobno, m.woid, m.batchsize, m.batchref, m.supervisorid, m.templateid, m.fromstageid,
         m.tostageid, m.dateofrelease, m.timeofrelease, m.ttldowntimehh, m.ttldowntime, m.remarks, m.isactive, m.createdby, m.createdon,
         m.modifiedby, m.modifiedon, m.downtimereasonid, m.ismovedtofurnace
    FROM jobmovement m LEFT JOIN jobcard j ON j.id = m.jcnid WHERE m.id = id;
  SELECT x.id, x.jobmovementid, x.itemid, i.itemname, x.jobqty, x.qtyofferedtoqc, x.isrework, x.okqty, x.toreworkqty, x.reworkreasonid, x.rejqty,
         x.rejreasonid, x.qcid, x.qcdoneon, x.qcdoneat, x.fromstageid, x.tostageid, x.rectqty
    FROM jobmovementitem x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid WHERE x.jobmovementid = id ORDER BY x.id;
  SELECT x.id, x.jobmovementid, x.itemid, x.machineid, mc.MachineName AS machine, x.operatorid, x.actualtimetakenhh, x.actualtimetakenmm, x.inspectorid
    FROM jobmovementmachine x LEFT JOIN db_masters.mst_machine mc ON mc.id = x.machineid WHERE x.jobmovementid = id ORDER BY x.id;
END //

-- ---------------------------------------------------------------- furnace planning

-- Job cards moved to the furnace and not yet in another lot; with an id, that lot and its rows.
CREATE PROCEDURE get_commonapifurnanceplanning(coid INT, boid INT, fyid INT, id INT)
BEGIN
  SELECT DISTINCT j.id AS jcnid, j.jobno, j.itemid, i.itemname, j.quantity
    FROM jobmovement m JOIN jobcard j ON j.id = m.jcnid LEFT JOIN db_mm.itemmaster i ON i.id = j.itemid
   WHERE m.ismovedtofurnace = 1 AND m.coid <=> coid
     AND NOT EXISTS (SELECT 1 FROM furnaceplanningdtl d WHERE d.jcnid = j.id AND d.furnplanningid <> IFNULL(id, 0))
   ORDER BY j.id;
  SELECT f.id, f.lotno, f.dated, f.startdate, f.enddate, f.status, f.coid, f.boid, f.remarks FROM furnaceplanning f WHERE f.id = id;
  SELECT d.id, d.furnplanningid, d.jcnid, j.jobno, d.cycletime, d.startdate, d.enddate, d.starttime, d.endtime, d.actcompdate, d.actualtimetkn,
         d.ovlattop, d.ovlatbotm, d.hrdnsattop, d.hrdnsatbotm, d.remarks, d.isselected
    FROM furnaceplanningdtl d LEFT JOIN jobcard j ON j.id = d.jcnid WHERE d.furnplanningid = id ORDER BY d.id;
END //

-- A page of the furnace lots (lot number LIKE search), then the total count.
CREATE PROCEDURE get_furnanceplanninglist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.lotno, f.dated, f.startdate, f.enddate, f.status, f.remarks,
         (SELECT COUNT(*) FROM furnaceplanningdtl d WHERE d.furnplanningid = f.id) AS noofjobs
    FROM furnaceplanning f
   WHERE f.coid <=> coid AND f.boid <=> boid AND (IFNULL(search, '') = '' OR f.lotno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, LPAD(f.id, 10, '0')) DESC, LPAD(f.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Saves a furnace lot and its job rows (Insert, or Update replacing them); a lot number is required.
CREATE PROCEDURE pr_savefurnanceplanning(statementtype VARCHAR(20), userid INT, headerarray LONGTEXT, detailarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_lot VARCHAR(50);
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.lotno), '') INTO v_id, v_lot
    FROM JSON_TABLE(headerarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', lotno VARCHAR(50) PATH '$.lotno')) j LIMIT 1;
  IF v_lot IS NULL THEN
    SELECT 0 AS id, 'The lot number is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM furnaceplanning f WHERE f.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO furnaceplanning (lotno, createdby) VALUES (v_lot, userid);
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE furnaceplanning f SET f.modifiedby = userid, f.modifiedon = NOW() WHERE f.id = v_id;
    END IF;
    UPDATE furnaceplanning f, JSON_TABLE(headerarray, '$[0]' COLUMNS(dated VARCHAR(30) PATH '$.dated', startdate VARCHAR(30) PATH '$.startdate',
             enddate VARCHAR(30) PATH '$.enddate', status VARCHAR(20) PATH '$.status', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             remarks VARCHAR(500) PATH '$.remarks')) j
       SET f.lotno = v_lot, f.dated = IFNULL(db_general.fn_todate(j.dated), CURDATE()), f.startdate = db_general.fn_todate(j.startdate),
           f.enddate = db_general.fn_todate(j.enddate), f.status = j.status, f.coid = NULLIF(j.coid, ''), f.boid = NULLIF(j.boid, ''), f.remarks = j.remarks
     WHERE f.id = v_id;
    DELETE d FROM furnaceplanningdtl d WHERE d.furnplanningid = v_id;
    INSERT INTO furnaceplanningdtl (furnplanningid, jcnid, cycletime, startdate, enddate, starttime, endtime, actcompdate, actualtimetkn, ovlattop,
                                    ovlatbotm, hrdnsattop, hrdnsatbotm, remarks, isselected)
      SELECT v_id, NULLIF(j.jcnid, ''), j.cycletime, db_general.fn_todate(j.startdate), db_general.fn_todate(j.enddate), j.starttime, j.endtime,
             db_general.fn_todate(j.actcompdate), j.actualtimetkn, j.ovlattop, j.ovlatbotm, j.hrdnsattop, j.hrdnsatbotm, j.remarks,
             IFNULL(j.isselected, '') IN ('1', 'true', 'True')
        FROM JSON_TABLE(IFNULL(detailarray, '[]'), '$[*]' COLUMNS(jcnid VARCHAR(20) PATH '$.jcnid', cycletime VARCHAR(20) PATH '$.cycletime',
               startdate VARCHAR(30) PATH '$.startdate', enddate VARCHAR(30) PATH '$.enddate', starttime VARCHAR(20) PATH '$.starttime',
               endtime VARCHAR(20) PATH '$.endtime', actcompdate VARCHAR(30) PATH '$.actcompdate', actualtimetkn VARCHAR(20) PATH '$.actualtimetkn',
               ovlattop VARCHAR(50) PATH '$.ovlattop', ovlatbotm VARCHAR(50) PATH '$.ovlatbotm', hrdnsattop VARCHAR(50) PATH '$.hrdnsattop',
               hrdnsatbotm VARCHAR(50) PATH '$.hrdnsatbotm', remarks VARCHAR(500) PATH '$.remarks', isselected VARCHAR(10) PATH '$.isselected')) j;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

DELIMITER ;
