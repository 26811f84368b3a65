-- db_production, production plan: plans, machine lots, team-wise daily progress, PCNs (production planning summaries) and their templates,
-- dispatch BOMs, nesting, PCN job orders, workstation priority and calendar, monthly reports, dispatch packing lists.

-- stages, workstations and production teams: no job of the program saves them, so a few are seeded
CREATE TABLE prodstage (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, srno INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE prodworkstation (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, stageid INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE prodteam (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
INSERT INTO prodstage (id, name, srno, coid, boid) VALUES (1, 'Cutting', 1, 1, 1), (2, 'Welding', 2, 1, 1), (3, 'Assembly', 3, 1, 1);
INSERT INTO prodworkstation (id, name, stageid, coid, boid) VALUES (1, 'Laser cutter', 1, 1, 1), (2, 'Welding bay', 2, 1, 1), (3, 'Assembly line', 3, 1, 1);
INSERT INTO prodteam (id, name, coid, boid) VALUES (1, 'Team A', 1, 1), (2, 'Team B', 1, 1);

-- production plans: status E entered, C confirmed, A approved; lines carry a batch once generateBatchno gives one
CREATE TABLE planheader (
  planid INT AUTO_INCREMENT PRIMARY KEY, plandate DATE, planno INT, startlotno VARCHAR(50), lotid INT, lotno VARCHAR(50), stdlotsize DECIMAL(18,4),
  minlotsize DECIMAL(18,4), maxlotsize DECIMAL(18,4), lotsize DECIMAL(18,4), planreldt DATE, status VARCHAR(10) NOT NULL DEFAULT 'E', remarks VARCHAR(1000),
  revsnplanno VARCHAR(50), revsnplandate DATE, originaltrgtdt DATE, revsntrgtdate DATE, coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, updatedby INT, updatedon DATETIME, confirmedby INT, confirmedon DATETIME, wopogenerated TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE plandetail (
  id INT AUTO_INCREMENT PRIMARY KEY, planid INT NOT NULL, itemid INT, customerid INT, cwono VARCHAR(100), qty DECIMAL(18,4), wodtlid INT,
  batchno VARCHAR(50), batchdate DATE, supervisorid INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- machine lots: the lot sizes of a machine (item) and the models it is made in
CREATE TABLE machinelots (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, lotprefix VARCHAR(50), stdlotsize DECIMAL(18,4), minlotsize DECIMAL(18,4), maxlotsize DECIMAL(18,4),
  startlotno INT, modelids VARCHAR(500), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME);
-- team-wise daily progress: a team's working day and the time it gave to each PCN stage
CREATE TABLE teamprogress_hdr (
  id INT AUTO_INCREMENT PRIMARY KEY, teamid INT NOT NULL, workingdate DATE NOT NULL, workinghr INT, workingmint INT, overtimehr INT, overtimemint INT,
  productivehr INT, productivemint INT, reasonid INT, remarks VARCHAR(1000), coid INT, boid INT, fyid INT, isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE teamprogress_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, headerid INT NOT NULL, planid INT, pcnid INT, stageid INT, todayworkinghr INT, todayworkingmint INT, statusid INT,
  remarks VARCHAR(1000), locationids VARCHAR(200), shelfids VARCHAR(200), segregation VARCHAR(50), handling VARCHAR(50), cranedelay VARCHAR(50),
  other VARCHAR(50), isclosed TINYINT(1) NOT NULL DEFAULT 0);
-- PCNs (production planning summaries): a lot of a plan through its stages, each on a workstation, and the close dates per workstation
CREATE TABLE pcnheader (
  id INT AUTO_INCREMENT PRIMARY KEY, statusid INT, pcno VARCHAR(50), pcndate DATE, planid INT, itemname VARCHAR(500), lotno VARCHAR(50), lotsize DECIMAL(18,4),
  engineerid INT, originaltrgtdate DATE, revtargetdate DATE, drawingno VARCHAR(200), technicalspecs VARCHAR(2000), remarks VARCHAR(1000),
  plannedstartdate DATE, plannedenddate DATE, actualstartdate DATE, actualenddate DATE, plannedhrs DECIMAL(18,2), actualhrs DECIMAL(18,2), storeid INT,
  categoryid INT, coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pcnstation (
  id INT AUTO_INCREMENT PRIMARY KEY, pcnid INT NOT NULL, stageid INT, stage VARCHAR(200), workstationid INT, workstation VARCHAR(200), contribution DECIMAL(9,2),
  preferedteamid INT, noofhelpers INT, loadhrs DECIMAL(18,2), loadmin DECIMAL(18,2), handlinghrs DECIMAL(18,2), costphrmhn DECIMAL(18,2), costphrlbr DECIMAL(18,2),
  availableon DATE, availableat VARCHAR(20), plandt DATE, planat VARCHAR(20), remarks VARCHAR(1000), workdesc VARCHAR(1000),
  workstationpriority INT, plannedstartdate DATE, plannedenddate DATE);
CREATE TABLE pcnclosestation (
  id INT AUTO_INCREMENT PRIMARY KEY, pcnid INT NOT NULL, contribution DECIMAL(9,2), wrkstnname VARCHAR(200), workstationid INT, planenddt DATE, closeondt DATE);
-- PCN templates: the stages a drawing/item goes through, with each stage's share and load
CREATE TABLE pcntemplate_hdr (
  id INT AUTO_INCREMENT PRIMARY KEY, templateno INT, templatename VARCHAR(200) NOT NULL, drawingno VARCHAR(200), itemid INT, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME,
  deactivatedby INT, deactivatedon DATETIME);
CREATE TABLE pcntemplate_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, templateid INT NOT NULL, stageid INT, srno INT, stagename VARCHAR(200), contribution DECIMAL(9,2), loadhrs DECIMAL(18,2),
  loadmins DECIMAL(18,2));
-- dispatch BOMs: the parts a machine/model is dispatched with; rows of one BOM share proddispatchid
CREATE TABLE dispatchteam_bom (
  id INT AUTO_INCREMENT PRIMARY KEY, proddispatchid INT NOT NULL, machineid INT, modelid INT, partdescription VARCHAR(500), drawingno VARCHAR(200), deptid INT,
  partno VARCHAR(100), stdnonstdid INT, uomid INT, qty DECIMAL(18,4), consignmentno VARCHAR(100), vehicaltypeid INT, revisionno VARCHAR(50), revisiondate DATE,
  revisionremarks VARCHAR(1000), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- nesting: sheets cut for a PCN lot, with their weights and efficiency
CREATE TABLE nesting_hdr (
  nestingid INT AUTO_INCREMENT PRIMARY KEY, nestingno INT, planno VARCHAR(50), machine VARCHAR(200), pcnno VARCHAR(50), lotno VARCHAR(50), lotsize DECIMAL(18,4),
  closedon DATE, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE nesting_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, nestingid INT NOT NULL, preparedby INT, actulcuttingdate DATE, length DECIMAL(18,4), width DECIMAL(18,4),
  thikness DECIMAL(18,4), qtyrecd DECIMAL(18,4), materialdensityid INT, totalwt DECIMAL(18,4), scrapwt DECIMAL(18,4), efficiencey DECIMAL(9,2),
  remarks VARCHAR(1000), coid INT, boid INT);
-- PCN job order notes (JON): the departments a PCN's JONs go to, the JONs, and job orders between departments
CREATE TABLE pcnjondept (id INT AUTO_INCREMENT PRIMARY KEY, pcnid INT NOT NULL, jontype VARCHAR(20), deptid INT, ischecked TINYINT(1) NOT NULL DEFAULT 0);
CREATE TABLE pcnjon_hdr (
  jonid INT AUTO_INCREMENT PRIMARY KEY, jonno INT, jondate DATE, pcnid INT, pcnno VARCHAR(50), pcndate DATE, fromdeptid INT, todeptid INT, machineid INT,
  splinstructions VARCHAR(1000), jondoneby INT, statusid INT, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME);
CREATE TABLE pcnjon_dtl (id INT AUTO_INCREMENT PRIMARY KEY, jonid INT NOT NULL, itemid INT, qty DECIMAL(18,4), drawingfileref VARCHAR(500), remarks VARCHAR(1000));
CREATE TABLE pcnjoborder_hdr (
  id INT AUTO_INCREMENT PRIMARY KEY, refid INT, jonno INT, jondate DATE, refdate DATE, refno VARCHAR(100), fromdept INT, todept INT, otherrefno VARCHAR(100),
  machine VARCHAR(200), splinstruction VARCHAR(1000), jobdoneby VARCHAR(200), status VARCHAR(10), recdbackdate DATE, coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE pcnjoborder_dtl (id INT AUTO_INCREMENT PRIMARY KEY, jonid INT NOT NULL, itemid INT, qty DECIMAL(18,4), drawingfileref VARCHAR(500), remarks VARCHAR(1000));
-- the production workstation calendar: a workstation's shift plan for a span of dates, and the week's rest days
CREATE TABLE prodworkstationcalendar (
  id INT AUTO_INCREMENT PRIMARY KEY, workstationid INT NOT NULL, calendarfromdate DATE, calendartodate DATE, shifstartsat VARCHAR(20), shifthrs DECIMAL(9,2),
  offhrs DECIMAL(9,2), mainthrs DECIMAL(9,2), extendedhrs DECIMAL(9,2), materialhandlinghrs DECIMAL(9,2), stdteamid INT, noofhelpers INT,
  stdmccostperhr DECIMAL(18,2), stdlabourcostperhr DECIMAL(18,2), isholiday TINYINT(1) NOT NULL DEFAULT 0, reasonid INT, remarks VARCHAR(1000),
  fyid INT, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE prodweekrest (id INT AUTO_INCREMENT PRIMARY KEY, dayid INT, dayname VARCHAR(20), createdby INT);
-- dispatch packing lists: what is packed for a customer's order/work order
CREATE TABLE dispatchpackinglist_hdr (
  id INT AUTO_INCREMENT PRIMARY KEY, listno INT, listdate DATE, oaid INT, woid INT, customerid INT, plantid INT, coid INT, boid INT, fyid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE dispatchpackinglist_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, hdrid INT NOT NULL, machineid INT, partdesc VARCHAR(500), variablespecification VARCHAR(500), partno VARCHAR(100),
  qty DECIMAL(18,4), packingno VARCHAR(50), packingtypeid INT, packingtype VARCHAR(100), dispatchstatus VARCHAR(50), consignmentno VARCHAR(100),
  vehicleno VARCHAR(50), dispatchdate DATE, remarks VARCHAR(1000));

DELIMITER //

-- ---------- production plans ----------

-- A page of the plans (plan number, lot or remarks LIKE search), then the total count.
CREATE PROCEDURE pr_getplanlist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.planid, h.planno, DATE_FORMAT(h.plandate, '%Y-%m-%d') AS plandate, h.lotno, h.lotsize, h.status,
         CASE h.status WHEN 'C' THEN 'Confirmed' WHEN 'A' THEN 'Approved' ELSE 'Entered' END AS statusname, h.remarks, h.wopogenerated,
         (SELECT COUNT(*) FROM plandetail d WHERE d.planid = h.planid) AS noofitems
    FROM planheader h
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.planno LIKE CONCAT('%', search, '%') OR h.lotno LIKE CONCAT('%', search, '%') OR h.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'plandate', DATE_FORMAT(h.plandate, '%Y%m%d'), LPAD(h.planid, 10, '0')), NULL) DESC,
            IF(sort = 'plandate', DATE_FORMAT(h.plandate, '%Y%m%d'), LPAD(h.planid, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Look-ups of the plan screen: machine lots, customers, items, the next plan number, the lines of plan planid.
CREATE PROCEDURE pr_commonapiplan(coid INT, boid INT, fyid INT, planid BIGINT)
BEGIN
  SELECT l.id AS lotid, l.itemid, i.itemname, l.lotprefix, l.startlotno, l.stdlotsize, l.minlotsize, l.maxlotsize, l.modelids
    FROM machinelots l LEFT JOIN db_mm.itemmaster i ON i.id = l.itemid WHERE l.isactive = 1 AND (IFNULL(coid, 0) = 0 OR l.coid = coid) ORDER BY i.itemname;
  SELECT p.id AS customerid, p.name AS customername FROM db_masters.party p WHERE p.partytype = 'C' AND p.isactive = 1 ORDER BY p.name;
  SELECT i.id AS itemid, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  SELECT IFNULL(MAX(h.planno), 0) + 1 AS nextplanno FROM planheader h WHERE h.coid <=> coid AND h.boid <=> boid;
  SELECT d.id, d.planid, d.itemid, i.itemname, d.customerid, d.cwono, d.qty, d.wodtlid FROM plandetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.planid = planid;
END //

-- The plan, then its lines (item, customer, quantity, batch).
CREATE PROCEDURE pr_getplandata(coid INT, boid INT, planid VARCHAR(20))
BEGIN
  SELECT h.planid, h.planno, DATE_FORMAT(h.plandate, '%Y-%m-%d') AS plandate, h.startlotno, h.lotid, h.lotno, h.stdlotsize, h.minlotsize, h.maxlotsize,
         h.lotsize, DATE_FORMAT(h.planreldt, '%Y-%m-%d') AS planreldt, h.status, h.remarks, h.revsnplanno, DATE_FORMAT(h.revsnplandate, '%Y-%m-%d') AS revsnplandate,
         DATE_FORMAT(h.originaltrgtdt, '%Y-%m-%d') AS originaltrgtdt, DATE_FORMAT(h.revsntrgtdate, '%Y-%m-%d') AS revsntrgtdate, h.coid, h.boid,
         h.createdby, h.createdon, h.updatedby, h.updatedon, h.confirmedby, h.confirmedon, h.wopogenerated
    FROM planheader h WHERE h.planid = planid;
  SELECT d.id, d.planid, d.itemid, i.itemcode, i.itemname, d.customerid, p.name AS customername, d.cwono, d.qty, d.wodtlid, d.batchno,
         DATE_FORMAT(d.batchdate, '%Y-%m-%d') AS batchdate, d.supervisorid
    FROM plandetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = d.customerid
   WHERE d.planid = planid ORDER BY d.id;
END //

-- The plan for printing: header with company and machine-lot item, then the lines with item, unit and customer names.
CREATE PROCEDURE pr_getprouctionplanprintdata(coid INT, boid INT, planid VARCHAR(20))
BEGIN
  SELECT h.planid, h.planno, DATE_FORMAT(h.plandate, '%d/%m/%Y') AS plandate, h.lotno, h.lotsize, h.remarks, h.status, c.name AS companyname,
         li.itemname AS machinename, DATE_FORMAT(h.originaltrgtdt, '%d/%m/%Y') AS targetdate, u.name AS preparedby
    FROM planheader h LEFT JOIN db_general.company c ON c.id = h.coid LEFT JOIN machinelots l ON l.id = h.lotid
    LEFT JOIN db_mm.itemmaster li ON li.id = l.itemid LEFT JOIN db_general.users u ON u.id = h.createdby
   WHERE h.planid = planid;
  SELECT ROW_NUMBER() OVER (ORDER BY d.id) AS srno, i.itemcode, i.itemname, m.name AS uom, p.name AS customername, d.cwono, d.qty, d.batchno
    FROM plandetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.uom m ON m.id = i.issuingunitid
    LEFT JOIN db_masters.party p ON p.id = d.customerid
   WHERE d.planid = planid ORDER BY d.id;
END //

-- Insert/Update (while entered)/Delete (while entered) a plan with its lines; answers planid, planno and a message (planid 0 when refused).
CREATE PROCEDURE pr_saveproductionplan(statementtype VARCHAR(20), userid INT, planheader LONGTEXT, plandetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  CREATE TEMPORARY TABLE tmp_ph AS
    SELECT NULLIF(j.planid, '') AS planid, db_general.fn_todate(j.plandate) AS plandate, NULLIF(j.planno, '') AS planno, j.startlotno, NULLIF(j.lotid, '') AS lotid,
           j.lotno, NULLIF(j.stdlotsize, '') AS stdlotsize, NULLIF(j.minlotsize, '') AS minlotsize, NULLIF(j.maxlotsize, '') AS maxlotsize,
           NULLIF(j.lotsize, '') AS lotsize, db_general.fn_todate(j.planreldt) AS planreldt, j.remarks, j.revsnplanno,
           db_general.fn_todate(j.revsnplandate) AS revsnplandate, db_general.fn_todate(j.originaltrgtdt) AS originaltrgtdt,
           db_general.fn_todate(j.revsntrgtdate) AS revsntrgtdate, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(planheader, '$[*]' COLUMNS(planid VARCHAR(20) PATH '$.planid', plandate VARCHAR(30) PATH '$.plandate', planno VARCHAR(20) PATH '$.planno',
             startlotno VARCHAR(50) PATH '$.startlotno', lotid VARCHAR(20) PATH '$.lotid', lotno VARCHAR(50) PATH '$.lotno', stdlotsize VARCHAR(30) PATH '$.stdlotsize',
             minlotsize VARCHAR(30) PATH '$.minlotsize', maxlotsize VARCHAR(30) PATH '$.maxlotsize', lotsize VARCHAR(30) PATH '$.lotsize',
             planreldt VARCHAR(30) PATH '$.planreldt', remarks VARCHAR(1000) PATH '$.remarks', revsnplanno VARCHAR(50) PATH '$.revsnplanno',
             revsnplandate VARCHAR(30) PATH '$.revsnplandate', originaltrgtdt VARCHAR(30) PATH '$.originaltrgtdt', revsntrgtdate VARCHAR(30) PATH '$.revsntrgtdate',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_pd AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.customerid, '') AS customerid, j.cwono, NULLIF(j.qty, '') AS qty, NULLIF(j.wodtlid, '') AS wodtlid
      FROM JSON_TABLE(plandetail, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', customerid VARCHAR(20) PATH '$.customerid', cwono VARCHAR(100) PATH '$.cwono',
             qty VARCHAR(30) PATH '$.qty', wodtlid VARCHAR(20) PATH '$.wodtlid')) j;
  SELECT t.planid INTO v_id FROM tmp_ph t;
  IF statementtype = 'Delete' THEN
    DELETE h FROM planheader h WHERE h.planid = v_id AND h.status = 'E';
    IF ROW_COUNT() > 0 THEN
      DELETE d FROM plandetail d WHERE d.planid = v_id;
      SELECT v_id AS planid, NULL AS planno, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS planid, NULL AS planno, 'Nothing to delete (a confirmed plan cannot be deleted)' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_ph) OR NOT EXISTS (SELECT 1 FROM tmp_pd) THEN
    SELECT 0 AS planid, NULL AS planno, 'A plan needs a header and at least one item' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_pd d WHERE d.itemid IS NULL OR IFNULL(d.qty, 0) <= 0) THEN
    SELECT 0 AS planid, NULL AS planno, 'Every item needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    SELECT IFNULL(t.planno, (SELECT IFNULL(MAX(h.planno), 0) + 1 FROM planheader h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)) INTO v_no FROM tmp_ph t;
    INSERT INTO planheader (plandate, planno, startlotno, lotid, lotno, stdlotsize, minlotsize, maxlotsize, lotsize, planreldt, remarks, revsnplanno,
                            revsnplandate, originaltrgtdt, revsntrgtdate, coid, boid, createdby)
      SELECT IFNULL(t.plandate, CURDATE()), v_no, t.startlotno, t.lotid, t.lotno, t.stdlotsize, t.minlotsize, t.maxlotsize, t.lotsize, t.planreldt, t.remarks,
             t.revsnplanno, t.revsnplandate, t.originaltrgtdt, t.revsntrgtdate, t.coid, t.boid, userid FROM tmp_ph t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO plandetail (planid, itemid, customerid, cwono, qty, wodtlid) SELECT v_id, d.itemid, d.customerid, d.cwono, d.qty, d.wodtlid FROM tmp_pd d;
    SELECT v_id AS planid, v_no AS planno, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM planheader h WHERE h.planid = v_id AND h.status = 'E') THEN
    UPDATE planheader h JOIN tmp_ph t ON t.planid = h.planid
       SET h.plandate = IFNULL(t.plandate, h.plandate), h.startlotno = t.startlotno, h.lotid = t.lotid, h.lotno = t.lotno, h.stdlotsize = t.stdlotsize,
           h.minlotsize = t.minlotsize, h.maxlotsize = t.maxlotsize, h.lotsize = t.lotsize, h.planreldt = t.planreldt, h.remarks = t.remarks,
           h.revsnplanno = t.revsnplanno, h.revsnplandate = t.revsnplandate, h.originaltrgtdt = t.originaltrgtdt, h.revsntrgtdate = t.revsntrgtdate,
           h.updatedby = userid, h.updatedon = NOW();
    DELETE d FROM plandetail d WHERE d.planid = v_id;
    INSERT INTO plandetail (planid, itemid, customerid, cwono, qty, wodtlid) SELECT v_id, d.itemid, d.customerid, d.cwono, d.qty, d.wodtlid FROM tmp_pd d;
    SELECT v_id AS planid, (SELECT h.planno FROM planheader h WHERE h.planid = v_id) AS planno, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS planid, NULL AS planno, CONCAT('Nothing to ', statementtype, ' (a confirmed plan cannot be changed)') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ph;
  DROP TEMPORARY TABLE tmp_pd;
END //

-- statementtype Confirm: an entered plan becomes confirmed; Approve: a confirmed plan becomes approved; Unconfirm: back to entered (before WO/PO).
CREATE PROCEDURE pr_confirmPlan(coid INT, boid INT, planid INT, userid INT, statementtype VARCHAR(20))
BEGIN
  UPDATE planheader h SET h.status = CASE statementtype WHEN 'Confirm' THEN 'C' WHEN 'Approve' THEN 'A' ELSE 'E' END,
         h.confirmedby = IF(statementtype = 'Unconfirm', NULL, userid), h.confirmedon = IF(statementtype = 'Unconfirm', NULL, NOW())
   WHERE h.planid = planid AND ((statementtype = 'Confirm' AND h.status = 'E') OR (statementtype = 'Approve' AND h.status = 'C')
                                OR (statementtype = 'Unconfirm' AND h.status = 'C' AND h.wopogenerated = 0));
  IF ROW_COUNT() > 0 THEN
    SELECT planid AS planid, CASE statementtype WHEN 'Confirm' THEN 'Plan confirmed' WHEN 'Approve' THEN 'Plan approved' ELSE 'Plan unconfirmed' END AS message;
  ELSE
    SELECT 0 AS planid, CONCAT('Cannot ', IFNULL(statementtype, ''), ' this plan: not found or not in the right status') AS message;
  END IF;
END //

-- Gives plan line dtlid a batch number (B/<year of the plan>/<running number>) and its supervisor.
CREATE PROCEDURE pr_generatebatchno(coid INT, boid INT, fyid VARCHAR(20), supervisorid INT, userid INT, dtlid VARCHAR(20))
BEGIN
  DECLARE v_no INT;
  IF NOT EXISTS (SELECT 1 FROM plandetail d JOIN planheader h ON h.planid = d.planid WHERE d.id = dtlid AND h.status <> 'E') THEN
    SELECT 0 AS id, NULL AS batchno, 'Plan line not found or its plan is not confirmed' AS message;
  ELSEIF EXISTS (SELECT 1 FROM plandetail d WHERE d.id = dtlid AND d.batchno IS NOT NULL) THEN
    SELECT d.id, d.batchno, 'The line already has a batch' AS message FROM plandetail d WHERE d.id = dtlid;
  ELSE
    SELECT COUNT(*) + 1 INTO v_no FROM plandetail d JOIN planheader h ON h.planid = d.planid
     WHERE d.batchno IS NOT NULL AND h.coid <=> coid AND h.boid <=> boid;
    UPDATE plandetail d SET d.batchno = CONCAT('B/', DATE_FORMAT(CURDATE(), '%Y'), '/', v_no), d.batchdate = CURDATE(), d.supervisorid = supervisorid
     WHERE d.id = dtlid;
    SELECT d.id, d.batchno, 'Batch generated' AS message FROM plandetail d WHERE d.id = dtlid;
  END IF;
END //

-- The plan's net requirement per item: planned quantity less stock (all stores), then what is already ordered on POs and indents of the plan's items.
CREATE PROCEDURE planwisenetrequirement(coid INT, boid INT, fyid INT, planid BIGINT)
BEGIN
  SELECT d.itemid, i.itemcode, i.itemname, MAX(i.issuingunitid) AS unitid, m.name AS uom, MAX(t.typeid) AS itemtypeid, SUM(d.qty) AS grossreqd,
         IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = d.itemid), 0) AS stock,
         GREATEST(SUM(d.qty) - IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = d.itemid), 0), 0) AS netReqd,
         0 AS level, NULL AS bomid, d.planid
    FROM plandetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.uom m ON m.id = i.issuingunitid
    LEFT JOIN db_mm.item_type t ON t.itemid = d.itemid
   WHERE d.planid = planid
   GROUP BY d.planid, d.itemid, i.itemcode, i.itemname, m.name ORDER BY i.itemname;
END //

-- Makes an indent (db_mm indents, as the stores' indent list shows them) of the rows of indentarray whose quantity is above zero.
CREATE PROCEDURE pr_generateindent(coid INT, boid INT, fyid INT, userid INT, planid BIGINT, indentarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  CREATE TEMPORARY TABLE tmp_in AS
    SELECT NULLIF(j.itemid, '') AS itemid, IFNULL(NULLIF(j.quantity, ''), NULLIF(j.netReqd, '')) AS qty, NULLIF(j.bomid, '') AS bomid
      FROM JSON_TABLE(indentarray, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', quantity VARCHAR(30) PATH '$.quantity', netReqd VARCHAR(30) PATH '$.netReqd',
             bomid VARCHAR(20) PATH '$.bomid')) j;
  DELETE FROM tmp_in WHERE itemid IS NULL OR IFNULL(qty, 0) <= 0;
  IF NOT EXISTS (SELECT 1 FROM planheader h WHERE h.planid = planid) THEN
    SELECT 0 AS id, NULL AS indentnumber, 'Plan not found' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_in) THEN
    SELECT 0 AS id, NULL AS indentnumber, 'No item with a quantity to indent' AS message;
  ELSE
    SELECT IFNULL(MAX(h.indentnumber), 0) + 1 INTO v_no FROM db_mm.indentheader h WHERE h.coid <=> coid AND h.boid <=> boid AND h.fyid <=> fyid;
    INSERT INTO db_mm.indentheader (indentnumber, indentdate, indentpriority, indentorid, remarks, coid, boid, createdby, fyid, lotsize)
      SELECT v_no, CURDATE(), 'Normal', userid, CONCAT('Production plan ', h.planno), coid, boid, userid, fyid, h.lotsize FROM planheader h WHERE h.planid = planid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO db_mm.indentdetail (indentid, itemid, quantityrequired, coid, boid, remarks, stockinhand)
      SELECT v_id, t.itemid, t.qty, coid, boid, CONCAT('Plan ', planid), IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = t.itemid), 0) FROM tmp_in t;
    SELECT v_id AS id, v_no AS indentnumber, 'Indent generated' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_in;
