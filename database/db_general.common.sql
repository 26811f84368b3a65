-- db_general, common masters: the generic single/double-column and multi-level masters, statuses,
-- the management planner, the report runner and the territory master.

-- The generic masters: type names the table in db_masters; mastertype S single-column (name), D double-column (name, col2),
-- F with filters (name, col2..col5 and filter1..3, the columns that savedoublecolumnmastersdata's code, col3, columnname4,
-- columnname5 and filterid1..3 fill; filterNmaster names the master that filter N picks from).
CREATE TABLE columnproperties (
  id INT AUTO_INCREMENT PRIMARY KEY, type VARCHAR(64) NOT NULL UNIQUE, caption VARCHAR(100), mastertype CHAR(1) NOT NULL,
  col2 VARCHAR(64), col3 VARCHAR(64), col4 VARCHAR(64), col5 VARCHAR(64),
  filter1 VARCHAR(64), filter1master VARCHAR(64), filter2 VARCHAR(64), filter2master VARCHAR(64), filter3 VARCHAR(64), filter3master VARCHAR(64));
INSERT INTO columnproperties (type, caption, mastertype, col2, filter1, filter1master, filter2, filter2master) VALUES
  ('zone', 'Zone', 'S', NULL, NULL, NULL, NULL, NULL),
  ('make', 'Make', 'S', NULL, NULL, NULL, NULL, NULL),
  ('managementgroup', 'Management Group', 'S', NULL, NULL, NULL, NULL, NULL),
  ('paymentterm', 'Payment Term', 'D', 'description', NULL, NULL, NULL, NULL),
  ('region', 'Region', 'F', 'code', 'zoneid', 'zone', 'countryid', 'country'),
  ('area', 'Area', 'F', 'code', 'zoneid', 'zone', 'regionid', 'region'),
  ('city', 'City', 'F', 'code', 'countryid', 'country', 'stateid', 'state');
