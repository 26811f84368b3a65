-- db_accounts: the chart of accounts (groups and heads) and its procedures.

CREATE TABLE accountGroups (
  id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, parentid INT NOT NULL DEFAULT 0, subledger INT, position INT,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE accountheads (
  id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, groupid INT NOT NULL, openingbalance DECIMAL(18,2) NOT NULL DEFAULT 0,
  fyid INT, coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

DELIMITER //

-- A page of the groups (those under parentgroupid when it is given, names LIKE search), then the total count.
CREATE PROCEDURE pr_getFAUserGroups(PageNumber INT, PageSize INT, coid INT, boid INT, parentgroupid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                    groupid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id, g.name, g.parentid, p.name AS parentgroup, g.subledger, g.position, g.coid, g.boid
    FROM accountGroups g LEFT JOIN accountGroups p ON p.id = g.parentid
   WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(parentgroupid, 0) = 0 OR g.parentid = parentgroupid)
     AND (IFNULL(groupid, 0) = 0 OR g.id = groupid) AND (IFNULL(search, '') = '' OR g.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'name', g.name, IF(sort = 'parentgroup', p.name, LPAD(g.id, 10, '0'))), NULL) DESC,
            IF(sort = 'name', g.name, IF(sort = 'parentgroup', p.name, LPAD(g.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Every group with its level (0 at the top). The controller finds a row's children by parentid = ItemArray[2] on
-- one level and ItemArray[4] on the next, so both columns hold the row's own id.
CREATE PROCEDURE pr_accountsgrouptree(coid INT, boid INT)
BEGIN
  WITH RECURSIVE tree AS (
    SELECT g.id, 0 AS lvl FROM accountGroups g WHERE g.parentid = 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
    UNION ALL
    SELECT g.id, t.lvl + 1 FROM accountGroups g JOIN tree t ON g.parentid = t.id)
  SELECT g.id, g.name AS value, g.id AS groupid, g.parentid, g.id AS groupkey, t.lvl AS `level`, g.position, g.subledger
    FROM tree t JOIN accountGroups g ON g.id = t.id
   ORDER BY t.lvl, g.position, g.name;
END //

-- statementtype Insert adds the group under groupid; Update changes the group idtoupdate.
CREATE PROCEDURE pr_manageGLAccountGroup(name VARCHAR(200), groupid INT, subleadger INT, coid INT, boid INT, userid INT, position INT,
                                         statementtype VARCHAR(20), idtoupdate INT)
BEGIN
  IF EXISTS (SELECT 1 FROM accountGroups g WHERE g.name = name AND g.coid <=> coid AND g.id <> IFNULL(idtoupdate, 0)) THEN
    SELECT 0 AS id, 'Account group already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO accountGroups (name, parentid, subledger, position, coid, boid, createdby)
    VALUES (name, IFNULL(groupid, 0), subleadger, position, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM accountGroups g WHERE g.id = idtoupdate) THEN
    UPDATE accountGroups g SET g.name = name, g.parentid = IFNULL(groupid, 0), g.subledger = subleadger, g.position = position,
           g.modifiedby = userid, g.modifiedon = NOW()
     WHERE g.id = idtoupdate;
    SELECT idtoupdate AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

-- A page of the heads with their group (or the one head whose Id is given, names LIKE search), then the total count.
CREATE PROCEDURE pr_getGLAccountHeadsList(coid INT, boid INT, PageNumber INT, PageSize INT, Id INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id, h.name AS accounthead, h.groupid, g.name AS groupname, h.openingbalance AS yob, h.fyid, h.coid, h.boid
    FROM accountheads h LEFT JOIN accountGroups g ON g.id = h.groupid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(Id, 0) = 0 OR h.id = Id)
     AND (IFNULL(search, '') = '' OR h.name LIKE CONCAT('%', search, '%') OR g.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'accounthead', h.name, IF(sort = 'groupname', g.name, LPAD(h.id, 10, '0'))), NULL) DESC,
            IF(sort = 'accounthead', h.name, IF(sort = 'groupname', g.name, LPAD(h.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- statementtype Insert adds a head to the group with its year-opening balance (yob); Update changes head id.
CREATE PROCEDURE pr_manageGLAccountHeads(name VARCHAR(200), groupid INT, coid INT, boid INT, userid INT, yob DECIMAL(18,2),
                                         statementtype VARCHAR(20), id BIGINT, fyid BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM accountGroups g WHERE g.id = groupid) THEN
    SELECT 0 AS id, 'Account group not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM accountheads h WHERE h.name = name AND h.coid <=> coid AND h.id <> IFNULL(id, 0)) THEN
    SELECT 0 AS id, 'Account head already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO accountheads (name, groupid, openingbalance, fyid, coid, boid, createdby)
    VALUES (name, groupid, IFNULL(yob, 0), fyid, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM accountheads h WHERE h.id = id) THEN
    UPDATE accountheads h SET h.name = name, h.groupid = groupid, h.openingbalance = IFNULL(yob, 0), h.fyid = fyid,
           h.modifiedby = userid, h.modifiedon = NOW()
     WHERE h.id = id;
    SELECT id AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

DELIMITER ;