END //

-- The PCNs of a plan with each stage: its share, workstation, team and the hours the teams gave it.
CREATE PROCEDURE pr_getplanwisestages_summary(planid INT)
BEGIN
  SELECT p.id AS pcnid, p.pcno, p.lotno, s.stageid, IFNULL(s.stage, g.name) AS stage, s.workstationid, IFNULL(s.workstation, w.name) AS workstation,
         s.contribution, s.preferedteamid, t.name AS teamname, s.loadhrs,
         IFNULL((SELECT SUM(d.todayworkinghr + d.todayworkingmint / 60) FROM teamprogress_dtl d WHERE d.pcnid = p.id AND d.stageid = s.stageid), 0) AS workedhrs,
         IF(EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = p.id AND d.stageid = s.stageid AND d.isclosed = 1), 1, 0) AS isclosed
    FROM pcnheader p JOIN pcnstation s ON s.pcnid = p.id LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
    LEFT JOIN prodteam t ON t.id = s.preferedteamid
   WHERE p.planid = planid ORDER BY p.id, s.id;
END //

-- ---------- machine lots ----------

-- Insert/Update/Delete the machine lots given (one row a machine item; an item has one active lot setting).
CREATE PROCEDURE pr_savemachinelot(statementtype VARCHAR(20), userid INT, machinelot LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_ml AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.itemid, '') AS itemid, j.lotprefix, NULLIF(j.stdlotsize, '') AS stdlotsize, NULLIF(j.minlotsize, '') AS minlotsize,
           NULLIF(j.maxlotsize, '') AS maxlotsize, NULLIF(j.startlotno, '') AS startlotno, j.modelids, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(machinelot, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', itemid VARCHAR(20) PATH '$.itemid', lotprefix VARCHAR(50) PATH '$.lotprefix',
             stdlotsize VARCHAR(30) PATH '$.stdlotsize', minlotsize VARCHAR(30) PATH '$.minlotsize', maxlotsize VARCHAR(30) PATH '$.maxlotsize',
             startlotno VARCHAR(20) PATH '$.startlotno', modelids VARCHAR(500) PATH '$.modelids', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j;
  IF statementtype = 'Delete' THEN
    UPDATE machinelots l JOIN tmp_ml t ON t.id = l.id SET l.isactive = 0, l.modifiedby = userid, l.modifiedon = NOW();
    SELECT IF(ROW_COUNT() > 0, (SELECT MIN(t.id) FROM tmp_ml t), 0) AS id, IF(ROW_COUNT() > 0, 'Deleted successfully', 'Nothing to delete') AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_ml) OR EXISTS (SELECT 1 FROM tmp_ml t WHERE t.itemid IS NULL) THEN
    SELECT 0 AS id, 'Every lot needs a machine item' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ml t WHERE t.minlotsize + 0 > t.stdlotsize + 0 OR t.stdlotsize + 0 > t.maxlotsize + 0) THEN
    SELECT 0 AS id, 'Lot sizes must run minimum <= standard <= maximum' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ml t JOIN machinelots l ON l.itemid = t.itemid AND l.isactive = 1 AND l.id <> IFNULL(t.id, 0)) THEN
    SELECT 0 AS id, 'This machine already has a lot setting' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO machinelots (itemid, lotprefix, stdlotsize, minlotsize, maxlotsize, startlotno, modelids, coid, boid, createdby)
      SELECT t.itemid, t.lotprefix, t.stdlotsize, t.minlotsize, t.maxlotsize, t.startlotno, t.modelids, t.coid, t.boid, userid FROM tmp_ml t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' THEN
    UPDATE machinelots l JOIN tmp_ml t ON t.id = l.id
       SET l.itemid = t.itemid, l.lotprefix = t.lotprefix, l.stdlotsize = t.stdlotsize, l.minlotsize = t.minlotsize, l.maxlotsize = t.maxlotsize,
           l.startlotno = t.startlotno, l.modelids = t.modelids, l.modifiedby = userid, l.modifiedon = NOW();
    SELECT IF(ROW_COUNT() > 0, (SELECT MIN(t.id) FROM tmp_ml t), 0) AS id, IF(ROW_COUNT() > 0, 'Updated successfully', 'Nothing to update') AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statementtype ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ml;
END //