-- multi-level masters other than item categories (type itemcategory is db_mm.itemcategory)
CREATE TABLE multilevelmaster (id INT AUTO_INCREMENT PRIMARY KEY, type VARCHAR(64) NOT NULL, name VARCHAR(200) NOT NULL, code VARCHAR(50),
  parentid INT NOT NULL DEFAULT 0, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
-- the management planner: activities of a group (db_masters.managementgroup)
CREATE TABLE managementgroupactivity (
  id INT AUTO_INCREMENT PRIMARY KEY, groupid INT NOT NULL, activity VARCHAR(500) NOT NULL, referenceno VARCHAR(100), duedate DATE, reminderdate DATE,
  assignedto INT, taskstatus VARCHAR(50), actiontakenon DATE, actiontakenby INT, esclatetouser INT, afterdays INT, afterhrs INT, remarks VARCHAR(500),
  coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
-- the reports that pr_reports runs and their parameters
CREATE TABLE reports (id INT PRIMARY KEY, name VARCHAR(200) NOT NULL, description VARCHAR(500));
CREATE TABLE reportparameters (id INT AUTO_INCREMENT PRIMARY KEY, reportid INT NOT NULL, name VARCHAR(50) NOT NULL, caption VARCHAR(100),
  paramtype VARCHAR(20), orderno INT);
INSERT INTO reports (id, name, description) VALUES (1, 'Account heads by group', 'The GL account heads with their group and year-opening balance, and the total');
INSERT INTO reportparameters (reportid, name, caption, paramtype, orderno) VALUES (1, 'groupid', 'Account group', 'select', 1), (1, 'search', 'Head name', 'text', 2);
-- territories, their monthly targets per item category, and the customers (db_masters.party.territoryid) in them
CREATE TABLE territory (
  id INT AUTO_INCREMENT PRIMARY KEY, territoryname VARCHAR(200) NOT NULL, territorycode VARCHAR(50), followupweekdays INT, assignuserid INT,
  zoneheadid INT, coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE territorytarget (
  id INT AUTO_INCREMENT PRIMARY KEY, territoryid INT NOT NULL, categoryid INT, January DECIMAL(18,2), February DECIMAL(18,2), March DECIMAL(18,2),
  April DECIMAL(18,2), May DECIMAL(18,2), June DECIMAL(18,2), July DECIMAL(18,2), August DECIMAL(18,2), September DECIMAL(18,2),
  October DECIMAL(18,2), November DECIMAL(18,2), December DECIMAL(18,2), yearlytarget DECIMAL(18,2));

DELIMITER //

-- Saves a row of generic master table tbl: assignments is its "col = value, ..." list, dupwhere the condition for another row
-- that the saved one would duplicate. Answers the id and a message.
CREATE PROCEDURE pr_runmastersave(tbl VARCHAR(64), assignments TEXT, dupwhere TEXT, statementtype VARCHAR(20), id INT, userid INT)
BEGIN
  SET @v_found = 0, @v_dup = 0;
  SET @v_sql = CONCAT('SELECT COUNT(*) INTO @v_found FROM db_masters.`', tbl, '` t WHERE t.id = ', IFNULL(id, 0));
  PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
  SET @v_sql = CONCAT('SELECT COUNT(*) INTO @v_dup FROM db_masters.`', tbl, '` t WHERE t.id <> ', IFNULL(id, 0), ' AND ', dupwhere);
  PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
  IF statementtype <> 'Delete' AND @v_dup > 0 THEN
    SELECT 0 AS id, 'Already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    SET @v_sql = CONCAT('INSERT INTO db_masters.`', tbl, '` SET ', assignments, ', createdby = ', IFNULL(userid, 'NULL'));
    PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND @v_found = 1 THEN
    SET @v_sql = CONCAT('UPDATE db_masters.`', tbl, '` SET ', assignments, ', modifiedby = ', IFNULL(userid, 'NULL'), ', modifiedon = NOW() WHERE id = ', id);
    PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSEIF statementtype = 'Delete' AND @v_found = 1 THEN
    SET @v_sql = CONCAT('DELETE FROM db_masters.`', tbl, '` WHERE id = ', id);
    PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
    SELECT id AS id, 'Deleted successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

-- A page of a generic master's rows (sql selects them from db_masters.`tbl` t, filter is its WHERE), then the total count.
CREATE PROCEDURE pr_runmasterlist(tbl VARCHAR(64), cols TEXT, filter TEXT, PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SET @v_sql = CONCAT('SELECT SQL_CALC_FOUND_ROWS ', cols, ' FROM db_masters.`', tbl, '` t WHERE ', filter,
                      ' ORDER BY ', IF(sort = 'name', 't.name', 't.id'), IF(sortorder = 'desc', ' DESC', ''), ' LIMIT ', v_skip, ', ', v_size);
  PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of a single-column master (type; the row id, names LIKE search), then the total count.
CREATE PROCEDURE pr_getsinglecolumnmastersList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                               search VARCHAR(200), id INT, type VARCHAR(64))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM columnproperties p WHERE p.type = type AND p.mastertype = 'S') THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSE
    CALL pr_runmasterlist(type, 't.id, t.name, t.isactive, t.dated, t.coid, t.boid',
      CONCAT('(', IFNULL(id, 0), ' = 0 OR t.id = ', IFNULL(id, 0), ') AND (', IFNULL(coid, 0), ' = 0 OR t.coid = ', IFNULL(coid, 0),
             ') AND t.name LIKE ', QUOTE(CONCAT('%', IFNULL(search, ''), '%'))), PageNumber, PageSize, sort, sortorder);
  END IF;
END //

-- statementtype Insert adds a row to the single-column master type; Update changes row id; Delete removes it.
CREATE PROCEDURE pr_Savesinglecolumnmasters(name VARCHAR(200), type VARCHAR(64), coid INT, boid INT, userid INT, id INT, isactive VARCHAR(10),
                                            dated VARCHAR(30), statementtype VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM columnproperties p WHERE p.type = type AND p.mastertype = 'S') THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSEIF statementtype <> 'Delete' AND IFNULL(TRIM(name), '') = '' THEN
    SELECT 0 AS id, 'Name is required' AS message;
  ELSE
    CALL pr_runmastersave(type,
      CONCAT('name = ', QUOTE(TRIM(name)), ', isactive = ', IF(IFNULL(isactive, '1') IN ('0', 'false', 'False'), 0, 1),
             ', dated = ', QUOTE(db_general.fn_todate(dated)), ', coid = ', IFNULL(coid, 'NULL'), ', boid = ', IFNULL(boid, 'NULL')),
      CONCAT('t.name = ', QUOTE(TRIM(name)), ' AND t.coid <=> ', IFNULL(coid, 'NULL')), statementtype, id, userid);
  END IF;
END //

-- A page of a double-column master (type; the row id), then the total count.
CREATE PROCEDURE pr_getdoublecolumnmastersList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), id INT, type VARCHAR(64))
BEGIN
  DECLARE v_col2 VARCHAR(64);
  SELECT p.col2 INTO v_col2 FROM columnproperties p WHERE p.type = type AND p.mastertype = 'D';
  IF v_col2 IS NULL THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSE
    CALL pr_runmasterlist(type, CONCAT('t.id, t.name, t.`', v_col2, '` AS name2, t.dated, t.coid, t.boid'),
      CONCAT('(', IFNULL(id, 0), ' = 0 OR t.id = ', IFNULL(id, 0), ') AND (', IFNULL(coid, 0), ' = 0 OR t.coid = ', IFNULL(coid, 0), ')'),
      PageNumber, PageSize, sort, sortorder);
  END IF;
