-- db_sop, sales work orders (SWO), customized work orders (CWO) and spare feedback.
-- An SWO makes an item of a customer order (oaid, itemid) with its lines (blank numbers, drawings, departments), its business-segment
-- formulation rows and per-line PPC-stage parameter values; status Open, Submitted, Checked, Approved. A CWO is a customised project
-- order (from an SWO or an order); status Open, Checked, Approved, Accepted. Business segments (db_masters) get a parent for the SWO tree.
ALTER TABLE db_masters.businesssegment ADD COLUMN IF NOT EXISTS parentid INT NOT NULL DEFAULT 0;

CREATE TABLE saleworkorder (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  swono VARCHAR(200),
  swodate DATE,
  oaid BIGINT,
  itemid BIGINT,
  itemname VARCHAR(200),
  itemcode VARCHAR(200),
  remarks TEXT,
  bomid BIGINT,
  bomtype VARCHAR(200),
  prdntargetdate DATE,
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  createdby VARCHAR(200),
  createdon DATE,
  businesssegmentid BIGINT,
  tobecheckedby VARCHAR(200),
  urgent VARCHAR(200),
  reliefremarks TEXT,
  status VARCHAR(20) NOT NULL DEFAULT 'Open', revisedno INT, modifiedby INT, modifiedon DATETIME, submittedby INT,
  submittedon DATETIME, checkedby INT, checkedon DATETIME, checkedremarks TEXT, approvedby INT, approvedon DATETIME,
  approvedremarks TEXT);
CREATE TABLE saleworkorderdetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, swoid BIGINT NOT NULL,
  itemid BIGINT,
  itemname VARCHAR(200),
  itemcode VARCHAR(200),
  remarks TEXT,
  bomid BIGINT,
  bomtype VARCHAR(200),
  prdntargetitemdate DATE,
  ldid BIGINT,
  thicknesid BIGINT,
  fittingid BIGINT,
  counterangel VARCHAR(200),
  innerline VARCHAR(200),
  outerline VARCHAR(200),
  noofline VARCHAR(200),
  drawingno VARCHAR(200),
  blankno VARCHAR(200),
  qty DECIMAL(18,4),
  uom VARCHAR(200),
  orderqty DECIMAL(18,4),
  statusid BIGINT,
  dispatchdate DATE,
  delivereddate DATE,
  delaydays VARCHAR(200),
  cncremarks TEXT,
  assigneddeptid BIGINT,
  holesizeid BIGINT,
  catgid BIGINT,
  reliefid BIGINT,
  itemcatg VARCHAR(200),
  segmentid BIGINT,
  typeid BIGINT,
  formulaid BIGINT,
  segmentqty DECIMAL(18,4),
  forecastrefdate DATE,
  forecastremarks TEXT,
  issuspect TEXT,
  suspectremarks TEXT);
CREATE TABLE saleworkorderbseg (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, swoid BIGINT NOT NULL,
  feedtypeid BIGINT,
  rmtypeid BIGINT,
  itemid BIGINT,
  batchkgs DECIMAL(18,4),
  percentage DECIMAL(18,4),
  kgs DECIMAL(18,4),
  min DECIMAL(18,4),
  max DECIMAL(18,4),
  average DECIMAL(18,4));
CREATE TABLE saleworkorderparam (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  templateid BIGINT,
  woid BIGINT,
  stageid BIGINT,
  itemid BIGINT,
  paramid BIGINT,
  value1 VARCHAR(200),
  value2 VARCHAR(200));
CREATE TABLE saleworkorder_rev LIKE saleworkorder;
ALTER TABLE saleworkorder_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE saleworkorderdetail_rev LIKE saleworkorderdetail;
ALTER TABLE saleworkorderdetail_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE customizedworkorder (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  cwono VARCHAR(200),
  cwodate DATE,
  swoid BIGINT,
  oaid BIGINT,
  ordertype VARCHAR(200),
  prdntargetdate DATE,
  businesssegmentid BIGINT,
  remarks TEXT,
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  plantname VARCHAR(200),
  tobecheckedby VARCHAR(200),
  status VARCHAR(20) NOT NULL DEFAULT 'Open', revisedno INT, checkedby INT, checkedon DATETIME, checkedbyremarks TEXT,
  approvedby INT, approvedon DATETIME, approvedbyremarks TEXT, acceptedby INT, acceptedon DATETIME, acceptedbyremarks TEXT);
CREATE TABLE customizedworkorderdetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, cwoid BIGINT NOT NULL,
  itemid BIGINT,
  itemname VARCHAR(200),
  itemcode VARCHAR(200),
  prdntargetitemdate DATE,
  qty DECIMAL(18,4),
  uom VARCHAR(200),
  orderqty DECIMAL(18,4),
  assigneddeptid BIGINT,
  remarks TEXT,
  itemseq VARCHAR(200),
  drawingno VARCHAR(200),
  revdetail TEXT,
  gearboxdtl VARCHAR(200),
  motordtl VARCHAR(200),
  extraspare VARCHAR(200),
  parameter1 VARCHAR(200),
  parameter2 VARCHAR(200),
  plnsqnno VARCHAR(200),
  status VARCHAR(200),
  gearboxitemid BIGINT,
  motoritemid BIGINT,
  vehicletypeid BIGINT,
  consignmentno VARCHAR(200));