-- The machine lot id, or a page of them (machine name or prefix LIKE search); then the total count.
CREATE PROCEDURE pr_getmachinelots(coid INT, boid INT, id INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS l.id, l.itemid, i.itemcode, i.itemname, l.lotprefix, l.stdlotsize, l.minlotsize, l.maxlotsize, l.startlotno, l.modelids,
         (SELECT GROUP_CONCAT(m.model ORDER BY m.model SEPARATOR ', ') FROM db_masters.model m WHERE FIND_IN_SET(m.id, REPLACE(l.modelids, ' ', ''))) AS models,
         l.coid, l.boid, l.isactive, l.createdby, l.createdon
    FROM machinelots l LEFT JOIN db_mm.itemmaster i ON i.id = l.itemid
   WHERE l.isactive = 1 AND (IFNULL(id, 0) = 0 OR l.id = id) AND (IFNULL(coid, 0) = 0 OR l.coid = coid)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR l.lotprefix LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, LPAD(l.id, 10, '0')), NULL) DESC, IF(sort = 'itemname', i.itemname, LPAD(l.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The items (machines) to choose for a lot (code or name LIKE search, or item itemid), then the models.
CREATE PROCEDURE pr_getcustomizedworkorder_itemlist(coid INT, boid INT, itemid BIGINT, search VARCHAR(200))
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.model, i.make FROM db_mm.itemmaster i
   WHERE i.isactive = 1 AND (IFNULL(itemid, 0) = 0 OR i.id = itemid) AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY i.itemname LIMIT 200;
  SELECT m.id AS modelid, m.model, m.makeid FROM db_masters.model m WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) ORDER BY m.model;
END //

-- ---------- team-wise daily progress ----------

-- Insert/Update/Delete a team's day (one a team and date) with the hours it gave to PCN stages.
CREATE PROCEDURE pr_saveteamwise_dailyprogress(statementtype VARCHAR(20), userid INT, header LONGTEXT, detail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_th AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.teamid, '') AS teamid, db_general.fn_todate(j.workingdate) AS workingdate, NULLIF(j.workinghr, '') AS workinghr,
           NULLIF(j.workingmint, '') AS workingmint, NULLIF(j.overtimehr, '') AS overtimehr, NULLIF(j.overtimemint, '') AS overtimemint,
           NULLIF(j.productivehr, '') AS productivehr, NULLIF(j.productivemint, '') AS productivemint, NULLIF(j.reasonid, '') AS reasonid, j.remarks,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(header, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', teamid VARCHAR(20) PATH '$.teamid', workingdate VARCHAR(30) PATH '$.workingdate',
             workinghr VARCHAR(10) PATH '$.workinghr', workingmint VARCHAR(10) PATH '$.workingmint', overtimehr VARCHAR(10) PATH '$.overtimehr',
             overtimemint VARCHAR(10) PATH '$.overtimemint', productivehr VARCHAR(10) PATH '$.productivehr', productivemint VARCHAR(10) PATH '$.productivemint',
             reasonid VARCHAR(20) PATH '$.reasonid', remarks VARCHAR(1000) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_td AS
    SELECT NULLIF(j.planid, '') AS planid, NULLIF(j.pcnid, '') AS pcnid, NULLIF(j.stageid, '') AS stageid, IFNULL(NULLIF(j.todayworkinghr, ''), 0) AS todayworkinghr,
           IFNULL(NULLIF(j.todayworkingmint, ''), 0) AS todayworkingmint, NULLIF(j.statusid, '') AS statusid, j.remarks, j.locationids, j.shelfids, j.segregation,
           j.handling, j.cranedelay, j.other, IF(j.isclosed IN ('1', 'true', 'True'), 1, 0) AS isclosed
      FROM JSON_TABLE(detail, '$[*]' COLUMNS(planid VARCHAR(20) PATH '$.planid', pcnid VARCHAR(20) PATH '$.pcnid', stageid VARCHAR(20) PATH '$.stageid',
             todayworkinghr VARCHAR(10) PATH '$.todayworkinghr', todayworkingmint VARCHAR(10) PATH '$.todayworkingmint', statusid VARCHAR(20) PATH '$.statusid',
             remarks VARCHAR(1000) PATH '$.remarks', locationids VARCHAR(200) PATH '$.locationids', shelfids VARCHAR(200) PATH '$.shelfids',
             segregation VARCHAR(50) PATH '$.segregation', handling VARCHAR(50) PATH '$.handling', cranedelay VARCHAR(50) PATH '$.cranedelay',
             other VARCHAR(50) PATH '$.other', isclosed VARCHAR(10) PATH '$.isclosed')) j;
  SELECT t.id INTO v_id FROM tmp_th t;
  IF statementtype = 'Delete' THEN
    UPDATE teamprogress_hdr h SET h.isactive = 0, h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = v_id;
    SELECT IF(ROW_COUNT() > 0, v_id, 0) AS id, IF(ROW_COUNT() > 0, 'Deleted successfully', 'Nothing to delete') AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_th t WHERE t.teamid IS NOT NULL AND t.workingdate IS NOT NULL) THEN
    SELECT 0 AS id, 'Team and working date are required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_th t JOIN teamprogress_hdr h ON h.teamid = t.teamid AND h.workingdate = t.workingdate AND h.isactive = 1
                  AND h.id <> IFNULL(t.id, 0)) THEN
    SELECT 0 AS id, 'This team''s progress for that date is already entered' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO teamprogress_hdr (teamid, workingdate, workinghr, workingmint, overtimehr, overtimemint, productivehr, productivemint, reasonid, remarks,
                                  coid, boid, fyid, createdby)
      SELECT t.teamid, t.workingdate, t.workinghr, t.workingmint, t.overtimehr, t.overtimemint, t.productivehr, t.productivemint, t.reasonid, t.remarks,
             t.coid, t.boid, t.fyid, userid FROM tmp_th t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO teamprogress_dtl (headerid, planid, pcnid, stageid, todayworkinghr, todayworkingmint, statusid, remarks, locationids, shelfids, segregation,
                                  handling, cranedelay, other, isclosed)
      SELECT v_id, d.planid, d.pcnid, d.stageid, d.todayworkinghr, d.todayworkingmint, d.statusid, d.remarks, d.locationids, d.shelfids, d.segregation,
             d.handling, d.cranedelay, d.other, d.isclosed FROM tmp_td d;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM teamprogress_hdr h WHERE h.id = v_id AND h.isactive = 1) THEN
    UPDATE teamprogress_hdr h JOIN tmp_th t ON t.id = h.id
       SET h.teamid = t.teamid, h.workingdate = t.workingdate, h.workinghr = t.workinghr, h.workingmint = t.workingmint, h.overtimehr = t.overtimehr,
           h.overtimemint = t.overtimemint, h.productivehr = t.productivehr, h.productivemint = t.productivemint, h.reasonid = t.reasonid,
           h.remarks = t.remarks, h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM teamprogress_dtl d WHERE d.headerid = v_id;
    INSERT INTO teamprogress_dtl (headerid, planid, pcnid, stageid, todayworkinghr, todayworkingmint, statusid, remarks, locationids, shelfids, segregation,
                                  handling, cranedelay, other, isclosed)
      SELECT v_id, d.planid, d.pcnid, d.stageid, d.todayworkinghr, d.todayworkingmint, d.statusid, d.remarks, d.locationids, d.shelfids, d.segregation,
             d.handling, d.cranedelay, d.other, d.isclosed FROM tmp_td d;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_th;
  DROP TEMPORARY TABLE tmp_td;
END //

-- Look-ups of the team progress screen: teams, PCNs still open, stages, workstations; then the day id's lines when id is given.
CREATE PROCEDURE pr_commonapiteamprogress(coid INT, boid INT, fyid INT, id BIGINT)
BEGIN
  SELECT t.id AS teamid, t.name AS teamname FROM prodteam t WHERE t.isactive = 1 AND (IFNULL(coid, 0) = 0 OR t.coid = coid) ORDER BY t.name;
  SELECT p.id AS pcnid, p.pcno, p.planid, p.itemname, p.lotno FROM pcnheader p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND p.actualenddate IS NULL ORDER BY p.id DESC;
  SELECT g.id AS stageid, g.name AS stagename, g.srno FROM prodstage g WHERE g.isactive = 1 ORDER BY g.srno;
  SELECT w.id AS workstationid, w.name AS workstation, w.stageid FROM prodworkstation w WHERE w.isactive = 1 ORDER BY w.name;
  SELECT d.id, d.headerid, d.planid, d.pcnid, d.stageid, d.todayworkinghr, d.todayworkingmint, d.statusid, d.remarks, d.isclosed
    FROM teamprogress_dtl d WHERE d.headerid = id;
END //

-- The day id, or a page of the teams' days (team name or remarks LIKE search, dates, team); then the total count.
CREATE PROCEDURE pr_teamprogresslist(coid INT, boid INT, id INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                     fromdate VARCHAR(30), todate VARCHAR(30), teamid VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.teamid, t.name AS teamname, DATE_FORMAT(h.workingdate, '%Y-%m-%d') AS workingdate, h.workinghr, h.workingmint,
         h.overtimehr, h.overtimemint, h.productivehr, h.productivemint, h.reasonid, h.remarks,
         (SELECT COUNT(*) FROM teamprogress_dtl d WHERE d.headerid = h.id) AS nooflines
    FROM teamprogress_hdr h LEFT JOIN prodteam t ON t.id = h.teamid
   WHERE h.isactive = 1 AND (IFNULL(id, 0) = 0 OR h.id = id) AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(teamid, '0') IN ('0', '') OR h.teamid = teamid)
     AND (IFNULL(fromdate, '') = '' OR h.workingdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR h.workingdate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR t.name LIKE CONCAT('%', search, '%') OR h.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'teamname', t.name, DATE_FORMAT(h.workingdate, '%Y%m%d')), NULL),
            IF(sort = 'teamname', t.name, DATE_FORMAT(h.workingdate, '%Y%m%d')) DESC, h.id DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A team's day, then its lines with the PCN and stage names.
CREATE PROCEDURE pr_teamprogressdata(coid INT, boid INT, fyid INT, id INT)
BEGIN
  SELECT h.id, h.teamid, t.name AS teamname, DATE_FORMAT(h.workingdate, '%Y-%m-%d') AS workingdate, h.workinghr, h.workingmint, h.overtimehr, h.overtimemint,
         h.productivehr, h.productivemint, h.reasonid, h.remarks, h.coid, h.boid, h.fyid, h.isactive, h.createdby, h.createdon, h.modifiedby, h.modifiedon
    FROM teamprogress_hdr h LEFT JOIN prodteam t ON t.id = h.teamid WHERE h.id = id;
  SELECT d.id, d.headerid, d.planid, d.pcnid, p.pcno, d.stageid, g.name AS stagename, d.todayworkinghr, d.todayworkingmint, d.statusid, d.remarks,
         d.locationids, d.shelfids, d.segregation, d.handling, d.cranedelay, d.other, d.isclosed
    FROM teamprogress_dtl d LEFT JOIN pcnheader p ON p.id = d.pcnid LEFT JOIN prodstage g ON g.id = d.stageid WHERE d.headerid = id ORDER BY d.id;
END //

-- The PCNs whose stages name the team as preferred team; then the stages of PCN pcnid for that team (mode 'all': every stage of the PCN),
-- with the hours worked so far and whether the stage is closed.
CREATE PROCEDURE pr_getpcnandstagesbyteamid(coid INT, boid INT, pcnid INT, teamid INT, mode VARCHAR(20))
BEGIN
  SELECT DISTINCT p.id AS pcnid, p.pcno, p.planid, p.itemname, p.lotno FROM pcnheader p JOIN pcnstation s ON s.pcnid = p.id
   WHERE s.preferedteamid = teamid AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.id DESC;
  SELECT s.pcnid, p.planid, s.stageid, IFNULL(s.stage, g.name) AS stagename, s.workstationid, IFNULL(s.workstation, w.name) AS workstation, s.contribution, s.loadhrs,
         IFNULL((SELECT SUM(d.todayworkinghr + d.todayworkingmint / 60) FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1
                  WHERE d.pcnid = s.pcnid AND d.stageid = s.stageid), 0) AS workedhrs,
         IF(EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = s.pcnid AND d.stageid = s.stageid AND d.isclosed = 1), 1, 0) AS isclosed
    FROM pcnstation s JOIN pcnheader p ON p.id = s.pcnid LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
   WHERE s.pcnid = pcnid AND (IFNULL(mode, '') = 'all' OR s.preferedteamid = teamid) ORDER BY s.id;
END //

-- Whether the team's progress for the date is already entered (other than day id): the count and the id found.
CREATE PROCEDURE pr_checkteamworkingdate(coid INT, boid INT, teamid INT, id INT, workingdate VARCHAR(30))
BEGIN
  SELECT COUNT(*) AS cnt, MAX(h.id) AS existingid, IF(COUNT(*) > 0, 'Progress for this team and date is already entered', '') AS message
    FROM teamprogress_hdr h WHERE h.teamid = teamid AND h.workingdate = db_general.fn_todate(workingdate) AND h.isactive = 1 AND h.id <> IFNULL(id, 0);
END //

-- ---------- PCNs (production planning summaries) ----------

-- Look-ups of the PCN screen: confirmed plans, stages, workstations, teams, engineers (employees), stores, item categories, the next PCN number.
CREATE PROCEDURE pr_commonapiprodpcn(coid INT, boid INT, fyid INT)
BEGIN
  SELECT h.planid, h.planno, h.lotno, h.lotsize, li.itemname FROM planheader h LEFT JOIN machinelots l ON l.id = h.lotid LEFT JOIN db_mm.itemmaster li ON li.id = l.itemid
   WHERE h.status <> 'E' AND (IFNULL(coid, 0) = 0 OR h.coid = coid) ORDER BY h.planid DESC;
  SELECT g.id AS stageid, g.name AS stagename, g.srno FROM prodstage g WHERE g.isactive = 1 ORDER BY g.srno;
  SELECT w.id AS workstationid, w.name AS workstation, w.stageid FROM prodworkstation w WHERE w.isactive = 1 ORDER BY w.name;
  SELECT t.id AS teamid, t.name AS teamname FROM prodteam t WHERE t.isactive = 1 ORDER BY t.name;
  SELECT e.id AS engineerid, e.empname AS engineer FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
  SELECT s.id AS storeid, s.name AS store FROM db_mm.store s WHERE s.isactive = 1 ORDER BY s.name;
  SELECT c.id AS categoryid, c.name AS category FROM db_mm.itemcategory c WHERE c.isactive = 1 ORDER BY c.name;
  SELECT IFNULL(MAX(CAST(p.pcno AS UNSIGNED)), 0) + 1 AS nextpcno FROM pcnheader p WHERE p.coid <=> coid AND p.boid <=> boid;
END //