END //

-- One row of a double-column master.
CREATE PROCEDURE pr_getdoublecolumnmastersdata(type VARCHAR(64), boid INT, coid INT, id INT)
BEGIN
  DECLARE v_col2 VARCHAR(64);
  SELECT p.col2 INTO v_col2 FROM columnproperties p WHERE p.type = type AND p.mastertype = 'D';
  IF v_col2 IS NULL THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSE
    SET @v_sql = CONCAT('SELECT t.id, t.name, t.`', v_col2, '` AS name2, t.dated, t.coid, t.boid FROM db_masters.`', type, '` t WHERE t.id = ', IFNULL(id, 0));
    PREPARE s FROM @v_sql; EXECUTE s; DEALLOCATE PREPARE s;
  END IF;
END //

-- statementtype Insert adds a row (name, name2) to the double-column master type; Update changes row id; Delete removes it.
CREATE PROCEDURE pr_Savedoublecolumnmasters(name VARCHAR(200), name2 VARCHAR(200), type VARCHAR(64), coid INT, boid INT, userid INT, id INT,
                                            dated DATE, statementtype VARCHAR(20))
BEGIN
  DECLARE v_col2 VARCHAR(64);
  SELECT p.col2 INTO v_col2 FROM columnproperties p WHERE p.type = type AND p.mastertype = 'D';
  IF v_col2 IS NULL THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSEIF statementtype <> 'Delete' AND IFNULL(TRIM(name), '') = '' THEN
    SELECT 0 AS id, 'Name is required' AS message;
  ELSE
    CALL pr_runmastersave(type,
      CONCAT('name = ', QUOTE(TRIM(name)), ', `', v_col2, '` = ', QUOTE(name2), ', dated = ', QUOTE(dated),
             ', coid = ', IFNULL(coid, 'NULL'), ', boid = ', IFNULL(boid, 'NULL')),
      CONCAT('t.name = ', QUOTE(TRIM(name)), ' AND t.coid <=> ', IFNULL(coid, 'NULL')), statementtype, id, userid);
  END IF;
END //

-- A page of a master with filters (type; the row id; filtersearch1/2 the values of its filter columns 1 and 2), in the names
-- that savedoublecolumnmastersdata takes, then the total count.
CREATE PROCEDURE pr_getdoublecolumndatalist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                            filtersearch1 INT, filtersearch2 INT, id INT, type VARCHAR(64))
BEGIN
  DECLARE v_cols TEXT;
  DECLARE v_filter TEXT;
  SELECT CONCAT('t.id, t.name, ', IFNULL(CONCAT('t.`', p.col2, '`'), 'NULL'), ' AS code, ', IFNULL(CONCAT('t.`', p.col3, '`'), 'NULL'), ' AS col3, ',
                IFNULL(CONCAT('t.`', p.col4, '`'), 'NULL'), ' AS columnname4, ', IFNULL(CONCAT('t.`', p.col5, '`'), 'NULL'), ' AS columnname5, ',
                IFNULL(CONCAT('t.`', p.filter1, '`'), 'NULL'), ' AS filterid1, ', IFNULL(CONCAT('t.`', p.filter2, '`'), 'NULL'), ' AS filterid2, ',
                IFNULL(CONCAT('t.`', p.filter3, '`'), 'NULL'), ' AS filterid3, t.dated, t.coid, t.boid'),
         CONCAT('(', IFNULL(id, 0), ' = 0 OR t.id = ', IFNULL(id, 0), ') AND (', IFNULL(coid, 0), ' = 0 OR t.coid = ', IFNULL(coid, 0), ')',
                IF(IFNULL(filtersearch1, 0) > 0 AND p.filter1 IS NOT NULL, CONCAT(' AND t.`', p.filter1, '` = ', filtersearch1), ''),
                IF(IFNULL(filtersearch2, 0) > 0 AND p.filter2 IS NOT NULL, CONCAT(' AND t.`', p.filter2, '` = ', filtersearch2), ''))
    INTO v_cols, v_filter
    FROM columnproperties p WHERE p.type = type AND p.mastertype = 'F';
  IF v_cols IS NULL THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSE
    CALL pr_runmasterlist(type, v_cols, v_filter, PageNumber, PageSize, sort, sortorder);
  END IF;
END //