CREATE TABLE customizedworkorder_rev LIKE customizedworkorder;
ALTER TABLE customizedworkorder_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE customizedworkorderdetail_rev LIKE customizedworkorderdetail;
ALTER TABLE customizedworkorderdetail_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
-- feedback on spares supplied against an SWO; closed when closeddate is set
CREATE TABLE sparefeedback (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  swoid BIGINT,
  customer VARCHAR(200),
  blankno VARCHAR(200),
  itemid BIGINT,
  itemname VARCHAR(200),
  itemcode VARCHAR(200),
  productionoutput VARCHAR(200),
  remarks TEXT,
  deliverydate DATE,
  nextfeedbackdate DATE,
  closeddate DATE,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

DELIMITER //

-- Reads the SWO lines of detaildata into tmp_swodetail, for the SWO save and the save of its lines (the caller drops it).
CREATE PROCEDURE pr_readswodetail(detaildata LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_swodetail AS SELECT j.* FROM JSON_TABLE(IFNULL(detaildata, '[]'), '$[*]' COLUMNS(
             id TEXT PATH '$.id', swoid TEXT PATH '$.swoid', itemid TEXT PATH '$.itemid',
             itemname TEXT PATH '$.itemname', itemcode TEXT PATH '$.itemcode', remarks TEXT PATH '$.remarks',
             bomid TEXT PATH '$.bomid', bomtype TEXT PATH '$.bomtype',
             prdntargetitemdate TEXT PATH '$.prdntargetitemdate', ldid TEXT PATH '$.ldid',
             thicknesid TEXT PATH '$.thicknesid', fittingid TEXT PATH '$.fittingid',
             counterangel TEXT PATH '$.counterangel', innerline TEXT PATH '$.innerline',
             outerline TEXT PATH '$.outerline', noofline TEXT PATH '$.noofline', drawingno TEXT PATH '$.drawingno',
             blankno TEXT PATH '$.blankno', qty TEXT PATH '$.qty', uom TEXT PATH '$.uom',
             orderqty TEXT PATH '$.orderqty', statusid TEXT PATH '$.statusid', dispatchdate TEXT PATH '$.dispatchdate',
             delivereddate TEXT PATH '$.delivereddate', delaydays TEXT PATH '$.delaydays',
             cncremarks TEXT PATH '$.cncremarks', assigneddeptid TEXT PATH '$.assigneddeptid',
             holesizeid TEXT PATH '$.holesizeid', catgid TEXT PATH '$.catgid', reliefid TEXT PATH '$.reliefid',
             itemcatg TEXT PATH '$.itemcatg', segmentid TEXT PATH '$.segmentid', typeid TEXT PATH '$.typeid',
             formulaid TEXT PATH '$.formulaid', segmentqty TEXT PATH '$.segmentqty',
             forecastrefdate TEXT PATH '$.forecastrefdate', forecastremarks TEXT PATH '$.forecastremarks',
             issuspect TEXT PATH '$.issuspect', suspectremarks TEXT PATH '$.suspectremarks')) j;
END //

-- Saves an SWO with its lines and formulation rows (Insert, or Update that keeps a revision); a blank swono takes the next number.
-- id 0 with a message when the customer order is unknown, the number is taken, or a blank number is on another SWO already.
CREATE PROCEDURE pr_save_saleswork_order(coid INT, boid INT, userid INT, statementtype VARCHAR(20), headerdata LONGTEXT, detaildata LONGTEXT, detailbseg LONGTEXT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_no VARCHAR(200); DECLARE v_coid INT; DECLARE v_fyid INT;
  SELECT NULLIF(j.swoid, ''), NULLIF(TRIM(j.swono), ''), NULLIF(j.coid, ''), NULLIF(j.fyid, '') INTO v_id, v_no, v_coid, v_fyid
    FROM JSON_TABLE(headerdata, '$[*]' COLUMNS(swoid VARCHAR(20) PATH '$.swoid', swono VARCHAR(200) PATH '$.swono', coid VARCHAR(20) PATH '$.coid',
           fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  SET v_coid = IFNULL(v_coid, coid);
  IF statementtype = 'Update' THEN
    SELECT IFNULL(v_no, h.swono) INTO v_no FROM saleworkorder h WHERE h.id = v_id;
  ELSEIF v_no IS NULL THEN
    SELECT CAST(IFNULL(MAX(CAST(h.swono AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_no FROM saleworkorder h WHERE h.coid <=> v_coid AND h.fyid <=> v_fyid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS swono, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM saleworkorder h WHERE h.id = v_id) THEN
    SELECT 0 AS id, v_no AS swono, 'Not found or no longer open' AS message;
  ELSEIF EXISTS (SELECT 1 FROM saleworkorder h WHERE h.swono = v_no AND h.coid <=> v_coid AND h.fyid <=> v_fyid AND h.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS swono, 'Number already exists' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = JSON_VALUE(headerdata, '$[0].oaid')) THEN
    SELECT 0 AS id, v_no AS swono, 'Customer order is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM JSON_TABLE(IFNULL(detaildata, '[]'), '$[*]' COLUMNS(blankno VARCHAR(200) PATH '$.blankno')) j JOIN saleworkorderdetail d ON d.blankno = j.blankno WHERE IFNULL(j.blankno, '') <> '' AND d.swoid <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS swono, 'Blank number already exists' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_swoheader AS SELECT j.* FROM JSON_TABLE(IFNULL(headerdata, '[]'), '$[*]' COLUMNS(
             swoid VARCHAR(500) PATH '$.swoid', swono VARCHAR(500) PATH '$.swono', swodate VARCHAR(500) PATH '$.swodate',
             oaid VARCHAR(500) PATH '$.oaid', itemid VARCHAR(500) PATH '$.itemid', itemname VARCHAR(500) PATH '$.itemname',
             itemcode VARCHAR(500) PATH '$.itemcode', remarks VARCHAR(500) PATH '$.remarks', bomid VARCHAR(500) PATH '$.bomid',
             bomtype VARCHAR(500) PATH '$.bomtype', prdntargetdate VARCHAR(500) PATH '$.prdntargetdate', coid VARCHAR(500) PATH '$.coid',
             boid VARCHAR(500) PATH '$.boid', fyid VARCHAR(500) PATH '$.fyid', createdby VARCHAR(500) PATH '$.createdby',
             createdon VARCHAR(500) PATH '$.createdon', businesssegmentid VARCHAR(500) PATH '$.businesssegmentid',
             tobecheckedby VARCHAR(500) PATH '$.tobecheckedby', urgent VARCHAR(500) PATH '$.urgent',
             reliefremarks VARCHAR(500) PATH '$.reliefremarks')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO saleworkorder (swono, swodate, oaid, itemid, itemname, itemcode, remarks, bomid, bomtype, prdntargetdate, coid, boid, fyid, createdby, createdon,
    businesssegmentid, tobecheckedby, urgent, reliefremarks)
      SELECT v_no, db_general.fn_todate(j.swodate), NULLIF(j.oaid, ''), NULLIF(j.itemid, ''), j.itemname, j.itemcode, j.remarks,
           NULLIF(j.bomid, ''), j.bomtype, db_general.fn_todate(j.prdntargetdate), v_coid, boid, v_fyid, userid, NOW(),
           NULLIF(j.businesssegmentid, ''), j.tobecheckedby, j.urgent, j.reliefremarks
        FROM tmp_swoheader j;
      SET v_id = LAST_INSERT_ID();
    ELSE
      INSERT INTO saleworkorder_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM saleworkorder h WHERE h.id = v_id), NOW() FROM saleworkorder x WHERE x.id = v_id;
      INSERT INTO saleworkorderdetail_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM saleworkorder h WHERE h.id = v_id), NOW() FROM saleworkorderdetail x WHERE x.swoid = v_id;
      UPDATE saleworkorder t JOIN tmp_swoheader j ON t.id = j.swoid
       SET t.swono = v_no, t.swodate = db_general.fn_todate(j.swodate), t.oaid = NULLIF(j.oaid, ''), t.itemid = NULLIF(j.itemid, ''),
           t.itemname = j.itemname, t.itemcode = j.itemcode, t.remarks = j.remarks, t.bomid = NULLIF(j.bomid, ''), t.bomtype = j.bomtype,
           t.prdntargetdate = db_general.fn_todate(j.prdntargetdate), t.coid = t.coid, t.boid = NULLIF(j.boid, ''), t.fyid = t.fyid,
           t.createdby = t.createdby, t.createdon = t.createdon, t.businesssegmentid = NULLIF(j.businesssegmentid, ''),
           t.tobecheckedby = j.tobecheckedby, t.urgent = j.urgent, t.reliefremarks = j.reliefremarks;
      UPDATE saleworkorder h SET h.revisedno = IFNULL(h.revisedno, 0) + 1 WHERE h.id = v_id;
    END IF;
    DROP TEMPORARY TABLE tmp_swoheader;
    DELETE x FROM saleworkorderdetail x WHERE x.swoid = v_id;
    DELETE x FROM saleworkorderbseg x WHERE x.swoid = v_id;
    CALL pr_readswodetail(detaildata);
    INSERT INTO saleworkorderdetail (swoid, itemid, itemname, itemcode, remarks, bomid, bomtype, prdntargetitemdate, ldid, thicknesid, fittingid, counterangel,
    innerline, outerline, noofline, drawingno, blankno, qty, uom, orderqty, statusid, dispatchdate, delivereddate, delaydays,
    cncremarks, assigneddeptid, holesizeid, catgid, reliefid, itemcatg, segmentid, typeid, formulaid, segmentqty, forecastrefdate,
    forecastremarks, issuspect, suspectremarks)
      SELECT v_id, NULLIF(j.itemid, ''), j.itemname, j.itemcode, j.remarks, NULLIF(j.bomid, ''), j.bomtype,
           db_general.fn_todate(j.prdntargetitemdate), NULLIF(j.ldid, ''), NULLIF(j.thicknesid, ''), NULLIF(j.fittingid, ''), j.counterangel,
           j.innerline, j.outerline, j.noofline, j.drawingno, j.blankno, NULLIF(j.qty, ''), j.uom, NULLIF(j.orderqty, ''),
           NULLIF(j.statusid, ''), db_general.fn_todate(j.dispatchdate), db_general.fn_todate(j.delivereddate), j.delaydays, j.cncremarks,
           NULLIF(j.assigneddeptid, ''), NULLIF(j.holesizeid, ''), NULLIF(j.catgid, ''), NULLIF(j.reliefid, ''), j.itemcatg,
           NULLIF(j.segmentid, ''), NULLIF(j.typeid, ''), NULLIF(j.formulaid, ''), NULLIF(j.segmentqty, ''),
           db_general.fn_todate(j.forecastrefdate), j.forecastremarks, j.issuspect, j.suspectremarks
        FROM tmp_swodetail j;
    DROP TEMPORARY TABLE tmp_swodetail;
    INSERT INTO saleworkorderbseg (swoid, feedtypeid, rmtypeid, itemid, batchkgs, percentage, kgs, min, max, average)
      SELECT v_id, NULLIF(j.feedtypeid, ''), NULLIF(j.rmtypeid, ''), NULLIF(j.itemid, ''), NULLIF(j.batchkgs, ''), NULLIF(j.percentage, ''),
           NULLIF(j.kgs, ''), NULLIF(j.min, ''), NULLIF(j.max, ''), NULLIF(j.average, '')
        FROM JSON_TABLE(IFNULL(detailbseg, '[]'), '$[*]' COLUMNS(
             feedtypeid VARCHAR(500) PATH '$.feedtypeid', rmtypeid VARCHAR(500) PATH '$.rmtypeid', itemid VARCHAR(500) PATH '$.itemid',
             batchkgs VARCHAR(500) PATH '$.batchkgs', percentage VARCHAR(500) PATH '$.percentage', kgs VARCHAR(500) PATH '$.kgs',
             swoid VARCHAR(500) PATH '$.swoid', min VARCHAR(500) PATH '$.min', max VARCHAR(500) PATH '$.max',
             average VARCHAR(500) PATH '$.average')) j;
    SELECT v_id AS id, v_no AS swono, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- Lines of an SWO: their status, dates and remarks by line id, and the PPC-stage parameter values (paramdata) of each line's item,
-- which replace the values saved before for that work order and item.
CREATE PROCEDURE pr_save_saleswork_orderdetail(coid INT, boid INT, userid INT, detaildata LONGTEXT, paramdata LONGTEXT)
BEGIN
  DECLARE v_n INT;
  CALL pr_readswodetail(detaildata);
  UPDATE saleworkorderdetail t JOIN tmp_swodetail j ON t.id = j.id
       SET t.itemid = NULLIF(j.itemid, ''), t.itemname = j.itemname, t.itemcode = j.itemcode, t.remarks = j.remarks,
           t.bomid = NULLIF(j.bomid, ''), t.bomtype = j.bomtype, t.prdntargetitemdate = db_general.fn_todate(j.prdntargetitemdate),
           t.ldid = NULLIF(j.ldid, ''), t.thicknesid = NULLIF(j.thicknesid, ''), t.fittingid = NULLIF(j.fittingid, ''),
           t.counterangel = j.counterangel, t.innerline = j.innerline, t.outerline = j.outerline, t.noofline = j.noofline,
           t.drawingno = j.drawingno, t.blankno = j.blankno, t.qty = NULLIF(j.qty, ''), t.uom = j.uom, t.orderqty = NULLIF(j.orderqty, ''),
           t.statusid = NULLIF(j.statusid, ''), t.dispatchdate = db_general.fn_todate(j.dispatchdate),
           t.delivereddate = db_general.fn_todate(j.delivereddate), t.delaydays = j.delaydays, t.cncremarks = j.cncremarks,
           t.assigneddeptid = NULLIF(j.assigneddeptid, ''), t.holesizeid = NULLIF(j.holesizeid, ''), t.catgid = NULLIF(j.catgid, ''),
           t.reliefid = NULLIF(j.reliefid, ''), t.itemcatg = j.itemcatg, t.segmentid = NULLIF(j.segmentid, ''),
           t.typeid = NULLIF(j.typeid, ''), t.formulaid = NULLIF(j.formulaid, ''), t.segmentqty = NULLIF(j.segmentqty, ''),
           t.forecastrefdate = db_general.fn_todate(j.forecastrefdate), t.forecastremarks = j.forecastremarks, t.issuspect = j.issuspect,
           t.suspectremarks = j.suspectremarks;
  SET v_n = ROW_COUNT();
  DROP TEMPORARY TABLE tmp_swodetail;
  DELETE p FROM saleworkorderparam p
   WHERE EXISTS (SELECT 1 FROM JSON_TABLE(IFNULL(paramdata, '[]'), '$[*]' COLUMNS(woid VARCHAR(20) PATH '$.woid', itemid VARCHAR(20) PATH '$.itemid')) j
                  WHERE j.woid = p.woid AND j.itemid = p.itemid);
  INSERT INTO saleworkorderparam (templateid, woid, stageid, itemid, paramid, value1, value2)
      SELECT NULLIF(j.templateid, ''), NULLIF(j.woid, ''), NULLIF(j.stageid, ''), NULLIF(j.itemid, ''), NULLIF(j.paramid, ''), j.value1,
           j.value2
        FROM JSON_TABLE(IFNULL(paramdata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', templateid VARCHAR(500) PATH '$.templateid', woid VARCHAR(500) PATH '$.woid',
             stageid VARCHAR(500) PATH '$.stageid', itemid VARCHAR(500) PATH '$.itemid', paramid VARCHAR(500) PATH '$.paramid',
             value1 VARCHAR(500) PATH '$.value1', value2 VARCHAR(500) PATH '$.value2')) j;
  SELECT IFNULL(CAST(JSON_VALUE(detaildata, '$[0].id') AS UNSIGNED), CAST(JSON_VALUE(paramdata, '$[0].woid') AS UNSIGNED)) AS id,
         IF(v_n = 0 AND JSON_LENGTH(IFNULL(paramdata, '[]')) = 0, 'Nothing saved', 'Saved successfully') AS message;
END //

-- One SWO: header (with the order and customer), lines with item and department, formulation rows, PPC-stage parameter values.
CREATE PROCEDURE pr_getsaleworkorderdata(coid INT, boid INT, swoid INT)
BEGIN
  SELECT w.id AS swoid, w.swono, w.swodate, w.oaid, w.itemid, w.itemname, w.itemcode, w.remarks, w.bomid, w.bomtype, w.prdntargetdate,
         w.coid, w.boid, w.fyid, w.createdby, w.createdon, w.businesssegmentid, w.tobecheckedby, w.urgent, w.reliefremarks, w.status,
         w.revisedno, w.submittedon, w.checkedon, w.checkedremarks, w.approvedon, w.approvedremarks, o.oano, o.customerid, o.customername
    FROM saleworkorder w LEFT JOIN customerorder o ON o.id = w.oaid WHERE w.id = swoid;
  SELECT d.id, d.swoid, d.itemid, d.itemname, d.itemcode, d.remarks, d.bomid, d.bomtype, d.prdntargetitemdate, d.ldid, d.thicknesid,
         d.fittingid, d.counterangel, d.innerline, d.outerline, d.noofline, d.drawingno, d.blankno, d.qty, d.uom, d.orderqty, d.statusid,
         d.dispatchdate, d.delivereddate, d.delaydays, d.cncremarks, d.assigneddeptid, d.holesizeid, d.catgid, d.reliefid, d.itemcatg,
         d.segmentid, d.typeid, d.formulaid, d.segmentqty, d.forecastrefdate, d.forecastremarks, d.issuspect, d.suspectremarks, dp.name AS department FROM saleworkorderdetail d LEFT JOIN db_masters.department dp ON dp.id = d.assigneddeptid
   WHERE d.swoid = swoid ORDER BY d.id;
  SELECT b.id, b.swoid, b.feedtypeid, b.rmtypeid, b.itemid, b.batchkgs, b.percentage, b.kgs, b.min, b.max, b.average FROM saleworkorderbseg b WHERE b.swoid = swoid ORDER BY b.id;
  SELECT p.id, p.templateid, p.woid, p.stageid, p.itemid, p.paramid, p.value1, p.value2 FROM saleworkorderparam p WHERE p.woid = swoid ORDER BY p.id;
END //

-- The SWO print (revisedid not used: the current SWO), the same shape as its data with the item master's code and name on the lines.
CREATE PROCEDURE pr_printsaleworkorder(coid INT, boid INT, swoid INT, revisedid INT)
BEGIN
  SELECT w.id AS swoid, w.swono, w.swodate, w.oaid, w.itemid, w.itemname, w.itemcode, w.remarks, w.bomid, w.bomtype, w.prdntargetdate,
         w.coid, w.boid, w.fyid, w.createdby, w.createdon, w.businesssegmentid, w.tobecheckedby, w.urgent, w.reliefremarks, w.status,
         w.revisedno, w.submittedon, w.checkedon, w.checkedremarks, w.approvedon, w.approvedremarks, o.oano, o.oadate, o.customername, o.custpono
    FROM saleworkorder w LEFT JOIN customerorder o ON o.id = w.oaid WHERE w.id = swoid;
  SELECT d.id, d.swoid, d.itemid, d.itemname, d.itemcode, d.remarks, d.bomid, d.bomtype, d.prdntargetitemdate, d.ldid, d.thicknesid,
         d.fittingid, d.counterangel, d.innerline, d.outerline, d.noofline, d.drawingno, d.blankno, d.qty, d.uom, d.orderqty, d.statusid,
         d.dispatchdate, d.delivereddate, d.delaydays, d.cncremarks, d.assigneddeptid, d.holesizeid, d.catgid, d.reliefid, d.itemcatg,
         d.segmentid, d.typeid, d.formulaid, d.segmentqty, d.forecastrefdate, d.forecastremarks, d.issuspect, d.suspectremarks, i.itemcode AS masteritemcode, i.itemname AS masteritemname, dp.name AS department
    FROM saleworkorderdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.department dp ON dp.id = d.assigneddeptid
   WHERE d.swoid = swoid ORDER BY d.id;
END //

-- The SWO as it was before update revisedid (header, lines); without revisedid, all its revisions.
CREATE PROCEDURE pr_printsaleworkorder_revised(coid INT, boid INT, swoid INT, revisedid INT)
BEGIN
  SELECT w.revisedid, w.revisedon, w.id AS swoid, w.swono, w.swodate, w.oaid, w.itemid, w.itemname, w.itemcode, w.remarks, w.bomid, w.bomtype, w.prdntargetdate,
         w.coid, w.boid, w.fyid, w.createdby, w.createdon, w.businesssegmentid, w.tobecheckedby, w.urgent, w.reliefremarks, w.status,
         w.revisedno AS revno, w.submittedon, w.checkedon, w.checkedremarks, w.approvedon, w.approvedremarks
    FROM saleworkorder_rev w WHERE w.id = swoid AND (IFNULL(revisedid, -1) = -1 OR w.revisedid = revisedid) ORDER BY w.revisedid;
  SELECT d.revisedid, d.id, d.swoid, d.itemid, d.itemname, d.itemcode, d.remarks, d.bomid, d.bomtype, d.prdntargetitemdate, d.ldid, d.thicknesid,
         d.fittingid, d.counterangel, d.innerline, d.outerline, d.noofline, d.drawingno, d.blankno, d.qty, d.uom, d.orderqty, d.statusid,
         d.dispatchdate, d.delivereddate, d.delaydays, d.cncremarks, d.assigneddeptid, d.holesizeid, d.catgid, d.reliefid, d.itemcatg,
         d.segmentid, d.typeid, d.formulaid, d.segmentqty, d.forecastrefdate, d.forecastremarks, d.issuspect, d.suspectremarks FROM saleworkorderdetail_rev d
   WHERE d.swoid = swoid AND (IFNULL(revisedid, -1) = -1 OR d.revisedid = revisedid) ORDER BY d.revisedid, d.id;
END //

-- The look-ups of the SWO screen: confirmed orders, their lines, departments, business segments, users, the next SWO number.
CREATE PROCEDURE pr_commonapisaleworkorder(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.ordertype FROM customerorder o
   WHERE o.orderstatus = 'Confirmed' AND (IFNULL(coid, 0) = 0 OR o.coid = coid) ORDER BY o.id;
  SELECT d.orderid AS oaid, d.itemid, i.itemcode, i.itemname, d.uom, d.orderedquantity FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid
    LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE o.orderstatus = 'Confirmed' ORDER BY d.orderid, d.id;
  SELECT dp.id, dp.name FROM db_masters.department dp ORDER BY dp.name;
  SELECT b.id, b.name, b.parentid FROM db_masters.businesssegment b WHERE b.isactive = 1 ORDER BY b.name;
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT CAST(IFNULL(MAX(CAST(w.swono AS UNSIGNED)), 0) + 1 AS CHAR) AS swono FROM saleworkorder w
   WHERE (IFNULL(coid, 0) = 0 OR w.coid = coid) AND (IFNULL(fyid, 0) = 0 OR w.fyid = fyid);
END //

-- Submits an Open SWO for checking (issubmit 1) or takes a submitted one back (0).
CREATE PROCEDURE pr_submitcustproj(coid INT, boid INT, fyid INT, userid INT, swoid INT, issubmit TINYINT(1))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM saleworkorder w WHERE w.id = swoid AND w.status = IF(IFNULL(issubmit, 1) = 1, 'Open', 'Submitted')) THEN
    SELECT 0 AS id, 'Work order not found or not in that state' AS message;
  ELSE
    UPDATE saleworkorder w SET w.status = IF(IFNULL(issubmit, 1) = 1, 'Submitted', 'Open'), w.submittedby = userid, w.submittedon = NOW() WHERE w.id = swoid;
    SELECT swoid AS id, IF(IFNULL(issubmit, 1) = 1, 'Submitted successfully', 'Taken back') AS message;
  END IF;
END //

-- Checks (type 'C': Submitted to Checked) or approves (type 'A': Checked to Approved) the SWOs listed in orderarray (ids, comma-separated)
-- and in headerdata (swoid with remarks); type 'R' sends them back to Open.
CREATE PROCEDURE pr_approvewoorder(coid INT, boid INT, fyid INT, userid INT, type CHAR(1), orderarray VARCHAR(4000), headerdata LONGTEXT)
BEGIN
  DECLARE v_n INT;
  UPDATE saleworkorder w
    LEFT JOIN JSON_TABLE(IFNULL(headerdata, '[]'), '$[*]' COLUMNS(swoid VARCHAR(20) PATH '$.swoid', remarks TEXT PATH '$.remarks')) j ON j.swoid = w.id
     SET w.status = CASE type WHEN 'C' THEN 'Checked' WHEN 'A' THEN 'Approved' ELSE 'Open' END,
         w.checkedby = IF(type = 'C', userid, w.checkedby), w.checkedon = IF(type = 'C', NOW(), w.checkedon),
         w.checkedremarks = IF(type = 'C', j.remarks, w.checkedremarks),
         w.approvedby = IF(type = 'A', userid, w.approvedby), w.approvedon = IF(type = 'A', NOW(), w.approvedon),
         w.approvedremarks = IF(type = 'A', j.remarks, w.approvedremarks)
   WHERE (j.swoid IS NOT NULL OR FIND_IN_SET(w.id, REPLACE(IFNULL(orderarray, ''), ' ', '')) > 0)
     AND w.status = CASE type WHEN 'C' THEN 'Submitted' WHEN 'A' THEN 'Checked' ELSE w.status END AND w.status <> 'Open';
  SET v_n = ROW_COUNT();
  SELECT v_n AS id, IF(v_n = 0, 'No work order in the state for that step', CASE type WHEN 'C' THEN 'Checked' WHEN 'A' THEN 'Approved' ELSE 'Sent back' END) AS message;
END //

-- Lines of the orders listed in oaid (comma-separated) with the quantity already on SWOs; with daid, only the items of that dispatch advice.
CREATE PROCEDURE pr_getcustomerworkorderitems(coid INT, boid INT, oaid VARCHAR(4000), daid VARCHAR(20))
BEGIN
  SELECT d.orderid AS oaid, o.oano, d.id AS orderdetailid, d.itemid, i.itemcode, i.itemname, d.uom, d.orderedquantity,
         (SELECT IFNULL(SUM(wd.qty), 0) FROM saleworkorder w JOIN saleworkorderdetail wd ON wd.swoid = w.id WHERE w.oaid = d.orderid AND wd.itemid = d.itemid) AS qtyonwo
    FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE FIND_IN_SET(d.orderid, REPLACE(IFNULL(oaid, ''), ' ', '')) > 0
     AND (IFNULL(daid, '') IN ('', '0') OR EXISTS (SELECT 1 FROM dispatchadvicedetail x WHERE x.daid = daid AND x.oaid = d.orderid AND x.itemid = d.itemid))
   ORDER BY d.orderid, d.id;
END //

-- SWO lines that already carry the blank number (other than work order woid): none means the number is free.
CREATE PROCEDURE pr_checkduplicate_blank(coid INT, boid INT, userid INT, blankno VARCHAR(200), woid INT)
BEGIN
  SELECT d.id, d.swoid, w.swono, d.blankno, d.itemid, d.itemname FROM saleworkorderdetail d JOIN saleworkorder w ON w.id = d.swoid
   WHERE d.blankno = blankno AND d.swoid <> IFNULL(woid, 0);
END //

-- Customers that have confirmed orders (name LIKE search).
CREATE PROCEDURE pr_getcustomerlistforwo(coid INT, boid INT, fyid INT, search VARCHAR(200))
BEGIN
  SELECT DISTINCT p.id, p.name, p.gstin FROM customerorder o JOIN db_masters.party p ON p.id = o.customerid
   WHERE o.orderstatus = 'Confirmed' AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%')) ORDER BY p.name;
END //

-- The business-segment tree for the SWO screen: id, name, parentid, level, value, parentname, selected ('True' when the SWO swoid
-- has that segment on its header or, for item itemid, on a line); segmentid limits the tree to that segment and what hangs below it.
CREATE PROCEDURE pr_getbusinesssegmentlist_swo(coid INT, userid INT, segmentid INT, swoid VARCHAR(20), itemid VARCHAR(20))
BEGIN
  WITH RECURSIVE t AS (
    SELECT b.id, b.name, b.parentid, 1 AS level FROM db_masters.businesssegment b
     WHERE b.isactive = 1 AND IF(IFNULL(segmentid, 0) = 0, b.parentid = 0, b.id = segmentid)
    UNION ALL
    SELECT c.id, c.name, c.parentid, t.level + 1 FROM db_masters.businesssegment c JOIN t ON c.parentid = t.id WHERE c.isactive = 1 AND t.level < 10)
  SELECT t.id, t.name, IF(t.level = 1, 0, t.parentid) AS parentid, t.level, CAST(t.id AS CHAR) AS value, IFNULL(p.name, '') AS parentname,
         IF(EXISTS (SELECT 1 FROM saleworkorder w WHERE w.id = swoid AND w.businesssegmentid = t.id)
            OR EXISTS (SELECT 1 FROM saleworkorderdetail d WHERE d.swoid = swoid AND d.segmentid = t.id AND (IFNULL(itemid, '') IN ('', '0') OR d.itemid = itemid)),
            'True', 'False') AS selected
    FROM t LEFT JOIN db_masters.businesssegment p ON p.id = t.parentid ORDER BY t.level, t.id;
END //

-- A page of SWOs for the two lists below (onlystatus, when given, the status; requestedid, when given, the one SWO), then the count.
CREATE PROCEDURE pr_saleworkorderpage(PageNumber INT, PageSize INT, coid INT, sortorder VARCHAR(10), search VARCHAR(200), urgent VARCHAR(10),
  fyid INT, ordertype CHAR(1), type CHAR(1), deptid BIGINT, useridfilter BIGINT, requestedid INT, onlystatus VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS w.id AS swoid, w.swono, w.swodate, w.oaid, o.oano, o.customername, w.itemid, w.itemname, w.itemcode, w.prdntargetdate,
         w.urgent, w.status, w.revisedno, w.businesssegmentid
    FROM saleworkorder w LEFT JOIN customerorder o ON o.id = w.oaid
   WHERE (onlystatus IS NULL OR w.status = onlystatus) AND (IFNULL(requestedid, 0) = 0 OR w.id = requestedid)
     AND (IFNULL(coid, 0) = 0 OR w.coid = coid) AND (IFNULL(fyid, 0) = 0 OR w.fyid = fyid)
     AND (IFNULL(urgent, '') = '' OR w.urgent = urgent) AND (IFNULL(ordertype, '') = '' OR o.ordertype = ordertype)
     AND (IFNULL(type, '') = '' OR (type = 'A') = (w.status = 'Approved'))
     AND (IFNULL(deptid, 0) = 0 OR EXISTS (SELECT 1 FROM saleworkorderdetail d WHERE d.swoid = w.id
     AND d.assigneddeptid = deptid)) AND (IFNULL(useridfilter, 0) = 0 OR w.createdby = useridfilter)
     AND (IFNULL(search, '') = '' OR w.swono LIKE CONCAT('%', search, '%') OR o.customername LIKE CONCAT('%', search, '%') OR w.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', w.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', w.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of SWOs (urgent, order type, status type 'O' open/'A' approved, a line of department deptid, fyid), then the count.
CREATE PROCEDURE pr_getsaleworkorderlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), urgent VARCHAR(10), fyid INT, ordertype CHAR(1), type CHAR(1),
  deptid BIGINT, useridfilter BIGINT, filtertype CHAR(1))
BEGIN
  CALL pr_saleworkorderpage(PageNumber, PageSize, coid, sortorder, search, urgent, fyid, ordertype, type, deptid, useridfilter, NULL, NULL);
END //

-- SWOs waiting: passtype 'C' submitted (to check), 'A' checked (to approve), otherwise approved; then the count.
CREATE PROCEDURE pr_getsaleworkorderconfirmedpendinglist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, menuid INT, requestedid INT,
  passtype CHAR(1), ordertype CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200))
BEGIN
  CALL pr_saleworkorderpage(PageNumber, PageSize, coid, sortorder, search, NULL, NULL, ordertype, NULL, NULL, NULL, requestedid,
    CASE passtype WHEN 'C' THEN 'Submitted' WHEN 'A' THEN 'Checked' ELSE 'Approved' END);
END //

-- Saves a CWO with its lines (Insert, or Update of an Open or Checked CWO that keeps a revision); a blank cwono takes the next number.
-- id 0 when neither the order nor the SWO it names exists.
CREATE PROCEDURE pr_savecustomizedworkorder(coid INT, boid INT, userid INT, statementtype VARCHAR(20), headerdata LONGTEXT, detaildata LONGTEXT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_no VARCHAR(200); DECLARE v_coid INT; DECLARE v_fyid INT;
  SELECT NULLIF(j.cwoid, ''), NULLIF(TRIM(j.cwono), ''), NULLIF(j.coid, ''), NULLIF(j.fyid, '') INTO v_id, v_no, v_coid, v_fyid
    FROM JSON_TABLE(headerdata, '$[*]' COLUMNS(cwoid VARCHAR(20) PATH '$.cwoid', cwono VARCHAR(200) PATH '$.cwono', coid VARCHAR(20) PATH '$.coid',
           fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  SET v_coid = IFNULL(v_coid, coid);
  IF statementtype = 'Update' THEN
    SELECT IFNULL(v_no, h.cwono) INTO v_no FROM customizedworkorder h WHERE h.id = v_id;
  ELSEIF v_no IS NULL THEN
    SELECT CAST(IFNULL(MAX(CAST(h.cwono AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_no FROM customizedworkorder h WHERE h.coid <=> v_coid AND h.fyid <=> v_fyid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS cwono, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM customizedworkorder h WHERE h.id = v_id AND h.status IN ('Open', 'Checked')) THEN
    SELECT 0 AS id, v_no AS cwono, 'Not found or no longer open' AS message;
  ELSEIF EXISTS (SELECT 1 FROM customizedworkorder h WHERE h.cwono = v_no AND h.coid <=> v_coid AND h.fyid <=> v_fyid AND h.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS cwono, 'Number already exists' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = JSON_VALUE(headerdata, '$[0].oaid')) AND NOT EXISTS (SELECT 1 FROM saleworkorder w WHERE w.id = JSON_VALUE(headerdata, '$[0].swoid')) THEN
    SELECT 0 AS id, v_no AS cwono, 'Customer order or work order is required' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_cwoheader AS SELECT j.* FROM JSON_TABLE(IFNULL(headerdata, '[]'), '$[*]' COLUMNS(
             cwoid VARCHAR(500) PATH '$.cwoid', cwono VARCHAR(500) PATH '$.cwono', cwodate VARCHAR(500) PATH '$.cwodate',
             swoid VARCHAR(500) PATH '$.swoid', oaid VARCHAR(500) PATH '$.oaid', ordertype VARCHAR(500) PATH '$.ordertype',
             prdntargetdate VARCHAR(500) PATH '$.prdntargetdate', businesssegmentid VARCHAR(500) PATH '$.businesssegmentid',
             remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(500) PATH '$.coid', boid VARCHAR(500) PATH '$.boid',
             fyid VARCHAR(500) PATH '$.fyid', createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon',
             modifiedby VARCHAR(500) PATH '$.modifiedby', modifiedon VARCHAR(500) PATH '$.modifiedon',
             plantname VARCHAR(500) PATH '$.plantname', tobecheckedby VARCHAR(500) PATH '$.tobecheckedby')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO customizedworkorder (cwono, cwodate, swoid, oaid, ordertype, prdntargetdate, businesssegmentid, remarks, coid, boid, fyid, createdby, createdon,
    modifiedby, modifiedon, plantname, tobecheckedby)
      SELECT v_no, db_general.fn_todate(j.cwodate), NULLIF(j.swoid, ''), NULLIF(j.oaid, ''), j.ordertype,
           db_general.fn_todate(j.prdntargetdate), NULLIF(j.businesssegmentid, ''), j.remarks, v_coid, boid, v_fyid, userid, NOW(),
           j.modifiedby, db_general.fn_todate(j.modifiedon), j.plantname, j.tobecheckedby
        FROM tmp_cwoheader j;
      SET v_id = LAST_INSERT_ID();
    ELSE
      INSERT INTO customizedworkorder_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM customizedworkorder h WHERE h.id = v_id), NOW() FROM customizedworkorder x WHERE x.id = v_id;
      INSERT INTO customizedworkorderdetail_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM customizedworkorder h WHERE h.id = v_id), NOW() FROM customizedworkorderdetail x WHERE x.cwoid = v_id;
      UPDATE customizedworkorder t JOIN tmp_cwoheader j ON t.id = j.cwoid
       SET t.cwono = v_no, t.cwodate = db_general.fn_todate(j.cwodate), t.swoid = NULLIF(j.swoid, ''), t.oaid = NULLIF(j.oaid, ''),
           t.ordertype = j.ordertype, t.prdntargetdate = db_general.fn_todate(j.prdntargetdate),
           t.businesssegmentid = NULLIF(j.businesssegmentid, ''), t.remarks = j.remarks, t.coid = t.coid, t.boid = NULLIF(j.boid, ''),
           t.fyid = t.fyid, t.createdby = t.createdby, t.createdon = t.createdon, t.modifiedby = userid, t.modifiedon = NOW(),
           t.plantname = j.plantname, t.tobecheckedby = j.tobecheckedby;
      UPDATE customizedworkorder h SET h.revisedno = IFNULL(h.revisedno, 0) + 1 WHERE h.id = v_id;
    END IF;
    DROP TEMPORARY TABLE tmp_cwoheader;
    DELETE x FROM customizedworkorderdetail x WHERE x.cwoid = v_id;
    INSERT INTO customizedworkorderdetail (cwoid, itemid, itemname, itemcode, prdntargetitemdate, qty, uom, orderqty, assigneddeptid, remarks, itemseq, drawingno, revdetail,
    gearboxdtl, motordtl, extraspare, parameter1, parameter2, plnsqnno, status, gearboxitemid, motoritemid, vehicletypeid,
    consignmentno)
      SELECT v_id, NULLIF(j.itemid, ''), j.itemname, j.itemcode, db_general.fn_todate(j.prdntargetitemdate), NULLIF(j.qty, ''), j.uom,
           NULLIF(j.orderqty, ''), NULLIF(j.assigneddeptid, ''), j.remarks, j.itemseq, j.drawingno, j.revdetail, j.gearboxdtl, j.motordtl,
           j.extraspare, j.parameter1, j.parameter2, j.plnsqnno, j.status, NULLIF(j.gearboxitemid, ''), NULLIF(j.motoritemid, ''),
           NULLIF(j.vehicletypeid, ''), j.consignmentno
        FROM JSON_TABLE(IFNULL(detaildata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', cwoid VARCHAR(500) PATH '$.cwoid', itemid VARCHAR(500) PATH '$.itemid',
             itemname VARCHAR(500) PATH '$.itemname', itemcode VARCHAR(500) PATH '$.itemcode',
             prdntargetitemdate VARCHAR(500) PATH '$.prdntargetitemdate', qty VARCHAR(500) PATH '$.qty', uom VARCHAR(500) PATH '$.uom',
             orderqty VARCHAR(500) PATH '$.orderqty', assigneddeptid VARCHAR(500) PATH '$.assigneddeptid',
             remarks VARCHAR(500) PATH '$.remarks', itemseq VARCHAR(500) PATH '$.itemseq', drawingno VARCHAR(500) PATH '$.drawingno',
             revdetail VARCHAR(500) PATH '$.revdetail', gearboxdtl VARCHAR(500) PATH '$.gearboxdtl', motordtl VARCHAR(500) PATH '$.motordtl',
             extraspare VARCHAR(500) PATH '$.extraspare', parameter1 VARCHAR(500) PATH '$.parameter1',
             parameter2 VARCHAR(500) PATH '$.parameter2', plnsqnno VARCHAR(500) PATH '$.plnsqnno', status VARCHAR(500) PATH '$.status',
             gearboxitemid VARCHAR(500) PATH '$.gearboxitemid', motoritemid VARCHAR(500) PATH '$.motoritemid',
             vehicletypeid VARCHAR(500) PATH '$.vehicletypeid', consignmentno VARCHAR(500) PATH '$.consignmentno')) j;
    SELECT v_id AS id, v_no AS cwono, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- One CWO: header with order and SWO numbers, then its lines with department.
CREATE PROCEDURE pr_getcustomizedworkorderdata(coid INT, boid INT, cwoid INT)
BEGIN
  SELECT c.id AS cwoid, c.cwono, c.cwodate, c.swoid, c.oaid, c.ordertype, c.prdntargetdate, c.businesssegmentid, c.remarks, c.coid, c.boid,
         c.fyid, c.createdby, c.createdon, c.modifiedby, c.modifiedon, c.plantname, c.tobecheckedby, c.status, c.revisedno, c.checkedon,
         c.checkedbyremarks, c.approvedon, c.approvedbyremarks, c.acceptedon, c.acceptedbyremarks, o.oano, o.customername, w.swono FROM customizedworkorder c LEFT JOIN customerorder o ON o.id = c.oaid
    LEFT JOIN saleworkorder w ON w.id = c.swoid WHERE c.id = cwoid;
  SELECT d.id, d.cwoid, d.itemid, d.itemname, d.itemcode, d.prdntargetitemdate, d.qty, d.uom, d.orderqty, d.assigneddeptid, d.remarks,
         d.itemseq, d.drawingno, d.revdetail, d.gearboxdtl, d.motordtl, d.extraspare, d.parameter1, d.parameter2, d.plnsqnno, d.status,
         d.gearboxitemid, d.motoritemid, d.vehicletypeid, d.consignmentno, dp.name AS department FROM customizedworkorderdetail d LEFT JOIN db_masters.department dp ON dp.id = d.assigneddeptid
   WHERE d.cwoid = cwoid ORDER BY d.id;
END //

CREATE PROCEDURE pr_printcustomizedworkdata(coid INT, boid INT, cwoid INT, revisedid INT)
BEGIN
  SELECT c.id AS cwoid, c.cwono, c.cwodate, c.swoid, c.oaid, c.ordertype, c.prdntargetdate, c.businesssegmentid, c.remarks, c.coid, c.boid,
         c.fyid, c.createdby, c.createdon, c.modifiedby, c.modifiedon, c.plantname, c.tobecheckedby, c.status, c.revisedno, c.checkedon,
         c.checkedbyremarks, c.approvedon, c.approvedbyremarks, c.acceptedon, c.acceptedbyremarks, o.oano, o.oadate, o.customername, o.custpono, w.swono FROM customizedworkorder c LEFT JOIN customerorder o ON o.id = c.oaid
    LEFT JOIN saleworkorder w ON w.id = c.swoid WHERE c.id = cwoid;
  SELECT d.id, d.cwoid, d.itemid, d.itemname, d.itemcode, d.prdntargetitemdate, d.qty, d.uom, d.orderqty, d.assigneddeptid, d.remarks,
         d.itemseq, d.drawingno, d.revdetail, d.gearboxdtl, d.motordtl, d.extraspare, d.parameter1, d.parameter2, d.plnsqnno, d.status,
         d.gearboxitemid, d.motoritemid, d.vehicletypeid, d.consignmentno, i.itemcode AS masteritemcode, i.itemname AS masteritemname, dp.name AS department FROM customizedworkorderdetail d
    LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.department dp ON dp.id = d.assigneddeptid WHERE d.cwoid = cwoid ORDER BY d.id;
END //

-- The CWO as it was before update revisedid (header, lines); without revisedid, all its revisions.
CREATE PROCEDURE pr_printcustomizedworkdata_revised(coid INT, boid INT, cwoid INT, revisedid INT)
BEGIN
  SELECT c.revisedid, c.revisedon, c.id AS cwoid, c.cwono, c.cwodate, c.swoid, c.oaid, c.ordertype, c.prdntargetdate, c.businesssegmentid, c.remarks, c.coid, c.boid,
         c.fyid, c.createdby, c.createdon, c.modifiedby, c.modifiedon, c.plantname, c.tobecheckedby, c.status, c.revisedno AS revno, c.checkedon,
         c.checkedbyremarks, c.approvedon, c.approvedbyremarks, c.acceptedon, c.acceptedbyremarks
    FROM customizedworkorder_rev c WHERE c.id = cwoid AND (IFNULL(revisedid, -1) = -1 OR c.revisedid = revisedid) ORDER BY c.revisedid;
  SELECT d.revisedid, d.id, d.cwoid, d.itemid, d.itemname, d.itemcode, d.prdntargetitemdate, d.qty, d.uom, d.orderqty, d.assigneddeptid, d.remarks,
         d.itemseq, d.drawingno, d.revdetail, d.gearboxdtl, d.motordtl, d.extraspare, d.parameter1, d.parameter2, d.plnsqnno, d.status,
         d.gearboxitemid, d.motoritemid, d.vehicletypeid, d.consignmentno FROM customizedworkorderdetail_rev d
   WHERE d.cwoid = cwoid AND (IFNULL(revisedid, -1) = -1 OR d.revisedid = revisedid) ORDER BY d.revisedid, d.id;
END //

-- Check (passtype 'C': Open to Checked), approval ('A': Checked to Approved) or acceptance (otherwise: Approved to Accepted) of the CWOs
-- of orderarray with their remarks; action 'R' sends them back to Open.
CREATE PROCEDURE pr_confirmcustomizedworkorder(coid INT, boid INT, fyid INT, userid INT, menuid INT, passtype CHAR(1), action CHAR(1), orderarray LONGTEXT)
BEGIN
  DECLARE v_n INT;
  UPDATE customizedworkorder c JOIN JSON_TABLE(IFNULL(orderarray, '[]'), '$[*]' COLUMNS(cwoid VARCHAR(20) PATH '$.cwoid',
           checkedbyremarks TEXT PATH '$.checkedbyremarks', approvedbyremarks TEXT PATH '$.approvedbyremarks', acceptedbyreamrks TEXT PATH '$.acceptedbyreamrks')) j
       ON j.cwoid = c.id
     SET c.status = IF(action = 'R', 'Open', CASE passtype WHEN 'C' THEN 'Checked' WHEN 'A' THEN 'Approved' ELSE 'Accepted' END),
         c.checkedby = IF(passtype = 'C', userid, c.checkedby), c.checkedon = IF(passtype = 'C', NOW(), c.checkedon),
         c.checkedbyremarks = IF(passtype = 'C', j.checkedbyremarks, c.checkedbyremarks),
         c.approvedby = IF(passtype = 'A', userid, c.approvedby), c.approvedon = IF(passtype = 'A', NOW(), c.approvedon),
         c.approvedbyremarks = IF(passtype = 'A', j.approvedbyremarks, c.approvedbyremarks),
         c.acceptedby = IF(passtype NOT IN ('C', 'A'), userid, c.acceptedby), c.acceptedon = IF(passtype NOT IN ('C', 'A'), NOW(), c.acceptedon),
         c.acceptedbyremarks = IF(passtype NOT IN ('C', 'A'), j.acceptedbyreamrks, c.acceptedbyremarks)
   WHERE c.status = CASE passtype WHEN 'C' THEN 'Open' WHEN 'A' THEN 'Checked' ELSE 'Approved' END;
  SET v_n = ROW_COUNT();
  SELECT v_n AS id, IF(v_n = 0, 'No work order in the state for that step', IF(action = 'R', 'Sent back', 'Confirmed successfully')) AS message;
END //

-- A page of CWOs for the two lists below (onlystatus, when given, the status), then the count.
CREATE PROCEDURE pr_customizedworkorderpage(PageNumber INT, PageSize INT, coid INT, sortorder VARCHAR(10), search VARCHAR(200), fyid INT,
  ordertype CHAR(1), filtertype CHAR(1), onlystatus VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id AS cwoid, c.cwono, c.cwodate, c.oaid, o.oano, o.customername, c.swoid, w.swono, c.ordertype, c.prdntargetdate,
         c.plantname, c.status, c.revisedno
    FROM customizedworkorder c LEFT JOIN customerorder o ON o.id = c.oaid LEFT JOIN saleworkorder w ON w.id = c.swoid
   WHERE (onlystatus IS NULL OR c.status = onlystatus) AND (IFNULL(coid, 0) = 0 OR c.coid = coid) AND (IFNULL(fyid, 0) = 0 OR c.fyid = fyid)
     AND (IFNULL(ordertype, '') = '' OR c.ordertype = ordertype)
     AND (IFNULL(filtertype, '') = '' OR (filtertype = 'A') = (c.status = 'Accepted'))
     AND (IFNULL(search, '') = '' OR c.cwono LIKE CONCAT('%', search, '%') OR o.customername LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', c.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', c.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of CWOs (order type; filtertype 'O' not yet accepted, 'A' accepted), then the count.
CREATE PROCEDURE pr_getcustomizedworkorderlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), fyid INT, ordertype CHAR(1), filtertype CHAR(1))
BEGIN
  CALL pr_customizedworkorderpage(PageNumber, PageSize, coid, sortorder, search, fyid, ordertype, filtertype, NULL);
END //

-- CWOs waiting: passtype 'C' open (to check), 'A' checked (to approve), otherwise approved (to accept); then the count.
CREATE PROCEDURE pr_getcustomizedworkorderconfirmedpendinglist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, menuid INT, passtype CHAR(1),
  type CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  CALL pr_customizedworkorderpage(PageNumber, PageSize, coid, sortorder, search, NULL, type, NULL,
    CASE passtype WHEN 'C' THEN 'Open' WHEN 'A' THEN 'Checked' ELSE 'Approved' END);
END //

-- Saves spare-feedback rows: a row with an id updates that row, one without is added. id 0 when a row names no existing SWO.
CREATE PROCEDURE pr_save_sparefeedback(coid INT, boid INT, userid INT, detaildata LONGTEXT)
BEGIN
  DECLARE v_id BIGINT;
  IF JSON_LENGTH(IFNULL(detaildata, '[]')) = 0 OR EXISTS (SELECT 1 FROM JSON_TABLE(detaildata, '$[*]' COLUMNS(swoid VARCHAR(20) PATH '$.swoid')) j
                 WHERE NOT EXISTS (SELECT 1 FROM saleworkorder w WHERE w.id = j.swoid)) THEN
    SELECT 0 AS id, 'Work order is required' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_feedback AS SELECT j.* FROM JSON_TABLE(IFNULL(detaildata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', swoid VARCHAR(500) PATH '$.swoid', customer VARCHAR(500) PATH '$.customer',
             blankno VARCHAR(500) PATH '$.blankno', itemid VARCHAR(500) PATH '$.itemid', itemname VARCHAR(500) PATH '$.itemname',
             itemcode VARCHAR(500) PATH '$.itemcode', productionoutput VARCHAR(500) PATH '$.productionoutput',
             remarks VARCHAR(500) PATH '$.remarks', deliverydate VARCHAR(500) PATH '$.deliverydate',
             nextfeedbackdate VARCHAR(500) PATH '$.nextfeedbackdate', closeddate VARCHAR(500) PATH '$.closeddate')) j;
    UPDATE sparefeedback t JOIN tmp_feedback j ON t.id = CAST(NULLIF(j.id, '') AS UNSIGNED)
       SET t.swoid = NULLIF(j.swoid, ''), t.customer = j.customer, t.blankno = j.blankno, t.itemid = NULLIF(j.itemid, ''),
           t.itemname = j.itemname, t.itemcode = j.itemcode, t.productionoutput = j.productionoutput, t.remarks = j.remarks,
           t.deliverydate = db_general.fn_todate(j.deliverydate), t.nextfeedbackdate = db_general.fn_todate(j.nextfeedbackdate),
           t.closeddate = db_general.fn_todate(j.closeddate);
    UPDATE sparefeedback f SET f.modifiedby = userid, f.modifiedon = NOW()
     WHERE f.id IN (SELECT CAST(j.id AS UNSIGNED) FROM JSON_TABLE(detaildata, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id')) j WHERE IFNULL(j.id, '') NOT IN ('', '0'));
    INSERT INTO sparefeedback (swoid, customer, blankno, itemid, itemname, itemcode, productionoutput, remarks, deliverydate, nextfeedbackdate, closeddate, coid, boid, createdby)
      SELECT NULLIF(j.swoid, ''), j.customer, j.blankno, NULLIF(j.itemid, ''), j.itemname, j.itemcode, j.productionoutput, j.remarks,
         db_general.fn_todate(j.deliverydate), db_general.fn_todate(j.nextfeedbackdate), db_general.fn_todate(j.closeddate), coid, boid, userid
        FROM tmp_feedback j WHERE IFNULL(j.id, '') IN ('', '0');
    SET v_id = LAST_INSERT_ID();
    DROP TEMPORARY TABLE tmp_feedback;
    SELECT CAST(IF(v_id = 0, JSON_VALUE(detaildata, '$[0].id'), v_id) AS UNSIGNED) AS id, 'Saved successfully' AS message;
  END IF;
END //

-- A page of spare feedback (type 'O' open, 'C' closed; dates on deliverydate), then the count.
CREATE PROCEDURE pr_getsparefeedbacklist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), search VARCHAR(200), type CHAR(1), fromdate VARCHAR(30),
  todate VARCHAR(30))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.swoid, f.customer, f.blankno, f.itemid, f.itemname, f.itemcode, f.productionoutput, f.remarks,
         f.deliverydate,
         f.nextfeedbackdate, f.closeddate, w.swono
    FROM sparefeedback f LEFT JOIN saleworkorder w ON w.id = f.swoid
   WHERE (IFNULL(coid, 0) = 0 OR f.coid = coid) AND (IFNULL(type, '') = '' OR (type = 'C') = (f.closeddate IS NOT NULL))
     AND (IFNULL(fromdate, '') = '' OR f.deliverydate >= db_general.fn_todate(fromdate))
     AND (IFNULL(todate, '') = '' OR f.deliverydate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR f.customer LIKE CONCAT('%', search, '%') OR f.blankno LIKE CONCAT('%', search, '%') OR f.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', f.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', f.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