-- The PCN id, or a page of them (PCN number, item, lot LIKE search; textforcopypcnno: PCN numbers LIKE it, to copy from); then the total count.
CREATE PROCEDURE pr_getpcnlist(coid INT, boid INT, id INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                               textforcopypcnno VARCHAR(100))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.pcno, DATE_FORMAT(p.pcndate, '%Y-%m-%d') AS pcndate, p.planid, ph.planno, p.itemname, p.lotno, p.lotsize, p.statusid,
         p.engineerid, e.empname AS engineer, DATE_FORMAT(p.plannedstartdate, '%Y-%m-%d') AS plannedstartdate, DATE_FORMAT(p.plannedenddate, '%Y-%m-%d') AS plannedenddate,
         DATE_FORMAT(p.revtargetdate, '%Y-%m-%d') AS revtargetdate, p.plannedhrs, (SELECT COUNT(*) FROM pcnstation s WHERE s.pcnid = p.id) AS noofstages
    FROM pcnheader p LEFT JOIN planheader ph ON ph.planid = p.planid LEFT JOIN db_masters.employee e ON e.id = p.engineerid
   WHERE (IFNULL(id, 0) = 0 OR p.id = id) AND (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(boid, 0) = 0 OR p.boid = boid)
     AND (IFNULL(textforcopypcnno, '') = '' OR p.pcno LIKE CONCAT('%', textforcopypcnno, '%'))
     AND (IFNULL(search, '') = '' OR p.pcno LIKE CONCAT('%', search, '%') OR p.itemname LIKE CONCAT('%', search, '%') OR p.lotno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', p.itemname, LPAD(p.id, 10, '0')), NULL) DESC, IF(sort = 'itemname', p.itemname, LPAD(p.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The PCN, its stages (planning stations), its close dates per workstation.
CREATE PROCEDURE pr_getpcndata(coid INT, boid INT, fyid INT, id INT)
BEGIN
  SELECT p.id, p.statusid, p.pcno, DATE_FORMAT(p.pcndate, '%Y-%m-%d') AS pcndate, p.planid, ph.planno, p.itemname, p.lotno, p.lotsize, p.engineerid,
         e.empname AS engineer, DATE_FORMAT(p.originaltrgtdate, '%Y-%m-%d') AS originaltrgtdate, DATE_FORMAT(p.revtargetdate, '%Y-%m-%d') AS revtargetdate,
         p.drawingno, p.technicalspecs, p.remarks, DATE_FORMAT(p.plannedstartdate, '%Y-%m-%d') AS plannedstartdate,
         DATE_FORMAT(p.plannedenddate, '%Y-%m-%d') AS plannedenddate, DATE_FORMAT(p.actualstartdate, '%Y-%m-%d') AS actualstartdate,
         DATE_FORMAT(p.actualenddate, '%Y-%m-%d') AS actualenddate, p.plannedhrs, p.actualhrs, p.storeid, p.categoryid, p.coid, p.boid, p.fyid,
         p.createdby, p.createdon, p.modifiedby, p.modifiedon
    FROM pcnheader p LEFT JOIN planheader ph ON ph.planid = p.planid LEFT JOIN db_masters.employee e ON e.id = p.engineerid WHERE p.id = id;
  SELECT s.id, s.pcnid, s.stageid, IFNULL(s.stage, g.name) AS stage, s.workstationid, IFNULL(s.workstation, w.name) AS workstation, s.contribution,
         s.preferedteamid, t.name AS teamname, s.noofhelpers, s.loadhrs, s.loadmin, s.handlinghrs, s.costphrmhn, s.costphrlbr,
         DATE_FORMAT(s.availableon, '%Y-%m-%d') AS availableon, s.availableat, DATE_FORMAT(s.plandt, '%Y-%m-%d') AS plandt, s.planat, s.remarks, s.workdesc,
         s.workstationpriority
    FROM pcnstation s LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid LEFT JOIN prodteam t ON t.id = s.preferedteamid
   WHERE s.pcnid = id ORDER BY s.id;
  SELECT c.id, c.pcnid, c.contribution, c.wrkstnname, c.workstationid, DATE_FORMAT(c.planenddt, '%Y-%m-%d') AS planenddt, DATE_FORMAT(c.closeondt, '%Y-%m-%d') AS closeondt
    FROM pcnclosestation c WHERE c.pcnid = id ORDER BY c.id;
END //

-- Insert/Update/Delete a PCN with its stages and close rows; the stages' contributions may not pass 100.
CREATE PROCEDURE pr_saveproductionplansummary(statementtype VARCHAR(20), userid INT, planheader LONGTEXT, plandetail LONGTEXT, planclosedetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_ch AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.statusid, '') AS statusid, NULLIF(j.pcno, '') AS pcno, NULLIF(j.planid, '') AS planid, j.itemname, j.lotno,
           NULLIF(j.lotsize, '') AS lotsize, NULLIF(j.engineerid, '') AS engineerid, db_general.fn_todate(j.originaltrgtdate) AS originaltrgtdate,
           db_general.fn_todate(j.revtargetdate) AS revtargetdate, j.drawingno, j.technicalspecs, j.remarks, db_general.fn_todate(j.plannedstartdate) AS plannedstartdate,
           db_general.fn_todate(j.plannedenddate) AS plannedenddate, db_general.fn_todate(j.actualstartdate) AS actualstartdate,
           db_general.fn_todate(j.actualenddate) AS actualenddate, NULLIF(j.plannedhrs, '') AS plannedhrs, NULLIF(j.actualhrs, '') AS actualhrs,
           NULLIF(j.storeid, '') AS storeid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid,
           db_general.fn_todate(j.pcndate) AS pcndate, NULLIF(j.categoryid, '') AS categoryid
      FROM JSON_TABLE(planheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', statusid VARCHAR(20) PATH '$.statusid', pcno VARCHAR(50) PATH '$.pcno',
             planid VARCHAR(20) PATH '$.planid', itemname VARCHAR(500) PATH '$.itemname', lotno VARCHAR(50) PATH '$.lotno', lotsize VARCHAR(30) PATH '$.lotsize',
             engineerid VARCHAR(20) PATH '$.engineerid', originaltrgtdate VARCHAR(30) PATH '$.originaltrgtdate', revtargetdate VARCHAR(30) PATH '$.revtargetdate',
             drawingno VARCHAR(200) PATH '$.drawingno', technicalspecs VARCHAR(2000) PATH '$.technicalspecs', remarks VARCHAR(1000) PATH '$.remarks',
             plannedstartdate VARCHAR(30) PATH '$.plannedstartdate', plannedenddate VARCHAR(30) PATH '$.plannedenddate',
             actualstartdate VARCHAR(30) PATH '$.actualstartdate', actualenddate VARCHAR(30) PATH '$.actualenddate', plannedhrs VARCHAR(30) PATH '$.plannedhrs',
             actualhrs VARCHAR(30) PATH '$.actualhrs', storeid VARCHAR(20) PATH '$.storeid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             fyid VARCHAR(20) PATH '$.fyid', pcndate VARCHAR(30) PATH '$.pcndate', categoryid VARCHAR(20) PATH '$.categoryid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_cs AS
    SELECT NULLIF(j.stageid, '') AS stageid, j.stage, NULLIF(j.workstationid, '') AS workstationid, j.workstation, IFNULL(NULLIF(j.contribution, ''), 0) AS contribution,
           NULLIF(j.preferedteamid, '') AS preferedteamid, NULLIF(j.noofhelpers, '') AS noofhelpers, NULLIF(j.loadhrs, '') AS loadhrs, NULLIF(j.loadmin, '') AS loadmin,
           NULLIF(j.handlinghrs, '') AS handlinghrs, NULLIF(j.costphrmhn, '') AS costphrmhn, NULLIF(j.costphrlbr, '') AS costphrlbr,
           db_general.fn_todate(j.availableon) AS availableon, j.availableat, db_general.fn_todate(j.plandt) AS plandt, j.planat, j.remarks, j.workdesc
      FROM JSON_TABLE(plandetail, '$[*]' COLUMNS(stageid VARCHAR(20) PATH '$.stageid', stage VARCHAR(200) PATH '$.stage', workstationid VARCHAR(20) PATH '$.workstationid',
             workstation VARCHAR(200) PATH '$.workstation', contribution VARCHAR(20) PATH '$.contribution', preferedteamid VARCHAR(20) PATH '$.preferedteamid',
             noofhelpers VARCHAR(20) PATH '$.noofhelpers', loadhrs VARCHAR(20) PATH '$.loadhrs', loadmin VARCHAR(20) PATH '$.loadmin',
             handlinghrs VARCHAR(20) PATH '$.handlinghrs', costphrmhn VARCHAR(20) PATH '$.costphrmhn', costphrlbr VARCHAR(20) PATH '$.costphrlbr',
             availableon VARCHAR(30) PATH '$.availableon', availableat VARCHAR(20) PATH '$.availableat', plandt VARCHAR(30) PATH '$.plandt',
             planat VARCHAR(20) PATH '$.planat', remarks VARCHAR(1000) PATH '$.remarks', workdesc VARCHAR(1000) PATH '$.workdesc')) j;
  CREATE TEMPORARY TABLE tmp_cc AS
    SELECT NULLIF(j.contribution, '') AS contribution, j.wrkstnname, NULLIF(j.workstationid, '') AS workstationid, db_general.fn_todate(j.planenddt) AS planenddt,
           db_general.fn_todate(j.closeondt) AS closeondt
      FROM JSON_TABLE(planclosedetail, '$[*]' COLUMNS(contribution VARCHAR(20) PATH '$.contribution', wrkstnname VARCHAR(200) PATH '$.wrkstnname',
             workstationid VARCHAR(20) PATH '$.workstationid', planenddt VARCHAR(30) PATH '$.planenddt', closeondt VARCHAR(30) PATH '$.closeondt')) j;
  SELECT t.id INTO v_id FROM tmp_ch t;
  IF statementtype = 'Delete' THEN
    DELETE p FROM pcnheader p WHERE p.id = v_id AND NOT EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = v_id);
    IF ROW_COUNT() > 0 THEN
      DELETE s FROM pcnstation s WHERE s.pcnid = v_id;
      DELETE c FROM pcnclosestation c WHERE c.pcnid = v_id;
      SELECT v_id AS id, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS id, 'Nothing to delete (a PCN with progress cannot be deleted)' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_ch t WHERE t.planid IS NOT NULL) THEN
    SELECT 0 AS id, 'A PCN needs its plan' AS message;
  ELSEIF (SELECT SUM(s.contribution) FROM tmp_cs s) > 100 THEN
    SELECT 0 AS id, 'The stages'' contributions add up to more than 100' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO pcnheader (statusid, pcno, pcndate, planid, itemname, lotno, lotsize, engineerid, originaltrgtdate, revtargetdate, drawingno, technicalspecs,
                           remarks, plannedstartdate, plannedenddate, actualstartdate, actualenddate, plannedhrs, actualhrs, storeid, categoryid, coid, boid, fyid, createdby)
      SELECT t.statusid, IFNULL(t.pcno, (SELECT IFNULL(MAX(CAST(p.pcno AS UNSIGNED)), 0) + 1 FROM pcnheader p WHERE p.coid <=> t.coid AND p.boid <=> t.boid)),
             IFNULL(t.pcndate, CURDATE()), t.planid, t.itemname, t.lotno, t.lotsize, t.engineerid, t.originaltrgtdate, t.revtargetdate, t.drawingno, t.technicalspecs,
             t.remarks, t.plannedstartdate, t.plannedenddate, t.actualstartdate, t.actualenddate, t.plannedhrs, t.actualhrs, t.storeid, t.categoryid, t.coid, t.boid,
             t.fyid, userid FROM tmp_ch t;
    SET v_id = LAST_INSERT_ID();
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM pcnheader p WHERE p.id = v_id) THEN
    UPDATE pcnheader p JOIN tmp_ch t ON t.id = p.id
       SET p.statusid = t.statusid, p.pcno = IFNULL(t.pcno, p.pcno), p.pcndate = IFNULL(t.pcndate, p.pcndate), p.planid = t.planid, p.itemname = t.itemname,
           p.lotno = t.lotno, p.lotsize = t.lotsize, p.engineerid = t.engineerid, p.originaltrgtdate = t.originaltrgtdate, p.revtargetdate = t.revtargetdate,
           p.drawingno = t.drawingno, p.technicalspecs = t.technicalspecs, p.remarks = t.remarks, p.plannedstartdate = t.plannedstartdate,
           p.plannedenddate = t.plannedenddate, p.actualstartdate = t.actualstartdate, p.actualenddate = t.actualenddate, p.plannedhrs = t.plannedhrs,
           p.actualhrs = t.actualhrs, p.storeid = t.storeid, p.categoryid = t.categoryid, p.modifiedby = userid, p.modifiedon = NOW();
    DELETE s FROM pcnstation s WHERE s.pcnid = v_id;
    DELETE c FROM pcnclosestation c WHERE c.pcnid = v_id;
  ELSE
    SET v_id = 0;
  END IF;
  IF statementtype IN ('Insert', 'Update') AND v_id > 0 THEN
    INSERT INTO pcnstation (pcnid, stageid, stage, workstationid, workstation, contribution, preferedteamid, noofhelpers, loadhrs, loadmin, handlinghrs, costphrmhn,
                            costphrlbr, availableon, availableat, plandt, planat, remarks, workdesc)
      SELECT v_id, s.stageid, s.stage, s.workstationid, s.workstation, s.contribution, s.preferedteamid, s.noofhelpers, s.loadhrs, s.loadmin, s.handlinghrs,
             s.costphrmhn, s.costphrlbr, s.availableon, s.availableat, s.plandt, s.planat, s.remarks, s.workdesc FROM tmp_cs s;
    INSERT INTO pcnclosestation (pcnid, contribution, wrkstnname, workstationid, planenddt, closeondt)
      SELECT v_id, c.contribution, c.wrkstnname, c.workstationid, c.planenddt, c.closeondt FROM tmp_cc c;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  ELSEIF statementtype IN ('Insert', 'Update') THEN
    SELECT 0 AS id, 'Nothing to update' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ch;
  DROP TEMPORARY TABLE tmp_cs;
  DROP TEMPORARY TABLE tmp_cc;
END //

-- The PCN stages filtered by workstation, stage, team, plan number, engineer, lot, PCN number (0 = any), with the hours the teams worked on each
-- (wono: no work-order link is kept on a PCN, so it does not filter).
CREATE PROCEDURE pr_pcnReport(coid INT, boid INT, fyid INT, workstationid INT, stageid INT, teamid INT, planno INT, engineerid INT, lotno INT, pcnno INT, wono INT)
BEGIN
  SELECT p.id AS pcnid, p.pcno, ph.planno, p.itemname, p.lotno, p.lotsize, e.empname AS engineer, s.stageid, IFNULL(s.stage, g.name) AS stage,
         s.workstationid, IFNULL(s.workstation, w.name) AS workstation, s.preferedteamid AS teamid, t.name AS teamname, s.contribution, s.loadhrs,
         DATE_FORMAT(p.plannedstartdate, '%Y-%m-%d') AS plannedstartdate, DATE_FORMAT(p.plannedenddate, '%Y-%m-%d') AS plannedenddate,
         IFNULL((SELECT SUM(d.todayworkinghr + d.todayworkingmint / 60) FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1
                  WHERE d.pcnid = p.id AND d.stageid = s.stageid), 0) AS workedhrs,
         IF(EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = p.id AND d.stageid = s.stageid AND d.isclosed = 1), 'Closed', 'Open') AS stagestatus
    FROM pcnheader p JOIN pcnstation s ON s.pcnid = p.id LEFT JOIN planheader ph ON ph.planid = p.planid LEFT JOIN db_masters.employee e ON e.id = p.engineerid
    LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid LEFT JOIN prodteam t ON t.id = s.preferedteamid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(workstationid, 0) = 0 OR s.workstationid = workstationid)
     AND (IFNULL(stageid, 0) = 0 OR s.stageid = stageid) AND (IFNULL(teamid, 0) = 0 OR s.preferedteamid = teamid)
     AND (IFNULL(planno, 0) = 0 OR ph.planno = planno) AND (IFNULL(engineerid, 0) = 0 OR p.engineerid = engineerid)
     AND (IFNULL(lotno, 0) = 0 OR p.lotno = lotno) AND (IFNULL(pcnno, 0) = 0 OR p.pcno = pcnno)
   ORDER BY p.id, s.id;
END //

-- PCN reports: reportid 1 the day-wise team hours on PCN stages between the dates, 2 the stage progress of the PCNs (worked against load),
-- any other the PCNs planned to end between the dates; pcnid, wrkstnid and stageid filter (0 = any).
CREATE PROCEDURE pr_getpcncommonreportdata(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30), reportid INT, pcnid INT,
                                           wrkstnid INT, stageid INT)
BEGIN
  DECLARE v_from DATE DEFAULT IFNULL(db_general.fn_todate(fromdate), '1900-01-01');
  DECLARE v_to DATE DEFAULT IFNULL(db_general.fn_todate(todate), '2999-12-31');
  IF reportid = 1 THEN
    SELECT DATE_FORMAT(h.workingdate, '%Y-%m-%d') AS workingdate, t.name AS teamname, p.pcno, g.name AS stage, d.todayworkinghr, d.todayworkingmint, d.remarks
      FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1 LEFT JOIN prodteam t ON t.id = h.teamid
      LEFT JOIN pcnheader p ON p.id = d.pcnid LEFT JOIN prodstage g ON g.id = d.stageid
     WHERE h.workingdate BETWEEN v_from AND v_to AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(pcnid, 0) = 0 OR d.pcnid = pcnid)
       AND (IFNULL(stageid, 0) = 0 OR d.stageid = stageid)
       AND (IFNULL(wrkstnid, 0) = 0 OR EXISTS (SELECT 1 FROM pcnstation s WHERE s.pcnid = d.pcnid AND s.stageid = d.stageid AND s.workstationid = wrkstnid))
     ORDER BY h.workingdate, t.name;
  ELSEIF reportid = 2 THEN
    SELECT p.pcno, p.itemname, IFNULL(s.stage, g.name) AS stage, IFNULL(s.workstation, w.name) AS workstation, s.loadhrs,
           IFNULL((SELECT SUM(d.todayworkinghr + d.todayworkingmint / 60) FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1
                    WHERE d.pcnid = p.id AND d.stageid = s.stageid AND h.workingdate BETWEEN v_from AND v_to), 0) AS workedhrs
      FROM pcnheader p JOIN pcnstation s ON s.pcnid = p.id LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
     WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(pcnid, 0) = 0 OR p.id = pcnid) AND (IFNULL(stageid, 0) = 0 OR s.stageid = stageid)
       AND (IFNULL(wrkstnid, 0) = 0 OR s.workstationid = wrkstnid)
     ORDER BY p.id, s.id;
  ELSE
    SELECT p.id AS pcnid, p.pcno, p.itemname, p.lotno, DATE_FORMAT(p.plannedstartdate, '%Y-%m-%d') AS plannedstartdate,
           DATE_FORMAT(p.plannedenddate, '%Y-%m-%d') AS plannedenddate, DATE_FORMAT(p.actualenddate, '%Y-%m-%d') AS actualenddate
      FROM pcnheader p
     WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(pcnid, 0) = 0 OR p.id = pcnid) AND IFNULL(p.plannedenddate, p.pcndate) BETWEEN v_from AND v_to
       AND (IFNULL(stageid, 0) = 0 OR EXISTS (SELECT 1 FROM pcnstation s WHERE s.pcnid = p.id AND s.stageid = stageid))
       AND (IFNULL(wrkstnid, 0) = 0 OR EXISTS (SELECT 1 FROM pcnstation s WHERE s.pcnid = p.id AND s.workstationid = wrkstnid))
     ORDER BY p.plannedenddate;
  END IF;
END //

-- ---------- PCN templates ----------