-- statementtype Insert adds a row to the master with filters type (code, col3, columnname4, columnname5 and filterid1..3 go to the
-- columns that columnproperties names); Update changes row id; Delete removes it. A name repeats only under other filter values.
CREATE PROCEDURE pr_savedoublecolumnmaster(name VARCHAR(200), type VARCHAR(64), coid INT, boid INT, userid INT, id INT, dated DATE,
                                           statementtype VARCHAR(20), code VARCHAR(200), col3 VARCHAR(200), columnname4 VARCHAR(200),
                                           columnname5 VARCHAR(200), filterid1 INT, filterid2 INT, filterid3 INT)
BEGIN
  DECLARE v_set TEXT;
  DECLARE v_dup TEXT;
  SELECT CONCAT_WS(', ', CONCAT('name = ', QUOTE(TRIM(name))), CONCAT('dated = ', QUOTE(dated)), CONCAT('coid = ', IFNULL(coid, 'NULL')),
                   CONCAT('boid = ', IFNULL(boid, 'NULL')), CONCAT('`', p.col2, '` = ', QUOTE(code)), CONCAT('`', p.col3, '` = ', QUOTE(col3)),
                   CONCAT('`', p.col4, '` = ', QUOTE(columnname4)), CONCAT('`', p.col5, '` = ', QUOTE(columnname5)),
                   CONCAT('`', p.filter1, '` = ', IFNULL(filterid1, 'NULL')), CONCAT('`', p.filter2, '` = ', IFNULL(filterid2, 'NULL')),
                   CONCAT('`', p.filter3, '` = ', IFNULL(filterid3, 'NULL'))),
         CONCAT_WS(' AND ', CONCAT('t.name = ', QUOTE(TRIM(name))), CONCAT('t.coid <=> ', IFNULL(coid, 'NULL')),
                   CONCAT('t.`', p.filter1, '` <=> ', IFNULL(filterid1, 'NULL')), CONCAT('t.`', p.filter2, '` <=> ', IFNULL(filterid2, 'NULL')),
                   CONCAT('t.`', p.filter3, '` <=> ', IFNULL(filterid3, 'NULL')))
    INTO v_set, v_dup
    FROM columnproperties p WHERE p.type = type AND p.mastertype = 'F';
  IF v_set IS NULL THEN
    SELECT 0 AS id, CONCAT('Unknown master ', IFNULL(type, '')) AS message;
  ELSEIF statementtype <> 'Delete' AND IFNULL(TRIM(name), '') = '' THEN
    SELECT 0 AS id, 'Name is required' AS message;
  ELSE
    CALL pr_runmastersave(type, v_set, v_dup, statementtype, id, userid);
  END IF;
END //

-- Every row of the multi-level master type (itemcategory: the item categories) with its level, 0 at the top.
CREATE PROCEDURE pr_getmultilevelmastersList(type VARCHAR(64), Coid INT, boid INT)
BEGIN
  WITH RECURSIVE src AS (
    SELECT c.id, c.name, c.code, c.parentid FROM db_mm.itemcategory c WHERE type = 'itemcategory' AND (IFNULL(Coid, 0) = 0 OR c.coid = Coid)
    UNION ALL
    SELECT m.id, m.name, m.code, m.parentid FROM multilevelmaster m WHERE m.type = type AND type <> 'itemcategory' AND (IFNULL(Coid, 0) = 0 OR m.coid = Coid)),
  tree AS (
    SELECT s.id, 0 AS lvl FROM src s WHERE s.parentid = 0
    UNION ALL
    SELECT s.id, t.lvl + 1 FROM src s JOIN tree t ON s.parentid = t.id)
  SELECT s.id, s.name, s.code, s.parentid, t.lvl AS `level` FROM tree t JOIN src s ON s.id = t.id ORDER BY t.lvl, s.name;
END //

-- statementtype Insert adds a row under parentid (0 at the top) to the multi-level master type; Update changes row id.
CREATE PROCEDURE pr_savemultilevelmastersList(name VARCHAR(200), type VARCHAR(64), coid INT, boid INT, userid INT, id INT, statementtype VARCHAR(20),
                                              parentid INT, code VARCHAR(50))
