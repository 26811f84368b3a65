-- db_production, CNC programs, material composition (spectro and hardness tests) and drawings (tables in db_production.production.sql),
-- and the category-wise item look-up.

DELIMITER //

-- Hole sizes and colour codes are kept as numbers the screen names; the look-ups: item categories, drawings, employees.
CREATE PROCEDURE pr_getcommonapiforcncprogrammaster(coid INT, boid INT, userid INT)
BEGIN
  SELECT c.id, c.name FROM db_mm.itemcategory c WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) ORDER BY c.name;
  SELECT d.id, d.drawingno, d.revno FROM drawingmaster d WHERE d.coid <=> coid ORDER BY d.drawingno;
  SELECT e.id, e.empname AS name FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
END //

-- Saves one CNC program (Insert or Update); its program number is required and taken once.
CREATE PROCEDURE Save_mst_cncprogrammaster(statementtype VARCHAR(20), userid INT, mst_cnc_program_master_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_c AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.holesizeid, '') AS holesizeid,
           NULLIF(j.catgid, '') AS catgid, j.drawingno, j.revno, j.size, j.padwidt, NULLIF(j.noofholes, '') AS noofholes, NULLIF(j.noofrows, '') AS noofrows,
           NULLIF(TRIM(j.programno), '') AS programno, j.progrevno, NULLIF(j.colourcodeid, '') AS colourcodeid, j.fileno,
           NULLIF(j.lastissueto, '') AS lastissueto, NULLIF(j.recbfrm, '') AS recbfrm, db_general.fn_todate(j.issuedon) AS issuedon,
           db_general.fn_todate(j.receivedon) AS receivedon, j.remarks, NULLIF(j.srno, '') AS srno
      FROM JSON_TABLE(mst_cnc_program_master_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             holesizeid VARCHAR(20) PATH '$.holesizeid', catgid VARCHAR(20) PATH '$.catgid', drawingno VARCHAR(100) PATH '$.drawingno',
             revno VARCHAR(50) PATH '$.revno', size VARCHAR(50) PATH '$.size', padwidt VARCHAR(50) PATH '$.padwidt', noofholes VARCHAR(20) PATH '$.noofholes',
             noofrows VARCHAR(20) PATH '$.noofrows', programno VARCHAR(100) PATH '$.programno', progrevno VARCHAR(50) PATH '$.progrevno',
             colourcodeid VARCHAR(20) PATH '$.colourcodeid', fileno VARCHAR(100) PATH '$.fileno', lastissueto VARCHAR(20) PATH '$.lastissueto',
             recbfrm VARCHAR(20) PATH '$.recbfrm', issuedon VARCHAR(30) PATH '$.issuedon', receivedon VARCHAR(30) PATH '$.receivedon',
             remarks VARCHAR(500) PATH '$.remarks', srno VARCHAR(20) PATH '$.srno')) j LIMIT 1;
  SELECT IFNULL(t.id, 0) INTO v_id FROM tmp_c t;
  IF NOT EXISTS (SELECT 1 FROM tmp_c t WHERE t.programno IS NOT NULL) THEN
    SELECT 0 AS id, 'The program number is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM cncprogrammaster c JOIN tmp_c t ON t.programno = c.programno AND c.coid <=> t.coid WHERE c.id <> v_id) THEN
    SELECT 0 AS id, 'A CNC program of this number already exists' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM cncprogrammaster c WHERE c.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO cncprogrammaster (programno, createdby) SELECT t.programno, userid FROM tmp_c t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE cncprogrammaster c SET c.modifiedby = userid, c.modifiedon = NOW() WHERE c.id = v_id;
    END IF;
    UPDATE cncprogrammaster c JOIN tmp_c t
       SET c.coid = t.coid, c.boid = t.boid, c.holesizeid = t.holesizeid, c.catgid = t.catgid, c.drawingno = t.drawingno, c.revno = t.revno,
           c.size = t.size, c.padwidt = t.padwidt, c.noofholes = t.noofholes, c.noofrows = t.noofrows, c.programno = t.programno,
           c.progrevno = t.progrevno, c.colourcodeid = t.colourcodeid, c.fileno = t.fileno, c.lastissueto = t.lastissueto, c.recbfrm = t.recbfrm,
           c.issuedon = t.issuedon, c.receivedon = t.receivedon, c.remarks = t.remarks, c.srno = t.srno
     WHERE c.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_c;
END //