-- A page of the templates (number, name, drawing LIKE search), then the total count.
CREATE PROCEDURE pr_getpcntemplatelist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.templateno, h.templatename, h.drawingno, h.itemid, i.itemname, (SELECT COUNT(*) FROM pcntemplate_dtl d WHERE d.templateid = h.id) AS noofstages,
         h.isactive, h.createdby, h.createdon
    FROM pcntemplate_hdr h LEFT JOIN db_mm.itemmaster i ON i.id = h.itemid
   WHERE h.isactive = 1 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.templateno LIKE CONCAT('%', search, '%') OR h.templatename LIKE CONCAT('%', search, '%') OR h.drawingno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'templatename', h.templatename, LPAD(h.id, 10, '0')), NULL) DESC, IF(sort = 'templatename', h.templatename, LPAD(h.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Look-ups of the template screen: stages, items, the next template number.
CREATE PROCEDURE pr_commonapipcntemplate(coid INT, boid INT, fyid INT)
BEGIN
  SELECT g.id AS stageid, g.name AS stagename, g.srno FROM prodstage g WHERE g.isactive = 1 ORDER BY g.srno;
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.drawingrefno FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  SELECT IFNULL(MAX(h.templateno), 0) + 1 AS nexttemplateno FROM pcntemplate_hdr h WHERE h.coid <=> coid AND h.boid <=> boid;
END //

-- Insert/Update/Delete a template with its stages (a name unique among active templates; contributions not over 100).
CREATE PROCEDURE pr_savepcntemplate(statementtype VARCHAR(20), userid INT, pcntemplateheader LONGTEXT, pcntemplatedetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_eh AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.templateno, '') AS templateno, TRIM(j.templatename) AS templatename, j.drawingno, NULLIF(j.itemid, '') AS itemid,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(pcntemplateheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', templateno VARCHAR(20) PATH '$.templateno', templatename VARCHAR(200) PATH '$.templatename',
             drawingno VARCHAR(200) PATH '$.drawingno', itemid VARCHAR(20) PATH '$.itemid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_ed AS
    SELECT NULLIF(j.stageid, '') AS stageid, NULLIF(j.srno, '') AS srno, j.stagename, IFNULL(NULLIF(j.contribution, ''), 0) AS contribution,
           NULLIF(j.loadhrs, '') AS loadhrs, NULLIF(j.loadmins, '') AS loadmins
      FROM JSON_TABLE(pcntemplatedetail, '$[*]' COLUMNS(stageid VARCHAR(20) PATH '$.stageid', srno VARCHAR(20) PATH '$.srno', stagename VARCHAR(200) PATH '$.stagename',
             contribution VARCHAR(20) PATH '$.contribution', loadhrs VARCHAR(20) PATH '$.loadhrs', loadmins VARCHAR(20) PATH '$.loadmins')) j;
  SELECT t.id INTO v_id FROM tmp_eh t;
  IF statementtype = 'Delete' THEN
    UPDATE pcntemplate_hdr h SET h.isactive = 0, h.deactivatedby = userid, h.deactivatedon = NOW() WHERE h.id = v_id AND h.isactive = 1;
    SELECT IF(ROW_COUNT() > 0, v_id, 0) AS id, IF(ROW_COUNT() > 0, 'Deleted successfully', 'Nothing to delete') AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_eh t WHERE IFNULL(t.templatename, '') <> '') THEN
    SELECT 0 AS id, 'Template name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_eh t JOIN pcntemplate_hdr h ON h.templatename = t.templatename AND h.isactive = 1 AND h.id <> IFNULL(t.id, 0)) THEN
    SELECT 0 AS id, 'A template of this name already exists' AS message;
  ELSEIF (SELECT SUM(d.contribution) FROM tmp_ed d) > 100 THEN
    SELECT 0 AS id, 'The stages'' contributions add up to more than 100' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO pcntemplate_hdr (templateno, templatename, drawingno, itemid, coid, boid, createdby)
      SELECT IFNULL(t.templateno, (SELECT IFNULL(MAX(h.templateno), 0) + 1 FROM pcntemplate_hdr h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)),
             t.templatename, t.drawingno, t.itemid, t.coid, t.boid, userid FROM tmp_eh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO pcntemplate_dtl (templateid, stageid, srno, stagename, contribution, loadhrs, loadmins)
      SELECT v_id, d.stageid, d.srno, d.stagename, d.contribution, d.loadhrs, d.loadmins FROM tmp_ed d;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM pcntemplate_hdr h WHERE h.id = v_id AND h.isactive = 1) THEN
    UPDATE pcntemplate_hdr h JOIN tmp_eh t ON t.id = h.id
       SET h.templateno = IFNULL(t.templateno, h.templateno), h.templatename = t.templatename, h.drawingno = t.drawingno, h.itemid = t.itemid,
           h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM pcntemplate_dtl d WHERE d.templateid = v_id;
    INSERT INTO pcntemplate_dtl (templateid, stageid, srno, stagename, contribution, loadhrs, loadmins)
      SELECT v_id, d.stageid, d.srno, d.stagename, d.contribution, d.loadhrs, d.loadmins FROM tmp_ed d;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_eh;
  DROP TEMPORARY TABLE tmp_ed;
END //

-- The template, then its stages.
CREATE PROCEDURE pr_pcntemplatedata(coid INT, boid INT, templateid INT)
BEGIN
  SELECT h.id, h.templateno, h.templatename, h.drawingno, h.itemid, i.itemname, h.coid, h.boid, h.isactive, h.createdby, h.createdon, h.modifiedby, h.modifiedon
    FROM pcntemplate_hdr h LEFT JOIN db_mm.itemmaster i ON i.id = h.itemid WHERE h.id = templateid;
  SELECT d.id, d.templateid, d.stageid, d.srno, IFNULL(d.stagename, g.name) AS stagename, d.contribution, d.loadhrs, d.loadmins
    FROM pcntemplate_dtl d LEFT JOIN prodstage g ON g.id = d.stageid WHERE d.templateid = templateid ORDER BY d.srno, d.id;
END //

-- ---------- dispatch BOMs ----------

-- A page of the dispatch BOMs (one row a BOM: machine, model, parts; machine, model or part LIKE search; id: that BOM), then the total count.
CREATE PROCEDURE pr_getdispatchteam_bom(coid INT, boid INT, PageNumber INT, PageSize INT, id INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS b.proddispatchid, MAX(b.machineid) AS machineid, MAX(m.MachineName) AS machinename, MAX(b.modelid) AS modelid, MAX(o.model) AS model,
         COUNT(*) AS noofparts, SUM(b.qty) AS totalqty, MAX(b.revisionno) AS revisionno, MAX(b.createdon) AS createdon
    FROM dispatchteam_bom b LEFT JOIN db_masters.mst_machine m ON m.id = b.machineid LEFT JOIN db_masters.model o ON o.id = b.modelid
   WHERE b.isactive = 1 AND (IFNULL(id, 0) = 0 OR b.proddispatchid = id) AND (IFNULL(coid, 0) = 0 OR b.coid = coid)
     AND (IFNULL(search, '') = '' OR m.MachineName LIKE CONCAT('%', search, '%') OR o.model LIKE CONCAT('%', search, '%')
          OR EXISTS (SELECT 1 FROM dispatchteam_bom x WHERE x.proddispatchid = b.proddispatchid AND x.isactive = 1
                      AND (x.partdescription LIKE CONCAT('%', search, '%') OR x.partno LIKE CONCAT('%', search, '%'))))
   GROUP BY b.proddispatchid
   ORDER BY IF(sortorder = 'asc', LPAD(b.proddispatchid, 10, '0'), NULL), LPAD(b.proddispatchid, 10, '0') DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Look-ups of the dispatch BOM screen: machines, models, departments, units.
CREATE PROCEDURE pr_commonapiproductionpacking_bom(coid INT, boid INT)
BEGIN
  SELECT m.id AS machineid, m.MachineName AS machinename FROM db_masters.mst_machine m WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) ORDER BY m.MachineName;
  SELECT o.id AS modelid, o.model FROM db_masters.model o ORDER BY o.model;
  SELECT d.id AS deptid, d.name AS department FROM db_masters.department d WHERE d.isactive = 1 ORDER BY d.name;
  SELECT u.id AS uomid, u.name AS uom FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT 1 AS stdnonstdid, 'Standard' AS stdnonstd UNION ALL SELECT 2, 'Non-standard';
END //

-- Insert a dispatch BOM (its rows get a new proddispatchid), Update (the rows of proddispatchid are replaced), Delete (deactivated).
CREATE PROCEDURE pr_savedispatchteam_bom(statementtype VARCHAR(20), userid INT, dispatchteam_bom LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_db AS
    SELECT NULLIF(j.machineid, '') AS machineid, NULLIF(j.modelid, '') AS modelid, j.partdescription, j.drawingno, NULLIF(j.deptid, '') AS deptid, j.partno,
           NULLIF(j.stdnonstdid, '') AS stdnonstdid, NULLIF(j.uomid, '') AS uomid, NULLIF(j.qty, '') AS qty, j.consignmentno, NULLIF(j.vehicaltypeid, '') AS vehicaltypeid,
           j.revisionno, db_general.fn_todate(j.revisiondate) AS revisiondate, j.revisionremarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid,
           NULLIF(j.proddispatchid, '') AS proddispatchid
      FROM JSON_TABLE(dispatchteam_bom, '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', modelid VARCHAR(20) PATH '$.modelid',
             partdescription VARCHAR(500) PATH '$.partdescription', drawingno VARCHAR(200) PATH '$.drawingno', deptid VARCHAR(20) PATH '$.deptid',
             partno VARCHAR(100) PATH '$.partno', stdnonstdid VARCHAR(20) PATH '$.stdnonstdid', uomid VARCHAR(20) PATH '$.uomid', qty VARCHAR(30) PATH '$.qty',
             consignmentno VARCHAR(100) PATH '$.consignmentno', vehicaltypeid VARCHAR(20) PATH '$.vehicaltypeid', revisionno VARCHAR(50) PATH '$.revisionno',
             revisiondate VARCHAR(30) PATH '$.revisiondate', revisionremarks VARCHAR(1000) PATH '$.revisionremarks', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid', proddispatchid VARCHAR(20) PATH '$.proddispatchid')) j;
  SELECT MAX(t.proddispatchid) INTO v_id FROM tmp_db t;
  IF statementtype = 'Delete' THEN
    UPDATE dispatchteam_bom b SET b.isactive = 0 WHERE b.proddispatchid = v_id AND b.isactive = 1;
    SELECT IF(ROW_COUNT() > 0, v_id, 0) AS id, IF(ROW_COUNT() > 0, 'Deleted successfully', 'Nothing to delete') AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_db) OR EXISTS (SELECT 1 FROM tmp_db t WHERE t.machineid IS NULL OR IFNULL(t.partdescription, '') = '' OR IFNULL(t.qty, 0) <= 0) THEN
    SELECT 0 AS id, 'Every part needs a machine, a description and a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' OR (statementtype = 'Update' AND EXISTS (SELECT 1 FROM dispatchteam_bom b WHERE b.proddispatchid = v_id AND b.isactive = 1)) THEN
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(MAX(b.proddispatchid), 0) + 1 INTO v_id FROM dispatchteam_bom b;
    ELSE
      DELETE b FROM dispatchteam_bom b WHERE b.proddispatchid = v_id;
    END IF;
    INSERT INTO dispatchteam_bom (proddispatchid, machineid, modelid, partdescription, drawingno, deptid, partno, stdnonstdid, uomid, qty, consignmentno,
                                  vehicaltypeid, revisionno, revisiondate, revisionremarks, coid, boid, createdby)
      SELECT v_id, t.machineid, t.modelid, t.partdescription, t.drawingno, t.deptid, t.partno, t.stdnonstdid, t.uomid, t.qty, t.consignmentno, t.vehicaltypeid,
             t.revisionno, t.revisiondate, t.revisionremarks, t.coid, t.boid, userid FROM tmp_db t;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_db;
END //

-- The parts of dispatch BOM productionbomid.
CREATE PROCEDURE pr_getdispatchbomdata(coid INT, boid INT, productionbomid VARCHAR(20))
BEGIN
  SELECT b.id, b.proddispatchid, b.machineid, m.MachineName AS machinename, b.modelid, o.model, b.partdescription, b.drawingno, b.deptid, d.name AS department,
         b.partno, b.stdnonstdid, b.uomid, u.name AS uom, b.qty, b.consignmentno, b.vehicaltypeid, b.revisionno, DATE_FORMAT(b.revisiondate, '%Y-%m-%d') AS revisiondate,
         b.revisionremarks, b.coid, b.boid, b.isactive
    FROM dispatchteam_bom b LEFT JOIN db_masters.mst_machine m ON m.id = b.machineid LEFT JOIN db_masters.model o ON o.id = b.modelid
    LEFT JOIN db_masters.department d ON d.id = b.deptid LEFT JOIN db_masters.uom u ON u.id = b.uomid
   WHERE b.proddispatchid = productionbomid AND b.isactive = 1 ORDER BY b.id;
END //

-- ---------- nesting ----------

-- The nesting id, or a page of them (nesting, plan, PCN, lot or machine LIKE search); then the total count.
CREATE PROCEDURE pr_getnestinglist(coid INT, boid INT, PageNumber INT, PageSize INT, id INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.nestingid, h.nestingno, h.planno, h.machine, h.pcnno, h.lotno, h.lotsize, DATE_FORMAT(h.closedon, '%Y-%m-%d') AS closedon,
         (SELECT COUNT(*) FROM nesting_dtl d WHERE d.nestingid = h.nestingid) AS noofsheets,
         (SELECT SUM(d.totalwt) FROM nesting_dtl d WHERE d.nestingid = h.nestingid) AS totalwt,
         (SELECT SUM(d.scrapwt) FROM nesting_dtl d WHERE d.nestingid = h.nestingid) AS scrapwt, h.createdby, h.createdon
    FROM nesting_hdr h
   WHERE (IFNULL(id, 0) = 0 OR h.nestingid = id) AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.nestingno LIKE CONCAT('%', search, '%') OR h.planno LIKE CONCAT('%', search, '%') OR h.pcnno LIKE CONCAT('%', search, '%')
          OR h.lotno LIKE CONCAT('%', search, '%') OR h.machine LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', LPAD(h.nestingid, 10, '0'), NULL), LPAD(h.nestingid, 10, '0') DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Look-ups of the nesting screen: plans, PCNs, machines, employees (who prepare), the next nesting number.
CREATE PROCEDURE pr_commonapinesting(coid INT, boid INT)
BEGIN
  SELECT h.planid, h.planno, h.lotno, h.lotsize FROM planheader h WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) ORDER BY h.planid DESC;
  SELECT p.id AS pcnid, p.pcno, p.planid, p.lotno, p.lotsize FROM pcnheader p WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.id DESC;
  SELECT m.id AS machineid, m.MachineName AS machinename FROM db_masters.mst_machine m WHERE (IFNULL(coid, 0) = 0 OR m.coid = coid) ORDER BY m.MachineName;
  SELECT e.id AS employeeid, e.empname FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
  SELECT IFNULL(MAX(h.nestingno), 0) + 1 AS nextnestingno FROM nesting_hdr h WHERE h.coid <=> coid AND h.boid <=> boid;
END //

-- Insert/Update/Delete a nesting with its sheets; a sheet's scrap may not pass its weight.
CREATE PROCEDURE pr_savenesting(statementtype VARCHAR(20), userid INT, nesting_header LONGTEXT, nesting_detail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_nh AS
    SELECT NULLIF(j.nestingid, '') AS nestingid, NULLIF(j.nestingno, '') AS nestingno, j.planno, j.machine, j.pcnno, j.lotno, NULLIF(j.lotsize, '') AS lotsize,
           db_general.fn_todate(j.closedon) AS closedon, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(nesting_header, '$[*]' COLUMNS(nestingid VARCHAR(20) PATH '$.nestingid', nestingno VARCHAR(20) PATH '$.nestingno', planno VARCHAR(50) PATH '$.planno',
             machine VARCHAR(200) PATH '$.machine', pcnno VARCHAR(50) PATH '$.pcnno', lotno VARCHAR(50) PATH '$.lotno', lotsize VARCHAR(30) PATH '$.lotsize',
             closedon VARCHAR(30) PATH '$.closedon', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_nd AS
    SELECT NULLIF(j.preparedby, '') AS preparedby, db_general.fn_todate(j.actulcuttingdate) AS actulcuttingdate, NULLIF(j.length, '') AS length,
           NULLIF(j.width, '') AS width, NULLIF(j.thikness, '') AS thikness, NULLIF(j.qtyrecd, '') AS qtyrecd, NULLIF(j.materialdensityid, '') AS materialdensityid,
           NULLIF(j.totalwt, '') AS totalwt, NULLIF(j.scrapwt, '') AS scrapwt, NULLIF(j.efficiencey, '') AS efficiencey, j.remarks
      FROM JSON_TABLE(nesting_detail, '$[*]' COLUMNS(preparedby VARCHAR(20) PATH '$.preparedby', actulcuttingdate VARCHAR(30) PATH '$.actulcuttingdate',
             length VARCHAR(30) PATH '$.length', width VARCHAR(30) PATH '$.width', thikness VARCHAR(30) PATH '$.thikness', qtyrecd VARCHAR(30) PATH '$.qtyrecd',
             materialdensityid VARCHAR(20) PATH '$.materialdensityid', totalwt VARCHAR(30) PATH '$.totalwt', scrapwt VARCHAR(30) PATH '$.scrapwt',
             efficiencey VARCHAR(30) PATH '$.efficiencey', remarks VARCHAR(1000) PATH '$.remarks')) j;
  SELECT t.nestingid INTO v_id FROM tmp_nh t;
  IF statementtype = 'Delete' THEN
    DELETE h FROM nesting_hdr h WHERE h.nestingid = v_id;
    IF ROW_COUNT() > 0 THEN
      DELETE d FROM nesting_dtl d WHERE d.nestingid = v_id;
      SELECT v_id AS id, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS id, 'Nothing to delete' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_nh t WHERE IFNULL(t.pcnno, '') <> '' OR IFNULL(t.planno, '') <> '') THEN
    SELECT 0 AS id, 'A nesting needs its plan or PCN' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_nd d WHERE IFNULL(d.scrapwt, 0) + 0 > IFNULL(d.totalwt, 0) + 0) THEN
    SELECT 0 AS id, 'A sheet''s scrap weight cannot pass its total weight' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO nesting_hdr (nestingno, planno, machine, pcnno, lotno, lotsize, closedon, coid, boid, createdby)
      SELECT IFNULL(t.nestingno, (SELECT IFNULL(MAX(h.nestingno), 0) + 1 FROM nesting_hdr h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)),
             t.planno, t.machine, t.pcnno, t.lotno, t.lotsize, t.closedon, t.coid, t.boid, userid FROM tmp_nh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO nesting_dtl (nestingid, preparedby, actulcuttingdate, length, width, thikness, qtyrecd, materialdensityid, totalwt, scrapwt, efficiencey, remarks, coid, boid)
      SELECT v_id, d.preparedby, d.actulcuttingdate, d.length, d.width, d.thikness, d.qtyrecd, d.materialdensityid, d.totalwt, d.scrapwt,
             IFNULL(d.efficiencey, IF(d.totalwt > 0, ROUND((d.totalwt - IFNULL(d.scrapwt, 0)) * 100 / d.totalwt, 2), NULL)), d.remarks, t.coid, t.boid
        FROM tmp_nd d JOIN tmp_nh t;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM nesting_hdr h WHERE h.nestingid = v_id) THEN
    UPDATE nesting_hdr h JOIN tmp_nh t ON t.nestingid = h.nestingid
       SET h.nestingno = IFNULL(t.nestingno, h.nestingno), h.planno = t.planno, h.machine = t.machine, h.pcnno = t.pcnno, h.lotno = t.lotno, h.lotsize = t.lotsize,
           h.closedon = t.closedon, h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM nesting_dtl d WHERE d.nestingid = v_id;
    INSERT INTO nesting_dtl (nestingid, preparedby, actulcuttingdate, length, width, thikness, qtyrecd, materialdensityid, totalwt, scrapwt, efficiencey, remarks, coid, boid)
      SELECT v_id, d.preparedby, d.actulcuttingdate, d.length, d.width, d.thikness, d.qtyrecd, d.materialdensityid, d.totalwt, d.scrapwt,
             IFNULL(d.efficiencey, IF(d.totalwt > 0, ROUND((d.totalwt - IFNULL(d.scrapwt, 0)) * 100 / d.totalwt, 2), NULL)), d.remarks, t.coid, t.boid
        FROM tmp_nd d JOIN tmp_nh t;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_nh;
  DROP TEMPORARY TABLE tmp_nd;
END //

-- The nesting, then its sheets.
CREATE PROCEDURE pr_getnestingdata(coid INT, boid INT, fyid INT, nestingid VARCHAR(20))
BEGIN
  SELECT h.nestingid, h.nestingno, h.planno, h.machine, h.pcnno, h.lotno, h.lotsize, DATE_FORMAT(h.closedon, '%Y-%m-%d') AS closedon, h.coid, h.boid,
         h.createdby, h.createdon, h.modifiedby, h.modifiedon
    FROM nesting_hdr h WHERE h.nestingid = nestingid;
  SELECT d.id, d.nestingid, d.preparedby, e.empname AS preparedbyname, DATE_FORMAT(d.actulcuttingdate, '%Y-%m-%d') AS actulcuttingdate, d.length, d.width,
         d.thikness, d.qtyrecd, d.materialdensityid, d.totalwt, d.scrapwt, d.efficiencey, d.remarks
    FROM nesting_dtl d LEFT JOIN db_masters.employee e ON e.id = d.preparedby WHERE d.nestingid = nestingid ORDER BY d.id;
END //

-- ---------- PCN job order notes (JON) and job orders ----------

-- The departments checked for a PCN's JONs of a type: the rows given replace those of their PCN and type.
CREATE PROCEDURE pr_savepcnjondept(statementtype VARCHAR(20), userid INT, jondetail LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_jd AS
    SELECT NULLIF(j.pcnid, '') AS pcnid, j.jontype, NULLIF(j.deptid, '') AS deptid, IF(j.ischecked IN ('1', 'true', 'True'), 1, 0) AS ischecked
      FROM JSON_TABLE(jondetail, '$[*]' COLUMNS(pcnid VARCHAR(20) PATH '$.pcnid', jontype VARCHAR(20) PATH '$.jontype', deptid VARCHAR(20) PATH '$.deptid',
             ischecked VARCHAR(10) PATH '$.ischecked')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_jd) OR EXISTS (SELECT 1 FROM tmp_jd t WHERE t.pcnid IS NULL OR t.deptid IS NULL) THEN
    SELECT 0 AS id, 'Every row needs a PCN and a department' AS message;
  ELSE
    DELETE d FROM pcnjondept d WHERE EXISTS (SELECT 1 FROM tmp_jd t WHERE t.pcnid = d.pcnid AND t.jontype <=> d.jontype);
    INSERT INTO pcnjondept (pcnid, jontype, deptid, ischecked) SELECT t.pcnid, t.jontype, t.deptid, t.ischecked FROM tmp_jd t;
    SELECT (SELECT MIN(CAST(t.pcnid AS SIGNED)) FROM tmp_jd t) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_jd;
END //

-- Every department with whether it is checked for the PCN's JONs of the type.
CREATE PROCEDURE pr_getjondeptdata(pcnid INT, jontype VARCHAR(20))
BEGIN
  SELECT d.id AS deptid, d.name AS department, IFNULL(j.ischecked, 0) AS ischecked, pcnid AS pcnid, jontype AS jontype
    FROM db_masters.department d LEFT JOIN pcnjondept j ON j.deptid = d.id AND j.pcnid = pcnid AND j.jontype <=> jontype
   WHERE d.isactive = 1 ORDER BY d.name;
END //

-- Insert/Update/Delete a PCN's JON with its items.
CREATE PROCEDURE pr_savepcnjon(statementtype VARCHAR(20), userid INT, jonheader LONGTEXT, jondetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_oh AS
    SELECT NULLIF(j.jonid, '') AS jonid, NULLIF(j.jonno, '') AS jonno, db_general.fn_todate(j.jondate) AS jondate, NULLIF(j.pcnid, '') AS pcnid, j.pcnno,
           db_general.fn_todate(j.pcndate) AS pcndate, NULLIF(j.fromdeptid, '') AS fromdeptid, NULLIF(j.todeptid, '') AS todeptid, NULLIF(j.machineid, '') AS machineid,
           j.splinstructions, NULLIF(j.jondoneby, '') AS jondoneby, NULLIF(j.statusid, '') AS statusid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(jonheader, '$[*]' COLUMNS(jonid VARCHAR(20) PATH '$.jonid', jonno VARCHAR(20) PATH '$.jonno', jondate VARCHAR(30) PATH '$.jondate',
             pcnid VARCHAR(20) PATH '$.pcnid', pcnno VARCHAR(50) PATH '$.pcnno', pcndate VARCHAR(30) PATH '$.pcndate', fromdeptid VARCHAR(20) PATH '$.fromdeptid',
             todeptid VARCHAR(20) PATH '$.todeptid', machineid VARCHAR(20) PATH '$.machineid', splinstructions VARCHAR(1000) PATH '$.splinstructions',
             jondoneby VARCHAR(20) PATH '$.jondoneby', statusid VARCHAR(20) PATH '$.statusid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_od AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.qty, '') AS qty, j.drawingfileref, j.remarks
      FROM JSON_TABLE(jondetail, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', qty VARCHAR(30) PATH '$.qty', drawingfileref VARCHAR(500) PATH '$.drawingfileref',
             remarks VARCHAR(1000) PATH '$.remarks')) j;
  SELECT t.jonid INTO v_id FROM tmp_oh t;
  IF statementtype = 'Delete' THEN
    DELETE h FROM pcnjon_hdr h WHERE h.jonid = v_id;
    IF ROW_COUNT() > 0 THEN
      DELETE d FROM pcnjon_dtl d WHERE d.jonid = v_id;
      SELECT v_id AS id, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS id, 'Nothing to delete' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_oh t WHERE t.pcnid IS NOT NULL AND t.todeptid IS NOT NULL) THEN
    SELECT 0 AS id, 'A JON needs its PCN and the department it goes to' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_od d WHERE d.itemid IS NULL OR IFNULL(d.qty, 0) <= 0) THEN
    SELECT 0 AS id, 'Every item needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO pcnjon_hdr (jonno, jondate, pcnid, pcnno, pcndate, fromdeptid, todeptid, machineid, splinstructions, jondoneby, statusid, coid, boid, createdby)
      SELECT IFNULL(t.jonno, (SELECT IFNULL(MAX(h.jonno), 0) + 1 FROM pcnjon_hdr h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)), IFNULL(t.jondate, CURDATE()),
             t.pcnid, t.pcnno, t.pcndate, t.fromdeptid, t.todeptid, t.machineid, t.splinstructions, t.jondoneby, t.statusid, t.coid, t.boid, userid FROM tmp_oh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO pcnjon_dtl (jonid, itemid, qty, drawingfileref, remarks) SELECT v_id, d.itemid, d.qty, d.drawingfileref, d.remarks FROM tmp_od d;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM pcnjon_hdr h WHERE h.jonid = v_id) THEN
    UPDATE pcnjon_hdr h JOIN tmp_oh t ON t.jonid = h.jonid
       SET h.jondate = IFNULL(t.jondate, h.jondate), h.pcnid = t.pcnid, h.pcnno = t.pcnno, h.pcndate = t.pcndate, h.fromdeptid = t.fromdeptid, h.todeptid = t.todeptid,
           h.machineid = t.machineid, h.splinstructions = t.splinstructions, h.jondoneby = t.jondoneby, h.statusid = t.statusid, h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM pcnjon_dtl d WHERE d.jonid = v_id;
    INSERT INTO pcnjon_dtl (jonid, itemid, qty, drawingfileref, remarks) SELECT v_id, d.itemid, d.qty, d.drawingfileref, d.remarks FROM tmp_od d;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_oh;
  DROP TEMPORARY TABLE tmp_od;
END //

-- The JONs of PCN pcnid (jonid 0) or JON jonid, then the items of those JONs.
CREATE PROCEDURE pr_getjondata(pcnid INT, jonid INT)
BEGIN
  SELECT h.jonid, h.jonno, DATE_FORMAT(h.jondate, '%Y-%m-%d') AS jondate, h.pcnid, h.pcnno, DATE_FORMAT(h.pcndate, '%Y-%m-%d') AS pcndate, h.fromdeptid,
         f.name AS fromdept, h.todeptid, t.name AS todept, h.machineid, h.splinstructions, h.jondoneby, h.statusid, h.coid, h.boid, h.createdby, h.createdon
    FROM pcnjon_hdr h LEFT JOIN db_masters.department f ON f.id = h.fromdeptid LEFT JOIN db_masters.department t ON t.id = h.todeptid
   WHERE (IFNULL(jonid, 0) = 0 AND h.pcnid = pcnid) OR h.jonid = jonid ORDER BY h.jonid;
  SELECT d.id, d.jonid, d.itemid, i.itemcode, i.itemname, d.qty, d.drawingfileref, d.remarks
    FROM pcnjon_dtl d JOIN pcnjon_hdr h ON h.jonid = d.jonid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE (IFNULL(jonid, 0) = 0 AND h.pcnid = pcnid) OR h.jonid = jonid ORDER BY d.id;
END //

-- Insert/Update/Delete a job order from one department to another (status O open, C when it comes back, recdbackdate given) with its items.
CREATE PROCEDURE pr_savepcnjoborder(statementtype VARCHAR(20), userid INT, pcnjoborderheader LONGTEXT, pcnjoborderdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_jh AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.refid, '') AS refid, NULLIF(j.jonno, '') AS jonno, db_general.fn_todate(j.jondate) AS jondate,
           db_general.fn_todate(j.refdate) AS refdate, j.refno, NULLIF(j.fromdept, '') AS fromdept, NULLIF(j.todept, '') AS todept, j.otherrefno, j.machine,
           j.splinstruction, j.jobdoneby, NULLIF(j.status, '') AS status, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid,
           db_general.fn_todate(j.recdbackdate) AS recdbackdate
      FROM JSON_TABLE(pcnjoborderheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', refid VARCHAR(20) PATH '$.refid', jonno VARCHAR(20) PATH '$.jonno',
             jondate VARCHAR(30) PATH '$.jondate', refdate VARCHAR(30) PATH '$.refdate', refno VARCHAR(100) PATH '$.refno', fromdept VARCHAR(20) PATH '$.fromdept',
             todept VARCHAR(20) PATH '$.todept', otherrefno VARCHAR(100) PATH '$.otherrefno', machine VARCHAR(200) PATH '$.machine',
             splinstruction VARCHAR(1000) PATH '$.splinstruction', jobdoneby VARCHAR(200) PATH '$.jobdoneby', status VARCHAR(10) PATH '$.status',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid', recdbackdate VARCHAR(30) PATH '$.recdbackdate')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_jl AS
    SELECT NULLIF(j.itemid, '') AS itemid, NULLIF(j.qty, '') AS qty, j.drawingfileref, j.remarks
      FROM JSON_TABLE(pcnjoborderdetail, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', qty VARCHAR(30) PATH '$.qty', drawingfileref VARCHAR(500) PATH '$.drawingfileref',
             remarks VARCHAR(1000) PATH '$.remarks')) j;
  SELECT t.id INTO v_id FROM tmp_jh t;
  IF statementtype = 'Delete' THEN
    DELETE h FROM pcnjoborder_hdr h WHERE h.id = v_id;
    IF ROW_COUNT() > 0 THEN
      DELETE d FROM pcnjoborder_dtl d WHERE d.jonid = v_id;
      SELECT v_id AS id, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS id, 'Nothing to delete' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_jh t WHERE t.fromdept IS NOT NULL AND t.todept IS NOT NULL) THEN
    SELECT 0 AS id, 'A job order needs the departments it goes from and to' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_jh t WHERE t.fromdept = t.todept) THEN
    SELECT 0 AS id, 'A job order cannot go to the department it comes from' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO pcnjoborder_hdr (refid, jonno, jondate, refdate, refno, fromdept, todept, otherrefno, machine, splinstruction, jobdoneby, status, recdbackdate,
                                 coid, boid, fyid, createdby)
      SELECT t.refid, IFNULL(t.jonno, (SELECT IFNULL(MAX(h.jonno), 0) + 1 FROM pcnjoborder_hdr h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)),
             IFNULL(t.jondate, CURDATE()), t.refdate, t.refno, t.fromdept, t.todept, t.otherrefno, t.machine, t.splinstruction, t.jobdoneby,
             IF(t.recdbackdate IS NULL, IFNULL(t.status, 'O'), 'C'), t.recdbackdate, t.coid, t.boid, t.fyid, userid FROM tmp_jh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO pcnjoborder_dtl (jonid, itemid, qty, drawingfileref, remarks) SELECT v_id, d.itemid, d.qty, d.drawingfileref, d.remarks FROM tmp_jl d;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM pcnjoborder_hdr h WHERE h.id = v_id) THEN
    UPDATE pcnjoborder_hdr h JOIN tmp_jh t ON t.id = h.id
       SET h.refid = t.refid, h.jondate = IFNULL(t.jondate, h.jondate), h.refdate = t.refdate, h.refno = t.refno, h.fromdept = t.fromdept, h.todept = t.todept,
           h.otherrefno = t.otherrefno, h.machine = t.machine, h.splinstruction = t.splinstruction, h.jobdoneby = t.jobdoneby,
           h.status = IF(t.recdbackdate IS NULL, IFNULL(t.status, h.status), 'C'), h.recdbackdate = t.recdbackdate, h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM pcnjoborder_dtl d WHERE d.jonid = v_id;
    INSERT INTO pcnjoborder_dtl (jonid, itemid, qty, drawingfileref, remarks) SELECT v_id, d.itemid, d.qty, d.drawingfileref, d.remarks FROM tmp_jl d;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_jh;
  DROP TEMPORARY TABLE tmp_jl;