BEGIN
  DECLARE v_parent INT DEFAULT IFNULL(parentid, 0);
  IF IFNULL(TRIM(name), '') = '' OR IFNULL(type, '') = '' THEN
    SELECT 0 AS id, 'Name and type are required' AS message;
  ELSEIF type = 'itemcategory' THEN
    IF v_parent <> 0 AND NOT EXISTS (SELECT 1 FROM db_mm.itemcategory c WHERE c.id = v_parent) THEN
      SELECT 0 AS id, 'Parent not found' AS message;
    ELSEIF EXISTS (SELECT 1 FROM db_mm.itemcategory c WHERE c.name = TRIM(name) AND c.parentid = v_parent AND c.id <> IFNULL(id, 0)) THEN
      SELECT 0 AS id, 'Already exists' AS message;
    ELSEIF statementtype = 'Insert' THEN
      INSERT INTO db_mm.itemcategory (parentid, code, name, coid, boid, createdby) VALUES (v_parent, code, TRIM(name), coid, boid, userid);
      SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
    ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM db_mm.itemcategory c WHERE c.id = id) THEN
      UPDATE db_mm.itemcategory c SET c.parentid = v_parent, c.code = IFNULL(code, c.code), c.name = TRIM(name), c.modifiedby = userid, c.modifiedon = NOW()
       WHERE c.id = id;
      SELECT id AS id, 'Updated successfully' AS message;
    ELSE
      SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
    END IF;
  ELSEIF v_parent <> 0 AND NOT EXISTS (SELECT 1 FROM multilevelmaster m WHERE m.id = v_parent AND m.type = type) THEN
    SELECT 0 AS id, 'Parent not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM multilevelmaster m WHERE m.type = type AND m.name = TRIM(name) AND m.parentid = v_parent AND m.id <> IFNULL(id, 0)) THEN
    SELECT 0 AS id, 'Already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO multilevelmaster (type, name, code, parentid, coid, boid, createdby) VALUES (type, TRIM(name), code, v_parent, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM multilevelmaster m WHERE m.id = id AND m.type = type) THEN
    UPDATE multilevelmaster m SET m.name = TRIM(name), m.code = IFNULL(code, m.code), m.parentid = v_parent, m.modifiedby = userid, m.modifiedon = NOW()
     WHERE m.id = id;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

-- The statuses of one kind of document (db_masters.status.status = type), names LIKE search.
CREATE PROCEDURE pr_getallstatusList(coid INT, boid INT, type VARCHAR(20), search VARCHAR(200))
BEGIN
  SELECT s.id, s.name, s.colorcode, s.status FROM db_masters.status s
   WHERE (IFNULL(type, '') = '' OR s.status = type) AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (IFNULL(search, '') = '' OR s.name LIKE CONCAT('%', search, '%'))
   ORDER BY s.name;
END //

-- The generic masters and their columns.
CREATE PROCEDURE pr_getcolumnproperties(coid INT, boid INT)
BEGIN
  SELECT p.id, p.type, p.caption, p.mastertype, p.col2, p.col3, p.col4, p.col5, p.filter1, p.filter1master, p.filter2, p.filter2master,
         p.filter3, p.filter3master
    FROM columnproperties p ORDER BY p.caption;
END //

-- The management groups (isactive 1: the active ones only).
CREATE PROCEDURE pr_getmanagementgroups(isactive INT)
BEGIN
  SELECT g.id, g.name, g.isactive FROM db_masters.managementgroup g WHERE IFNULL(isactive, 0) <> 1 OR g.isactive = 1 ORDER BY g.name;
END //

-- The activities of a group (all groups when groupid is 0).
CREATE PROCEDURE pr_getmanagementgroupactivities(coid INT, boid INT, fyid INT, groupid INT)
BEGIN
  SELECT a.id, a.groupid, g.name AS groupname, a.activity, a.referenceno, a.duedate, a.reminderdate, a.assignedto, u.name AS assignedtoname,
         a.taskstatus, a.actiontakenon, a.actiontakenby, a.esclatetouser, a.afterdays, a.afterhrs, a.remarks
    FROM managementgroupactivity a LEFT JOIN db_masters.managementgroup g ON g.id = a.groupid LEFT JOIN users u ON u.id = a.assignedto
   WHERE (IFNULL(groupid, 0) = 0 OR a.groupid = groupid) AND (IFNULL(coid, 0) = 0 OR a.coid = coid)
   ORDER BY a.duedate, a.id;
END //

-- The planner's lists: the active groups, the users to assign to, then the activities of the group assigned to userid (all when 0).
CREATE PROCEDURE pr_commonapimgmtplanner(coid INT, boid INT, fyid INT, userid INT, groupid INT)
BEGIN
  SELECT g.id, g.name FROM db_masters.managementgroup g WHERE g.isactive = 1 ORDER BY g.name;
  SELECT u.id, u.name, u.username FROM users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT a.id, a.groupid, a.activity, a.referenceno, a.duedate, a.reminderdate, a.assignedto, a.taskstatus, a.remarks
    FROM managementgroupactivity a
   WHERE (IFNULL(groupid, 0) = 0 OR a.groupid = groupid) AND (IFNULL(userid, 0) = 0 OR a.assignedto = userid)
   ORDER BY a.duedate, a.id;
END //

