-- db_sop, IRD documents: a customer's order is broken into machine/model/item lines with a target date and the
-- department assigned; status Open, Confirmed, Checked, Approved. Each update keeps a revision.
CREATE TABLE ird (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  customerid BIGINT,
  irdno VARCHAR(200),
  irddate DATE,
  oaid BIGINT,
  targetdate DATE,
  statusid BIGINT,
  remarks TEXT,
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  tobecheckedby VARCHAR(200),
  status VARCHAR(20) NOT NULL DEFAULT 'Open', revisedno INT, confirmedon DATETIME, checkedby INT, checkedon DATETIME,
  checkedbyremarks TEXT, approvedby INT, approvedon DATETIME, approvedbyremarks TEXT);
CREATE TABLE irddetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, irdid BIGINT NOT NULL,
  machineid BIGINT,
  modelid BIGINT,
  itemid BIGINT,
  qty DECIMAL(18,4),
  targetdate DATE,
  assigneddeptid BIGINT,
  remarksbysale TEXT,
  remarksbydept TEXT,
  statusid BIGINT);
CREATE TABLE ird_rev LIKE ird;
ALTER TABLE ird_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE irddetail_rev LIKE irddetail;
ALTER TABLE irddetail_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;

DELIMITER //

-- Saves an IRD with its lines (Insert, or Update of an Open IRD, which keeps a revision); a blank irdno takes the next number.
-- id 0 when the customer is not a customer or the order is not the customer's.
CREATE PROCEDURE pr_saveirddata(statementtype VARCHAR(20), userid INT, hdrdata LONGTEXT, detaildata LONGTEXT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_no VARCHAR(200); DECLARE v_coid INT; DECLARE v_fyid INT;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.irdno), ''), NULLIF(j.coid, ''), NULLIF(j.fyid, '') INTO v_id, v_no, v_coid, v_fyid
    FROM JSON_TABLE(hdrdata, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', irdno VARCHAR(200) PATH '$.irdno', coid VARCHAR(20) PATH '$.coid',
           fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  IF statementtype = 'Update' THEN
    SELECT IFNULL(v_no, h.irdno) INTO v_no FROM ird h WHERE h.id = v_id;
  ELSEIF v_no IS NULL THEN
    SELECT CAST(IFNULL(MAX(CAST(h.irdno AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_no FROM ird h WHERE h.coid <=> v_coid AND h.fyid <=> v_fyid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS irdno, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM ird h WHERE h.id = v_id AND h.status = 'Open') THEN
    SELECT 0 AS id, v_no AS irdno, 'Not found or no longer open' AS message;
  ELSEIF EXISTS (SELECT 1 FROM ird h WHERE h.irdno = v_no AND h.coid <=> v_coid AND h.fyid <=> v_fyid AND h.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS irdno, 'Number already exists' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM db_masters.party p WHERE p.id = JSON_VALUE(hdrdata, '$[0].customerid') AND p.partytype = 'C') THEN
    SELECT 0 AS id, v_no AS irdno, 'Customer is required' AS message;
  ELSEIF IFNULL(JSON_VALUE(hdrdata, '$[0].oaid'), '') NOT IN ('', '0') AND NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = JSON_VALUE(hdrdata, '$[0].oaid') AND o.customerid = JSON_VALUE(hdrdata, '$[0].customerid')) THEN
    SELECT 0 AS id, v_no AS irdno, 'Order is not of this customer' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_irdheader AS SELECT j.* FROM JSON_TABLE(IFNULL(hdrdata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', customerid VARCHAR(500) PATH '$.customerid', irdno VARCHAR(500) PATH '$.irdno',
             irddate VARCHAR(500) PATH '$.irddate', oaid VARCHAR(500) PATH '$.oaid', targetdate VARCHAR(500) PATH '$.targetdate',
             statusid VARCHAR(500) PATH '$.statusid', remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(500) PATH '$.coid',
             boid VARCHAR(500) PATH '$.boid', fyid VARCHAR(500) PATH '$.fyid', createdby VARCHAR(500) PATH '$.createdby',
             createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon', tobecheckedby VARCHAR(500) PATH '$.tobecheckedby')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO ird (customerid, irdno, irddate, oaid, targetdate, statusid, remarks, coid, boid, fyid, createdby, createdon, modifiedby, modifiedon,
    tobecheckedby)
      SELECT NULLIF(j.customerid, ''), v_no, db_general.fn_todate(j.irddate), NULLIF(j.oaid, ''), db_general.fn_todate(j.targetdate),
           NULLIF(j.statusid, ''), j.remarks, v_coid, NULLIF(j.boid, ''), v_fyid, userid, NOW(), j.modifiedby,
           db_general.fn_todate(j.modifiedon), j.tobecheckedby
        FROM tmp_irdheader j;
      SET v_id = LAST_INSERT_ID();
    ELSE
      INSERT INTO ird_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM ird h WHERE h.id = v_id), NOW() FROM ird x WHERE x.id = v_id;
      INSERT INTO irddetail_rev SELECT x.*, (SELECT IFNULL(h.revisedno, 0) FROM ird h WHERE h.id = v_id), NOW() FROM irddetail x WHERE x.irdid = v_id;
      UPDATE ird t JOIN tmp_irdheader j ON t.id = j.id
       SET t.customerid = NULLIF(j.customerid, ''), t.irdno = v_no, t.irddate = db_general.fn_todate(j.irddate), t.oaid = NULLIF(j.oaid, ''),
           t.targetdate = db_general.fn_todate(j.targetdate), t.statusid = t.statusid, t.remarks = j.remarks, t.coid = t.coid,
           t.boid = NULLIF(j.boid, ''), t.fyid = t.fyid, t.createdby = t.createdby, t.createdon = t.createdon, t.modifiedby = userid,
           t.modifiedon = NOW(), t.tobecheckedby = j.tobecheckedby;
      UPDATE ird h SET h.revisedno = IFNULL(h.revisedno, 0) + 1 WHERE h.id = v_id;
    END IF;
    DROP TEMPORARY TABLE tmp_irdheader;
    DELETE x FROM irddetail x WHERE x.irdid = v_id;
    INSERT INTO irddetail (irdid, machineid, modelid, itemid, qty, targetdate, assigneddeptid, remarksbysale, remarksbydept, statusid)
      SELECT v_id, NULLIF(j.machineid, ''), NULLIF(j.modelid, ''), NULLIF(j.itemid, ''), NULLIF(j.qty, ''), db_general.fn_todate(j.targetdate),
           NULLIF(j.assigneddeptid, ''), j.remarksbysale, j.remarksbydept, NULLIF(j.statusid, '')
        FROM JSON_TABLE(IFNULL(detaildata, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', irdid VARCHAR(500) PATH '$.irdid', machineid VARCHAR(500) PATH '$.machineid',
             modelid VARCHAR(500) PATH '$.modelid', itemid VARCHAR(500) PATH '$.itemid', qty VARCHAR(500) PATH '$.qty',
             targetdate VARCHAR(500) PATH '$.targetdate', assigneddeptid VARCHAR(500) PATH '$.assigneddeptid',
             remarksbysale VARCHAR(500) PATH '$.remarksbysale', remarksbydept VARCHAR(500) PATH '$.remarksbydept',
             statusid VARCHAR(500) PATH '$.statusid')) j;
    SELECT v_id AS id, v_no AS irdno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- One IRD: header with customer and order, then its lines with machine, model, item and department.
CREATE PROCEDURE pr_getirddata(coid INT, boid INT, irdid INT)
BEGIN
  SELECT r.id, r.customerid, r.irdno, r.irddate, r.oaid, r.targetdate, r.statusid, r.remarks, r.coid, r.boid, r.fyid, r.createdby,
         r.createdon, r.modifiedby, r.modifiedon, r.tobecheckedby, r.status, r.revisedno, r.confirmedon, r.checkedon, r.checkedbyremarks,
         r.approvedon, r.approvedbyremarks, p.name AS customername, o.oano FROM ird r LEFT JOIN db_masters.party p ON p.id = r.customerid LEFT JOIN customerorder o ON o.id = r.oaid
   WHERE r.id = irdid;
  SELECT d.id, d.irdid, d.machineid, d.modelid, d.itemid, d.qty, d.targetdate, d.assigneddeptid, d.remarksbysale, d.remarksbydept,
         d.statusid, m.MachineName AS machinename, md.model AS modelname, i.itemcode, i.itemname, dp.name AS department
    FROM irddetail d LEFT JOIN db_masters.mst_machine m ON m.id = d.machineid LEFT JOIN db_masters.model md ON md.id = d.modelid
    LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.department dp ON dp.id = d.assigneddeptid
   WHERE d.irdid = irdid ORDER BY d.id;
END //

CREATE PROCEDURE pr_printirddata(coid INT, boid INT, irdid INT, userid INT)
BEGIN
  CALL pr_getirddata(coid, boid, irdid);
END //

-- The IRD as it was before update revisedid (header, lines); without revisedid, all its revisions.
CREATE PROCEDURE pr_printirdreviseddata(coid INT, boid INT, irdid INT, revisedid INT)
BEGIN
  SELECT r.revisedid, r.revisedon, r.id, r.customerid, r.irdno, r.irddate, r.oaid, r.targetdate, r.statusid, r.remarks, r.coid, r.boid, r.fyid, r.createdby,
         r.createdon, r.modifiedby, r.modifiedon, r.tobecheckedby, r.status, r.revisedno AS revno, r.confirmedon, r.checkedon, r.checkedbyremarks,
         r.approvedon, r.approvedbyremarks FROM ird_rev r
   WHERE r.id = irdid AND (IFNULL(revisedid, -1) = -1 OR r.revisedid = revisedid) ORDER BY r.revisedid;
  SELECT d.revisedid, d.id, d.irdid, d.machineid, d.modelid, d.itemid, d.qty, d.targetdate, d.assigneddeptid, d.remarksbysale, d.remarksbydept,
         d.statusid FROM irddetail_rev d WHERE d.irdid = irdid AND (IFNULL(revisedid, -1) = -1 OR d.revisedid = revisedid) ORDER BY d.revisedid, d.id;
END //

-- The look-ups of the IRD screen: customers with confirmed orders, machines, models, departments, IRD statuses, the next IRD number.
CREATE PROCEDURE pr_commonapiirddata(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT DISTINCT p.id, p.name FROM customerorder o JOIN db_masters.party p ON p.id = o.customerid WHERE o.orderstatus = 'Confirmed' ORDER BY p.name;
  SELECT m.id, m.MachineName AS name FROM db_masters.mst_machine m ORDER BY m.MachineName;
  SELECT md.id, md.model AS name, md.makeid FROM db_masters.model md ORDER BY md.model;
  SELECT dp.id, dp.name FROM db_masters.department dp ORDER BY dp.name;
  SELECT s.id, s.name FROM db_masters.status s WHERE s.status = 'IRD' ORDER BY s.id;
  SELECT CAST(IFNULL(MAX(CAST(r.irdno AS UNSIGNED)), 0) + 1 AS CHAR) AS irdno FROM ird r
   WHERE (IFNULL(coid, 0) = 0 OR r.coid = coid) AND (IFNULL(fyid, 0) = 0 OR r.fyid = fyid);
END //

-- Customers that have confirmed orders (name LIKE search).
CREATE PROCEDURE pr_getcustomerlistforird(coid INT, boid INT, fyid INT, search VARCHAR(200))
BEGIN
  SELECT DISTINCT p.id, p.name, p.gstin FROM customerorder o JOIN db_masters.party p ON p.id = o.customerid
   WHERE o.orderstatus = 'Confirmed' AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%')) ORDER BY p.name;
END //

-- The confirmed orders of a customer (ordertype, when given, as the order's type).
CREATE PROCEDURE pr_getcustomerordersforird(coid INT, boid INT, customerid INT, ordertype INT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.custpono, o.ordertype, o.orderamt FROM customerorder o
   WHERE o.customerid = customerid AND o.orderstatus = 'Confirmed' AND (IFNULL(ordertype, 0) = 0 OR o.ordertype = ordertype) ORDER BY o.id;
END //

-- Lines of the orders listed in oaid (comma-separated; itemid, when given, that item): order, item, quantities by order type (1 domestic, 2 export),
-- stock, cost, quantity on IRDs, on SWOs and still to put on one; then the types of those items.
CREATE PROCEDURE pr_getcustomerorderitemsforird(coid INT, boid INT, oaid VARCHAR(4000), itemid BIGINT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_irditems AS
    SELECT d.orderid AS oaid, o.oano, CAST(NULL AS SIGNED) AS planid, d.itemid, i.itemcode, i.oldcode, i.itemname, d.uom,
           IF(IFNULL(o.ordertype, '1') <> '2', d.orderedquantity, 0) AS domqty, IF(o.ordertype = '2', d.orderedquantity, 0) AS expqty,
           (SELECT IFNULL(SUM(s.qty), 0) FROM db_mm.stockledger s WHERE s.itemid = d.itemid) AS stock,
           IFNULL(i.landedrate, i.openingrate) AS costprice,
           (SELECT IFNULL(SUM(x.qty), 0) FROM irddetail x JOIN ird r ON r.id = x.irdid WHERE r.oaid = d.orderid AND x.itemid = d.itemid) AS onwo,
           (SELECT IFNULL(SUM(b.quantity), 0) FROM db_production.batch b WHERE b.itemid = d.itemid) AS wip,
           d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS finalqty,
           (SELECT MIN(t.typeid) FROM db_mm.item_type t WHERE t.itemid = d.itemid) AS itemtypeid,
           d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS pendingqty,
           d.orderedquantity, IFNULL(d.qtyalreadydispatched, 0) AS qtyalreadydispatched,
           (SELECT IFNULL(SUM(wd.qty), 0) FROM saleworkorder w JOIN saleworkorderdetail wd ON wd.swoid = w.id WHERE w.oaid = d.orderid AND wd.itemid = d.itemid) AS onsalewo
      FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
     WHERE FIND_IN_SET(d.orderid, REPLACE(IFNULL(oaid, ''), ' ', '')) > 0 AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid);
  SELECT t.oaid, t.oano, t.planid, t.itemid, t.itemcode, t.oldcode, t.itemname, t.uom, t.domqty, t.expqty, t.stock, t.costprice, t.onwo, t.wip,
         t.finalqty, t.itemtypeid, t.pendingqty, t.orderedquantity, t.qtyalreadydispatched, t.onsalewo,
         GREATEST(t.orderedquantity - t.onsalewo, 0) AS pendingforwo
    FROM tmp_irditems t ORDER BY t.oaid, t.itemid;
  SELECT DISTINCT t.itemid, t.typeid, ty.name AS typename FROM db_mm.item_type t JOIN tmp_irditems x ON x.itemid = t.itemid
    LEFT JOIN db_masters.itemtypes ty ON ty.id = t.typeid ORDER BY t.itemid, t.typeid;
  DROP TEMPORARY TABLE tmp_irditems;
END //

-- Confirms an Open IRD (type 'C'), or sends a confirmed one back (type 'R').
CREATE PROCEDURE pr_confirmird(coid INT, boid INT, irdid INT, type CHAR(1))
BEGIN
  UPDATE ird r SET r.status = IF(type = 'R', 'Open', 'Confirmed'), r.confirmedon = IF(type = 'R', NULL, NOW())
   WHERE r.id = irdid AND r.status = IF(type = 'R', 'Confirmed', 'Open');
  SELECT IF(ROW_COUNT() = 0, 0, irdid) AS id, IF(ROW_COUNT() = 0, 'IRD not found or not in that state', IF(type = 'R', 'Sent back', 'Confirmed successfully')) AS message;
END //

-- Check (passtype 'C': Confirmed to Checked) or approval (otherwise: Checked to Approved) of the IRDs of irdarray (their id under the key cwoid),
-- with remarks; type 'R' sends them back to Open.
CREATE PROCEDURE pr_confirmirditems(coid INT, boid INT, fyid INT, userid INT, type CHAR(1), passtype CHAR(1), irdarray LONGTEXT)
BEGIN
  DECLARE v_n INT;
  UPDATE ird r JOIN JSON_TABLE(IFNULL(irdarray, '[]'), '$[*]' COLUMNS(cwoid VARCHAR(20) PATH '$.cwoid', checkedbyremarks TEXT PATH '$.checkedbyremarks',
           approvedbyremarks TEXT PATH '$.approvedbyremarks')) j ON j.cwoid = r.id
     SET r.status = IF(type = 'R', 'Open', IF(passtype = 'C', 'Checked', 'Approved')),
         r.checkedby = IF(passtype = 'C', userid, r.checkedby), r.checkedon = IF(passtype = 'C', NOW(), r.checkedon),
         r.checkedbyremarks = IF(passtype = 'C', j.checkedbyremarks, r.checkedbyremarks),
         r.approvedby = IF(passtype = 'C', r.approvedby, userid), r.approvedon = IF(passtype = 'C', r.approvedon, NOW()),
         r.approvedbyremarks = IF(passtype = 'C', r.approvedbyremarks, j.approvedbyremarks)
   WHERE r.status = IF(passtype = 'C', 'Confirmed', 'Checked');
  SET v_n = ROW_COUNT();
  SELECT v_n AS id, IF(v_n = 0, 'No IRD in the state for that step', IF(type = 'R', 'Sent back', IF(passtype = 'C', 'Checked', 'Approved'))) AS message;
END //

-- A page of IRDs for the two lists below (onlystatus, when given, the status), then the count.
CREATE PROCEDURE pr_irdpage(PageNumber INT, PageSize INT, coid INT, fyid INT, sortorder VARCHAR(10), deptid INT, statusid INT, type CHAR(1),
  search VARCHAR(200), fromdate VARCHAR(30), todate VARCHAR(30), onlystatus VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.id AS irdid, r.irdno, r.irddate, r.customerid, p.name AS customername, r.oaid, o.oano, r.targetdate, r.statusid,
         r.status, r.revisedno, r.remarks
    FROM ird r LEFT JOIN db_masters.party p ON p.id = r.customerid LEFT JOIN customerorder o ON o.id = r.oaid
   WHERE (onlystatus IS NULL OR r.status = onlystatus)
     AND (IFNULL(type, '') = '' OR (type = 'A') = (r.status = 'Approved')) AND (IFNULL(coid, 0) = 0 OR r.coid = coid)
     AND (IFNULL(fyid, 0) = 0 OR r.fyid = fyid) AND (IFNULL(statusid, 0) = 0 OR r.statusid = statusid)
     AND (IFNULL(deptid, 0) = 0 OR EXISTS (SELECT 1 FROM irddetail d WHERE d.irdid = r.id AND d.assigneddeptid = deptid))
     AND (IFNULL(fromdate, '') = '' OR r.irddate >= db_general.fn_todate(fromdate))
     AND (IFNULL(todate, '') = '' OR r.irddate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR r.irdno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%') OR o.oano LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', r.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', r.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of IRDs (status id, a line of department deptid, type 'O' open/'A' approved, dates on irddate), then the count.
CREATE PROCEDURE pr_getirdlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), deptid INT, statusid INT, type CHAR(1), search VARCHAR(200),
  fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  CALL pr_irdpage(PageNumber, PageSize, coid, fyid, sortorder, deptid, statusid, type, search, fromdate, todate, NULL);
END //

-- IRDs waiting: passtype 'C' confirmed (to check), 'A' checked (to approve), otherwise approved; then the count.
CREATE PROCEDURE pr_getpendingconfirmedirdlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), deptid INT, statusid INT, type CHAR(1), passtype CHAR(1),
  search VARCHAR(200), fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  CALL pr_irdpage(PageNumber, PageSize, coid, fyid, sortorder, deptid, statusid, NULL, search, fromdate, todate,
    CASE passtype WHEN 'C' THEN 'Confirmed' WHEN 'A' THEN 'Checked' ELSE 'Approved' END);
END //

DELIMITER ;