END //

-- Job order pcnid (the caller's name for the job order's id), then its items.
CREATE PROCEDURE pr_getprodjoborderdata(coid INT, boid INT, pcnid INT)
BEGIN
  SELECT h.id, h.refid, h.jonno, DATE_FORMAT(h.jondate, '%Y-%m-%d') AS jondate, DATE_FORMAT(h.refdate, '%Y-%m-%d') AS refdate, h.refno, h.fromdept,
         f.name AS fromdeptname, h.todept, t.name AS todeptname, h.otherrefno, h.machine, h.splinstruction, h.jobdoneby, h.status, h.coid, h.boid, h.fyid,
         h.createdby, h.createdon, h.modifiedby, h.modifiedon, DATE_FORMAT(h.recdbackdate, '%Y-%m-%d') AS recdbackdate
    FROM pcnjoborder_hdr h LEFT JOIN db_masters.department f ON f.id = h.fromdept LEFT JOIN db_masters.department t ON t.id = h.todept WHERE h.id = pcnid;
  SELECT d.id, d.jonid, d.itemid, i.itemcode, i.itemname, d.qty, d.drawingfileref, d.remarks
    FROM pcnjoborder_dtl d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.jonid = pcnid ORDER BY d.id;
END //

-- A page of the job orders (number, reference or machine LIKE search; status; from/to department), then the total count.
CREATE PROCEDURE pr_getjoborderlist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), status CHAR(10),
                                    fromdept INT, todept INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.jonno, DATE_FORMAT(h.jondate, '%Y-%m-%d') AS jondate, h.refid, h.refno, h.fromdept, f.name AS fromdeptname, h.todept,
         t.name AS todeptname, h.machine, h.status, DATE_FORMAT(h.recdbackdate, '%Y-%m-%d') AS recdbackdate,
         (SELECT COUNT(*) FROM pcnjoborder_dtl d WHERE d.jonid = h.id) AS noofitems
    FROM pcnjoborder_hdr h LEFT JOIN db_masters.department f ON f.id = h.fromdept LEFT JOIN db_masters.department t ON t.id = h.todept
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(TRIM(status), '') = '' OR h.status = TRIM(status))
     AND (IFNULL(fromdept, 0) = 0 OR h.fromdept = fromdept) AND (IFNULL(todept, 0) = 0 OR h.todept = todept)
     AND (IFNULL(search, '') = '' OR h.jonno LIKE CONCAT('%', search, '%') OR h.refno LIKE CONCAT('%', search, '%') OR h.machine LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', LPAD(h.id, 10, '0'), NULL), LPAD(h.id, 10, '0') DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- ---------- workstation priority and availability ----------

-- The PCN stages planned on workstations (stageid, workstationid: 0 = any) in priority order.
CREATE PROCEDURE pr_getpcnworkstationpriority_list(coid INT, boid INT, stageid INT, workstationid INT)
BEGIN
  SELECT s.id, s.pcnid, p.pcno, p.itemname, p.lotno, s.stageid, IFNULL(s.stage, g.name) AS stage, s.workstationid, IFNULL(s.workstation, w.name) AS workstation,
         s.workstationpriority, s.loadhrs, DATE_FORMAT(s.availableon, '%Y-%m-%d') AS availableon, s.availableat,
         DATE_FORMAT(s.plannedstartdate, '%Y-%m-%d') AS plannedstartdate, DATE_FORMAT(s.plannedenddate, '%Y-%m-%d') AS plannedenddate
    FROM pcnstation s JOIN pcnheader p ON p.id = s.pcnid LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
   WHERE (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(stageid, 0) = 0 OR s.stageid = stageid) AND (IFNULL(workstationid, 0) = 0 OR s.workstationid = workstationid)
     AND NOT EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = s.pcnid AND d.stageid = s.stageid AND d.isclosed = 1)
   ORDER BY s.workstationid, IFNULL(s.workstationpriority, 2147483647), s.id;