-- The rows of groupactivity: those with an id update that activity, the others are added. An activity needs a group and a text.
CREATE PROCEDURE pr_savemanagementgroupactivities(coid INT, boid INT, fyid INT, userid INT, group_activity_tvp LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_act AS
    SELECT CAST(NULLIF(j.id, '') AS SIGNED) AS id, CAST(NULLIF(j.groupid, '') AS SIGNED) AS groupid, j.activity, j.referenceno, db_general.fn_todate(j.duedate) AS duedate,
           db_general.fn_todate(j.reminderdate) AS reminderdate, CAST(NULLIF(j.assignedto, '') AS SIGNED) AS assignedto, j.taskstatus,
           db_general.fn_todate(j.actiontakenon) AS actiontakenon, CAST(NULLIF(j.actiontakenby, '') AS SIGNED) AS actiontakenby,
           CAST(NULLIF(j.esclatetouser, '') AS SIGNED) AS esclatetouser, CAST(NULLIF(j.afterdays, '') AS SIGNED) AS afterdays, CAST(NULLIF(j.afterhrs, '') AS SIGNED) AS afterhrs, j.remarks
      FROM JSON_TABLE(IFNULL(group_activity_tvp, '[]'), '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', groupid VARCHAR(20) PATH '$.groupid', activity VARCHAR(500) PATH '$.activity',
             referenceno VARCHAR(100) PATH '$.referenceno', duedate VARCHAR(30) PATH '$.duedate', reminderdate VARCHAR(30) PATH '$.reminderdate',
             assignedto VARCHAR(20) PATH '$.assignedto', taskstatus VARCHAR(50) PATH '$.taskstatus', actiontakenon VARCHAR(30) PATH '$.actiontakenon',
             actiontakenby VARCHAR(20) PATH '$.actiontakenby', esclatetouser VARCHAR(20) PATH '$.esclatetouser', afterdays VARCHAR(20) PATH '$.afterdays',
             afterhrs VARCHAR(20) PATH '$.afterhrs', remarks VARCHAR(500) PATH '$.remarks')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_act) OR EXISTS (SELECT 1 FROM tmp_act t WHERE IFNULL(t.activity, '') = ''
                                                   OR NOT EXISTS (SELECT 1 FROM db_masters.managementgroup g WHERE g.id = t.groupid)) THEN
    SELECT 0 AS id, 'Every activity needs a group and a text' AS message;
  ELSE
    UPDATE managementgroupactivity a JOIN tmp_act t ON t.id = a.id
       SET a.groupid = t.groupid, a.activity = t.activity, a.referenceno = t.referenceno, a.duedate = t.duedate, a.reminderdate = t.reminderdate,
           a.assignedto = t.assignedto, a.taskstatus = t.taskstatus, a.actiontakenon = t.actiontakenon, a.actiontakenby = t.actiontakenby,
           a.esclatetouser = t.esclatetouser, a.afterdays = t.afterdays, a.afterhrs = t.afterhrs, a.remarks = t.remarks,
           a.modifiedby = userid, a.modifiedon = NOW();
    INSERT INTO managementgroupactivity (groupid, activity, referenceno, duedate, reminderdate, assignedto, taskstatus, actiontakenon, actiontakenby,
                                         esclatetouser, afterdays, afterhrs, remarks, coid, boid, fyid, createdby)
      SELECT t.groupid, t.activity, t.referenceno, t.duedate, t.reminderdate, t.assignedto, t.taskstatus, t.actiontakenon, t.actiontakenby,
             t.esclatetouser, t.afterdays, t.afterhrs, t.remarks, coid, boid, fyid, userid
        FROM tmp_act t WHERE IFNULL(t.id, 0) = 0;
    SELECT CAST(IF(ROW_COUNT() > 0, LAST_INSERT_ID(), (SELECT MAX(t.id) FROM tmp_act t)) AS SIGNED) AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_act;
END //

-- The report and its parameters, then the choices of its select parameters (report 1: the account groups).
CREATE PROCEDURE pr_reports_getreportsparameters(reportid INT, boid INT, coid INT, userid INT, token VARCHAR(500))
BEGIN
  SELECT r.id, r.name, r.description FROM reports r WHERE r.id = reportid;
  SELECT p.id, p.name, p.caption, p.paramtype, p.orderno FROM reportparameters p WHERE p.reportid = reportid ORDER BY p.orderno;
  IF reportid = 1 THEN
    SELECT g.id, g.name FROM db_accounts.accountGroups g WHERE IFNULL(coid, 0) = 0 OR g.coid = coid ORDER BY g.name;
  END IF;
END //