-- A page of the CNC programs (program, drawing or file number LIKE search), then the total count.
CREATE PROCEDURE pr_getcncprogrammelist(coid INT, boid INT, fyid INT, userid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                        search VARCHAR(200), searchtype VARCHAR(50), filtertype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.srno, c.programno, c.progrevno, c.drawingno, c.revno, c.catgid, g.name AS category, c.size, c.noofholes,
         c.noofrows, c.fileno, c.lastissueto, e.empname AS issuedto, c.issuedon, c.receivedon
    FROM cncprogrammaster c LEFT JOIN db_mm.itemcategory g ON g.id = c.catgid LEFT JOIN db_masters.employee e ON e.id = c.lastissueto
   WHERE c.coid <=> coid AND (IFNULL(search, '') = '' OR c.programno LIKE CONCAT('%', search, '%') OR c.drawingno LIKE CONCAT('%', search, '%')
                              OR c.fileno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, IF(sort = 'programno', c.programno, LPAD(c.id, 10, '0'))) DESC, IF(sort = 'programno', c.programno, LPAD(c.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getcncmasterdata(coid INT, boid INT, userid INT, id INT)
BEGIN
  SELECT c.id, c.coid, c.boid, c.holesizeid, c.catgid, c.drawingno, c.revno, c.size, c.padwidt, c.noofholes, c.noofrows, c.programno, c.progrevno,
         c.colourcodeid, c.fileno, c.lastissueto, c.recbfrm, c.createdon, c.createdby, c.modifiedon, c.modifiedby, c.issuedon, c.receivedon, c.remarks, c.srno
    FROM cncprogrammaster c WHERE c.id = id;
END //

-- Customers (whose samples are tested) and employees (who sends them).
CREATE PROCEDURE pr_getcommonapiformaterialcomposition(coid INT, boid INT)
BEGIN
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT e.id, e.empname AS name FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
END //

-- Saves one test record (Insert or Update); the sample number is required and taken once. A new record is credited to the row's createdby, the user who saves it.
CREATE PROCEDURE Save_materialcomposition(statementtype VARCHAR(20), materialcomposition_tvp LONGTEXT, userid INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_m AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.materialgradeid, '') AS materialgradeid, NULLIF(TRIM(j.sampleno), '') AS sampleno,
           db_general.fn_todate(j.sampledate) AS sampledate, j.jobtype, j.customername, j.make, j.samplemake, db_general.fn_todate(j.receiptdate) AS receiptdate,
           j.sentby, j.testingtype, j.spectrolab, j.hardnesstest, NULLIF(j.carbon, '') AS carbon, NULLIF(j.silicon, '') AS silicon,
           NULLIF(j.manganese, '') AS manganese, NULLIF(j.sulphur, '') AS sulphur, NULLIF(j.phosphorus, '') AS phosphorus, NULLIF(j.chromium, '') AS chromium,
           NULLIF(j.mo, '') AS mo, NULLIF(j.nickel, '') AS nickel, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, j.suplreportgrade,
           NULLIF(j.createdby, '') AS createdby
      FROM JSON_TABLE(materialcomposition_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', materialgradeid VARCHAR(20) PATH '$.materialgradeid',
             sampleno VARCHAR(100) PATH '$.sampleno', sampledate VARCHAR(30) PATH '$.sampledate', jobtype VARCHAR(100) PATH '$.jobtype',
             customername VARCHAR(200) PATH '$.customername', make VARCHAR(100) PATH '$.make', samplemake VARCHAR(100) PATH '$.samplemake',
             receiptdate VARCHAR(30) PATH '$.receiptdate', sentby VARCHAR(100) PATH '$.sentby', testingtype VARCHAR(100) PATH '$.testingtype',
             spectrolab VARCHAR(100) PATH '$.spectrolab', hardnesstest VARCHAR(100) PATH '$.hardnesstest', carbon VARCHAR(30) PATH '$.carbon',
             silicon VARCHAR(30) PATH '$.silicon', manganese VARCHAR(30) PATH '$.manganese', sulphur VARCHAR(30) PATH '$.sulphur',
             phosphorus VARCHAR(30) PATH '$.phosphorus', chromium VARCHAR(30) PATH '$.chromium', mo VARCHAR(30) PATH '$.mo', nickel VARCHAR(30) PATH '$.nickel',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', suplreportgrade VARCHAR(100) PATH '$.suplreportgrade', createdby VARCHAR(20) PATH '$.createdby')) j LIMIT 1;
  SELECT IFNULL(t.id, 0) INTO v_id FROM tmp_m t;
  IF NOT EXISTS (SELECT 1 FROM tmp_m t WHERE t.sampleno IS NOT NULL) THEN
    SELECT 0 AS id, 'The sample number is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM materialcomposition m JOIN tmp_m t ON t.sampleno = m.sampleno AND m.coid <=> t.coid WHERE m.id <> v_id) THEN
    SELECT 0 AS id, 'A sample of this number already exists' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM materialcomposition m WHERE m.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO materialcomposition (sampleno, createdby) SELECT t.sampleno, IFNULL(t.createdby, userid) FROM tmp_m t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE materialcomposition m SET m.modifiedby = userid, m.modifiedon = NOW() WHERE m.id = v_id;
    END IF;
    UPDATE materialcomposition m JOIN tmp_m t
       SET m.materialgradeid = t.materialgradeid, m.sampleno = t.sampleno, m.sampledate = t.sampledate, m.jobtype = t.jobtype,
           m.customername = t.customername, m.make = t.make, m.samplemake = t.samplemake, m.receiptdate = t.receiptdate, m.sentby = t.sentby,
           m.testingtype = t.testingtype, m.spectrolab = t.spectrolab, m.hardnesstest = t.hardnesstest, m.carbon = t.carbon, m.silicon = t.silicon,
           m.manganese = t.manganese, m.sulphur = t.sulphur, m.phosphorus = t.phosphorus, m.chromium = t.chromium, m.mo = t.mo, m.nickel = t.nickel,
           m.coid = t.coid, m.boid = t.boid, m.suplreportgrade = t.suplreportgrade
     WHERE m.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_m;
END //

-- A page of the test records, then the total count.
CREATE PROCEDURE pr_getmaterialcompositionlist(coid INT, boid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS m.id, m.sampleno, m.sampledate, m.jobtype, m.customername, m.make, m.testingtype, m.receiptdate, m.suplreportgrade
    FROM materialcomposition m
   WHERE m.coid <=> coid
   ORDER BY IF(sortorder = 'asc', NULL, IF(sort = 'sampleno', m.sampleno, LPAD(m.id, 10, '0'))) DESC, IF(sort = 'sampleno', m.sampleno, LPAD(m.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getmaterialcompositiondata(coid INT, boid INT, id INT)
BEGIN
  SELECT m.id, m.materialgradeid, m.sampleno, m.sampledate, m.jobtype, m.customername, m.make, m.samplemake, m.receiptdate, m.sentby, m.testingtype,
         m.spectrolab, m.hardnesstest, m.carbon, m.silicon, m.manganese, m.sulphur, m.phosphorus, m.chromium, m.mo, m.nickel, m.coid, m.boid,
         m.createdby, m.createdon, m.modifiedby, m.modifiedon, m.suplreportgrade
    FROM materialcomposition m WHERE m.id = id;
END //

-- Departments, item categories and items for the drawing screen.
CREATE PROCEDURE pr_getcommonapifordrawingmaster(coid INT, boid INT, userid INT)
BEGIN
  SELECT d.id, d.name FROM db_masters.department d WHERE IFNULL(coid, 0) = 0 OR d.coid = coid ORDER BY d.name;
  SELECT c.id, c.name FROM db_mm.itemcategory c WHERE c.isactive = 1 AND (IFNULL(coid, 0) = 0 OR c.coid = coid) ORDER BY c.name;
  SELECT i.id, i.itemcode, i.itemname, i.itemcategoryid FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
   ORDER BY i.itemname;
END //

-- Saves one drawing (Insert or Update); a drawing number is required and taken once per revision.
CREATE PROCEDURE Save_mst_drawingmaster(statementtype VARCHAR(20), userid INT, mst_drawingmaster_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.srno, '') AS srno,
           NULLIF(TRIM(j.drawingno), '') AS drawingno, NULLIF(j.deptid, '') AS deptid, NULLIF(j.catgid, '') AS catgid, NULLIF(j.itemid, '') AS itemid,
           db_general.fn_todate(j.drawdob) AS drawdob, j.revno, db_general.fn_todate(j.revdate) AS revdate, NULLIF(j.noofpages, '') AS noofpages,
           j.drgdescription
      FROM JSON_TABLE(mst_drawingmaster_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             srno VARCHAR(20) PATH '$.srno', drawingno VARCHAR(100) PATH '$.drawingno', deptid VARCHAR(20) PATH '$.deptid',
             catgid VARCHAR(20) PATH '$.catgid', itemid VARCHAR(20) PATH '$.itemid', drawdob VARCHAR(30) PATH '$.drawdob', revno VARCHAR(50) PATH '$.revno',
             revdate VARCHAR(30) PATH '$.revdate', noofpages VARCHAR(20) PATH '$.noofpages', drgdescription VARCHAR(500) PATH '$.drgdescription')) j LIMIT 1;
  SELECT IFNULL(t.id, 0) INTO v_id FROM tmp_d t;
  IF NOT EXISTS (SELECT 1 FROM tmp_d t WHERE t.drawingno IS NOT NULL) THEN
    SELECT 0 AS id, 'The drawing number is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM drawingmaster d JOIN tmp_d t ON t.drawingno = d.drawingno AND d.revno <=> t.revno AND d.coid <=> t.coid WHERE d.id <> v_id) THEN
    SELECT 0 AS id, 'This drawing number and revision already exist' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM drawingmaster d WHERE d.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO drawingmaster (drawingno, createdby) SELECT t.drawingno, userid FROM tmp_d t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE drawingmaster d SET d.modifiedby = userid, d.modifiedon = NOW() WHERE d.id = v_id;
    END IF;
    UPDATE drawingmaster d JOIN tmp_d t
       SET d.coid = t.coid, d.boid = t.boid, d.srno = t.srno, d.drawingno = t.drawingno, d.deptid = t.deptid, d.catgid = t.catgid, d.itemid = t.itemid,
           d.drawdob = t.drawdob, d.revno = t.revno, d.revdate = t.revdate, d.noofpages = t.noofpages, d.drgdescription = t.drgdescription
     WHERE d.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_d;
END //

-- A page of the drawings (number, description or item LIKE search), then the total count.
CREATE PROCEDURE pr_getdrawingmasterlist(coid INT, boid INT, fyid INT, userid INT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                         search VARCHAR(200), searchtype VARCHAR(50), filtertype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS d.id, d.srno, d.drawingno, d.revno, d.revdate, d.drawdob, d.deptid, p.name AS department, d.catgid, c.name AS category,
         d.itemid, i.itemname, d.noofpages, d.drgdescription
    FROM drawingmaster d LEFT JOIN db_masters.department p ON p.id = d.deptid LEFT JOIN db_mm.itemcategory c ON c.id = d.catgid
         LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.coid <=> coid AND (IFNULL(search, '') = '' OR d.drawingno LIKE CONCAT('%', search, '%') OR d.drgdescription LIKE CONCAT('%', search, '%')
                              OR i.itemname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', NULL, IF(sort = 'drawingno', d.drawingno, LPAD(d.id, 10, '0'))) DESC, IF(sort = 'drawingno', d.drawingno, LPAD(d.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getdrawingmasterdata(coid INT, boid INT, userid INT, id INT)
BEGIN
  SELECT d.id, d.coid, d.boid, d.srno, d.drawingno, d.deptid, d.catgid, d.itemid, i.itemname, d.drawdob, d.revno, d.revdate, d.noofpages, d.createdon,
         d.createdby, d.modifiedon, d.modifiedby, d.drgdescription
    FROM drawingmaster d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.id = id;
END //

-- A page of the items of a category (and its sub-categories one level down), of given types (itemtypeids '1,2'), with their stock
-- (in the store when storeid is given); item name or code LIKE search; then the total count.
CREATE PROCEDURE pr_itemenquirycategorywise(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, storeid INT, sort VARCHAR(50),
                                            sortorder VARCHAR(10), userid INT, accesstoken VARCHAR(500), search VARCHAR(200), searchtype VARCHAR(50),
                                            categoryid INT, itemtypeids VARCHAR(200), itemid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS i.id AS itemid, i.itemcode, i.itemname, i.oldcode, i.itemcategoryid, c.name AS category, u.name AS uom,
         IFNULL((SELECT SUM(s.qty) FROM db_mm.stockledger s WHERE s.itemid = i.id AND (IFNULL(storeid, 0) = 0 OR s.storeid = storeid)), 0) AS stock,
         i.minlevel, i.maxlevel, i.rol, i.lastpurchaserate
    FROM db_mm.itemmaster i LEFT JOIN db_mm.itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) AND (IFNULL(itemid, 0) = 0 OR i.id = itemid)
     AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid OR c.parentid = categoryid)
     AND (IFNULL(itemtypeids, '') = '' OR EXISTS (SELECT 1 FROM db_mm.item_type t WHERE t.itemid = i.id AND FIND_IN_SET(t.typeid, itemtypeids)))
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemcode', i.itemcode, IF(sort = 'itemid', LPAD(i.id, 10, '0'), i.itemname)), NULL) DESC,
            IF(sort = 'itemcode', i.itemcode, IF(sort = 'itemid', LPAD(i.id, 10, '0'), i.itemname))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