END //

-- Each workstation (of the stage, or workstnid) with its open load and the day it is next free: the day after the last planned end of its open
-- PCN stages, today when it has none.
CREATE PROCEDURE pr_workstation_availability(coid INT, boid INT, stageid INT, workstnid INT)
BEGIN
  SELECT w.id AS workstationid, w.name AS workstation, w.stageid, COUNT(s.id) AS openstages, IFNULL(SUM(s.loadhrs), 0) AS openloadhrs,
         DATE_FORMAT(GREATEST(CURDATE(), IFNULL(MAX(IFNULL(s.plannedenddate, s.plandt)) + INTERVAL 1 DAY, CURDATE())), '%Y-%m-%d') AS nextavailableon
    FROM prodworkstation w
    LEFT JOIN pcnstation s ON s.workstationid = w.id
         AND NOT EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = s.pcnid AND d.stageid = s.stageid AND d.isclosed = 1)
   WHERE w.isactive = 1 AND (IFNULL(stageid, 0) = 0 OR w.stageid = stageid) AND (IFNULL(workstnid, 0) = 0 OR w.id = workstnid)
   GROUP BY w.id, w.name, w.stageid ORDER BY w.name;
END //

-- The open PCN stages of workstation workstnid in priority order, each with the day it can start: after the planned ends of those before it.
CREATE PROCEDURE `pr_priority-wise-workstation_availability`(coid INT, boid INT, workstnid INT)
BEGIN
  SELECT x.*, DATE_FORMAT(GREATEST(CURDATE(), IFNULL(MAX(x.plannedend) OVER (ORDER BY x.prio, x.id ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) + INTERVAL 1 DAY,
         CURDATE())), '%Y-%m-%d') AS availablefrom
    FROM (SELECT s.id, s.pcnid, p.pcno, s.stageid, IFNULL(s.stage, g.name) AS stage, s.workstationid, IFNULL(s.workstation, w.name) AS workstation,
                 s.workstationpriority, IFNULL(s.workstationpriority, 2147483647) AS prio, s.loadhrs, IFNULL(s.plannedenddate, s.plandt) AS plannedend
            FROM pcnstation s JOIN pcnheader p ON p.id = s.pcnid LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
           WHERE s.workstationid = workstnid AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
             AND NOT EXISTS (SELECT 1 FROM teamprogress_dtl d WHERE d.pcnid = s.pcnid AND d.stageid = s.stageid AND d.isclosed = 1)) x
   ORDER BY x.prio, x.id;
END //

-- Sets the priority, availability and planned dates of the PCN stages given (by PCN and stage).
CREATE PROCEDURE pr_savewrkstnpriority(wrkstnpriority LONGTEXT)
BEGIN
  UPDATE pcnstation s JOIN JSON_TABLE(wrkstnpriority, '$[*]' COLUMNS(pcnid VARCHAR(20) PATH '$.pcnid', stageid VARCHAR(20) PATH '$.stageid',
           workstationpriority VARCHAR(20) PATH '$.workstationpriority', availableon VARCHAR(30) PATH '$.availableon', availableat VARCHAR(20) PATH '$.availableat',
           plannedstartdate VARCHAR(30) PATH '$.plannedstartdate', plannedenddate VARCHAR(30) PATH '$.plannedenddate')) j
         ON s.pcnid = NULLIF(j.pcnid, '') AND s.stageid = NULLIF(j.stageid, '')
     SET s.workstationpriority = NULLIF(j.workstationpriority, ''), s.availableon = IFNULL(db_general.fn_todate(j.availableon), s.availableon),
         s.availableat = IFNULL(NULLIF(j.availableat, ''), s.availableat), s.plannedstartdate = db_general.fn_todate(j.plannedstartdate),
         s.plannedenddate = db_general.fn_todate(j.plannedenddate);
  IF ROW_COUNT() > 0 THEN
    SELECT ROW_COUNT() AS id, 'Priority saved' AS message;
  ELSE
    SELECT 0 AS id, 'No PCN stage matched the rows given' AS message;
  END IF;
END //

-- ---------- monthly production reports (from the teams' daily progress) ----------

-- Team-wise (teamid 0: every team): each day's hours, then each team's totals over the dates.
CREATE PROCEDURE pr_getmonthlyproductionreportdata(coid INT, boid INT, fromdate DATE, todate DATE, teamid INT)
BEGIN
  SELECT h.teamid, t.name AS teamname, DATE_FORMAT(h.workingdate, '%Y-%m-%d') AS workingdate, h.workinghr + h.workingmint / 60 AS workinghrs,
         IFNULL(h.overtimehr, 0) + IFNULL(h.overtimemint, 0) / 60 AS overtimehrs, IFNULL(h.productivehr, 0) + IFNULL(h.productivemint, 0) / 60 AS productivehrs,
         (SELECT SUM(d.todayworkinghr + d.todayworkingmint / 60) FROM teamprogress_dtl d WHERE d.headerid = h.id) AS pcnhrs
    FROM teamprogress_hdr h LEFT JOIN prodteam t ON t.id = h.teamid
   WHERE h.isactive = 1 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(teamid, 0) = 0 OR h.teamid = teamid)
     AND h.workingdate BETWEEN IFNULL(fromdate, '1900-01-01') AND IFNULL(todate, '2999-12-31')
   ORDER BY t.name, h.workingdate;
  SELECT h.teamid, t.name AS teamname, COUNT(*) AS days, SUM(IFNULL(h.workinghr, 0) + IFNULL(h.workingmint, 0) / 60) AS workinghrs,
         SUM(IFNULL(h.overtimehr, 0) + IFNULL(h.overtimemint, 0) / 60) AS overtimehrs, SUM(IFNULL(h.productivehr, 0) + IFNULL(h.productivemint, 0) / 60) AS productivehrs
    FROM teamprogress_hdr h LEFT JOIN prodteam t ON t.id = h.teamid
   WHERE h.isactive = 1 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(teamid, 0) = 0 OR h.teamid = teamid)
     AND h.workingdate BETWEEN IFNULL(fromdate, '1900-01-01') AND IFNULL(todate, '2999-12-31')
   GROUP BY h.teamid, t.name ORDER BY t.name;
END //

-- Workstation-wise (wstsnid 0: every workstation): the hours teams worked on PCN stages planned on each workstation, by day, then totals.
CREATE PROCEDURE pr_getmonthlyproductionreportdatawstsnwise(coid INT, boid INT, fromdate DATE, todate DATE, wstsnid INT)
BEGIN
  SELECT s.workstationid, IFNULL(w.name, s.workstation) AS workstation, DATE_FORMAT(h.workingdate, '%Y-%m-%d') AS workingdate, p.pcno, t.name AS teamname,
         d.todayworkinghr + d.todayworkingmint / 60 AS workedhrs
    FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1 JOIN pcnstation s ON s.pcnid = d.pcnid AND s.stageid = d.stageid
    JOIN pcnheader p ON p.id = d.pcnid LEFT JOIN prodworkstation w ON w.id = s.workstationid LEFT JOIN prodteam t ON t.id = h.teamid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(wstsnid, 0) = 0 OR s.workstationid = wstsnid)
     AND h.workingdate BETWEEN IFNULL(fromdate, '1900-01-01') AND IFNULL(todate, '2999-12-31')
   ORDER BY workstation, h.workingdate;
  SELECT s.workstationid, IFNULL(MAX(w.name), MAX(s.workstation)) AS workstation, SUM(d.todayworkinghr + d.todayworkingmint / 60) AS workedhrs
    FROM teamprogress_dtl d JOIN teamprogress_hdr h ON h.id = d.headerid AND h.isactive = 1 JOIN pcnstation s ON s.pcnid = d.pcnid AND s.stageid = d.stageid
    LEFT JOIN prodworkstation w ON w.id = s.workstationid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(wstsnid, 0) = 0 OR s.workstationid = wstsnid)
     AND h.workingdate BETWEEN IFNULL(fromdate, '1900-01-01') AND IFNULL(todate, '2999-12-31')
   GROUP BY s.workstationid ORDER BY workstation;
END //

-- PCN-wise: the PCN, then each of its stages with its load, the hours worked, the first and last day worked and whether it is closed.
CREATE PROCEDURE pr_getmonthlyproductionreportdatapcnwise(coid INT, boid INT, pcnid INT)
BEGIN
  SELECT p.id AS pcnid, p.pcno, p.itemname, p.lotno, p.lotsize, DATE_FORMAT(p.plannedstartdate, '%Y-%m-%d') AS plannedstartdate,
         DATE_FORMAT(p.plannedenddate, '%Y-%m-%d') AS plannedenddate
    FROM pcnheader p WHERE p.id = pcnid;
  SELECT s.stageid, IFNULL(s.stage, g.name) AS stage, IFNULL(s.workstation, w.name) AS workstation, s.contribution, s.loadhrs,
         IFNULL(SUM(d.todayworkinghr + d.todayworkingmint / 60), 0) AS workedhrs, DATE_FORMAT(MIN(h.workingdate), '%Y-%m-%d') AS firstworkedon,
         DATE_FORMAT(MAX(h.workingdate), '%Y-%m-%d') AS lastworkedon, IFNULL(MAX(d.isclosed), 0) AS isclosed
    FROM pcnstation s LEFT JOIN prodstage g ON g.id = s.stageid LEFT JOIN prodworkstation w ON w.id = s.workstationid
    LEFT JOIN teamprogress_dtl d ON d.pcnid = s.pcnid AND d.stageid = s.stageid
    LEFT JOIN teamprogress_hdr h ON h.id = d.headerid
   WHERE s.pcnid = pcnid AND (d.id IS NULL OR h.isactive = 1)
   GROUP BY s.id, s.stageid, s.stage, g.name, s.workstation, w.name, s.contribution, s.loadhrs ORDER BY s.id;
END //

-- ---------- production workstation calendar ----------

-- Look-ups of the calendar screen: workstations, teams; the calendar rows of the year (workstnid 0: every workstation); the week's rest days.
CREATE PROCEDURE pr_commonapi_worksation_calendar(coid INT, boid INT, year INT, workstnid INT)
BEGIN
  SELECT w.id AS workstationid, w.name AS workstation, w.stageid FROM prodworkstation w WHERE w.isactive = 1 ORDER BY w.name;
  SELECT t.id AS teamid, t.name AS teamname FROM prodteam t WHERE t.isactive = 1 ORDER BY t.name;
  SELECT c.id, c.workstationid, w.name AS workstation, DATE_FORMAT(c.calendarfromdate, '%Y-%m-%d') AS calendarfromdate,
         DATE_FORMAT(c.calendartodate, '%Y-%m-%d') AS calendartodate, c.shifstartsat, c.shifthrs, c.offhrs, c.mainthrs, c.extendedhrs, c.materialhandlinghrs,
         c.stdteamid, c.noofhelpers, c.stdmccostperhr, c.stdlabourcostperhr, c.isholiday, c.reasonid, c.remarks, c.fyid, c.coid, c.boid
    FROM prodworkstationcalendar c LEFT JOIN prodworkstation w ON w.id = c.workstationid
   WHERE (IFNULL(workstnid, 0) = 0 OR c.workstationid = workstnid) AND (IFNULL(coid, 0) = 0 OR c.coid = coid)
     AND (IFNULL(year, 0) = 0 OR YEAR(c.calendarfromdate) = year OR YEAR(c.calendartodate) = year)
   ORDER BY c.workstationid, c.calendarfromdate;
  SELECT r.id, r.dayid, r.dayname FROM prodweekrest r ORDER BY r.id;
END //