-- Runs report reportid over the values of its parameters (rows of reportparametrs: id, name, value).
-- Report 1: the account heads (of group groupid, names LIKE search) with their year-opening balance, then the count and total.
CREATE PROCEDURE pr_reports(reportid INT, reportparameters LONGTEXT)
BEGIN
  DECLARE v_groupid INT;
  DECLARE v_search VARCHAR(200);
  SELECT NULLIF(MAX(IF(j.name = 'groupid', j.value, NULL)), '') + 0, MAX(IF(j.name = 'search', j.value, NULL)) INTO v_groupid, v_search
    FROM JSON_TABLE(IFNULL(reportparameters, '[]'), '$[*]' COLUMNS(name VARCHAR(50) PATH '$.name', value VARCHAR(200) PATH '$.value')) j;
  IF reportid = 1 THEN
    SELECT h.id, h.name AS accounthead, g.name AS groupname, h.openingbalance
      FROM db_accounts.accountheads h LEFT JOIN db_accounts.accountGroups g ON g.id = h.groupid
     WHERE (IFNULL(v_groupid, 0) = 0 OR h.groupid = v_groupid) AND (IFNULL(v_search, '') = '' OR h.name LIKE CONCAT('%', v_search, '%'))
     ORDER BY g.name, h.name;
    SELECT COUNT(*) AS heads, IFNULL(SUM(h.openingbalance), 0) AS totalopeningbalance
      FROM db_accounts.accountheads h
     WHERE (IFNULL(v_groupid, 0) = 0 OR h.groupid = v_groupid) AND (IFNULL(v_search, '') = '' OR h.name LIKE CONCAT('%', v_search, '%'));
  ELSE
    SELECT 0 AS id, CONCAT('Unknown report ', IFNULL(reportid, '')) AS message;
  END IF;
END //

-- The territories (of zone head zoneheadid, assigned to mktuserid, when given) with their users and yearly target.
CREATE PROCEDURE pr_territorymasterlist(coid INT, boid INT, userid INT, zoneheadid INT, mktuserid INT)
BEGIN
  SELECT t.id AS territoryid, t.territoryname, t.territorycode, t.followupweekdays, t.assignuserid, a.name AS assignusername, t.zoneheadid,
         z.name AS zoneheadname, (SELECT SUM(d.yearlytarget) FROM territorytarget d WHERE d.territoryid = t.id) AS yearlytarget,
         (SELECT COUNT(*) FROM db_masters.party p WHERE p.territoryid = t.id) AS customers
    FROM territory t LEFT JOIN users a ON a.id = t.assignuserid LEFT JOIN users z ON z.id = t.zoneheadid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(zoneheadid, 0) = 0 OR t.zoneheadid = zoneheadid)
     AND (IFNULL(mktuserid, 0) = 0 OR t.assignuserid = mktuserid)
   ORDER BY t.territoryname;
END //

-- The territory, its targets, then its customers.
CREATE PROCEDURE pr_territorymasterdata(coid INT, boid INT, territoryid INT)
BEGIN
  SELECT t.coid, t.boid, t.fyid, t.id AS territoryid, t.territoryname, t.territorycode, t.followupweekdays, t.assignuserid, t.zoneheadid
    FROM territory t WHERE t.id = territoryid;
  SELECT d.January, d.February, d.March, d.April, d.May, d.June, d.July, d.August, d.September, d.October, d.November, d.December,
         d.categoryid, d.yearlytarget, d.territoryid
    FROM territorytarget d WHERE d.territoryid = territoryid ORDER BY d.id;
  SELECT p.id, p.name, p.mktguserid FROM db_masters.party p WHERE p.territoryid = territoryid ORDER BY p.name;
END //