-- Saves workstation calendar rows; a span overlapping a saved one of the same workstation is refused unless isreschedule is 1, which replaces
-- the overlapped rows. The week's rest days given replace the saved ones (when any are given).
CREATE PROCEDURE pr_save_workstationcalendar_prod(userid INT, hdrarray LONGTEXT, weekrestarray LONGTEXT, isreschedule INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_wc AS
    SELECT NULLIF(j.workstationid, '') AS workstationid, db_general.fn_todate(j.calendarfromdate) AS calendarfromdate,
           db_general.fn_todate(j.calendartodate) AS calendartodate, j.shifstartsat, NULLIF(j.shifthrs, '') AS shifthrs, NULLIF(j.offhrs, '') AS offhrs,
           NULLIF(j.mainthrs, '') AS mainthrs, NULLIF(j.extendedhrs, '') AS extendedhrs, NULLIF(j.materialhandlinghrs, '') AS materialhandlinghrs,
           NULLIF(j.stdteamid, '') AS stdteamid, NULLIF(j.noofhelpers, '') AS noofhelpers, NULLIF(j.stdmccostperhr, '') AS stdmccostperhr,
           NULLIF(j.stdlabourcostperhr, '') AS stdlabourcostperhr, IF(j.isholiday IN ('1', 'true', 'True'), 1, 0) AS isholiday, NULLIF(j.reasonid, '') AS reasonid,
           j.remarks, NULLIF(j.fyid, '') AS fyid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(workstationid VARCHAR(20) PATH '$.workstationid', calendarfromdate VARCHAR(30) PATH '$.calendarfromdate',
             calendartodate VARCHAR(30) PATH '$.calendartodate', shifstartsat VARCHAR(20) PATH '$.shifstartsat', shifthrs VARCHAR(20) PATH '$.shifthrs',
             offhrs VARCHAR(20) PATH '$.offhrs', mainthrs VARCHAR(20) PATH '$.mainthrs', extendedhrs VARCHAR(20) PATH '$.extendedhrs',
             materialhandlinghrs VARCHAR(20) PATH '$.materialhandlinghrs', stdteamid VARCHAR(20) PATH '$.stdteamid', noofhelpers VARCHAR(20) PATH '$.noofhelpers',
             stdmccostperhr VARCHAR(20) PATH '$.stdmccostperhr', stdlabourcostperhr VARCHAR(20) PATH '$.stdlabourcostperhr', isholiday VARCHAR(10) PATH '$.isholiday',
             reasonid VARCHAR(20) PATH '$.reasonid', remarks VARCHAR(1000) PATH '$.remarks', fyid VARCHAR(20) PATH '$.fyid', coid VARCHAR(20) PATH '$.coid',
             boid VARCHAR(20) PATH '$.boid')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_wc) OR EXISTS (SELECT 1 FROM tmp_wc t WHERE t.workstationid IS NULL OR t.calendarfromdate IS NULL
                                                   OR t.calendartodate IS NULL OR t.calendartodate < t.calendarfromdate) THEN
    SELECT 0 AS id, 'Every row needs a workstation and a from date not after its to date' AS message;
  ELSEIF IFNULL(isreschedule, 0) <> 1 AND EXISTS (SELECT 1 FROM tmp_wc t JOIN prodworkstationcalendar c ON c.workstationid = t.workstationid
                                                   AND c.calendarfromdate <= t.calendartodate AND c.calendartodate >= t.calendarfromdate) THEN
    SELECT 0 AS id, 'The workstation already has a calendar for these dates (send isreschedule=1 to replace it)' AS message;
  ELSE
    DELETE c FROM prodworkstationcalendar c JOIN tmp_wc t ON c.workstationid = t.workstationid
                  AND c.calendarfromdate <= t.calendartodate AND c.calendartodate >= t.calendarfromdate;
    INSERT INTO prodworkstationcalendar (workstationid, calendarfromdate, calendartodate, shifstartsat, shifthrs, offhrs, mainthrs, extendedhrs,
                                         materialhandlinghrs, stdteamid, noofhelpers, stdmccostperhr, stdlabourcostperhr, isholiday, reasonid, remarks, fyid, coid, boid, createdby)
      SELECT t.workstationid, t.calendarfromdate, t.calendartodate, t.shifstartsat, t.shifthrs, t.offhrs, t.mainthrs, t.extendedhrs, t.materialhandlinghrs,
             t.stdteamid, t.noofhelpers, t.stdmccostperhr, t.stdlabourcostperhr, t.isholiday, t.reasonid, t.remarks, t.fyid, t.coid, t.boid, userid FROM tmp_wc t;
    SET v_id = LAST_INSERT_ID();
    IF JSON_LENGTH(IFNULL(weekrestarray, '[]')) > 0 THEN
      DELETE FROM prodweekrest;
      INSERT INTO prodweekrest (dayid, dayname, createdby)
        SELECT NULLIF(j.id, ''), j.dayname, userid FROM JSON_TABLE(weekrestarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', dayname VARCHAR(20) PATH '$.dayname')) j;
    END IF;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_wc;
END //

-- ---------- dispatch packing lists ----------

-- A page of the packing lists (number, customer or work order LIKE search), then the total count.
CREATE PROCEDURE pr_getdispatchpackinglist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.listno, DATE_FORMAT(h.listdate, '%Y-%m-%d') AS listdate, h.oaid, h.woid, w.wono, h.customerid, p.name AS customername,
         h.plantid, (SELECT COUNT(*) FROM dispatchpackinglist_dtl d WHERE d.hdrid = h.id) AS noofitems,
         (SELECT SUM(d.qty) FROM dispatchpackinglist_dtl d WHERE d.hdrid = h.id) AS totalqty
    FROM dispatchpackinglist_hdr h LEFT JOIN db_masters.party p ON p.id = h.customerid LEFT JOIN woheader w ON w.id = h.woid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.listno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%') OR w.wono LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'customername', p.name, LPAD(h.id, 10, '0')), NULL), IF(sort = 'customername', p.name, LPAD(h.id, 10, '0')) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The customer's work orders: those whose lines were made from production-plan lines of the customer (generateWOPO).
CREATE PROCEDURE pr_getcustwolist(coid INT, boid INT, fyid INT, customerid BIGINT)
BEGIN
  SELECT DISTINCT w.id AS woid, w.wono, DATE_FORMAT(w.wodate, '%Y-%m-%d') AS wodate, w.status
    FROM woheader w JOIN wodetail x ON x.woid = w.id JOIN plandetail d ON d.wodtlid = x.id
   WHERE d.customerid = customerid AND (IFNULL(coid, 0) = 0 OR w.coid = coid) ORDER BY w.id DESC;
END //

-- The lines of work order woid with what is already packed of each.
CREATE PROCEDURE pr_getwoitemlist(coid INT, boid INT, woid BIGINT)
BEGIN
  SELECT x.id AS wodtlid, x.woid, x.itemid, i.itemcode, i.itemname, i.drawingrefno AS partno, x.quantity,
         IFNULL((SELECT SUM(d.qty) FROM dispatchpackinglist_dtl d JOIN dispatchpackinglist_hdr h ON h.id = d.hdrid
                  WHERE h.woid = x.woid AND d.machineid = x.itemid), 0) AS packedqty
    FROM wodetail x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid WHERE x.woid = woid ORDER BY x.id;
END //

-- The packing list, then its lines.
CREATE PROCEDURE pr_getdispatchpackinglistdata(coid INT, boid INT, id BIGINT)
BEGIN
  SELECT h.id, h.listno, DATE_FORMAT(h.listdate, '%Y-%m-%d') AS listdate, h.oaid, h.woid, w.wono, h.customerid, p.name AS customername, h.plantid,
         h.coid, h.boid, h.fyid, h.createdby, h.createdon, h.modifiedby, h.modifiedon
    FROM dispatchpackinglist_hdr h LEFT JOIN db_masters.party p ON p.id = h.customerid LEFT JOIN woheader w ON w.id = h.woid WHERE h.id = id;
  SELECT d.id, d.hdrid, d.machineid, i.itemname AS machinename, d.partdesc, d.variablespecification, d.partno, d.qty, d.packingno, d.packingtypeid, d.packingtype,
         d.dispatchstatus, d.consignmentno, d.vehicleno, DATE_FORMAT(d.dispatchdate, '%Y-%m-%d') AS dispatchdate, d.remarks
    FROM dispatchpackinglist_dtl d LEFT JOIN db_mm.itemmaster i ON i.id = d.machineid WHERE d.hdrid = id ORDER BY d.id;
END //

-- Insert/Update/Delete a packing list with its lines.
CREATE PROCEDURE pr_savedispatchpackinglistdata1(statementtype VARCHAR(20), userid INT, hdrarray LONGTEXT, dtlarray LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_kh AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.listno, '') AS listno, db_general.fn_todate(j.listdate) AS listdate, NULLIF(j.oaid, '') AS oaid, NULLIF(j.woid, '') AS woid,
           NULLIF(j.customerid, '') AS customerid, NULLIF(j.plantid, '') AS plantid, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid
      FROM JSON_TABLE(hdrarray, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', listno VARCHAR(20) PATH '$.listno', listdate VARCHAR(30) PATH '$.listdate',
             oaid VARCHAR(20) PATH '$.oaid', woid VARCHAR(20) PATH '$.woid', customerid VARCHAR(20) PATH '$.customerid', plantid VARCHAR(20) PATH '$.plantid',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_kd AS
    SELECT NULLIF(j.machineid, '') AS machineid, j.partdesc, j.variablespecification, j.partno, NULLIF(j.qty, '') AS qty, j.packingno,
           NULLIF(j.packingtypeid, '') AS packingtypeid, j.packingtype, j.dispatchstatus, j.consignmentno, j.vehicleno, db_general.fn_todate(j.dispatchdate) AS dispatchdate,
           j.remarks
      FROM JSON_TABLE(dtlarray, '$[*]' COLUMNS(machineid VARCHAR(20) PATH '$.machineid', partdesc VARCHAR(500) PATH '$.partdesc',
             variablespecification VARCHAR(500) PATH '$.variablespecification', partno VARCHAR(100) PATH '$.partno', qty VARCHAR(30) PATH '$.qty',
             packingno VARCHAR(50) PATH '$.packingno', packingtypeid VARCHAR(20) PATH '$.packingtypeid', packingtype VARCHAR(100) PATH '$.packingtype',
             dispatchstatus VARCHAR(50) PATH '$.dispatchstatus', consignmentno VARCHAR(100) PATH '$.consignmentno', vehicleno VARCHAR(50) PATH '$.vehicleno',
             dispatchdate VARCHAR(30) PATH '$.dispatchdate', remarks VARCHAR(1000) PATH '$.remarks')) j;
  SELECT t.id INTO v_id FROM tmp_kh t;
  IF statementtype = 'Delete' THEN
    DELETE h FROM dispatchpackinglist_hdr h WHERE h.id = v_id;
    IF ROW_COUNT() > 0 THEN
      DELETE d FROM dispatchpackinglist_dtl d WHERE d.hdrid = v_id;
      SELECT v_id AS id, 'Deleted successfully' AS message;
    ELSE
      SELECT 0 AS id, 'Nothing to delete' AS message;
    END IF;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_kh t WHERE t.customerid IS NOT NULL) OR NOT EXISTS (SELECT 1 FROM tmp_kd) THEN
    SELECT 0 AS id, 'A packing list needs its customer and at least one line' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_kd d WHERE IFNULL(d.qty, 0) <= 0) THEN
    SELECT 0 AS id, 'Every line needs a quantity above zero' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO dispatchpackinglist_hdr (listno, listdate, oaid, woid, customerid, plantid, coid, boid, fyid, createdby)
      SELECT IFNULL(t.listno, (SELECT IFNULL(MAX(h.listno), 0) + 1 FROM dispatchpackinglist_hdr h WHERE h.coid <=> t.coid AND h.boid <=> t.boid)),
             IFNULL(t.listdate, CURDATE()), t.oaid, t.woid, t.customerid, t.plantid, t.coid, t.boid, t.fyid, userid FROM tmp_kh t;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO dispatchpackinglist_dtl (hdrid, machineid, partdesc, variablespecification, partno, qty, packingno, packingtypeid, packingtype, dispatchstatus,
                                         consignmentno, vehicleno, dispatchdate, remarks)
      SELECT v_id, d.machineid, d.partdesc, d.variablespecification, d.partno, d.qty, d.packingno, d.packingtypeid, d.packingtype, d.dispatchstatus, d.consignmentno,
             d.vehicleno, d.dispatchdate, d.remarks FROM tmp_kd d;
    SELECT v_id AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM dispatchpackinglist_hdr h WHERE h.id = v_id) THEN
    UPDATE dispatchpackinglist_hdr h JOIN tmp_kh t ON t.id = h.id
       SET h.listdate = IFNULL(t.listdate, h.listdate), h.oaid = t.oaid, h.woid = t.woid, h.customerid = t.customerid, h.plantid = t.plantid,
           h.modifiedby = userid, h.modifiedon = NOW();
    DELETE d FROM dispatchpackinglist_dtl d WHERE d.hdrid = v_id;
    INSERT INTO dispatchpackinglist_dtl (hdrid, machineid, partdesc, variablespecification, partno, qty, packingno, packingtypeid, packingtype, dispatchstatus,
                                         consignmentno, vehicleno, dispatchdate, remarks)
      SELECT v_id, d.machineid, d.partdesc, d.variablespecification, d.partno, d.qty, d.packingno, d.packingtypeid, d.packingtype, d.dispatchstatus, d.consignmentno,
             d.vehicleno, d.dispatchdate, d.remarks FROM tmp_kd d;
    SELECT v_id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', IFNULL(statementtype, '')) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_kh;
  DROP TEMPORARY TABLE tmp_kd;
END //

-- ---------- work orders and POs from a plan ----------

-- From a confirmed (or approved) plan, once: each line of an item with no supplier becomes a line of one new work order (db_production
-- woheader/wodetail, the work-order list's); the items with a supplier (db_mm.item_supplier, lowest priority first) whose planned quantity
-- passes their stock are ordered on one new PO per supplier (db_mm.poheader/podetail, the PO list's).
CREATE PROCEDURE pr_generatewoandpo(coid INT, boid INT, planid INT, userid INT)
BEGIN
  DECLARE v_wo INT DEFAULT 0;
  DECLARE v_line INT DEFAULT 0;
  DECLARE v_supl INT;
  DECLARE v_po INT;
  DECLARE v_npo INT DEFAULT 0;
  DECLARE v_planno INT;
  DECLARE v_fy INT;
  SELECT f.id INTO v_fy FROM db_general.financialyear f WHERE f.coid <=> coid AND CURDATE() BETWEEN f.fromdate AND f.todate LIMIT 1;
  SELECT h.planno INTO v_planno FROM planheader h WHERE h.planid = planid AND h.status IN ('C', 'A') AND h.wopogenerated = 0;
  IF v_planno IS NULL THEN
    SELECT 0 AS id, NULL AS wono, 0 AS noofpo, 'Plan not found, not confirmed, or its WO/PO are already generated' AS message;
  ELSE
    CREATE TEMPORARY TABLE tmp_sup AS
      SELECT s.itemid, (SELECT x.suplid FROM db_mm.item_supplier x WHERE x.itemid = s.itemid AND x.isactive = 1 AND x.suplid IS NOT NULL
                         ORDER BY IFNULL(x.priority, 2147483647), x.id LIMIT 1) AS suplid
        FROM (SELECT DISTINCT d.itemid FROM plandetail d WHERE d.planid = planid) s;
    IF EXISTS (SELECT 1 FROM plandetail d JOIN tmp_sup s ON s.itemid = d.itemid WHERE d.planid = planid AND s.suplid IS NULL) THEN
      INSERT INTO woheader (wodate, wono, remarks, status, coid, boid, fyid, createdby)
        SELECT CURDATE(), (SELECT CONCAT('WO/', COUNT(*) + 1) FROM woheader w WHERE w.coid <=> coid AND w.fyid <=> v_fy), CONCAT('From production plan ', v_planno),
               'Open', coid, boid, v_fy, userid;
      SET v_wo = LAST_INSERT_ID();
      WHILE EXISTS (SELECT 1 FROM plandetail d JOIN tmp_sup s ON s.itemid = d.itemid WHERE d.planid = planid AND s.suplid IS NULL AND d.id > v_line) DO
        SELECT MIN(d.id) INTO v_line FROM plandetail d JOIN tmp_sup s ON s.itemid = d.itemid WHERE d.planid = planid AND s.suplid IS NULL AND d.id > v_line;
        INSERT INTO wodetail (woid, itemid, quantity, itemtypeid)
          SELECT v_wo, d.itemid, d.qty, (SELECT MIN(t.typeid) FROM db_mm.item_type t WHERE t.itemid = d.itemid) FROM plandetail d WHERE d.id = v_line;
        UPDATE plandetail d SET d.wodtlid = LAST_INSERT_ID() WHERE d.id = v_line;
      END WHILE;
    END IF;
    SET v_supl = 0;
    WHILE EXISTS (SELECT 1 FROM tmp_sup s WHERE s.suplid > v_supl) DO
      SELECT MIN(s.suplid) INTO v_supl FROM tmp_sup s WHERE s.suplid > v_supl;
      IF EXISTS (SELECT 1 FROM tmp_sup s WHERE s.suplid = v_supl
                  AND (SELECT SUM(d.qty) FROM plandetail d WHERE d.planid = planid AND d.itemid = s.itemid)
                      > IFNULL((SELECT SUM(l.qty) FROM db_mm.stockledger l WHERE l.itemid = s.itemid), 0)) THEN
        INSERT INTO db_mm.poheader (orderdate, ordernumber, suplid, suplname, supladdress1, suplpincode, suplphoneNo, supltaxregistrationnumber, coid, boid,
                                    fyid, createdby, directpo, remarks, postatus)
          SELECT CURDATE(), (SELECT IFNULL(MAX(h.ordernumber), 0) + 1 FROM db_mm.poheader h), p.id, p.name, p.address1, p.pin, p.mobile_number, p.gstin,
                 coid, boid, v_fy, userid, 'Y', CONCAT('From production plan ', v_planno), 'Open'
            FROM db_masters.party p WHERE p.id = v_supl;
        SET v_po = LAST_INSERT_ID();
        INSERT INTO db_mm.podetail (orderid, itemid, orderedquantity, itemname, itemrate, netrate, remarks)
          SELECT v_po, s.itemid, q.qty - IFNULL((SELECT SUM(l.qty) FROM db_mm.stockledger l WHERE l.itemid = s.itemid), 0), i.itemname,
                 (SELECT MIN(x.suplitemrate) FROM db_mm.item_supplier x WHERE x.itemid = s.itemid AND x.suplid = v_supl),
                 (SELECT MIN(x.suplitemrate) FROM db_mm.item_supplier x WHERE x.itemid = s.itemid AND x.suplid = v_supl), CONCAT('Plan ', v_planno)
            FROM tmp_sup s JOIN (SELECT d.itemid, SUM(d.qty) AS qty FROM plandetail d WHERE d.planid = planid GROUP BY d.itemid) q ON q.itemid = s.itemid
            LEFT JOIN db_mm.itemmaster i ON i.id = s.itemid
           WHERE s.suplid = v_supl AND q.qty > IFNULL((SELECT SUM(l.qty) FROM db_mm.stockledger l WHERE l.itemid = s.itemid), 0);
        UPDATE db_mm.poheader h SET h.poamount = (SELECT SUM(d.orderedquantity * IFNULL(d.itemrate, 0)) FROM db_mm.podetail d WHERE d.orderid = v_po) WHERE h.id = v_po;
        SET v_npo = v_npo + 1;
      END IF;
    END WHILE;
    DROP TEMPORARY TABLE tmp_sup;
    UPDATE planheader h SET h.wopogenerated = 1 WHERE h.planid = planid;
    SELECT planid AS id, (SELECT w.wono FROM woheader w WHERE w.id = v_wo) AS wono, v_npo AS noofpo,
           CONCAT(IF(v_wo > 0, 'Work order made', 'No work order needed'), '; ', v_npo, ' PO(s) made') AS message;
  END IF;
END //

DELIMITER ;