-- entrytype Insert adds the territory (the one row of hdr_territotymaster) with its targets; Update changes the territory that the
-- row's territoryid names and replaces its targets.
CREATE PROCEDURE pr_saveterritorymaster(coid INT, boid INT, userid INT, entrytype VARCHAR(20), hdr_territotymaster LONGTEXT, dtl_territorymaster LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_name VARCHAR(200);
  DECLARE v_code VARCHAR(50);
  DECLARE v_fyid INT;
  DECLARE v_days INT;
  DECLARE v_assign INT;
  DECLARE v_head INT;
  SELECT NULLIF(j.territoryid, '') + 0, TRIM(j.territoryname), j.territorycode, NULLIF(j.fyid, '') + 0, NULLIF(j.followupweekdays, '') + 0,
         NULLIF(j.assignuserid, '') + 0, NULLIF(j.zoneheadid, '') + 0
    INTO v_id, v_name, v_code, v_fyid, v_days, v_assign, v_head
    FROM JSON_TABLE(IFNULL(hdr_territotymaster, '[]'), '$[*]' COLUMNS(
           fyid VARCHAR(20) PATH '$.fyid', territoryid VARCHAR(20) PATH '$.territoryid', territoryname VARCHAR(200) PATH '$.territoryname',
           territorycode VARCHAR(50) PATH '$.territorycode', followupweekdays VARCHAR(20) PATH '$.followupweekdays',
           assignuserid VARCHAR(20) PATH '$.assignuserid', zoneheadid VARCHAR(20) PATH '$.zoneheadid')) j
   LIMIT 1;
  IF IFNULL(v_name, '') = '' THEN
    SELECT 0 AS id, 'Territory name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM territory t WHERE t.territoryname = v_name AND t.coid <=> coid AND t.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'Territory already exists' AS message;
  ELSEIF entrytype = 'Update' AND NOT EXISTS (SELECT 1 FROM territory t WHERE t.id = v_id) THEN
    SELECT 0 AS id, 'Territory not found' AS message;
  ELSEIF entrytype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown entry type ', entrytype) AS message;
  ELSE
    IF entrytype = 'Insert' THEN
      INSERT INTO territory (territoryname, coid, boid, createdby) VALUES (v_name, coid, boid, userid);
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE territory t SET t.modifiedby = userid, t.modifiedon = NOW() WHERE t.id = v_id;
    END IF;
    UPDATE territory t SET t.territoryname = v_name, t.territorycode = v_code, t.fyid = v_fyid, t.followupweekdays = v_days,
           t.assignuserid = v_assign, t.zoneheadid = v_head
     WHERE t.id = v_id;
    DELETE d FROM territorytarget d WHERE d.territoryid = v_id;
    INSERT INTO territorytarget (territoryid, categoryid, January, February, March, April, May, June, July, August, September, October, November,
                                 December, yearlytarget)
      SELECT v_id, NULLIF(j.categoryid, ''), NULLIF(j.m1, ''), NULLIF(j.m2, ''), NULLIF(j.m3, ''), NULLIF(j.m4, ''), NULLIF(j.m5, ''), NULLIF(j.m6, ''),
             NULLIF(j.m7, ''), NULLIF(j.m8, ''), NULLIF(j.m9, ''), NULLIF(j.m10, ''), NULLIF(j.m11, ''), NULLIF(j.m12, ''),
             IFNULL(NULLIF(j.yearlytarget, ''), IFNULL(NULLIF(j.m1, ''), 0) + IFNULL(NULLIF(j.m2, ''), 0) + IFNULL(NULLIF(j.m3, ''), 0)
               + IFNULL(NULLIF(j.m4, ''), 0) + IFNULL(NULLIF(j.m5, ''), 0) + IFNULL(NULLIF(j.m6, ''), 0) + IFNULL(NULLIF(j.m7, ''), 0)
               + IFNULL(NULLIF(j.m8, ''), 0) + IFNULL(NULLIF(j.m9, ''), 0) + IFNULL(NULLIF(j.m10, ''), 0) + IFNULL(NULLIF(j.m11, ''), 0)
               + IFNULL(NULLIF(j.m12, ''), 0))
        FROM JSON_TABLE(IFNULL(dtl_territorymaster, '[]'), '$[*]' COLUMNS(
               m1 VARCHAR(20) PATH '$.January', m2 VARCHAR(20) PATH '$.February', m3 VARCHAR(20) PATH '$.March', m4 VARCHAR(20) PATH '$.April',
               m5 VARCHAR(20) PATH '$.May', m6 VARCHAR(20) PATH '$.June', m7 VARCHAR(20) PATH '$.July', m8 VARCHAR(20) PATH '$.August',
               m9 VARCHAR(20) PATH '$.September', m10 VARCHAR(20) PATH '$.October', m11 VARCHAR(20) PATH '$.November',
               m12 VARCHAR(20) PATH '$.December', categoryid VARCHAR(20) PATH '$.categoryid', yearlytarget VARCHAR(20) PATH '$.yearlytarget')) j;
    SELECT v_id AS id, IF(entrytype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- Hands the territory (and its customers) to marketing user userid, under zone head zoneheadid when it is given.
CREATE PROCEDURE pr_transferterritory(coid INT, boid INT, territoryid INT, userid INT, zoneheadid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM territory t WHERE t.id = territoryid) THEN
    SELECT 0 AS id, 'Territory not found' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM users u WHERE u.id = userid AND u.isactive = 1) THEN
    SELECT 0 AS id, 'User not found' AS message;
  ELSE
    UPDATE territory t SET t.assignuserid = userid, t.zoneheadid = IF(IFNULL(zoneheadid, 0) > 0, zoneheadid, t.zoneheadid), t.modifiedon = NOW()
     WHERE t.id = territoryid;
    UPDATE db_masters.party p SET p.mktguserid = userid WHERE p.territoryid = territoryid;
    SELECT territoryid AS id, CONCAT('Territory transferred with ', ROW_COUNT(), ' customer(s)') AS message;
  END IF;
END //

DELIMITER ;
